/*
 * Enables or disables the general-settings inputs that depend on other settings: the base flow
 * value, oxygen concentration, the dimming timeout and the display-off controls. At construction
 * the Update methods read the model. After that, the check and uncheck handlers set the same
 * controls straight from the event, so both paths must keep the same rules. Display off depends on
 * dimming, and the oxygen concentration field depends on the gas type.
 */
using System.Windows.Controls;
using Bradetix.ProfileEditor.Model;
using Telerik.Windows.Controls;
using System.Windows;

namespace Bradetix.ProfileEditor
{
  public partial class ConvMisc : UserControl
  {
    public ConvMisc ()
    {
      this.InitializeComponent ();
			this.DataContext = DeviceModel.Instance;
			this.UpdateBaseFlowEnabled();
			this.UpdateOxygenConcentrationEnabled();
      this.UpdateDisplayDimmingEnabled();
      this.UpdateDisplayOffEnabled();
    }

		#region Private Methods

    private void UpdateBaseFlowEnabled()
		{
			bool isEnabled = DeviceModel.Instance.DeviceGeneralConfig.BaseFlowEnabled;
			this.numericBaseflowValue.IsEnabled = isEnabled;
		}

		private void UpdateOxygenConcentrationEnabled()
		{
			bool isEnabled = this.IsOxygenConcentrationEnabled();
			this.numericGasTypeOxygenConc.IsEnabled = isEnabled;
		}

    private void UpdateDisplayDimmingEnabled()
		{
			bool isEnabled = DeviceModel.Instance.DeviceGeneralConfig.DisplayDimmingEnabled;
			this.comboBoxDisplayDimmingTimeout.IsEnabled = isEnabled;
		}

    private void UpdateDisplayOffEnabled()
		{
      // Display-off settings depend on dimming: the checkbox is enabled only while dimming is on
      // in the model. Its timeout is enabled only while display off is also enabled and checked.
      this.checkboxDisplayOffEnabled.IsEnabled = DeviceModel.Instance.DeviceGeneralConfig.DisplayDimmingEnabled;
			this.comboBoxDisplayOffTimeout.IsEnabled = this.checkboxDisplayOffEnabled.IsEnabled && this.checkboxDisplayOffEnabled.IsChecked == true;
		}

    #endregion

    #region Event Handlers

    private void OnBaseFlowChecked(object sender, RoutedEventArgs e)
		{
			this.numericBaseflowValue.IsEnabled = true;
		}

		private void OnBaseFlowUnchecked(object sender, RoutedEventArgs e)
		{
			this.numericBaseflowValue.IsEnabled = false;
		}

		private void OnGasTypeChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
		{
			// The gas type is read from DeviceModel.Instance, not from the sender, so the result
			// follows whatever value the model holds when the selection changes.
			this.UpdateOxygenConcentrationEnabled();
		}

    private void OnDisplayDimmingChecked(object sender, RoutedEventArgs e)
		{
      this.comboBoxDisplayDimmingTimeout.IsEnabled = true;
      this.checkboxDisplayOffEnabled.IsEnabled = true;
      // The display-off timeout is enabled again only if its checkbox is still checked, which
      // matches UpdateDisplayOffEnabled.
      if(this.checkboxDisplayOffEnabled.IsChecked == true)
        this.comboBoxDisplayOffTimeout.IsEnabled = true;
		}

    private void OnDisplayDimmingUnchecked(object sender, RoutedEventArgs e)
		{
			this.comboBoxDisplayDimmingTimeout.IsEnabled = false;
      this.checkboxDisplayOffEnabled.IsEnabled = false;
      // Turning dimming off disables the whole display-off chain, whatever the state of its
      // checkbox.
      this.comboBoxDisplayOffTimeout.IsEnabled = false;
		}

    private void OnDisplayOffChecked(object sender, RoutedEventArgs e)
		{
      this.comboBoxDisplayOffTimeout.IsEnabled = true;
		}

    private void OnDisplayOffUnchecked(object sender, RoutedEventArgs e)
		{
      this.comboBoxDisplayOffTimeout.IsEnabled = false;
		}

    #endregion

		private bool IsOxygenConcentrationEnabled()
		{
			GasTypeEnum gasType = DeviceModel.Instance.DeviceGeneralConfig.GasType;
			// Only these three gas types enable the oxygen concentration field; every other value
			// returns false.
			if(GasTypeEnum.AirO2xMan == gasType || GasTypeEnum.HeO2xMan == gasType ||
				 GasTypeEnum.N2OxO2xMan == gasType)
			{
				return true;
			}
			return false;
		}
  }
}
