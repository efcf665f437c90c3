/*
 * A WPF user control that shows one of four layouts, holding one, two, four or six child controls,
 * depending on how many values the assigned ScreenConfig has. Setting the ScreenConfig dependency
 * property fires a static callback, which forwards the new value to an instance handler. That
 * handler first passes the same config to all thirteen child controls. It then chooses the visible
 * layout from CountValues and gives each child in that layout its position on the screen, while
 * every child outside it gets index 0. A null config, or a count other than 1, 2, 4 or 6, hides
 * every layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bradetix.ProfileEditor.Controls
{
    public partial class ValueConfigurationControl : UserControl
    {
        public ValueConfigurationControl()
        {
            // InitializeComponent builds the named child elements from the XAML, and the change
            // handler uses those fields directly, so they must exist before ScreenConfig is first
            // set.
            InitializeComponent();
        }

        /// <summary>
        /// The default value is null and WPF does not invoke the callback for a default, so the
        /// layouts keep their XAML visibility until a config is actually assigned.
        /// </summary>
        public static readonly DependencyProperty ScreenConfigProperty =
            DependencyProperty.Register("ScreenConfig", typeof(ScreenConfig), typeof(ValueConfigurationControl), new PropertyMetadata(null, OnScreenConfigChanged));
        /// <summary>
        /// Bindings and styles set the dependency property without going through this setter, so
        /// any reaction to a change belongs in the registered callback rather than here.
        /// </summary>
        public ScreenConfig ScreenConfig
        {
            get { return (ScreenConfig)GetValue(ScreenConfigProperty); }
            set { SetValue(ScreenConfigProperty, value); }
        }

        /// <summary>
        /// The callback must be static to be registered in PropertyMetadata. The property is
        /// registered on this control type, so d can be cast to it, and e.NewValue may be null when
        /// the config is cleared.
        /// </summary>
        private static void OnScreenConfigChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ValueConfigurationControl)d).OnScreenConfigChanged((ScreenConfig)e.NewValue);
        }

        /// <summary>
        /// Every child receives the new config, hidden ones included, before the layout is chosen,
        /// so all thirteen hold the same reference whichever layout ends up visible.
        /// </summary>
        private void OnScreenConfigChanged(ScreenConfig newValue)
        {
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

            // A cleared config cannot supply CountValues, so the else branch hides every layout
            // instead.
            if (newValue != null)
            {
                // The count picks exactly one layout to show. For example, a count of 4 shows only
                // the four-setting screen, and its children get indices 0, 1, 2 and 3.
                switch (newValue.CountValues)
                {
                    case 1:
                        m_singleSettingScreen.Visibility = Visibility.Visible;
                        m_doubleSettingScreen.Visibility = Visibility.Collapsed;
                        m_fourSettingScreen.Visibility = Visibility.Collapsed;
                        m_sixSettingScreen.Visibility = Visibility.Collapsed;

                        // In each case all thirteen indices are rewritten, so a child in a
                        // now-hidden layout does not keep a position left over from a previous
                        // config.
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
                        break;
                    case 2:
                        m_singleSettingScreen.Visibility = Visibility.Collapsed;
                        m_doubleSettingScreen.Visibility = Visibility.Visible;
                        m_fourSettingScreen.Visibility = Visibility.Collapsed;
                        m_sixSettingScreen.Visibility = Visibility.Collapsed;

                        m_settingSingle.SettingsIndexOnScreen = 0;
                        m_settingDouble0.SettingsIndexOnScreen = 0;
                        // With two values, the first child shows value 0 and the second shows
                        // value 1.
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
                        break;
                    case 4:
                        m_singleSettingScreen.Visibility = Visibility.Collapsed;
                        m_doubleSettingScreen.Visibility = Visibility.Collapsed;
                        m_fourSettingScreen.Visibility = Visibility.Visible;
                        m_sixSettingScreen.Visibility = Visibility.Collapsed;

                        m_settingSingle.SettingsIndexOnScreen = 0;
                        m_settingDouble0.SettingsIndexOnScreen = 0;
                        m_settingDouble1.SettingsIndexOnScreen = 0;
                        m_settingFour0.SettingsIndexOnScreen = 0;
                        // The four-setting children take consecutive indices 1 to 3 after the
                        // first child at 0, matching their order on the screen.
                        m_settingFour1.SettingsIndexOnScreen = 1;
                        m_settingFour2.SettingsIndexOnScreen = 2;
                        m_settingFour3.SettingsIndexOnScreen = 3;
                        m_settingSix0.SettingsIndexOnScreen = 0;
                        m_settingSix1.SettingsIndexOnScreen = 0;
                        m_settingSix2.SettingsIndexOnScreen = 0;
                        m_settingSix3.SettingsIndexOnScreen = 0;
                        m_settingSix4.SettingsIndexOnScreen = 0;
                        m_settingSix5.SettingsIndexOnScreen = 0;
                        break;
                    case 6:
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
                        // With six values, the indices run 0 to 5 across the six children in
                        // order.
                        m_settingSix1.SettingsIndexOnScreen = 1;
                        m_settingSix2.SettingsIndexOnScreen = 2;
                        m_settingSix3.SettingsIndexOnScreen = 3;
                        m_settingSix4.SettingsIndexOnScreen = 4;
                        m_settingSix5.SettingsIndexOnScreen = 5;
                        break;
                    // Counts that have no layout, such as 0, 3 or 5, end up here and show nothing.
                    default:
                        CollapseAllScreens();
                        break;
                }
            } 
            else {
                CollapseAllScreens();
            }
        }

        /// <summary>
        /// Hides all four layouts and resets every child's index to 0, so nothing stays visible or
        /// keeps a stale position when the config is null or has an unsupported count.
        /// </summary>
        private void CollapseAllScreens()
        {
            m_singleSettingScreen.Visibility = Visibility.Collapsed;
            m_doubleSettingScreen.Visibility = Visibility.Collapsed;
            m_fourSettingScreen.Visibility = Visibility.Collapsed;
            m_sixSettingScreen.Visibility = Visibility.Collapsed;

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
    }
}
