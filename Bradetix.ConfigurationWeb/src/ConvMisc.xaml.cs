/*
 * Keeps the miscellaneous settings panel in step with the shared DeviceModel singleton, which its
 * XAML bindings use as their data context. This code-behind only decides which controls are
 * enabled, visible or given which item lists. The constructor first sets the enable states from
 * the model's general config and from the checkboxes. It then subscribes to DeviceParameter and
 * DeviceGeneralConfig change events, so a new device type or oxygen option can show controls and
 * swap combo box lists. After that, the checkbox and combo box handlers keep each dependent
 * control's IsEnabled tied to the control that governs it.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

using Bradetix.ConfigurationWeb.Model;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DataVisualization.Chart;
using Telerik.Windows.Data;

namespace Bradetix.ConfigurationWeb
{
  public partial class ConvMisc : UserControl
  {
    #region member vars
    /// <summary>
    /// Refers to the same object as DeviceModel.Instance; only the constructor uses it, to set the
    /// layout root's data context and attach the change handlers.
    /// </summary>
    private DeviceModel m_deviceModel;
    #endregion

    #region construction
    /// <summary>
    /// ctor
    /// </summary>
    public ConvMisc()
    {
      InitializeComponent();

      DataContext = DeviceModel.Instance;

      // These run before the event subscriptions below, so the controls start out matching the
      // model at construction; later changes reach them only through the handlers.
      UpdateBaseFlowEnabled();
      UpdateOxygenConcentrationEnabled();
      UpdateDisplayDimmingEnabled();
      UpdateDisplayOffEnabled();
      
      // store own member
      m_deviceModel = DeviceModel.Instance;

      // set data context
      LayoutRoot.DataContext = m_deviceModel;

      // Device-type-specific layout is applied only from this event, because the constructor never
      // calls UpdateDeviceType directly.
      m_deviceModel.DeviceParameter.PropertyChanged += new PropertyChangedEventHandler(OnDeviceParameterPropertyChanged);
      m_deviceModel.DeviceGeneralConfig.PropertyChanged += new PropertyChangedEventHandler(OnDeviceGeneralConfigPropertyChanged);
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

    private void OnDeviceGeneralConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // The H3 gas type list is reassigned when the oxygen option toggles, so the combo box picks
      // up the list as it stands after the change; for any other device type the current
      // ItemsSource is left alone.
      if (e.PropertyName.Equals("OxygenOptionEnabled") && DeviceModel.Instance.DeviceParameter.DeviceType == RalmedexDeviceTypeEnum.Telvarel_H3)
      {
        comboBoxGasType.ItemsSource = DeviceModel.Instance.DeviceGeneralConfig.GasTypeListH3;
      }
    }

    private void UpdateDeviceType()
    {
      // Controls are only ever made Visible here. An H3 gets pressure compensation, graphical
      // resolution and the H3 gas and volume lists, an H5 gets only graphical resolution, and any
      // other type changes nothing.
      if (DeviceModel.Instance.DeviceParameter.DeviceType == RalmedexDeviceTypeEnum.Telvarel_H3)
      {
        // H3.3 H5.4 and higher supports pressure compensation 
        m_TextPressureCompensation.Visibility = Visibility.Visible;
        comboBoxPressureCompensation.Visibility = Visibility.Visible;

        // H3.3 H5.4 and higher supports graphical resolution
        m_TextGraphicalResolution.Visibility = Visibility.Visible;
        comboBoxXAxisScale.Visibility = Visibility.Visible;

        // H3.3 H5.4 and higher uses other lists
        comboBoxGasType.ItemsSource = DeviceModel.Instance.DeviceGeneralConfig.GasTypeListH3;
        comboBoxVolumeStandard.ItemsSource = DeviceModel.Instance.DeviceGeneralConfig.VolumeStandardListH3;
      }
      else if (DeviceModel.Instance.DeviceParameter.DeviceType == RalmedexDeviceTypeEnum.Telvarel_H5)
      {
        m_TextGraphicalResolution.Visibility = Visibility.Visible;
        comboBoxXAxisScale.Visibility = Visibility.Visible;
      }
    }
    #endregion

    #region event handler
    /// <summary>
    /// Reads the model's flag rather than the checkbox; afterwards OnBaseFlowChecked and
    /// OnBaseFlowUnchecked keep the value box in step.
    /// </summary>
    private void UpdateBaseFlowEnabled()
    {
      // update baseflow control
      var baseFlowEnabled = DeviceModel.Instance.DeviceGeneralConfig.BaseFlowEnabled;
      numericBaseflowValue.IsEnabled = baseFlowEnabled;
    }

    private void UpdateOxygenConcentrationEnabled()
    {
      // update oxygen concentration control
      var oxygenConcEnabled = IsOxygenConcentrationEnabled();
      numericGasTypeOxygenConc.IsEnabled = oxygenConcEnabled;
    }

    private void UpdateDisplayDimmingEnabled()
    {
      var displayDimmingEnabled = DeviceModel.Instance.DeviceGeneralConfig.DisplayDimmingEnabled;
      comboBoxDisplayDimmingTimeout.IsEnabled = displayDimmingEnabled;
    }

    /// <summary>
    /// Example: with dimming checked and display off unchecked, the display-off checkbox is enabled
    /// but its timeout combo box is disabled; with dimming unchecked, both are disabled whatever
    /// the display-off box holds.
    /// </summary>
    private void UpdateDisplayOffEnabled()
    {
      // As in the dimming Checked and Unchecked handlers, display off can be set only while
      // dimming is checked.
      checkboxDisplayOffEnabled.IsEnabled = (checkboxDisplayDimmingEnabled.IsChecked == true);
      comboBoxDisplayOffTimeout.IsEnabled = checkboxDisplayOffEnabled.IsEnabled && (checkboxDisplayOffEnabled.IsChecked == true);
    }

    private void OnBaseFlowChecked(object sender, RoutedEventArgs e)
    {
      numericBaseflowValue.IsEnabled = true;
    }

    private void OnBaseFlowUnchecked(object sender, RoutedEventArgs e)
    {
      numericBaseflowValue.IsEnabled = false;
    }

    /// <summary>
    /// Re-evaluates from the model's GasType, not from the event arguments.
    /// </summary>
    private void OnGasTypeChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
    {
      UpdateOxygenConcentrationEnabled();
    }

    private void OnDisplayDimmingChecked(object sender, RoutedEventArgs e)
    {
      comboBoxDisplayDimmingTimeout.IsEnabled = true;
      checkboxDisplayOffEnabled.IsEnabled = true;
      // Re-enabling dimming restores the display-off timeout only if its checkbox is still
      // checked, which matches the rule in UpdateDisplayOffEnabled.
      if (checkboxDisplayOffEnabled.IsChecked == true)
      {
        comboBoxDisplayOffTimeout.IsEnabled = true;
      }
    }

    private void OnDisplayDimmingUnchecked(object sender, RoutedEventArgs e)
    {
      comboBoxDisplayDimmingTimeout.IsEnabled = false;
      checkboxDisplayOffEnabled.IsEnabled = false;
      comboBoxDisplayOffTimeout.IsEnabled = false;
    }

    private void OnDisplayOffChecked(object sender, RoutedEventArgs e)
    {
      comboBoxDisplayOffTimeout.IsEnabled = true;
    }

    private void OnDisplayOffUnchecked(object sender, RoutedEventArgs e)
    {
      comboBoxDisplayOffTimeout.IsEnabled = false;
    }
    #endregion

    #region utilities
    /// <summary>
    /// True only for AirO2xMan, HeO2xMan and N2OxO2xMan; every other gas type, including any enum
    /// value added later, disables the oxygen concentration entry.
    /// </summary>
    private bool IsOxygenConcentrationEnabled()
    {
      var gasType = DeviceModel.Instance.DeviceGeneralConfig.GasType;
      if ((GasTypeEnum.AirO2xMan == gasType) ||
          (GasTypeEnum.HeO2xMan == gasType) ||
          (GasTypeEnum.N2OxO2xMan == gasType))
        return true;

      return false;
    }
    #endregion
  }
}
