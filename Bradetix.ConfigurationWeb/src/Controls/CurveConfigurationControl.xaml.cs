/*
 * Lets the user edit the settings of one screen configuration. Setting ScreenConfig passes it to
 * three child setting editors and chooses a layout from its CountValues. A count of 1 shows the
 * single panel. A count of 2 shows the double panel, with the first editor on value index 0 and
 * the second on index 1. Any other count, or a null config, hides every panel and resets all
 * indices to 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls;
using System.Windows.Browser;

namespace Bradetix.ConfigurationWeb.Controls
{
    public partial class CurveConfigurationControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Registered with a null default and a change callback, so every new value, including one
        /// set by a binding, reaches the instance handler.
        /// </summary>
        public static readonly DependencyProperty ScreenConfigProperty =
          DependencyProperty.Register("ScreenConfig", typeof(ScreenConfig), typeof(CurveConfigurationControl),
          new PropertyMetadata(null, new PropertyChangedCallback(OnScreenConfigChanged)));

        public ScreenConfig ScreenConfig
        {
            get { return (ScreenConfig)GetValue(ScreenConfigProperty); }
            set { SetValue(ScreenConfigProperty, value); }
        }

        public CurveConfigurationControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Static dependency property callback that forwards the new value to the instance method.
        /// </summary>
        private static void OnScreenConfigChanged(DependencyObject d,
         DependencyPropertyChangedEventArgs e)
        {
            (d as CurveConfigurationControl).OnScreenConfigChanged((ScreenConfig)e.NewValue);
        }

        private void OnScreenConfigChanged(ScreenConfig newValue)
        {
            // All three editors get the config, even a null one and even editors that stay hidden,
            // before the layout is chosen.
            m_settingSingle.ScreenConfig = newValue;
            m_settingDouble0.ScreenConfig = newValue;
            m_settingDouble1.ScreenConfig = newValue;

            if (newValue != null)
            {
                switch (newValue.CountValues)
                {
                    // One value: only the single panel is shown and every editor points at index
                    // 0.
                    case 1:
                        m_singleSettingScreen.Visibility = Visibility.Visible;
                        m_doubleSettingScreen.Visibility = Visibility.Collapsed;
                        m_settingSingle.SettingsIndexOnScreen = 0;
                        m_settingDouble0.SettingsIndexOnScreen = 0;
                        m_settingDouble1.SettingsIndexOnScreen = 0;
                        break;
                    case 2:
                        m_singleSettingScreen.Visibility = Visibility.Collapsed;
                        m_doubleSettingScreen.Visibility = Visibility.Visible;
                        // CollapseAllScreens collapses the second panel on its own, so it is shown
                        // again here.
                        m_settingDouble1.Visibility = Visibility.Visible;
                        m_settingSingle.SettingsIndexOnScreen = 0;
                        m_settingDouble0.SettingsIndexOnScreen = 0;
                        m_settingDouble1.SettingsIndexOnScreen = 1;
                        break;
                    // Counts such as 0 or 3 have no layout, so nothing is shown.
                    default:
                        CollapseAllScreens();
                        break;
                }

            }
            else
            {
                CollapseAllScreens();
            }  
        }

        /// <summary>
        /// Also hides the second double-panel editor itself, which is why the two-value case has to
        /// show it again.
        /// </summary>
        private void CollapseAllScreens()
        {
            m_singleSettingScreen.Visibility = Visibility.Collapsed;
            m_doubleSettingScreen.Visibility = Visibility.Collapsed;
            m_settingDouble1.Visibility = Visibility.Collapsed;
            m_settingSingle.SettingsIndexOnScreen = 0;
            m_settingDouble0.SettingsIndexOnScreen = 0;
            m_settingDouble1.SettingsIndexOnScreen = 0;
        }
    }
}
