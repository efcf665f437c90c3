/*
 * Code-behind for the editor's main page, which ties a shared device model to the layout and
 * drives a two-level label menu that picks which tab is shown. The constructor binds the layout to
 * the model singleton and subscribes to the device parameter's change notifications. Whenever the
 * device type changes, the header title, colours and logo are restyled. Label clicks go through
 * SetActiveContent, which recolours the menu labels, swaps the visible submenu and selects the
 * tab. A label counts as active only while its Foreground is the very brush object looked up under
 * "MenuActiveColorBrush"; hover and click handlers rely on that test, so nothing else should store
 * that colour.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

using Bradetix.ProfileEditor.Model;

namespace Bradetix.ProfileEditor
{
    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Singleton model shared with the rest of the program; it is the data context for every
        /// binding under LayoutRoot.
        /// </summary>
        private DeviceModel m_deviceModel;
        /// <summary>
        /// Tab last passed to SetActiveContent. Only that method writes or reads it, and it can be
        /// null if an unmapped submenu label was clicked.
        /// </summary>
        private TabItem     m_activeMenuItem;

        public MainPage()
        {
            InitializeComponent();

            m_deviceModel   = DeviceModel.Instance;
            // Setting the data context before the handlers and the first restyle lets bindings and
            // header state start out matching the same model instance.
            LayoutRoot.DataContext = m_deviceModel;

            // events
            Loaded += OnPageLoaded;
            // This only reports later changes, so UpdateDeviceType is also called once directly
            // below to style the header for the type already set.
            m_deviceModel.DeviceParameter.PropertyChanged += OnDeviceParameterPropertyChanged;

            m_deviceSummary.m_configurationLink.Click += OnDeviceSummaryConfigurationLinkClicked;

            UpdateDeviceType();
            // Starts on the summary tab, which also puts the File label and its submenu into the
            // active state.
            SetActiveContent(m_tabDevice_Summary);
        }

        /// <summary>
        /// Shows the page's message overlay with the given texts. It stays visible until
        /// OnMessageDialogConfirmButtonPressed collapses it, and a second call just overwrites the
        /// texts.
        /// </summary>
        public void ShowErrorDialog(string title, string errorMessage)
        {
            m_MessageDialog_Title.Text          = title;
            m_MessageDialog_Description.Text    = errorMessage;
            m_MessageDialog.Visibility          = Visibility.Visible;
        }

        #region E V E N T S
        
        private void OnPageLoaded(object sender, RoutedEventArgs e)
        {
        }

        //----------------------------------------------------------

        private void OnDeviceSummaryConfigurationLinkClicked(object sender, RoutedEventArgs e)
        {
            SetActiveContent(m_tabConfiguration_Values);
        }
        
        //----------------------------------------------------------
        
        private void OnMenuMouseEnter(object sender, MouseEventArgs e)
        {
            // Only Label senders are recoloured; the active-state test keeps hover from hiding the
            // highlight of the selected entry.
            if( sender is Label )
            {
                Label l_menuLabel = sender as Label;

                if( !IsMenuActive(l_menuLabel) )
                {
                    l_menuLabel.Foreground    = this.FindResource<Brush>("MenuMouseOverColorBrush");
                }
            }
        }

        //----------------------------------------------------------
        
        private void OnMenuMouseLeave(object sender, MouseEventArgs e)
        {
            if( sender is Label )
            {
                Label l_menuLabel = sender as Label;

                if( !IsMenuActive(l_menuLabel) )
                {
                    // Restores the plain colour only for inactive labels, so leaving the active
                    // label keeps its highlight.
                    l_menuLabel.Foreground    = this.FindResource<Brush>("MenuColorBrush");
                }
            }
        }

        //----------------------------------------------------------

        private void OnMenuMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // Clicking a top-level label marks it active and resets the other top-level label. It
            // swaps the visible submenu but does not change the tab or m_activeMenuItem, so the
            // shown tab can belong to the other group until a submenu entry is picked.
            if( sender is Label )
            {
                (sender as Label).Foreground       = this.FindResource<Brush>("MenuActiveColorBrush");

                Label l_menuLabel = sender as Label;

                if( (sender as Label) != m_menuFile )
                {
                    m_menuFile.Foreground          = this.FindResource<Brush>("MenuColorBrush");
                }

                if( l_menuLabel != m_menuConfiguration )
                {
                    m_menuConfiguration.Foreground = this.FindResource<Brush>("MenuColorBrush");
                }
            }

            // Runs even for non-Label senders, since it compares references only; any other sender
            // leaves both submenus unchanged.
            if( sender == m_menuFile )
            {
                m_subMenuFile.Visibility        = Visibility.Visible;
                m_subMenuConfigure.Visibility   = Visibility.Collapsed;
            }
            else if( sender == m_menuConfiguration )
            {
                m_subMenuFile.Visibility        = Visibility.Collapsed;
                m_subMenuConfigure.Visibility   = Visibility.Visible;
            }
        }

        //----------------------------------------------------------

        private void OnSubMenuMouseEnter(object sender, MouseEventArgs e)
        {
            if( sender is Label )
            {
                Label l_subMenuLabel = sender as Label;

                if( !IsSubMenuActive(l_subMenuLabel) )
                {
                    l_subMenuLabel.Foreground    = this.FindResource<Brush>("MenuMouseOverColorBrush");
                }
            }
        }

        //----------------------------------------------------------

        private void OnSubMenuMouseLeave(object sender, MouseEventArgs e)
        {
            if( sender is Label )
            {
                Label l_subMenuLabel = sender as Label;

                if( !IsSubMenuActive(l_subMenuLabel) )
                {
                    l_subMenuLabel.Foreground    = this.FindResource<Brush>("MenuColorBrush");
                }
            }
        }

        //----------------------------------------------------------

        private void OnSubMenuMouseLeftButtonDown(object sender, MouseEventArgs e)
        {
            // An unmapped sender (or a non-Label, which becomes null) yields a null tab.
            // SetActiveContent then resets every submenu label and clears the tab selection.
            SetActiveContent( GetMenuItemFromSubMenuLabel(sender as Label) );
        }

        //----------------------------------------------------------
        
        #endregion // E V E N T S

        #region P R I V A T E   M E T H O D S

        private bool IsMenuActive(Label menuLabel)
        {
            if( menuLabel == null )
            {
                return false;
            }

            // Reference comparison of brushes: true only if the label's Foreground is the same
            // instance the lookup returns, not merely one with an equal colour.
            if( menuLabel.Foreground == this.FindResource<Brush>("MenuActiveColorBrush") )
            {
                return true;
            }

            return false;
        }

        private bool IsSubMenuActive(Label subMenuLabel)
        {
            // Submenu labels use the same active marker as top-level labels, so one test serves
            // both.
            return IsMenuActive(subMenuLabel);
        }

        /// <summary>
        /// Maps each submenu label to its tab by reference. The summary entry is the only one in
        /// the File group, and the other five belong to Configuration.
        /// </summary>
        private TabItem GetMenuItemFromSubMenuLabel(Label subMenuLabel)
        {
            if( subMenuLabel == m_subMenuDevice_Summary)
            {
                return m_tabDevice_Summary;
            }
            else if( subMenuLabel == m_subMenuConfiguration_Values)
            {
                return m_tabConfiguration_Values;
            }
            else if( subMenuLabel == m_subMenuConfiguration_Curves)
            {
                return m_tabConfiguration_Curves;
            }
            else if( subMenuLabel == m_subMenuConfiguration_Triggers)
            {
                return m_tabConfiguration_Triggers;
            }
            else if( subMenuLabel == m_subMenuConfiguration_Interface)
            {
                return m_tabConfiguration_Interface;
            }
            else if (subMenuLabel == m_subMenuConfiguration_Misc)
            {
                return m_tabConfiguration_Misc;
            }

            return null;
        }
        
        //----------------------------------------------------------
        
        private void SetActiveContent(TabItem activeMenuItem)
        {
            m_activeMenuItem = activeMenuItem;

            if( m_activeMenuItem == m_tabDevice_Summary )
            {
                m_menuConfiguration.Foreground        = this.FindResource<Brush>("MenuColorBrush");
                m_subMenuFile.Visibility              = Visibility.Visible;
                m_subMenuConfigure.Visibility         = Visibility.Collapsed;
            }
            else if( m_activeMenuItem == m_tabConfiguration_Values ||
                     m_activeMenuItem == m_tabConfiguration_Curves ||
                     m_activeMenuItem == m_tabConfiguration_Triggers ||
                     m_activeMenuItem == m_tabConfiguration_Interface ||
                     m_activeMenuItem == m_tabConfiguration_Misc ) 
            {
                m_menuFile.Foreground                 = this.FindResource<Brush>("MenuColorBrush");
                m_subMenuFile.Visibility              = Visibility.Collapsed;
                m_subMenuConfigure.Visibility         = Visibility.Visible;
            }

            // With a null or unknown tab, none of the branches in this pass or the first one
            // match, so the top-level labels and submenu visibility stay as they were.
            if( m_activeMenuItem == m_tabDevice_Summary )
            {
                m_menuFile.Foreground                 = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuDevice_Summary.Foreground    = this.FindResource<Brush>("MenuActiveColorBrush");
            }
            else if( m_activeMenuItem == m_tabConfiguration_Values )
            {
                m_menuConfiguration.Foreground        = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Values.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            }
            else if( m_activeMenuItem == m_tabConfiguration_Curves )
            {
                m_menuConfiguration.Foreground        = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Curves.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            }
            else if( m_activeMenuItem == m_tabConfiguration_Triggers )
            {
                m_menuConfiguration.Foreground        = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Triggers.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            }
            else if( m_activeMenuItem == m_tabConfiguration_Interface )
            {
                m_menuConfiguration.Foreground        = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Interface.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            }
            else if( m_activeMenuItem == m_tabConfiguration_Misc )
            {
                m_menuConfiguration.Foreground        = this.FindResource<Brush>("MenuActiveColorBrush");
                m_subMenuConfiguration_Misc.Foreground = this.FindResource<Brush>("MenuActiveColorBrush");
            }

            // Each reset is skipped for the matching label, so the highlight set just above
            // survives no matter what order these run in.
            if( m_activeMenuItem != m_tabDevice_Summary )
            {
                m_subMenuDevice_Summary.Foreground    = this.FindResource<Brush>("MenuColorBrush");
            }
            if( m_activeMenuItem != m_tabConfiguration_Values )
            {
                m_subMenuConfiguration_Values.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }
            if( m_activeMenuItem != m_tabConfiguration_Curves )
            {
                m_subMenuConfiguration_Curves.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }
            if( m_activeMenuItem != m_tabConfiguration_Triggers )
            {
                m_subMenuConfiguration_Triggers.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }
            if( m_activeMenuItem != m_tabConfiguration_Interface )
            {
                m_subMenuConfiguration_Interface.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }
            if( m_activeMenuItem != m_tabConfiguration_Misc )
            {
                m_subMenuConfiguration_Misc.Foreground = this.FindResource<Brush>("MenuColorBrush");
            }
            
            // Selecting the tab last shows the content once the menu already reflects it. Passing
            // null clears the selection.
            m_tabView.SelectedItem = activeMenuItem;
        }

        //----------------------------------------------------------

        private void OnDeviceParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Exact, case-sensitive match on the property name. Other property changes on the
            // device parameter are ignored here.
            if( e.PropertyName.Equals("DeviceType") )
            {
                UpdateDeviceType();
            }
        }
        
        //----------------------------------------------------------
        
        private void UpdateDeviceType()
        {
            // Restyles the header for the current device type. Each real type sets the title, its
            // own gradient pair for the title and the left menu rectangle, shows its logo and
            // hides the other one. Enum values not listed fall through with no change.
            switch( m_deviceModel.DeviceParameter.DeviceType )
            {
                case RalmedexDeviceTypeEnum.Invalid:
                {
                    // The Invalid case blanks the title and hides both logos but keeps the
                    // previous title foreground and rectangle fill.
                    m_headerDeviceTitle.Text                    = "";

                    m_header_logo_telvaRel.Visibility         = Visibility.Collapsed;
                    m_header_logo_fluke.Visibility              = Visibility.Collapsed;
                }
                break;

                case RalmedexDeviceTypeEnum.Telvarel_H4:
                {
                    m_headerDeviceTitle.Text                    = "Profile Editor";
                    m_headerDeviceTitle.Foreground              = this.FindResource<LinearGradientBrush>("VerticalColorBrushBrightToDark");

                    m_menu_rectangleLeft.Fill                   = this.FindResource<LinearGradientBrush>("VerticalColorBrushDarkToBright");

                    m_header_logo_telvaRel.Visibility         = Visibility.Visible;
                    m_header_logo_fluke.Visibility              = Visibility.Collapsed;
                }
                break;

                case RalmedexDeviceTypeEnum.Fluke_VT305:
                {
                    m_headerDeviceTitle.Text                    = "Profile Editor";
                    m_headerDeviceTitle.Foreground              = this.FindResource<LinearGradientBrush>("VerticalColorBrushBrightToDarkFluke");

                    m_menu_rectangleLeft.Fill                   = this.FindResource<LinearGradientBrush>("VerticalColorBrushDarkToBrightFluke");

                    m_header_logo_fluke.Visibility              = Visibility.Visible;
                    m_header_logo_telvaRel.Visibility         = Visibility.Collapsed;
                }
                break;
            }
        }

        //----------------------------------------------------------

        private void OnMessageDialogConfirmButtonPressed(object sender, RoutedEventArgs e)
        {
            // Hides the overlay shown by ShowErrorDialog and leaves the title and text in place
            // until the next call replaces them.
            m_MessageDialog.Visibility = Visibility.Collapsed;
        }
        
        //----------------------------------------------------------
        
        #endregion // P R I V A T E   M E T H O D S
    }
}
