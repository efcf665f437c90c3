/*
 * Presents the adult, pediatric and high frequency trigger configurations in a coverFlow and keeps
 * them synchronised with the shared DeviceModel in both directions. Each grid's TriggerConfig
 * starts as the model's matching config. Edits raise PropertyChanged on that config and are
 * written back to the model. Model changes reported as TriggerConfigAdult, TriggerConfigPediatric
 * or TriggerConfigHighFrequency are copied into the grid with Assign. The active trigger mode
 * lives in the general config: the checkbox and reset handlers write it, and its TriggerMode
 * change event redraws the checkboxes, backgrounds and selected coverFlow item.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Bradetix.ConfigurationWeb.Model;

namespace Bradetix.ConfigurationWeb
{
  public partial class ConvTriggers : UserControl
  {
    #region member vars
    /// <summary>
    /// Only the constructor and UpdateDeviceType use this; the other members go through
    /// DeviceModel.Instance directly.
    /// </summary>
    private DeviceModel m_deviceModel;
    #endregion

    #region construction
    /// <summary>
    /// ctor
    /// </summary>
    public ConvTriggers()
    {
      InitializeComponent();

      // Initialize grids with their configurations
      m_adultGrid.TriggerConfig = DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigAdult;
      m_pediatricGrid.TriggerConfig = DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigPediatric;
      m_highFrequencyGrid.TriggerConfig = DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigHighFrequency;

      // visualize active trigger
      VisualizeActiveTrigger(DeviceModel.Instance.DeviceGeneralConfig.TriggerMode);

      // store own member
      m_deviceModel = DeviceModel.Instance;

      // set data context
      LayoutRoot.DataContext = m_deviceModel;
            
      // Listen for any changes to the configurations from the device.
      DeviceModel.Instance.DeviceTriggerConfig.PropertyChanged += new PropertyChangedEventHandler(OnDeviceTriggerConfigChanged);
      DeviceModel.Instance.DeviceGeneralConfig.PropertyChanged += new PropertyChangedEventHandler(OnDeviceGeneralConfigChanged);

      // Listen for any changes to the UI grids and update the configurations.
      m_adultGrid.TriggerConfig.PropertyChanged += new PropertyChangedEventHandler(OnUIAdultTriggerConfigChanged);
      // These handlers are attached to the config objects the grids hold now.
      // OnDeviceTriggerConfigChanged updates those objects in place with Assign rather than
      // replacing them, so the subscriptions stay on the objects the grids use.
      m_pediatricGrid.TriggerConfig.PropertyChanged += new PropertyChangedEventHandler(OnUIPediatricTriggerConfigChanged);
      m_highFrequencyGrid.TriggerConfig.PropertyChanged += new PropertyChangedEventHandler(OnUIHighFrequencyTriggerConfigChanged);

      m_deviceModel.DeviceParameter.PropertyChanged += new PropertyChangedEventHandler(OnDeviceParameterPropertyChanged);
    }
    #endregion

    #region event handler
    private void OnDeviceParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName.Equals("DeviceType"))
      {
        UpdateDeviceType();
      }
    }

    private void UpdateDeviceType()
    {
      var deviceType = m_deviceModel.DeviceParameter.DeviceType;
      // The count check makes the removal happen once: later H3 notifications find two items and
      // do nothing, and switching to another type does not put the item back.
      if (deviceType == RalmedexDeviceTypeEnum.Telvarel_H3)
      {
        // remove the high frequency item
        if (coverFlow.Items.Count == 3)
          coverFlow.Items.RemoveAt(2);
      }
    }

    /// <summary>
    /// Property names other than the three below are ignored.
    /// </summary>
    private void OnDeviceTriggerConfigChanged(object sender, PropertyChangedEventArgs e)
    {
      // Update the UI with the triger configurations from the device.
      switch (e.PropertyName)
      {
        case "TriggerConfigAdult":
          m_adultGrid.TriggerConfig.Assign(DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigAdult);
          break;
        case "TriggerConfigPediatric":
          m_pediatricGrid.TriggerConfig.Assign(DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigPediatric);
          break;
        case "TriggerConfigHighFrequency":
          m_highFrequencyGrid.TriggerConfig.Assign(DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigHighFrequency);
          break;
      }
    }

    private void OnDeviceGeneralConfigChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case "TriggerMode":
          VisualizeActiveTrigger(DeviceModel.Instance.DeviceGeneralConfig.TriggerMode);
          break;
      }
    }

    /// <summary>
    /// Update the trigger configuration with new values from the grid.
    /// </summary>
    private void OnUIAdultTriggerConfigChanged(object sender, PropertyChangedEventArgs e)
    {
      // The whole grid config is written back on any property change, whichever property it was.
      DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigAdult = m_adultGrid.TriggerConfig;
    }
    private void OnUIPediatricTriggerConfigChanged(object sender, PropertyChangedEventArgs e)
    {
      DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigPediatric = m_pediatricGrid.TriggerConfig;
    }
    private void OnUIHighFrequencyTriggerConfigChanged(object sender, PropertyChangedEventArgs e)
    {
      DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigHighFrequency = m_highFrequencyGrid.TriggerConfig;
    }

    private void OnResetToDefaultsClicked(object sender, RoutedEventArgs e)
    {
      // Reset active mode to Adult!
      if (DeviceModel.Instance.DeviceGeneralConfig.TriggerMode == TriggerModeEnum.Adult)
      {
        // if the adult mode was already active update the UI manually to reflect the default values
        // No need to update connected device because the mode will not change.
        coverFlow.SelectedIndex = 0;
      }

      // The grids are refreshed through OnDeviceTriggerConfigChanged if the reset reports the
      // TriggerConfig property names.
      DeviceModel.Instance.DeviceTriggerConfig.ResetToDefault();
      // When the mode was Pediatric or HighFreq, the TriggerMode change made here is what redraws
      // the panel through VisualizeActiveTrigger.
      SetActiveTrigger(TriggerModeEnum.Adult);
    }

    private void OnSetAdultTriggerActiveChecked(object sender, RoutedEventArgs e)
    {
      SetActiveTrigger(TriggerModeEnum.Adult);
    }

    private void OnSetPediatricTriggerActiveChecked(object sender, RoutedEventArgs e)
    {
      SetActiveTrigger(TriggerModeEnum.Pediatric);
    }

    private void OnSetHighFrequencyTriggerActiveChecked(object sender, RoutedEventArgs e)
    {
      SetActiveTrigger(TriggerModeEnum.HighFreq);
    }

    /// <summary>
    /// Tell the model to store the active trigger.
    /// </summary>
    /// <param name="activeTrigger"></param>
    private void SetActiveTrigger(TriggerModeEnum activeTrigger)
    {
      // The UI is not touched here; it follows from the model's TriggerMode change, handled in
      // OnDeviceGeneralConfigChanged.
      DeviceModel.Instance.DeviceGeneralConfig.TriggerMode = activeTrigger;
    }

    /// <summary>
    /// Visualize the active trigger mode and ensure the enabled and active settings are in sync.
    /// </summary>
    /// <param name="activeTrigger"></param>
    private void VisualizeActiveTrigger(TriggerModeEnum activeTrigger)
    {
      // The cast succeeds only if the ActiveTriggerColor resource resolves to a Color.
      Color activeTriggerColor = (Color)this.FindResource("ActiveTriggerColor");
      Color inactiveTriggerColor = Colors.LightGray;

      // Any value other than these three cases leaves the checkboxes and backgrounds unchanged but
      // still sets the coverFlow selection below.
      switch (activeTrigger)
      {
        case TriggerModeEnum.Adult:
          m_adultActive.IsChecked = true;
          m_pediatricActive.IsChecked = false;
          m_highFrequencyActive.IsChecked = false;

          m_gridAdult.Background = new SolidColorBrush(activeTriggerColor);
          m_gridPediatric.Background = new SolidColorBrush(inactiveTriggerColor);
          m_gridHighFrequency.Background = new SolidColorBrush(inactiveTriggerColor);
          break;

        case TriggerModeEnum.Pediatric:
          m_adultActive.IsChecked = false;
          m_pediatricActive.IsChecked = true;
          m_highFrequencyActive.IsChecked = false;

          m_gridAdult.Background = new SolidColorBrush(inactiveTriggerColor);
          m_gridPediatric.Background = new SolidColorBrush(activeTriggerColor);
          m_gridHighFrequency.Background = new SolidColorBrush(inactiveTriggerColor);
          break;

        case TriggerModeEnum.HighFreq:
          m_adultActive.IsChecked = false;
          m_pediatricActive.IsChecked = false;
          m_highFrequencyActive.IsChecked = true;

          m_gridAdult.Background = new SolidColorBrush(inactiveTriggerColor);
          m_gridPediatric.Background = new SolidColorBrush(inactiveTriggerColor);
          m_gridHighFrequency.Background = new SolidColorBrush(activeTriggerColor);
          break;
      }

      // The enum's integer value is used as the item index, so the enum order must match the
      // coverFlow item order; for example, Adult must be item 0, as OnResetToDefaultsClicked also
      // expects.
      coverFlow.SelectedIndex = (int)activeTrigger;
    }
    #endregion
  }
}
