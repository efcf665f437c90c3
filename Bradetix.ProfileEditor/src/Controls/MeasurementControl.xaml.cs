/*
 * Shows either an inspection block or an alert block, depending on the InspWidth dependency
 * property. Each change to the property goes through a static callback into UpdateControl.
 * UpdateControl sizes the inspection column and switches the two element groups between Visible
 * and Collapsed.
 */
using System.Windows;
using System.Windows.Controls;

namespace Bradetix.ProfileEditor.Controls
{
    public partial class MeasurementControl : UserControl
    {
        /// <summary>
        /// The default of 50 means a new control starts with a 50-wide inspection column and the
        /// alert elements hidden.
        /// </summary>
        public static readonly DependencyProperty InspWidthProperty =
            DependencyProperty.Register("InspWidth",
                                        typeof(double),
                                        typeof(MeasurementControl),
                                        new PropertyMetadata(50.0d, OnInspWidthChanged));


        public double InspWidth
        {
            get { return (double)GetValue(InspWidthProperty); }
            set { SetValue(InspWidthProperty, value); }
        }


        public MeasurementControl()
        {
            InitializeComponent();
            // Binding expressions in the XAML without an explicit source resolve against this
            // control's own properties.
            DataContext = this;
            // Needed because WPF does not raise the change callback for the registered default
            // value, so the initial layout would otherwise never be applied.
            UpdateControl();
        }


        private static void OnInspWidthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MeasurementControl;
            if (e.Property == InspWidthProperty && control != null)
            {
                control.UpdateControl();
            }
        }


        private void UpdateControl()
        {
            m_inspWithColumn.Width = new GridLength(InspWidth);
            // The two groups are mutually exclusive. For example, an InspWidth of 0 gives a
            // zero-width column with only the alert text and measurement shown.
            var inspControlVis = InspWidth > 0.0d ? Visibility.Visible : Visibility.Collapsed;
            var alertControlVis = InspWidth <= 0.0d ? Visibility.Visible : Visibility.Collapsed;

            m_inspText.Visibility = inspControlVis;
            m_inspMeasurement.Visibility = inspControlVis;
            m_verticalLineCenter.Visibility = inspControlVis;
            m_alertMeasurement.Visibility = alertControlVis;
            m_alertText.Visibility = alertControlVis;
        }
    }
}
