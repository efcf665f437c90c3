/*
 * Shows three trigger configurations (adult, pediatric, high frequency) in grids and keeps them in
 * step with the shared device model in both directions. Model changes arrive through
 * PropertyChanged handlers that refresh a grid's config or the highlighted mode, while edits to a
 * grid's config are written back to the matching model property. The active mode is held only in
 * the model's general config. The check handlers and the reset button write it there, and
 * VisualizeActiveTrigger redraws the check boxes, backgrounds and cover flow selection from it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Bradetix.ProfileEditor
{
	public partial class ConvTriggers : UserControl
	{
		#region Constructor

  		public ConvTriggers()
		{
			InitializeComponent();

        	// Prepare watchers on device model
			m_adultGrid.TriggerConfig        = Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigAdult;
			m_pediatricGrid.TriggerConfig    = Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigPediatric;
			m_highFrequencyGrid.TriggerConfig = Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigHighFrequency;

			// Highlight active trigger
			VisualizeActiveTrigger(Model.DeviceModel.Instance.DeviceGeneralConfig.TriggerMode);

			// Attach handler to update the UI when underlying data changes
			Model.DeviceModel.Instance.DeviceTriggerConfig.PropertyChanged += OnDeviceTriggerConfigChanged;	// Data -> UI
			Model.DeviceModel.Instance.DeviceGeneralConfig.PropertyChanged  += OnDeviceGeneralConfigChanged;	// Data -> UI

			// Atatch handler to update underlying data when UI changes
			m_adultGrid.TriggerConfig.PropertyChanged        += OnUIAdultTriggerConfigChanged;			// UI -> Data
			m_pediatricGrid.TriggerConfig.PropertyChanged    += OnUIPediatricTriggerConfigChanged;		// UI -> Data
			m_highFrequencyGrid.TriggerConfig.PropertyChanged += OnUIHighFrequencyTriggerConfigChanged;	// UI -> Data
		}

		#endregion Constructor

		#region Event Handlers

		// Update UI when Device model is updated
		private void OnDeviceTriggerConfigChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "TriggerConfigAdult":
					// Assign is called on the grid's existing config rather than replacing it, so
					// the handlers attached to that object in the constructor keep firing; other
					// property names are ignored.
					m_adultGrid.TriggerConfig.Assign(Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigAdult);
					break;
				case "TriggerConfigPediatric":
					m_pediatricGrid.TriggerConfig.Assign(Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigPediatric);
					break;
		        case "TriggerConfigHighFrequency":
					m_highFrequencyGrid.TriggerConfig.Assign(Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigHighFrequency);
					break;
			}		
		}

		// Update UI when Device model is updated
		private void OnDeviceGeneralConfigChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			switch(e.PropertyName)
			{
				case "TriggerMode":
					VisualizeActiveTrigger(Model.DeviceModel.Instance.DeviceGeneralConfig.TriggerMode);
					break;
			}		
		}

		// When UI changes, update device model
		private void OnUIAdultTriggerConfigChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigAdult = m_adultGrid.TriggerConfig;
		}

		private void OnUIPediatricTriggerConfigChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigPediatric = m_pediatricGrid.TriggerConfig;
		}

		private void OnUIHighFrequencyTriggerConfigChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			Model.DeviceModel.Instance.DeviceTriggerConfig.TriggerConfigHighFrequency = m_highFrequencyGrid.TriggerConfig;
		}

		private void OnResetToDefaultsClicked(object sender, RoutedEventArgs e)
		{
			// Get the defaults from the device and refresh the UI
			if(Model.DeviceModel.Instance.DeviceGeneralConfig.TriggerMode == TriggerModeEnum.Adult)
			{
				// When the mode is already Adult, setting Adult again below is not a change of
				// mode, so the cover flow is put on its first entry here directly.
				this.coverFlow.SelectedIndex = 0;
			}
			// The model's trigger configs are reset first, and the grids take the new values
			// through OnDeviceTriggerConfigChanged when the model reports them.
			Model.DeviceModel.Instance.DeviceTriggerConfig.ResetToDefault();		
			SetActiveTrigger(TriggerModeEnum.Adult);
		}

		// Since the three trigger modes (Adult/Pediatric/HighFreq) pertain to the same parameters,
		// the don't make sense if used simultaneously.
		// This handler below set the active trigger and reconfigered the device parameters
		// accordingly.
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
		/// Only the model is written; the check boxes, backgrounds and cover flow follow through
		/// OnDeviceGeneralConfigChanged when the model raises TriggerMode.
		/// </summary>
		private void SetActiveTrigger(TriggerModeEnum activeTrigger)
		{
			Model.DeviceModel.Instance.DeviceGeneralConfig.TriggerMode = activeTrigger;
		}

		private void VisualizeActiveTrigger(TriggerModeEnum activeTrigger)
		{
			// The active color comes from the resource keyed ActiveTriggerColor and the inactive
			// one is fixed light gray; each case checks one box and paints only its own grid
			// active.
			Color activeColor = (Color)this.FindResource("ActiveTriggerColor");
			Color inactiveColor = Colors.LightGray;
			// A mode outside the three cases leaves boxes and backgrounds as they were but still
			// moves the cover flow.
			switch(activeTrigger)
			{
				case TriggerModeEnum.Adult:
					m_adultActive.IsChecked        = true;
					m_pediatricActive.IsChecked    = false;
					m_highFrequencyActive.IsChecked = false;
					m_gridAdult.Background         = new SolidColorBrush(activeColor);
					m_gridPediatric.Background     = new SolidColorBrush(inactiveColor);
					m_gridHighFrequency.Background = new SolidColorBrush(inactiveColor);
					break;
				case TriggerModeEnum.Pediatric:
					m_adultActive.IsChecked        = false;
					m_pediatricActive.IsChecked    = true;
					m_highFrequencyActive.IsChecked = false;
					m_gridAdult.Background         = new SolidColorBrush(inactiveColor);
					m_gridPediatric.Background     = new SolidColorBrush(activeColor);
					m_gridHighFrequency.Background = new SolidColorBrush(inactiveColor);
					break;
				case TriggerModeEnum.HighFreq:
					m_adultActive.IsChecked        = false;
					m_pediatricActive.IsChecked    = false;
					m_highFrequencyActive.IsChecked = true;
					m_gridAdult.Background         = new SolidColorBrush(inactiveColor);
					m_gridPediatric.Background     = new SolidColorBrush(inactiveColor);
					m_gridHighFrequency.Background = new SolidColorBrush(activeColor);
					break;
			}

			// The enum's numeric value is used as the cover flow index, so item order must match
			// the enum; Adult is index 0, as the reset handler also assumes.
			this.coverFlow.SelectedIndex = (int)activeTrigger;
		}

		#endregion Event Handlers
	}
}
