using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Net;

using System.Windows.Input;
using System.Windows.Media.Animation;
using Bradetix.ConfigurationWeb;

using Bradetix.ConfigurationWeb.Model;
using Bradetix.ConfigurationWeb.Remoting;

namespace Bradetix.ConfigurationWeb
{
    /// <summary>
    /// Code behind View for ConvInterface.xaml
    /// </summary>
    public partial class ConvInterface : UserControl
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ConvInterface()
        {
            InitializeComponent();

            // Every text binding is Explicit, so typed text stays only in the box until
            // UpdateSource runs or the DataContext is reset.
            DataContext = DeviceModel.Instance;
            comboBoxIpMode.SelectionChanged += OnEthernetIpModeSelectionChanged;

            ethernetIpAddress.KeyDown += new System.Windows.Input.KeyEventHandler(OnKeyDown);
            ethernetIpMask.KeyDown += new System.Windows.Input.KeyEventHandler(OnKeyDown);

            // When the connection becomes Connected or Disconnected, any pending edit on this page
            // is dropped.
            DeviceModel.Instance.ConnectionStateMachine.ConnectionStateChanged += OnConnectionStateChanged;

            bool configured = DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode == EthernetIpModeEnum.Config;
            UpdateConfiguredEthernetControlsVisibility(configured);
        }

        /// <summary>
        /// Specific to UART Configured IP controls, show them only when proper mode is selected
        /// </summary>        
        private void OnEthernetIpModeSelectionChanged(object sender, Telerik.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (comboBoxIpMode.SelectedItem != null)
            {
                // The combo items must be EthernetIpModeEnum values, or this cast throws.
                bool configured = (EthernetIpModeEnum)comboBoxIpMode.SelectedItem == EthernetIpModeEnum.Config;
                UpdateConfiguredEthernetControlsVisibility(configured);

                // The warning appears only when the selection differs from the stored mode.
                // Picking the stored mode again leaves it as it is.
                if ((EthernetIpModeEnum)comboBoxIpMode.SelectedItem != DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode)
                {
                    ShowWarning();
                }
            }            
        }
        
        /// <summary>
        /// Updates the view by showing the warning UI
        /// </summary>
        private void ShowWarning()
        {
            m_ethernetErrorText.Text = "";
            m_ethernetWarningGrid.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Updates the view by hiding the warning UI
        /// </summary>        
        private void HideWarning()
        {
            m_ethernetWarningGrid.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Updates the view by showing/hiding  related controls visibility
        /// </summary>        
        private void UpdateConfiguredEthernetControlsVisibility(bool enabled)
        {
            Visibility visibility = enabled ? Visibility.Visible : Visibility.Collapsed;

            ethernetIpAddress.Visibility = visibility;
            ethernetIpAddressPrompt.Visibility = visibility;
            ethernetIpMask.Visibility = visibility;
            ethernetIpMaskPrompt.Visibility = visibility;
        }

        /// <summary>
        /// When a key is pressed show a warning if enter, if escape
        /// force the refresh of binding, so the old value is shown
        /// </summary>        
        private void OnKeyDown(object sender, KeyEventArgs e)
        {            
            // This runs for every key, including Escape, which hides the warning again just below.
            ShowWarning();
            if (e.Key == Key.Enter)
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    BindingExpression be = textBox.GetBindingExpression(TextBox.TextProperty);
                    // Enter pushes only this box's text into the model. The other box keeps its
                    // unsaved text.
                    be.UpdateSource();
                }
            }
            else if (e.Key == Key.Escape)
            {                
                HideWarning();
                ForceRefreshBinding();
            }            
        }

        /// <summary>
        /// Refreshes the view by updating controls binding
        /// </summary>        
        private void ForceRefreshBinding()
        {
            // Setting the DataContext to null and back makes the Explicit bindings re-read the
            // model, so unsaved text is discarded.
            DataContext = null;
            DataContext = DeviceModel.Instance;

            // Refresh IpMode combo value
            comboBoxIpMode.SelectionChanged -= OnEthernetIpModeSelectionChanged;
            // The handler is detached while the stored mode is restored, so that restoring it does
            // not raise the warning again.
            comboBoxIpMode.SelectedValue = DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode;
            comboBoxIpMode.SelectionChanged += OnEthernetIpModeSelectionChanged;

            bool configured = DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode == EthernetIpModeEnum.Config;
            UpdateConfiguredEthernetControlsVisibility(configured);
        }
                
        /// <summary>
        /// Handles Apply button clicked
        /// </summary>
        private void OnApplyEthernetConfigClicked(object sender, RoutedEventArgs e)
        {
            m_ethernetErrorText.Text = "";
            var mode = (EthernetIpModeEnum)comboBoxIpMode.SelectedItem;
            if (mode == EthernetIpModeEnum.Config)
            {
                uint ipMaskUintValue = 0;
                try
                {
                    ipMaskUintValue = BitConverter.ToUInt32(IPAddress.Parse(ethernetIpMask.Text).GetAddressBytes(), 0);
                    if (ipMaskUintValue != 0)
                    {
                        // The mask is checked before the address. If the mask fails, the address
                        // is never looked at; the mask is stored only with the address below.
                        VisualStateManager.GoToState(ethernetIpMask, "Valid", true);
                    }
                    else
                    {
                        VisualStateManager.GoToState(ethernetIpMask, "InvalidFocused", true);
                        m_ethernetErrorText.Text = "Subnet Mask 0.0.0.0 is not valid";
                        return;
                    }                 
                }
                catch (FormatException exp)
                {                    
                    VisualStateManager.GoToState(ethernetIpMask, "InvalidFocused", true);
                    m_ethernetErrorText.Text = exp.Message;
                    return;
                }

                uint ipAddrUintValue = 0;
                try
                {
                    // For the address, only whether it parses is checked.
                    ipAddrUintValue = BitConverter.ToUInt32(IPAddress.Parse(ethernetIpAddress.Text).GetAddressBytes(), 0);
                    DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMask = ethernetIpMask.Text;
                    DeviceModel.Instance.DeviceGeneralConfig.EthernetIpAddr = ethernetIpAddress.Text;
                    VisualStateManager.GoToState(ethernetIpAddress, "Valid", true);
                }
                catch (FormatException exp)
                {
                    VisualStateManager.GoToState(ethernetIpAddress, "InvalidFocused", true);
                    m_ethernetErrorText.Text = exp.Message;
                    return;
                }
            }            
            // The mode is stored only after both fields pass. For any mode other than Config,
            // neither field is checked.
            DeviceModel.Instance.DeviceGeneralConfig.EthernetIpMode = mode;
            m_ethernetErrorText.Text = "Settings saved. Reconnect the WebConfig Tool with the new IP address!";
            // After a save the grid shows only the reconnect message. Cancel becomes visible again
            // only when the edit is cancelled.
            m_buttonCancel.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Cancels action and updates view back to the current value.
        /// </summary>
        private void OnCancelEthernetConfigClicked(object sender, RoutedEventArgs e)
        {
            HideWarning();
            VisualStateManager.GoToState(ethernetIpMask, "Valid", true);
            VisualStateManager.GoToState(ethernetIpAddress, "Valid", true);
            ForceRefreshBinding();
            m_buttonCancel.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Handles Unloaded which cancels action and updates view back to the current value.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The cancel handler does not use sender or the event args, so passing nulls is fine.
            OnCancelEthernetConfigClicked(null, null);
        }

        /// <summary>
        /// Handles ConnectionStateMachine.ConnectionStateChanged for cancels the Ethernet conf
        /// </summary>
        private void OnConnectionStateChanged(object sender, ConnectionStateMachine.ConnectionStateEnum newState)
        {
            if (newState == ConnectionStateMachine.ConnectionStateEnum.Connected
                || newState == ConnectionStateMachine.ConnectionStateEnum.Disconnected)
            {
                OnCancelEthernetConfigClicked(null, null);
            }
        }
    }
}
