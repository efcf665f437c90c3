/*
 * Keeps a curve-settings layout in step with its ScreenConfig dependency property. Setting
 * ScreenConfig runs the static callback, which forwards the new value to the instance handler. The
 * handler passes the config to the three child setting controls and picks a layout from
 * CountValues: 1 shows the single-setting screen, 2 shows the double-setting screen, and any other
 * count or a null config collapses both. SettingsIndexOnScreen tells each child which setting on
 * the screen it uses; only the second double-screen control is ever given index 1.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Bradetix.ProfileEditor.Model;

namespace Bradetix.ProfileEditor.Controls
{
    public partial class CurveConfigurationControl : UserControl
    {
        /// <summary>
        /// The 'ScreenConfig' dependency property.
        /// Indicates the screen config of the control
        /// </summary>
        public static readonly DependencyProperty ScreenConfigProperty =
            DependencyProperty.Register("ScreenConfig", typeof(ScreenConfig), typeof(CurveConfigurationControl), new PropertyMetadata(null, new PropertyChangedCallback(OnScreenConfigChanged)));

        /// <summary>
        /// Gets or sets the 'ScreenConfig' property.
        /// </summary>
        public ScreenConfig ScreenConfig
        {
            get { return (ScreenConfig)GetValue(ScreenConfigProperty); }
            set { SetValue(ScreenConfigProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the CurveConfigurationControl class.
        /// </summary>
        public CurveConfigurationControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Called when ScreenConfig has changed
        /// </summary>
        /// <param name="d">The sender</param>
        /// <param name="e">The property changed event arguments</param>
        private static void OnScreenConfigChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CurveConfigurationControl)d).OnScreenConfigChanged((ScreenConfig)e.NewValue);
        }
        /// <summary>
        /// ScreenConfig has changed, update local settings
        /// </summary>
        /// <param name="newValue"></param>
        private void OnScreenConfigChanged(ScreenConfig newValue)
        {
            // All three children get the config before the null check, so a null value also
            // reaches them.
            m_settingSingle.ScreenConfig = newValue;
            m_settingDouble0.ScreenConfig = newValue;
            m_settingDouble1.ScreenConfig = newValue;
            if (newValue != null)
            {
                // Example: CountValues 2 gives index 0 to the single and first double controls and
                // index 1 to the second, so the two visible panels show different settings of the
                // same screen.
                switch (newValue.CountValues)
                {
                    case 1:
                        {
                            m_singleSettingScreen.Visibility = Visibility.Visible;
                            m_doubleSettingScreen.Visibility = Visibility.Collapsed;
                            m_settingSingle.SettingsIndexOnScreen = 0;
                            m_settingDouble0.SettingsIndexOnScreen = 0;
                            m_settingDouble1.SettingsIndexOnScreen = 0;
                        }
                        break;
                    case 2:
                        {                            
                            m_singleSettingScreen.Visibility = Visibility.Collapsed;
                            m_doubleSettingScreen.Visibility = Visibility.Visible;
                            // m_settingDouble1 must be made visible here because
                            // CollapseAllScreens collapses it on its own; without this line it
                            // would stay hidden after an earlier null config or unsupported count.
                            m_settingDouble1.Visibility = Visibility.Visible;
                            m_settingSingle.SettingsIndexOnScreen = 0;
                            m_settingDouble0.SettingsIndexOnScreen = 0;
                            m_settingDouble1.SettingsIndexOnScreen = 1;
                        }
                        break;
                    // Counts other than 1 and 2, including 0, hide both layouts.
                    default:
                        {
                            CollapseAllScreens();
                        }
                        break;
                }
            }
            else
            {
                // A null config takes the same path as an unsupported count.
                CollapseAllScreens();
            }
        }
        /// <summary>
        /// Collapses all parameter settings screens
        /// </summary>
        private void CollapseAllScreens()
        {            
            this.m_singleSettingScreen.Visibility = Visibility.Collapsed;
            this.m_doubleSettingScreen.Visibility = Visibility.Collapsed;
            this.m_settingDouble1.Visibility = Visibility.Collapsed;
            // Resetting every index to 0 clears the index 1 left on the second double control by a
            // two-value config.
            m_settingSingle.SettingsIndexOnScreen = 0;
            m_settingDouble0.SettingsIndexOnScreen = 0;
            m_settingDouble1.SettingsIndexOnScreen = 0;
        }
    }
}
