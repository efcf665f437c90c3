/*
 * Edits the device's Ethernet IP mode, address and subnet mask, bound to the shared
 * DeviceModel.Instance. On each text change the address check runs and then the mask check. Each
 * check writes the model only when its text parses, and in Config mode it sets the IP mode last.
 * The address and mask boxes are shown only while the mode is Config. Escape, Cancel and unloading
 * rebind to the model through ForceRefreshBinding, which drops text that was never accepted.
 */
using System;
using System.Windows.Controls;
using Bradetix.ProfileEditor.Model;
using Telerik.Windows.Controls;
using System.Windows.Input;
using System.Net;
using System.Windows;

namespace Bradetix.ProfileEditor
{

  public partial class ConvInterface : UserControl
  {
    public ConvInterface ()
    {
      this.InitializeComponent ();
			this.DataContext = DeviceModel.Instance;
			// The mode handler is attached in code so that ForceRefreshBinding can detach it and
			// reattach it around its own change of the selection.
			this.comboBoxIpMode.SelectionChanged += this.OnEthernetIpModeSelectionChanged;
			this.ethernetIpAddress.TextChanged += this.OnTextChanged;
			this.ethernetIpMask.TextChanged += this.OnTextChanged;
			this.ethernetIpAddress.KeyDown += this.OnKeyDown;
			this.ethernetIpMask.KeyDown += this.OnKeyDown;
			bool isEditable = DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode == EthernetIpModeEnum.Config;
			this.UpdateConfiguredEthernetControlsVisibility(isEditable);
    }

    #region EventHandlers

    private void OnEthernetIpModeSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
    {
	    // A null selection is skipped, and visibility stays as it was.
	    if (this.comboBoxIpMode.SelectedItem != null)
	    {
			bool isEditable = (EthernetIpModeEnum)this.comboBoxIpMode.SelectedItem == EthernetIpModeEnum.Config;
			this.UpdateConfiguredEthernetControlsVisibility(isEditable);
	    }
    }

    #endregion

	private void ShowWarning()
	{
		// The error text is cleared when the area appears, so a message shows only after the next
		// check writes one.
		this.m_ethernetErrorText.Text = "";
		this.m_ethernetWarningGrid.Visibility = Visibility.Visible;
	}

    private void HideWarning()
	{
		this.m_ethernetWarningGrid.Visibility = Visibility.Collapsed;
	}

    private void UpdateConfiguredEthernetControlsVisibility(bool enabled)
    {
		Visibility visibility = enabled ? Visibility.Visible : Visibility.Collapsed;
		this.ethernetIpAddress.Visibility = visibility;
		this.ethernetIpAddressPrompt.Visibility = visibility;
		this.ethernetIpMask.Visibility = visibility;
		this.ethernetIpMaskPrompt.Visibility = visibility;
    }

    private void OnTextChanged(object sender, RoutedEventArgs e)
    {
      var textBox = sender as TextBox;
      if (textBox != null)
      {
        // The bindings are Explicit, so only the checks below write a text to the model, and only
        // a valid one; Escape and Cancel reload the last valid text. This check clears the error
        // text, so it must run before the mask check or the mask message would be lost.
        this.VerifyEthernetIpAddress();
        this.VerifyEthernetSubnetMask();
      }
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
      // Every key, Escape included, first shows the warning; Escape then hides it again and
      // reloads the model values.
      this.ShowWarning();
      if (e.Key == Key.Escape)
      {
        this.HideWarning();
        this.ForceRefreshBinding();
      }
    }

    private void ForceRefreshBinding()
    {
      // Setting DataContext to null and back makes each binding re-read DeviceModel.Instance,
      // replacing text that was never written to the model.
      this.DataContext = null;
      this.DataContext = DeviceModel.Instance;
      // Detaching the handler keeps this programmatic selection from raising
      // OnEthernetIpModeSelectionChanged; visibility is updated below from the model instead.
      this.comboBoxIpMode.SelectionChanged -= this.OnEthernetIpModeSelectionChanged;
      this.comboBoxIpMode.SelectedValue = DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode;
      this.comboBoxIpMode.SelectionChanged += this.OnEthernetIpModeSelectionChanged;
      bool isEditable = DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode == EthernetIpModeEnum.Config;
      this.UpdateConfiguredEthernetControlsVisibility(isEditable);
    }

    private void VerifyEthernetSubnetMask()
    {
      var ipMode = (EthernetIpModeEnum)this.comboBoxIpMode.SelectedItem;
      if (ipMode == EthernetIpModeEnum.Config)
      {
				try
				{
					if (BitConverter.ToUInt32(IPAddress.Parse(this.ethernetIpMask.Text).GetAddressBytes(), 0) != 0)
					{
						DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMask = this.ethernetIpMask.Text;
						VisualStateManager.GoToState(this.ethernetIpMask, "Valid", true);
					}
					else
					{
						VisualStateManager.GoToState(this.ethernetIpMask, "InvalidFocused", true);
                        this.m_ethernetErrorText.Text = "Subnet Mask 0.0.0.0 is not valid";
                        return;
					}
				}
				catch (FormatException e)
				{
					VisualStateManager.GoToState(this.ethernetIpMask, "InvalidFocused", true);
                    this.m_ethernetErrorText.Text = e.Message;
                    return;
				}
      }
			// This line runs only when the mode is not Config or the mask was accepted, so a
			// rejected mask also leaves the model's mode unchanged.
			DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode = ipMode;
    }

    private void VerifyEthernetIpAddress()
    {
      this.m_ethernetErrorText.Text = "";
      var ipMode = (EthernetIpModeEnum)this.comboBoxIpMode.SelectedItem;
			if (ipMode == EthernetIpModeEnum.Config)
			{
				try
				{
					BitConverter.ToUInt32(IPAddress.Parse(this.ethernetIpAddress.Text).GetAddressBytes(), 0);
					DeviceModel.Instance.DeviceGeneralConfig.EthernetIpAddr = this.ethernetIpAddress.Text;
					VisualStateManager.GoToState(this.ethernetIpAddress, "Valid", true);
				}
				catch (FormatException e)
				{
					VisualStateManager.GoToState(this.ethernetIpAddress, "InvalidFocused", true);
                    this.m_ethernetErrorText.Text = e.Message;
	        		return;
				}
			}
			DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode = ipMode;
    }

    private void OnCancelEthernetConfigClicked(object sender, RoutedEventArgs e)
    {
      this.HideWarning();
      VisualStateManager.GoToState(this.ethernetIpMask, "Valid", true);
      VisualStateManager.GoToState(this.ethernetIpAddress, "Valid", true);
      this.ForceRefreshBinding();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      // Leaving the control runs the same reset as Cancel; that handler does not read its
      // arguments, so nulls are passed.
      this.OnCancelEthernetConfigClicked(null, null);
    }
		
  }
}
