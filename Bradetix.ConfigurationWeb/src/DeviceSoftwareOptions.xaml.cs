/*
 * Code-behind for a control where the user types numeric activation codes for four software
 * options (oxygen, monitoring, TSI4000 protocol, FlowLab) and passes each code to the command
 * object of the shared DeviceModel singleton. The constructor binds the layout to that singleton
 * and subscribes to change notifications on its general configuration and device parameter
 * objects. Those handlers switch each option row between a locked "activated" state and an
 * editable state, and collapse some rows for one device type. After every activation click a busy
 * indicator is shown for two seconds by a one-shot timer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Bradetix.ConfigurationWeb.Model;
using System.ComponentModel;
using Telerik.Windows.Controls;

namespace Bradetix.ConfigurationWeb
{
    public partial class DeviceSoftwareOptions : UserControl
    {
        // Setfield for view model class (device model)
        DeviceModel m_deviceModel;

        // Constructor
        public DeviceSoftwareOptions()
        {
            // Named controls such as LayoutRoot and the text boxes are only assigned inside
            // InitializeComponent, so it must run before anything below touches them.
            InitializeComponent();

            // Use singleton pattern
            m_deviceModel = DeviceModel.Instance;
            // Bindings in the XAML resolve against the singleton, so every instance of this
            // control shows the same shared data.
            LayoutRoot.DataContext = m_deviceModel;

            // register model data changed
            Model.DeviceModel.Instance.DeviceGeneralConfig.PropertyChanged += OnDeviceConfigPropertyChanged;
            m_deviceModel.DeviceParameter.PropertyChanged += OnDeviceParameterPropertyChanged;
        }


        #region Click event handler functions

        /// <summary>
        /// OnActivateOxygenClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnActivateOxygenClicked(object sender, RoutedEventArgs e)
        {
            // TryParse fails on empty text, non-digits or values outside -32768..32767, e.g.
            // "40000", and then no command is issued and the typed text stays in the box.
            short keyValue = 0;
            if (short.TryParse(m_codeOxygen.Text, out keyValue))
            {
                // The box is cleared only after a code parsed and was handed to the command
                // object.
                Model.DeviceModel.Instance.DeviceCommand.ActiveOxygenOption(keyValue);

                // clear text box
                m_codeOxygen.Text = "";
            }

            // Runs whether or not the code parsed, so the busy indicator appears even for invalid
            // input.
            VisualizeActivation();
        }


        /// <summary>
        /// OnActivateMonitoringClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnActivateMonitoringClicked(object sender, RoutedEventArgs e)
        {
            // Same parse rule as the oxygen handler: only a value that fits in a short is passed
            // on.
            short keyValue = 0;
            if (short.TryParse(m_codeMonitoring.Text, out keyValue))
            {
                Model.DeviceModel.Instance.DeviceCommand.ActiveMonitoringOption(keyValue);

                // clear text box
                m_codeMonitoring.Text = "";
            }

            // Shown regardless of the parse result, as in the other handlers.
            VisualizeActivation();
        }


        /// <summary>
        /// OnActivateTSI4000ProtocolClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnActivateTSI4000ProtocolClicked(object sender, RoutedEventArgs e)
        {
            // A failed parse leaves the text box untouched.
            short keyValue = 0;
            if (short.TryParse(m_codeTSI4000Protocol.Text, out keyValue))
            {
                Model.DeviceModel.Instance.DeviceCommand.ActiveTSI4000ProtocolOption(keyValue);

                // clear text box
                m_codeTSI4000Protocol.Text = "";
            }
            // Busy indicator for the TSI4000 row, shown even when nothing was sent.
            VisualizeActivation();
        }


        /// <summary>
        /// OnActivateFlowLabClicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OnActivateFlowLabClicked(object sender, RoutedEventArgs e)
        {
            // Same short-range check as the other three options.
            short keyValue = 0;
            if (short.TryParse(m_codeFlowLab.Text, out keyValue))
            {
                Model.DeviceModel.Instance.DeviceCommand.ActiveFlowLabOption(keyValue);

                // clear text box
                m_codeFlowLab.Text = "";
            }
            // Busy indicator for the FlowLab row, shown even when nothing was sent.
            VisualizeActivation();
        }

        #endregion

        #region PropertyChanged event handler

        /// <summary>
        /// Maps each of the four option flags to the method that refreshes its row; any other
        /// property name is ignored.
        /// </summary>
        private void OnDeviceConfigPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("OxygenOptionEnabled"))
            {
                UpdateOxygenOption();
            }
            else if (e.PropertyName.Equals("MonitoringOptionEnabled"))
            {
                UpdateMonitoringOption();
            }
            else if (e.PropertyName.Equals("TSI4000ProtocolOptionEnabled"))
            {
                UpdateTSI4000ProtocolOption();
            }
            else if (e.PropertyName.Equals("FlowLabOptionEnabled"))
            {
                UpdateFlowLabOption();
            }
        }

        #endregion


        /// <summary>
        /// OnDeviceParameterPropertyChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeviceParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a DeviceType change triggers a layout update; other parameters are ignored
            // here.
            if (e.PropertyName.Equals("DeviceType"))
            {
                UpdateDeviceType();
            }
        }


        /// <summary>
        /// UpdateDeviceType
        /// </summary>
        private void UpdateDeviceType()
        {
            // Rows collapsed in this branch are not made visible again by this method when the
            // device type later changes.
            RalmedexDeviceTypeEnum deviceType = m_deviceModel.DeviceParameter.DeviceType;
            // Only Telvarel_H3 collapses rows. The oxygen row is never collapsed here.
            if (deviceType == RalmedexDeviceTypeEnum.Telvarel_H3)
            {
                // hide monitoring option
                m_TextMonitoring.Visibility = Visibility.Collapsed;
                // Label, code box and button are collapsed together so the whole row takes no
                // space.
                m_codeMonitoring.Visibility = Visibility.Collapsed;
                m_buttonMonitoring.Visibility = Visibility.Collapsed;

                // hide TSI4000 protocol option
                m_buttonTSI4000Protocl.Visibility = Visibility.Collapsed;
                m_TextTSI4000.Visibility = Visibility.Collapsed;
                m_codeTSI4000Protocol.Visibility = Visibility.Collapsed;

                // The FlowLab row is hidden for the same device type, again label, box and button
                // together.
                m_buttonFlowLab.Visibility = Visibility.Collapsed;
                m_codeFlowLab.Visibility = Visibility.Collapsed;
                m_TextFlowLab.Visibility = Visibility.Collapsed;
            }
        }


        #region Private functions

        /// <summary>
        /// When the flag is set the box shows "activated", cannot be edited and the button is
        /// hidden, so the option cannot be sent again; when cleared, any typed text is discarded
        /// and the row becomes editable.
        /// </summary>
        private void UpdateOxygenOption()
        {
            if (DeviceModel.Instance.DeviceGeneralConfig.OxygenOptionEnabled)
            {
                m_codeOxygen.Text = "activated";
                m_codeOxygen.IsEnabled = false;
                m_buttonOxygen.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_codeOxygen.Text = "";
                m_codeOxygen.IsEnabled = true;
                m_buttonOxygen.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Same locked/editable switch as the oxygen row, driven by MonitoringOptionEnabled.
        /// </summary>
        private void UpdateMonitoringOption()
        {
            if (DeviceModel.Instance.DeviceGeneralConfig.MonitoringOptionEnabled)
            {
                m_codeMonitoring.Text = "activated";
                m_codeMonitoring.IsEnabled = false;
                m_buttonMonitoring.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_codeMonitoring.Text = "";
                m_codeMonitoring.IsEnabled = true;
                m_buttonMonitoring.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Same switch for the TSI4000 row; its button field is m_buttonTSI4000Protocl.
        /// </summary>
        private void UpdateTSI4000ProtocolOption()
        {
            if (DeviceModel.Instance.DeviceGeneralConfig.TSI4000ProtocolOptionEnabled)
            {
                m_codeTSI4000Protocol.Text = "activated";
                m_codeTSI4000Protocol.IsEnabled = false;
                m_buttonTSI4000Protocl.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_codeTSI4000Protocol.Text = "";
                m_codeTSI4000Protocol.IsEnabled = true;
                m_buttonTSI4000Protocl.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Same switch for the FlowLab row, driven by FlowLabOptionEnabled.
        /// </summary>
        private void UpdateFlowLabOption()
        {
            if (DeviceModel.Instance.DeviceGeneralConfig.FlowLabOptionEnabled)
            {
                m_codeFlowLab.Text = "activated";
                m_codeFlowLab.IsEnabled = false;
                m_buttonFlowLab.Visibility = Visibility.Collapsed;
            }
            else
            {
                m_codeFlowLab.Text = "";
                m_codeFlowLab.IsEnabled = true;
                m_buttonFlowLab.Visibility = Visibility.Visible;
            }
        }

        #endregion


        /// <summary>
        /// VisualizeActivation
        /// </summary>
        private void VisualizeActivation()
        {
            // Set on the UI thread; the timer below clears it later.
            m_busyActivating.IsBusy = true;

            // A DispatcherTimer ticks on the UI thread, so the handler can change the control
            // directly; a new timer is created on each call.
            System.Windows.Threading.DispatcherTimer timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(2);
            // Stopping the sender makes the timer fire once; without Stop it would keep clearing
            // IsBusy every two seconds. With two clicks one second apart, the first timer clears
            // the indicator one second after the second click.
            timer.Tick += (sender, e) =>
            {
                m_busyActivating.IsBusy = false;
                ((System.Windows.Threading.DispatcherTimer)sender).Stop();
            };
            timer.Start();
        }
    }
}
