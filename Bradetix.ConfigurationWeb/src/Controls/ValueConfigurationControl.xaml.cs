/*
 * Shows one of four setting screens (single, double, four or six panels) according to how many
 * values the bound ScreenConfig holds, and gives each of the thirteen embedded setting panels that
 * config plus its position on the screen. The device type is read from the shared DeviceModel
 * singleton at construction and again whenever its DeviceParameter reports a "DeviceType" change,
 * and is kept only as the m_isH3 flag. A ScreenConfig change then applies the layout, using that
 * flag to move Telvarel_H3 four- and six-value configs onto the next smaller screen. A device type
 * change alone only updates the flag; the screens are rearranged on the next ScreenConfig change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Bradetix.ConfigurationWeb.Model;

namespace Bradetix.ConfigurationWeb.Controls
{
    public partial class ValueConfigurationControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Holds DeviceModel.Instance, which is both the DataContext of LayoutRoot and the source
        /// of the device type and its change events.
        /// </summary>
        DeviceModel m_deviceModel;
        /// <summary>
        /// True only when DeviceParameter.DeviceType is Telvarel_H3. It is set at construction and
        /// on every DeviceType change event.
        /// </summary>
        bool m_isH3;

        #endregion // Fields

        #region DependencyProperties
        #region ScreenConfigProperty
        /// <summary>
        /// Registered with a null default, so the callback runs only on a real change: until a
        /// non-null config is set, the screens keep the visibility the XAML gives them, and setting
        /// null afterwards runs the callback and collapses all screens.
        /// </summary>
        public static readonly DependencyProperty ScreenConfigProperty =
             DependencyProperty.Register("ScreenConfig", typeof(ScreenConfig), typeof(ValueConfigurationControl),
                 new PropertyMetadata(null, OnScreenConfigChanged));

        public ScreenConfig ScreenConfig
        {
            get { return (ScreenConfig)GetValue(ScreenConfigProperty); }
            set { SetValue(ScreenConfigProperty, value); }
        }
        #endregion // ScreenConfigProperty

        #endregion // DependencyProperties

        #region ctor

        public ValueConfigurationControl()
        {
            // Must run first, since it creates LayoutRoot and the setting panels used below.
            InitializeComponent();
            m_deviceModel = DeviceModel.Instance;
            LayoutRoot.DataContext = m_deviceModel;
            // Every instance subscribes to the same singleton's DeviceParameter, so all controls
            // react to one device type change.
            m_deviceModel.DeviceParameter.PropertyChanged += OnDeviceParameterPropertyChanged;
            // Reads the current device type once, so m_isH3 is already right before the first
            // ScreenConfig arrives.
            UpdateDeviceType();
        }

        #endregion // ctor

        #region Event Handler

        /// <summary>
        /// The static callback is registered only for this class, so the cast holds; it forwards
        /// the new value, possibly null, to the instance overload of the same name.
        /// </summary>
        private static void OnScreenConfigChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ValueConfigurationControl)d).OnScreenConfigChanged((ScreenConfig)e.NewValue);
        }

        private void OnDeviceParameterPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only an exact, case-sensitive "DeviceType" name is acted on; every other property
            // change of DeviceParameter is ignored.
            if (e.PropertyName.Equals("DeviceType"))
            {
                UpdateDeviceType();
            }
        }

        #endregion // Event Handler

        /// <summary>
        /// Ruft Eigenschaften von der Klasse DeviceParameter ab und setzt m_isH3.
        /// </summary>
        private void UpdateDeviceType()
        {
            RalmedexDeviceTypeEnum deviceType = m_deviceModel.DeviceParameter.DeviceType;

            // Every type other than Telvarel_H3 clears the flag, so switching away restores the
            // full four- and six-panel layouts on the next ScreenConfig change.
            if (deviceType == RalmedexDeviceTypeEnum.Telvarel_H3)
            {
                m_isH3 = true;
            }
            else
            {
                m_isH3 = false;
            }
        }

        #region Private Methods

        private void OnScreenConfigChanged(ScreenConfig newValue)
        {
            // All panels get the new config, null included, before the layout is chosen, so hidden
            // panels also hold the current config.
            m_settingSingle.ScreenConfig = newValue;
            m_settingDouble0.ScreenConfig = newValue;
            m_settingDouble1.ScreenConfig = newValue;
            m_settingFour0.ScreenConfig = newValue;
            m_settingFour1.ScreenConfig = newValue;
            m_settingFour2.ScreenConfig = newValue;
            m_settingFour3.ScreenConfig = newValue;
            m_settingSix0.ScreenConfig = newValue;
            m_settingSix1.ScreenConfig = newValue;
            m_settingSix2.ScreenConfig = newValue;
            m_settingSix3.ScreenConfig = newValue;
            m_settingSix4.ScreenConfig = newValue;
            m_settingSix5.ScreenConfig = newValue;
            if (newValue != null)
            {
                // Only counts 1, 2, 4 and 6 have a layout; any other count, such as 0, 3 or 5,
                // falls to default and hides every screen.
                switch (newValue.CountValues)
                {
                    case 1:
                        {
                            m_singleSettingScreen.Visibility = Visibility.Visible;
                            m_doubleSettingScreen.Visibility = Visibility.Collapsed;
                            m_fourSettingScreen.Visibility = Visibility.Collapsed;
                            m_sixSettingScreen.Visibility = Visibility.Collapsed;
                            // The index of each panel not shown on the chosen screen is reset to
                            // 0, so no panel keeps an index from an earlier count.
                            m_settingSingle.SettingsIndexOnScreen = 0;
                            m_settingDouble0.SettingsIndexOnScreen = 0;
                            m_settingDouble1.SettingsIndexOnScreen = 0;
                            m_settingFour0.SettingsIndexOnScreen = 0;
                            m_settingFour1.SettingsIndexOnScreen = 0;
                            m_settingFour2.SettingsIndexOnScreen = 0;
                            m_settingFour3.SettingsIndexOnScreen = 0;
                            m_settingSix0.SettingsIndexOnScreen = 0;
                            m_settingSix1.SettingsIndexOnScreen = 0;
                            m_settingSix2.SettingsIndexOnScreen = 0;
                            m_settingSix3.SettingsIndexOnScreen = 0;
                            m_settingSix4.SettingsIndexOnScreen = 0;
                            m_settingSix5.SettingsIndexOnScreen = 0;
                        }
                        break;
                    case 2:
                        {
                            m_singleSettingScreen.Visibility = Visibility.Collapsed;
                            m_doubleSettingScreen.Visibility = Visibility.Visible;
                            m_fourSettingScreen.Visibility = Visibility.Collapsed;
                            m_sixSettingScreen.Visibility = Visibility.Collapsed;
                            m_settingSingle.SettingsIndexOnScreen = 0;
                            m_settingDouble0.SettingsIndexOnScreen = 0;
                            // The two double panels take indices 0 and 1; for example, a two-value
                            // config shows value 0 in m_settingDouble0 and value 1 in
                            // m_settingDouble1.
                            m_settingDouble1.SettingsIndexOnScreen = 1;
                            m_settingFour0.SettingsIndexOnScreen = 0;
                            m_settingFour1.SettingsIndexOnScreen = 0;
                            m_settingFour2.SettingsIndexOnScreen = 0;
                            m_settingFour3.SettingsIndexOnScreen = 0;
                            m_settingSix0.SettingsIndexOnScreen = 0;
                            m_settingSix1.SettingsIndexOnScreen = 0;
                            m_settingSix2.SettingsIndexOnScreen = 0;
                            m_settingSix3.SettingsIndexOnScreen = 0;
                            m_settingSix4.SettingsIndexOnScreen = 0;
                            m_settingSix5.SettingsIndexOnScreen = 0;
                        }
                        break;
                    case 4:
                        {
                            m_singleSettingScreen.Visibility = Visibility.Collapsed;
                            m_doubleSettingScreen.Visibility = Visibility.Collapsed;
                            m_fourSettingScreen.Visibility = Visibility.Visible;
                            m_sixSettingScreen.Visibility = Visibility.Collapsed;
                            m_settingSingle.SettingsIndexOnScreen = 0;
                            m_settingDouble0.SettingsIndexOnScreen = 0;
                            m_settingDouble1.SettingsIndexOnScreen = 0;
                            m_settingFour0.SettingsIndexOnScreen = 0;
                            // Four panels take indices 0 to 3 in order on the four-value screen.
                            m_settingFour1.SettingsIndexOnScreen = 1;
                            m_settingFour2.SettingsIndexOnScreen = 2;
                            m_settingFour3.SettingsIndexOnScreen = 3;
                            m_settingSix0.SettingsIndexOnScreen = 0;
                            m_settingSix1.SettingsIndexOnScreen = 0;
                            m_settingSix2.SettingsIndexOnScreen = 0;
                            m_settingSix3.SettingsIndexOnScreen = 0;
                            m_settingSix4.SettingsIndexOnScreen = 0;
                            m_settingSix5.SettingsIndexOnScreen = 0;

                            // Telvarel_H3 drops one layout size: a four-value config is shown on
                            // the double screen, so only indices 0 and 1 appear. The four-screen
                            // panels keep 0 to 3 but stay hidden.
                            if (m_isH3)
                            {
                                // These lines override the visibilities set just above, so on
                                // Telvarel_H3 the four-value screen is never visible.
                                m_singleSettingScreen.Visibility = Visibility.Collapsed;
                                m_doubleSettingScreen.Visibility = Visibility.Visible;
                                m_fourSettingScreen.Visibility = Visibility.Collapsed;
                                m_sixSettingScreen.Visibility = Visibility.Collapsed;
                                m_settingDouble0.SettingsIndexOnScreen = 0;
                                // m_settingDouble1 was set to 0 a few lines above; this sets it
                                // back to 1 so the two double panels show values 0 and 1.
                                m_settingDouble1.SettingsIndexOnScreen = 1;
                            }
                        }
                        break;
                    case 6:
                        {
                            m_singleSettingScreen.Visibility = Visibility.Collapsed;
                            m_doubleSettingScreen.Visibility = Visibility.Collapsed;
                            m_fourSettingScreen.Visibility = Visibility.Collapsed;
                            m_sixSettingScreen.Visibility = Visibility.Visible;
                            m_settingSingle.SettingsIndexOnScreen = 0;
                            m_settingDouble0.SettingsIndexOnScreen = 0;
                            m_settingDouble1.SettingsIndexOnScreen = 0;
                            m_settingFour0.SettingsIndexOnScreen = 0;
                            m_settingFour1.SettingsIndexOnScreen = 0;
                            m_settingFour2.SettingsIndexOnScreen = 0;
                            m_settingFour3.SettingsIndexOnScreen = 0;
                            m_settingSix0.SettingsIndexOnScreen = 0;
                            // Six panels take indices 1 to 5 after m_settingSix0 at 0, one per
                            // value of a six-value config.
                            m_settingSix1.SettingsIndexOnScreen = 1;
                            m_settingSix2.SettingsIndexOnScreen = 2;
                            m_settingSix3.SettingsIndexOnScreen = 3;
                            m_settingSix4.SettingsIndexOnScreen = 4;
                            m_settingSix5.SettingsIndexOnScreen = 5;

                            // On Telvarel_H3 a six-value config is shown on the four screen with
                            // indices 0 to 3, so values 4 and 5 have no visible panel; the six
                            // panels keep indices 0 to 5 but stay hidden.
                            if (m_isH3)
                            {
                                m_singleSettingScreen.Visibility = Visibility.Collapsed;
                                m_doubleSettingScreen.Visibility = Visibility.Collapsed;
                                m_fourSettingScreen.Visibility = Visibility.Visible;
                                m_sixSettingScreen.Visibility = Visibility.Collapsed;
                                m_settingFour0.SettingsIndexOnScreen = 0;
                                m_settingFour1.SettingsIndexOnScreen = 1;
                                m_settingFour2.SettingsIndexOnScreen = 2;
                                m_settingFour3.SettingsIndexOnScreen = 3;
                            }
                        }
                        break;
                    default:
                        // Unsupported counts end with nothing visible rather than a partly filled
                        // screen.
                        CollapseAllScreens();
                        break;
                }
            }
            else
            {
                // A null config leaves no screen visible, though each panel has already received
                // the null value above.
                CollapseAllScreens();
            }
        }

        /// <summary>
        /// Blendet alle Screens aus und setzt die Indizes aller Einstellungen auf 0 zurück.
        /// </summary>
        private void CollapseAllScreens()
        {
            // Hides all four screen containers, so the control shows no setting panel at all.
            m_singleSettingScreen.Visibility = Visibility.Collapsed;
            m_doubleSettingScreen.Visibility = Visibility.Collapsed;
            m_fourSettingScreen.Visibility = Visibility.Collapsed;
            m_sixSettingScreen.Visibility = Visibility.Collapsed;
            // Gives every panel index 0, the same reset the count cases apply to panels they do
            // not show.
            m_settingSingle.SettingsIndexOnScreen = 0;
            m_settingDouble0.SettingsIndexOnScreen = 0;
            m_settingDouble1.SettingsIndexOnScreen = 0;
            m_settingFour0.SettingsIndexOnScreen = 0;
            m_settingFour1.SettingsIndexOnScreen = 0;
            m_settingFour2.SettingsIndexOnScreen = 0;
            m_settingFour3.SettingsIndexOnScreen = 0;
            m_settingSix0.SettingsIndexOnScreen = 0;
            m_settingSix1.SettingsIndexOnScreen = 0;
            m_settingSix2.SettingsIndexOnScreen = 0;
            m_settingSix3.SettingsIndexOnScreen = 0;
            m_settingSix4.SettingsIndexOnScreen = 0;
            m_settingSix5.SettingsIndexOnScreen = 0;
        }

        #endregion // Private Methods
    }
}
