namespace Bradetix.ConfigurationWeb.Controls
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary> Interaction logic for MeasurementControl.xaml </summary>
    public partial class MeasurementControl : UserControl
    {
        /// <summary> Defines the binding property for the "InspWidth" dependency property. </summary>
        public static readonly DependencyProperty InspWidthProperty = DependencyProperty.Register("InspWidth", typeof(double), typeof(MeasurementControl), new PropertyMetadata(50.0, OnInspWidthChanged));

        /// <summary> Initializes a new instance of the <see cref="MeasurementControl"/> class. </summary>
        public MeasurementControl()
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this control's own properties.
            DataContext = this;
            // The change callback does not fire for the default of 50, so the layout is applied
            // once here.
            UpdateControl();
        }

        /// <summary> Gets or sets the width of Inspiratory measurement. </summary>
        public double InspWidth
        {
            get
            {
                return (double)GetValue(InspWidthProperty);
            }

            set
            {
                SetValue(InspWidthProperty, value);
            }
        }

        /// <summary> Callback method. Called when the <see cref="InspWidthProperty"/> has changed. </summary>
        /// <param name="d">The sender (this instance).</param>
        /// <param name="e">The <see cref="DependencyPropertyChangedEventArgs"/> instance containing the event data.</param>
        private static void OnInspWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MeasurementControl control = d as MeasurementControl;
            if (e.Property == InspWidthProperty && control != null)
            {
                control.UpdateControl();
            }
        }

        /// <summary> Updates the control to the new values. </summary>
        private void UpdateControl()
        {
            // A width above zero shows the inspiratory text, bar and centre line. Zero or below
            // collapses them and shows the alert parts instead, so the two groups are never
            // visible together; the column, which takes no negative width, is then zero wide.
            this.m_inspWithColumn.Width = new GridLength(System.Math.Max(0.0, this.InspWidth));
            Visibility visibility = this.InspWidth > 0 ? Visibility.Visible : Visibility.Collapsed;
            this.m_inspText.Visibility = visibility;
            this.m_inspMeasurement.Visibility = visibility;
            this.m_verticalLineCenter.Visibility = visibility;

            visibility = this.InspWidth <= 0 ? Visibility.Visible : Visibility.Collapsed;
            this.m_alertMeasurement.Visibility = visibility;
            this.m_alertText.Visibility = visibility;
        }
    }
}
