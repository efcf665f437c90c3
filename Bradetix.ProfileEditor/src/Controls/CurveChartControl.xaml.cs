using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Bradetix.ProfileEditor.Model;
using System.Windows.Browser;
using Telerik.Windows.Controls.ChartView;
using System.Linq;
using Telerik.Windows.Controls;

using Telerik.Windows.Media.Imaging;


namespace Bradetix.ProfileEditor.Controls
{
    public partial class CurveChartControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Trackball behavior of the chart
        /// </summary>
        private ChartTrackBallBehavior m_trackBallBehavior = null;
        /// <summary>
        /// Constructor
        /// </summary>
        public CurveChartControl()
        {
            // The control binds to its own properties. The statistics tile gets the same context
            // explicitly so it shows the same SelectedValue.
            InitializeComponent();
            this.DataContext = this;
            this.m_NumericsTileControl.DataContext = this;

            // Created once and kept, so EnableTrackBall adds and removes the same behavior object.
            // It is not attached to the chart until EnableTrackBall(true) is called.
            m_trackBallBehavior = new ChartTrackBallBehavior();
            m_trackBallBehavior.ShowIntersectionPoints = true;
            m_trackBallBehavior.ShowTrackInfo = true;
        }
        /// <summary>
        /// PropertyChanged event
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Curently selected type of chart
        /// </summary>
        private MeasurementData m_selectedValue = null;
        /// <summary>
        /// Currently selected type of chart
        /// </summary>
        public MeasurementData SelectedValue
        {
            get
            {
                return m_selectedValue;
            }
            set
            {
                // The old handler is removed with a new delegate instance. This works because
                // delegates compare equal by target and method.
                if (m_selectedValue != value)
                {
                    // Deregister data changed event handler from previously selected measurement data
                    if(m_selectedValue != null)
                    m_selectedValue.PropertyChanged -= new PropertyChangedEventHandler(OnHorizontalTickIntervalChanged);
                    // Set selected value
                    m_selectedValue = value;
                    // Reconnect all consumers to the data context
                    this.DataContext = null;
                    // Both DataContexts are cleared and then reassigned to force every binding to
                    // re-read. Assigning the same object again would raise no change.
                    this.m_NumericsTileControl.DataContext = null;
                    this.DataContext = this;
                    this.m_NumericsTileControl.DataContext = this;
                    // With a null selection, the axis keeps the previous tick interval.
                    if (m_selectedValue != null)
                    {
                        // Assign static (for now) values to chart control
                        m_chartControlTimeAxis.MajorTickInterval = m_selectedValue.HorizontalTickInterval;                  
                        // Register data changed event handler for newly selected measurement data
                        m_selectedValue.PropertyChanged += new PropertyChangedEventHandler(OnHorizontalTickIntervalChanged);
                    }
                    // Notifies other that the currently selected value has changed
                    NotifyPropertyChanged("SelectedValue");
                }
            }
        }
        /// <summary>
        /// Gets the list of all values to visualize
        /// </summary>
        public List<MeasurementData> AllValuesList
        {
            get
            {
                // This is the shared list of the current thread's DeviceModel instance.
                return DeviceModel.Instance.DeviceMeasurementData.AllChartValuesList;
            }
        }
        /// <summary>
        /// Enables or disables trackball control
        /// </summary>
        /// <param name="enabled">true = enable trackball, false = disable</param>
        public void EnableTrackBall(bool enabled)
        {            
                if (enabled)
                {
                    // The Contains checks make repeated enable or disable calls no-ops.
                    if (!m_chartControl.Behaviors.Contains(m_trackBallBehavior))
                    {
                        m_chartControl.Behaviors.Add(m_trackBallBehavior);
                        // The info control is searched right after the behavior is added. If it is
                        // not in the visual tree yet, the margin is not applied.
                        var trackballControl = m_chartControl.ChildrenOfType<TrackBallInfoControl>().FirstOrDefault();
                        if (trackballControl != null)
                        {
                            trackballControl.Margin = new System.Windows.Thickness(0, 175, 0, 0);
                        }
                    }
                }
                else
                {
                    if (m_chartControl.Behaviors.Contains(m_trackBallBehavior))
                    {
                        m_chartControl.Behaviors.Remove(m_trackBallBehavior);
                    }
                }         
        }
        /// <summary>
        /// Notifies that a model value has changed
        /// </summary>
        /// <param name="propertyName">Which property is changed</param>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Does a forward of the horizontal tick inerval change event
        /// </summary>
        /// <param name="sender">Sender obect</param>
        /// <param name="e">Event args</param>
        private void OnHorizontalTickIntervalChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes of the selected data are ignored. The handler is attached
            // only to the current selection, so m_selectedValue is also the sender.
            if(e.PropertyName.Equals("HorizontalTickInterval"))
                m_chartControlTimeAxis.MajorTickInterval = m_selectedValue.HorizontalTickInterval;
        }
        /// <summary>
        /// Silverlight only opens a SaveFileDialog from a user-initiated event such as this click.
        /// </summary>
        private void OnSaveToFileClicked(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog();
            dialog.DefaultExt = "png";
            dialog.Filter = "Png (*.png)|*.png";
            var res = dialog.ShowDialog();
            // ShowDialog returns null or false when the user cancels, and nothing is written then.
            if (res != null && res.Value == true)
            {
                // Disposing the stream closes the file after the PNG has been written.
                using (var stream = dialog.OpenFile())
                {
                    this.m_chartControl.ExportToImage(stream, new PngBitmapEncoder());
                    
                }
            }
        }

    }
}
