/*
 * A user control that shows the shared DeviceModel.Instance through data binding. The constructor
 * wires Enter and Escape handling on the owner and company text boxes and displays the running
 * assembly's version. It also subscribes to DeviceParameter changes, so that a change of
 * DeviceType switches between the two device visualizations and the H5 icon. Enter commits a text
 * box's edit to the model, and Escape rebinds the whole control, which drops edits that were not
 * committed.
 */
namespace Bradetix.ConfigurationWeb
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.ComponentModel;
    using System.Reflection;
    using Bradetix.ConfigurationWeb.Model;
    using Bradetix.ConfigurationWeb.Controls;

    public partial class DeviceSummary : UserControl
    {
        public DeviceSummary()
        {
            InitializeComponent();
            m_ownerName.KeyDown += new KeyEventHandler(OnKeyDown);
            m_companyName.KeyDown += new KeyEventHandler(OnKeyDown);
            this.DataContext = DeviceModel.Instance;
            AssemblyName assemblyName = new AssemblyName(Assembly.GetExecutingAssembly().FullName);
            // The build number is padded to three digits, so version 2.1.7 is shown as "2.1.007".
            m_configurationWebVersion.Text = string.Format("{0}.{1}.{2:D3}", assemblyName.Version.Major, assemblyName.Version.Minor, assemblyName.Version.Build);
            // Visibility is only set when DeviceType changes after construction, because the
            // handler is not run here for the current value.
            DeviceModel.Instance.DeviceParameter.PropertyChanged += OnDeviceParameterPropertyChanged;
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    // This pushes the typed text to the bound model property at once, rather than
                    // waiting for the binding's normal update point.
                    textBox.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
            }
            else if (e.Key == Key.Escape)
            {
                //Force a data-reload.
                this.DataContext = null;
                // Assigning the same instance again would not rebind, so clearing DataContext
                // first makes every binding reread the model and discard uncommitted text.
                this.DataContext = DeviceModel.Instance;
            }
        }

        private void OnDeviceParameterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("DeviceType"))
            {
                // An Telvarel_H5 shows its icon in place of both device visualizations.
                if (DeviceModel.Instance.DeviceParameter.DeviceType == RalmedexDeviceTypeEnum.Telvarel_H5)
                {
                    deviceVisualization.Visibility = System.Windows.Visibility.Collapsed;
                    deviceVisualizationMirror.Visibility = System.Windows.Visibility.Collapsed;
                    m_h5Icon.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    // Every other device type shows both visualizations and hides the H5 icon.
                    deviceVisualization.Visibility = System.Windows.Visibility.Visible;
                    deviceVisualizationMirror.Visibility = System.Windows.Visibility.Visible;
                    m_h5Icon.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }
    }
}
