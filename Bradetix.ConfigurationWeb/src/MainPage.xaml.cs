/*
 * Code-behind for the configuration page. It binds the layout to the shared device model singleton
 * and runs a two-level menu: top labels open a submenu group, and submenu labels select a tab in
 * m_tabView. Which item is active is recorded only through label Foreground brushes, which
 * SetActiveContent rewrites in full on every selection. The page also follows the model's
 * connection state machine to drive the busy indicator and the quality warning. It reshapes
 * header, menu and monitoring views when the device type or the monitoring option changes, and it
 * offers a simple message dialog to callers.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Bradetix.ConfigurationWeb.Model;
using Bradetix.ConfigurationWeb.Remoting;

#endregion

namespace Bradetix.ConfigurationWeb {
    public partial class MainPage : UserControl {
        /// <summary>
        /// Shared model taken from DeviceModel.Instance; the handlers that read
        /// DeviceModel.Instance directly reach this same object.
        /// </summary>
        private DeviceModel m_deviceModel;
        /// <summary>
        /// Tab passed most recently to SetActiveContent. It is null if an unmapped submenu label
        /// was clicked.
        /// </summary>
        private TabItem m_activeMenuItem;
        /// <summary>
        /// Tab that the device summary's configuration link opens. UpdateDeviceType reassigns it
        /// per device type so the link never targets a submenu entry that type hides.
        /// </summary>
        private TabItem m_initialConfigureMenuItem;
        /// <summary>
        /// Time the Poor-quality warning was last shown. It starts at the default DateTime value,
        /// so the first Medium or Good report can hide the warning at once.
        /// </summary>
        private DateTime m_lastWarningShownTime;

        /// <summary>
        /// Wires the page to the model before anything is shown. Handlers are attached first, then
        /// the Device/Summary tab is selected, and the monitoring views are set. The state machine
        /// itself is started later, in OnPageLoaded.
        /// </summary>
        public MainPage() {
            InitializeComponent();
            m_deviceModel = DeviceModel.Instance;
            // Bindings in the XAML resolve against the model through this DataContext.
            LayoutRoot.DataContext = m_deviceModel;
            Loaded += OnPageLoaded;
            m_deviceModel.ConnectionStateMachine.ConnectionStateChanged += OnConnectionStateChanged;
            m_deviceModel.ConnectionStateMachine.ConnectionQualityChanged += OnConnectionQualityChanged;
            m_deviceModel.DeviceParameter.PropertyChanged += OnDeviceParameterPropertyChanged;
            m_deviceModel.DeviceGeneralConfig.PropertyChanged += OnDeviceConfigPropertyChanged;
            // Default target of the summary link until a device type is reported.
            m_initialConfigureMenuItem = m_tabConfiguration_Values;
            m_deviceSummary.m_configurationLink.Click += OnDeviceSummaryConfigurationLinkClicked;
            // Selecting the summary tab here also sets the initial menu colors and shows only the
            // Device submenu.
            SetActiveContent(m_tabDevice_Summary);
            // The monitoring option is applied once here as well, because the change handler
            // never runs on a device whose option stays off from the start.
            UpdateMonitoringOption();
        }

        /// <summary>
        /// Fills and shows the overlay dialog. A second call while it is open replaces the text in
        /// place. The dialog stays up until OnMessageDialogConfirmButtonPressed collapses it.
        /// </summary>
        public void ShowErrorDialog(string title, string errorMessage) {
            m_MessageDialog_Title.Text = title;
            m_MessageDialog_Description.Text = errorMessage;
            m_MessageDialog.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// The state machine starts only once the page is loaded, after every handler from the
        /// constructor is attached, so its first state and quality events reach this page.
        /// </summary>
        private void OnPageLoaded(object sender, RoutedEventArgs e) {
            m_deviceModel.ConnectionStateMachine.StartConnectionStateMachine();
        }

        /// <summary>
        /// Jumps to whichever tab UpdateDeviceType last chose as the configuration entry point.
        /// </summary>
        private void OnDeviceSummaryConfigurationLinkClicked(object sender, RoutedEventArgs e) {
            SetActiveContent(m_initialConfigureMenuItem);
        }

        /// <summary>
        /// Hover highlight for top menu labels. The active label is skipped so its active color is
        /// not overwritten.
        /// </summary>
        private void OnMenuMouseEnter(object sender, MouseEventArgs e) {
            if (sender is Label) {
                var senderLabel = sender as Label;
                if (!IsMenuActive(senderLabel)) {
                    senderLabel.Foreground = this.FindResource<Brush>("MenuMouseOverColorBrush");
                }
            }
        }

        /// <summary>
        /// Restores the normal color after hover, again leaving the active label untouched.
        /// </summary>
        private void OnMenuMouseLeave(object sender, MouseEventArgs e) {
            if (sender is Label) {
                var senderLabel = sender as Label;
                if (!IsMenuActive(senderLabel)) {
                    senderLabel.Foreground = this.FindResource<Brush>("MenuColorBrush");
                }
            }
        }

        /// <summary>
        /// Handles a click on a top menu label. The clicked label gets the active color, the other
        /// four get the normal color, and the matching submenu group is shown. Only the Export
        /// label also changes the selected tab. The other four only reveal their submenu, and the
        /// current tab stays selected.
        /// </summary>
        private void OnMenuMouseLeftButtonDown(object sender, MouseEventArgs e) {
            if (sender is Label) {
                (sender as Label).Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                var senderLabel = sender as Label;
                if (senderLabel != m_menuDevice) {
                    m_menuDevice.Foreground = this.FindResource<Brush>("MenuColorBrush");
                }
                if (senderLabel != m_menuConfiguration) {
                    m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuColorBrush");
                }
                if (senderLabel != m_menuMonitoring) {
                    m_menuMonitoring.Foreground = this.FindResource<Brush>("MenuColorBrush");
                }
                if (senderLabel != m_menuOnline) {
                    m_menuOnline.Foreground = this.FindResource<Brush>("MenuColorBrush");
                }
                if (senderLabel != m_menuExport) {
                    m_menuExport.Foreground = this.FindResource<Brush>("MenuColorBrush");
                }
            }

            // Exactly one of the five submenu groups is left visible. A sender that matches no top
            // label changes no visibility.
            if (sender == m_menuDevice) {
                m_subMenuDevice.Visibility = Visibility.Visible;
                m_subMenuConfigure.Visibility = Visibility.Collapsed;
                m_subMenuMonitoring.Visibility = Visibility.Collapsed;
                m_subMenuOnline.Visibility = Visibility.Collapsed;
                m_subMenuExport.Visibility = Visibility.Collapsed;
            } else if (sender == m_menuConfiguration) {
                m_subMenuDevice.Visibility = Visibility.Collapsed;
                m_subMenuConfigure.Visibility = Visibility.Visible;
                m_subMenuMonitoring.Visibility = Visibility.Collapsed;
                m_subMenuOnline.Visibility = Visibility.Collapsed;
                m_subMenuExport.Visibility = Visibility.Collapsed;
            } else if (sender == m_menuMonitoring) {
                m_subMenuDevice.Visibility = Visibility.Collapsed;
                m_subMenuConfigure.Visibility = Visibility.Collapsed;
                m_subMenuMonitoring.Visibility = Visibility.Visible;
                m_subMenuOnline.Visibility = Visibility.Collapsed;
                m_subMenuExport.Visibility = Visibility.Collapsed;
            } else if (sender == m_menuOnline) {
                m_subMenuDevice.Visibility = Visibility.Collapsed;
                m_subMenuConfigure.Visibility = Visibility.Collapsed;
                m_subMenuMonitoring.Visibility = Visibility.Collapsed;
                m_subMenuOnline.Visibility = Visibility.Visible;
                m_subMenuExport.Visibility = Visibility.Collapsed;
            } else if (sender == m_menuExport) {
                m_subMenuDevice.Visibility = Visibility.Collapsed;
                m_subMenuConfigure.Visibility = Visibility.Collapsed;
                m_subMenuMonitoring.Visibility = Visibility.Collapsed;
                m_subMenuOnline.Visibility = Visibility.Collapsed;
                m_subMenuExport.Visibility = Visibility.Visible;
                // Export opens its first entry directly. SetActiveContent then repaints all labels
                // again for that tab.
                SetActiveContent(m_tabExport_Realtime);
            }
        }

        /// <summary>
        /// Hover highlight for submenu labels, with the same rule as top labels: an active label
        /// keeps its color.
        /// </summary>
        private void OnSubMenuMouseEnter(object sender, MouseEventArgs e) {
            if (sender is Label) {
                var senderLabel = sender as Label;
                if (!IsSubMenuActive(senderLabel)) {
                    senderLabel.Foreground = this.FindResource<Brush>("MenuMouseOverColorBrush");
                }
            }
        }

        /// <summary>
        /// Returns a non-active submenu label to the normal color when the pointer leaves.
        /// </summary>
        private void OnSubMenuMouseLeave(object sender, MouseEventArgs e) {
            if (sender is Label) {
                var senderLabel = sender as Label;
                if (!IsSubMenuActive(senderLabel)) {
                    senderLabel.Foreground = this.FindResource<Brush>("MenuColorBrush");
                }
            }
        }

        /// <summary>
        /// A non-Label sender or an unmapped label yields null. SetActiveContent then clears every
        /// submenu highlight and sets the tab view's selection to null.
        /// </summary>
        private void OnSubMenuMouseLeftButtonDown(object sender, MouseEventArgs e) {
            SetActiveContent(GetMenuItemFromSubMenuLabel(sender as Label));
        }

        /// <summary>
        /// A label counts as active only when its Foreground is the very Brush object the resource
        /// lookup returns. Brush has no value equality, so this works only while the lookup hands
        /// back the same instance for a key. A null label is never active.
        /// </summary>
        private bool IsMenuActive(Label menuLabel) {
            if (menuLabel == null) {
                return false;
            }
            // Reference comparison. A brush built elsewhere with the same color would not count as
            // active.
            return menuLabel.Foreground == this.FindResource<Brush>("MenuActiveColorBrush");
        }

        /// <summary>
        /// Submenu and top labels share the same active test.
        /// </summary>
        private bool IsSubMenuActive(Label subMenuLabel) {
            return IsMenuActive(subMenuLabel);
        }

        /// <summary>
        /// Maps each of the twenty submenu labels to its tab by reference comparison. The map
        /// covers four Device, five Configuration, two Monitoring, five Online and four Export
        /// labels.
        /// </summary>
        private TabItem GetMenuItemFromSubMenuLabel(Label subMenuLabel) {
            if (subMenuLabel == m_subMenuDevice_Summary) {
                return m_tabDevice_Summary;
            }
            if (subMenuLabel == m_subMenuDevice_SoftwareOptions) {
                return m_tabDevice_SoftwareOptions;
            }
            if (subMenuLabel == m_subMenuDevice_Trend) {
                return m_tabDevice_Trend;
            }
            if (subMenuLabel == m_subMenuDevice_Logs) {
                return m_tabDevice_Logs;
            }
            if (subMenuLabel == m_subMenuConfiguration_Values) {
                return m_tabConfiguration_Values;
            }
            if (subMenuLabel == m_subMenuConfiguration_Curves) {
                return m_tabConfiguration_Curves;
            }
            if (subMenuLabel == m_subMenuConfiguration_Triggers) {
                return m_tabConfiguration_Triggers;
            }
            if (subMenuLabel == m_subMenuConfiguration_Interface) {
                return m_tabConfiguration_Interface;
            }
            if (subMenuLabel == m_subMenuConfiguration_Misc) {
                return m_tabConfiguration_Misc;
            }
            if (subMenuLabel == m_subMenuMonitoring_Numerics) {
                return m_tabMonitoring_Numerics;
            }
            if (subMenuLabel == m_subMenuMonitoring_Panels) {
                return m_tabMonitoring_Panels;
            }
            if (subMenuLabel == m_subMenuOnline_News) {
                return m_tabOnline_News;
            }
            if (subMenuLabel == m_subMenuOnline_Updates) {
                return m_tabOnline_Updates;
            }
            if (subMenuLabel == m_subMenuOnline_Options) {
                return m_tabOnline_Options;
            }
            if (subMenuLabel == m_subMenuOnline_Tipps) {
                return m_tabOnline_Tipps;
            }
            if (subMenuLabel == m_subMenuOnline_Help) {
                return m_tabOnline_Help;
            }
            if (subMenuLabel == m_subMenuExport_RealTime) {
                return m_tabExport_Realtime;
            }
            if (subMenuLabel == m_subMenuExport_Trend) {
                return m_tabExport_Trend;
            }
            if (subMenuLabel == m_subMenuExport_Configuration) {
                return m_tabExport_Configuration;
            }
            if (subMenuLabel == m_subMenuExport_Logs) {
                return m_tabExport_Logs;
            }
            // Anything not listed, including null, maps to no tab.
            return null;
        }

        /// <summary>
        /// Makes a tab current in three passes, then selects it. The first pass resets the four
        /// other top labels and shows only this tab's submenu group. The second paints this tab's
        /// top label and submenu label active. The third resets every other submenu label. For
        /// example, with the Triggers tab, Device, Monitoring, Online and Export go normal. The
        /// Configuration submenu shows, Configuration and Triggers turn active, and the other
        /// nineteen submenu labels go normal.
        /// </summary>
        private void SetActiveContent(TabItem activeMenuItem) {
            m_activeMenuItem = activeMenuItem;
            // The group pass never touches the group's own top label. The second pass sets that
            // label, so the two passes must stay in this order.
            if (m_activeMenuItem == m_tabDevice_Summary ||
                m_activeMenuItem == m_tabDevice_SoftwareOptions ||
                m_activeMenuItem == m_tabDevice_Trend ||
                m_activeMenuItem == m_tabDevice_Logs) {
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuMonitoring.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuExport.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_subMenuDevice.Visibility = Visibility.Visible;
                m_subMenuConfigure.Visibility = Visibility.Collapsed;
                m_subMenuMonitoring.Visibility = Visibility.Collapsed;
                m_subMenuOnline.Visibility = Visibility.Collapsed;
                m_subMenuExport.Visibility = Visibility.Collapsed;
            } else if (m_activeMenuItem == m_tabConfiguration_Values ||
                       m_activeMenuItem == m_tabConfiguration_Curves ||
                       m_activeMenuItem == m_tabConfiguration_Triggers ||
                       m_activeMenuItem == m_tabConfiguration_Interface ||
                       m_activeMenuItem == m_tabConfiguration_Misc) {
                m_menuDevice.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuMonitoring.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuExport.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_subMenuDevice.Visibility = Visibility.Collapsed;
                m_subMenuConfigure.Visibility = Visibility.Visible;
                m_subMenuMonitoring.Visibility = Visibility.Collapsed;
                m_subMenuOnline.Visibility = Visibility.Collapsed;
                m_subMenuExport.Visibility = Visibility.Collapsed;
            } else if (m_activeMenuItem == m_tabMonitoring_Numerics ||
                       m_activeMenuItem == m_tabMonitoring_Panels) {
                m_menuDevice.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuExport.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_subMenuDevice.Visibility = Visibility.Collapsed;
                m_subMenuConfigure.Visibility = Visibility.Collapsed;
                m_subMenuMonitoring.Visibility = Visibility.Visible;
                m_subMenuOnline.Visibility = Visibility.Collapsed;
                m_subMenuExport.Visibility = Visibility.Collapsed;
            } else if (m_activeMenuItem == m_tabOnline_News ||
                       m_activeMenuItem == m_tabOnline_Updates ||
                       m_activeMenuItem == m_tabOnline_Options ||
                       m_activeMenuItem == m_tabOnline_Tipps ||
                       m_activeMenuItem == m_tabOnline_Help) {
                m_menuDevice.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuMonitoring.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuExport.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_subMenuDevice.Visibility = Visibility.Collapsed;
                m_subMenuConfigure.Visibility = Visibility.Collapsed;
                m_subMenuMonitoring.Visibility = Visibility.Collapsed;
                m_subMenuOnline.Visibility = Visibility.Visible;
                m_subMenuExport.Visibility = Visibility.Collapsed;
            } else if (m_activeMenuItem == m_tabExport_Realtime ||
                       m_activeMenuItem == m_tabExport_Trend ||
                       m_activeMenuItem == m_tabExport_Configuration ||
                       m_activeMenuItem == m_tabExport_Logs) {
                m_menuDevice.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuMonitoring.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuColorBrush");
                m_subMenuDevice.Visibility = Visibility.Collapsed;
                m_subMenuConfigure.Visibility = Visibility.Collapsed;
                m_subMenuMonitoring.Visibility = Visibility.Collapsed;
                m_subMenuOnline.Visibility = Visibility.Collapsed;
                m_subMenuExport.Visibility = Visibility.Visible;
            }

            // Exactly one branch matches a known tab. An unknown or null tab skips both passes, so
            // top labels and submenu visibility keep their previous state.
            if (m_activeMenuItem == m_tabDevice_Summary) {
                m_menuDevice.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuDevice_Summary.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabDevice_SoftwareOptions) {
                m_menuDevice.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuDevice_SoftwareOptions.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabDevice_Trend) {
                m_menuDevice.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuDevice_Trend.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabDevice_Logs) {
                m_menuDevice.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuDevice_Logs.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabConfiguration_Values) {
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Values.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabConfiguration_Curves) {
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Curves.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabConfiguration_Triggers) {
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Triggers.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabConfiguration_Interface) {
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Interface.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabConfiguration_Misc) {
                m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Misc.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabMonitoring_Numerics) {
                m_menuMonitoring.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuMonitoring_Numerics.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabMonitoring_Panels) {
                m_menuMonitoring.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuMonitoring_Panels.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabOnline_News) {
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuOnline_News.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabOnline_Updates) {
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuOnline_Updates.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabOnline_Options) {
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuOnline_Options.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabOnline_Tipps) {
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuOnline_Tipps.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabOnline_Help) {
                m_menuOnline.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuOnline_Help.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabExport_Realtime) {
                m_menuExport.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuExport_RealTime.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabExport_Trend) {
                m_menuExport.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuExport_Trend.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabExport_Configuration) {
                m_menuExport.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuExport_Configuration.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            } else if (m_activeMenuItem == m_tabExport_Logs) {
                m_menuExport.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuExport_Logs.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            }

            // The resets run after the active label is painted. Each reset is guarded by its own
            // inequality, so the active submenu label is never reset.
            if (m_activeMenuItem != m_tabDevice_Summary) {
                m_subMenuDevice_Summary.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabDevice_SoftwareOptions) {
                m_subMenuDevice_SoftwareOptions.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabDevice_Trend) {
                m_subMenuDevice_Trend.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabDevice_Logs) {
                m_subMenuDevice_Logs.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabConfiguration_Values) {
                m_subMenuConfiguration_Values.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabConfiguration_Curves) {
                m_subMenuConfiguration_Curves.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabConfiguration_Triggers) {
                m_subMenuConfiguration_Triggers.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabConfiguration_Interface) {
                m_subMenuConfiguration_Interface.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabConfiguration_Misc) {
                m_subMenuConfiguration_Misc.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabMonitoring_Numerics) {
                m_subMenuMonitoring_Numerics.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabMonitoring_Panels) {
                m_subMenuMonitoring_Panels.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabOnline_News) {
                m_subMenuOnline_News.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabOnline_Updates) {
                m_subMenuOnline_Updates.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabOnline_Options) {
                m_subMenuOnline_Options.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabOnline_Tipps) {
                m_subMenuOnline_Tipps.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabOnline_Help) {
                m_subMenuOnline_Help.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabExport_Realtime) {
                m_subMenuExport_RealTime.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabExport_Trend) {
                m_subMenuExport_Trend.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabExport_Configuration) {
                m_subMenuExport_Configuration.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            if (m_activeMenuItem != m_tabExport_Logs) {
                m_subMenuExport_Logs.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }

            // Selecting the tab last means the content switches only after the labels show the new
            // state.
            m_tabView.SelectedItem = activeMenuItem;
        }

        /// <summary>
        /// Keeps the busy indicator up for every state except Connected.
        /// </summary>
        private void OnConnectionStateChanged(object sender, ConnectionStateMachine.ConnectionStateEnum newState) {
            switch (newState) {
                case ConnectionStateMachine.ConnectionStateEnum.Initialized:
                    m_busyIndicator.IsBusy = true;
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Connecting:
                    m_busyIndicator.IsBusy = true;
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Connected:
                    m_busyIndicator.IsBusy = false;
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Disconnected:
                    m_busyIndicator.IsBusy = true;
                    break;
                case ConnectionStateMachine.ConnectionStateEnum.Error:
                    m_busyIndicator.IsBusy = true;
                    break;
                // Synchronizing, SendingData and any other state leave the indicator as it was, so
                // it keeps the value from the last listed state.
                case ConnectionStateMachine.ConnectionStateEnum.Synchronizing:
                case ConnectionStateMachine.ConnectionStateEnum.SendingData:
                default:
                    break;
            }
        }

        /// <summary>
        /// Refreshes the delay readouts on every quality report. It manages the warning grid only
        /// while the monitoring option is enabled. With the option off, the grid keeps whatever
        /// visibility it last had.
        /// </summary>
        private void OnConnectionQualityChanged(object sender, ConnectionStateMachine.ConnectionQualityEnum newQuality) {
            // The custom format rounds to whole milliseconds, so an average of 12.6 shows as
            // "13ms".
            m_delay.Text = string.Format("{0:0}ms", DeviceModel.Instance.ConnectionStateMachine.AverageDelayMs);
            m_lastResponse.Text = string.Format("{0:0}ms", DeviceModel.Instance.ConnectionStateMachine.LastResponseMs);
            if (DeviceModel.Instance.DeviceGeneralConfig.MonitoringOptionEnabled) {
                switch (newQuality) {
                    case ConnectionStateMachine.ConnectionQualityEnum.Medium:
                    case ConnectionStateMachine.ConnectionQualityEnum.Good:
                        // The warning is held for more than three seconds after the last Poor
                        // report. For example, Poor at 0 s, then Good at 2 s, keeps the grid
                        // visible; Good at 3.5 s hides it.
                        if ((DateTime.Now - m_lastWarningShownTime).TotalSeconds > 3) {
                            m_gridConnectionQuality.Visibility = Visibility.Collapsed;
                        }
                        break;
                    // Each Poor report restarts the three-second hold.
                    case ConnectionStateMachine.ConnectionQualityEnum.Poor:
                        m_lastWarningShownTime = DateTime.Now;
                        m_gridConnectionQuality.Visibility = Visibility.Visible;
                        break;
                    // A timeout hides the warning at once, without waiting for the hold.
                    case ConnectionStateMachine.ConnectionQualityEnum.TimeoutExpired:
                        m_gridConnectionQuality.Visibility = Visibility.Collapsed;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Only a DeviceType change reshapes the page; other parameter changes are ignored here.
        /// </summary>
        private void OnDeviceParameterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName.Equals("DeviceType")) {
                UpdateDeviceType();
            }
        }

        /// <summary>
        /// Reacts only to the monitoring option. Any other general-config property change is
        /// ignored.
        /// </summary>
        private void OnDeviceConfigPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName.Equals("MonitoringOptionEnabled")) {
                UpdateMonitoringOption();
            }
        }

        /// <summary>
        /// Applies the per-type header, branding brushes and menu layout. Each case sets only the
        /// elements listed in it, and anything it omits keeps the state from an earlier call. Every
        /// case that names a device sets m_initialConfigureMenuItem to an entry its submenu shows.
        /// </summary>
        private void UpdateDeviceType() {
            switch (m_deviceModel.DeviceParameter.DeviceType) {
                // An invalid type clears the title and hides both header logos. Menu and submenu
                // visibility stay as they were.
                case RalmedexDeviceTypeEnum.Invalid:
                    m_headerDeviceTitle.Text = "";
                    m_header_logo_peldeDex.Visibility = Visibility.Collapsed;
                    m_header_logo_fluke.Visibility = Visibility.Collapsed;
                    break;
                // This type shows the monitoring menu panel but collapses the m_menuMonitoring
                // label inside it. It also hides the Curves and Interface configuration entries.
                case RalmedexDeviceTypeEnum.Telvarel_H3: {
                    m_headerDeviceTitle.Text = "RALMEDEX";
                    m_headerDeviceTitle.Foreground = this.FindResource<LinearGradientBrush>("VerticalColorBrushBrightToDark");
                    m_menu_rectangleLeft.Fill = this.FindResource<LinearGradientBrush>("VerticalColorBrushDarkToBright");
                    m_header_logo_peldeDex.Visibility = Visibility.Visible;
                    m_header_logo_fluke.Visibility = Visibility.Collapsed;
                    m_menuMonitoringStackPanel.Visibility = Visibility.Visible;
                    m_menuMonitoring.Visibility = Visibility.Collapsed;
                    m_subMenuConfiguration_Curves.Visibility = Visibility.Collapsed;
                    m_subMenuConfiguration_Interface.Visibility = Visibility.Collapsed;
                    m_subMenuConfiguration_Values.Visibility = Visibility.Visible;
                    m_initialConfigureMenuItem = m_tabConfiguration_Values;
                    break;
                }
                // Same header as the previous case, with Curves and Values shown. The
                // m_menuMonitoring label and the Interface entry are left as set earlier.
                case RalmedexDeviceTypeEnum.Telvarel_H4: {
                    m_headerDeviceTitle.Text = "RALMEDEX";
                    m_headerDeviceTitle.Foreground = this.FindResource<LinearGradientBrush>("VerticalColorBrushBrightToDark");
                    m_menu_rectangleLeft.Fill = this.FindResource<LinearGradientBrush>("VerticalColorBrushDarkToBright");
                    m_header_logo_peldeDex.Visibility = Visibility.Visible;
                    m_header_logo_fluke.Visibility = Visibility.Collapsed;
                    m_menuMonitoringStackPanel.Visibility = Visibility.Visible;
                    m_subMenuConfiguration_Curves.Visibility = Visibility.Visible;
                    m_subMenuConfiguration_Values.Visibility = Visibility.Visible;
                    m_initialConfigureMenuItem = m_tabConfiguration_Values;
                    break;
                }
                // Values and Curves are hidden for this type, so the summary link is pointed at
                // Triggers.
                case RalmedexDeviceTypeEnum.Telvarel_H5: {
                    m_headerDeviceTitle.Text = "RALMEDEX";
                    m_headerDeviceTitle.Foreground = this.FindResource<LinearGradientBrush>("VerticalColorBrushBrightToDark");
                    m_menu_rectangleLeft.Fill = this.FindResource<LinearGradientBrush>("VerticalColorBrushDarkToBright");
                    m_header_logo_peldeDex.Visibility = Visibility.Visible;
                    m_header_logo_fluke.Visibility = Visibility.Collapsed;
                    m_menuMonitoringStackPanel.Visibility = Visibility.Visible;
                    m_subMenuConfiguration_Curves.Visibility = Visibility.Collapsed;
                    m_subMenuConfiguration_Values.Visibility = Visibility.Collapsed;
                    // The Values tab is unreachable from this type's submenu, hence Triggers.
                    m_initialConfigureMenuItem = m_tabConfiguration_Triggers;

                    // The four display dimming and display-off rows of the Misc view are hidden
                    // for this type only.
                    m_convMisc.spDisplayDimmingEnabled.Visibility = Visibility.Collapsed;
                    m_convMisc.spDisplayDimmingTimeout.Visibility = Visibility.Collapsed;
                    m_convMisc.spDisplayOffEnabled.Visibility = Visibility.Collapsed;
                    m_convMisc.spDisplayOffTimeout.Visibility = Visibility.Collapsed;
                    break;
                }
                // This type uses its own gradient brushes and the second header logo, and hides
                // the FlowLab panel in the software options view. Whether its monitoring menu
                // panel shows is left to UpdateMonitoringOption.
                case RalmedexDeviceTypeEnum.Fluke_VT305: {
                    m_headerDeviceTitle.Text = "VT305";
                    m_headerDeviceTitle.Foreground = this.FindResource<LinearGradientBrush>("VerticalColorBrushBrightToDarkFluke");
                    m_menu_rectangleLeft.Fill = this.FindResource<LinearGradientBrush>("VerticalColorBrushDarkToBrightFluke");
                    m_header_logo_fluke.Visibility = Visibility.Visible;
                    m_header_logo_peldeDex.Visibility = Visibility.Collapsed;
                    m_subMenuConfiguration_Curves.Visibility = Visibility.Visible;
                    m_subMenuConfiguration_Values.Visibility = Visibility.Visible;
                    m_deviceSoftwareOptions.m_stackPanelFlowLab.Visibility = Visibility.Collapsed;
                    m_initialConfigureMenuItem = m_tabConfiguration_Values;
                    // This type's monitoring menu depends on the option, so the option is
                    // reapplied once the type is known.
                    UpdateMonitoringOption();
                    break;
                }
            }
        }

        /// <summary>
        /// Shows or restricts the monitoring views by the licence option. When enabled, both views
        /// show and their license promotions hide. When disabled, the device type handled last in
        /// UpdateDeviceType loses the monitoring menu and both views. Every other type keeps the
        /// views but shows the promotion over them.
        /// </summary>
        private void UpdateMonitoringOption() {
            if (m_deviceModel.DeviceGeneralConfig.MonitoringOptionEnabled) {
                m_monitoringNumerics.Visibility = Visibility.Visible;
                m_monitoringPanels.Visibility = Visibility.Visible;
                m_monitoringNumerics.m_monitoringLicensePromotion.Visibility = Visibility.Collapsed;
                m_monitoringPanels.m_monitoringLicensePromotion.Visibility = Visibility.Collapsed;
                // Only this type has its monitoring menu panel opened here; other types get it
                // from UpdateDeviceType.
                if (m_deviceModel.DeviceParameter.DeviceType == RalmedexDeviceTypeEnum.Fluke_VT305) {
                    m_menuMonitoringStackPanel.Visibility = Visibility.Visible;
                }
            } else {
                // With the option off, this type hides the menu panel and both views entirely,
                // instead of showing the promotion.
                if (m_deviceModel.DeviceParameter.DeviceType == RalmedexDeviceTypeEnum.Fluke_VT305) {
                    m_menuMonitoringStackPanel.Visibility = Visibility.Collapsed;
                    m_monitoringNumerics.Visibility = Visibility.Collapsed;
                    m_monitoringPanels.Visibility = Visibility.Collapsed;
                } else {
                    // Other types keep the views visible and overlay the promotion. The views' own
                    // Visibility is not touched here.
                    m_monitoringNumerics.m_monitoringLicensePromotion.Visibility = Visibility.Visible;
                    m_monitoringPanels.m_monitoringLicensePromotion.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Hides the dialog opened by ShowErrorDialog. Its text stays set until the next call
        /// overwrites it.
        /// </summary>
        private void OnMessageDialogConfirmButtonPressed(object sender, RoutedEventArgs e) {
            m_MessageDialog.Visibility = Visibility.Collapsed;
        }
    }
}
