/*
 * Shows a chart of whichever measurement is selected, backed by the list of all chart values from
 * the device model. Changing SelectedValue moves the change subscription from the old measurement
 * to the new one, rebinds this control and the numeric tile, and copies the measurement's
 * HorizontalTickInterval onto the time axis. Later changes to that interval reach the axis through
 * OnHorizontalTickIntervalChanged. A single track ball behavior can be attached or removed on
 * demand, and the chart can be exported to a PNG file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Bradetix.ConfigurationWeb.Model;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Telerik.Windows.Controls.Chart;
using Telerik.Windows.Controls.ChartView;
using Bradetix.ProfileEditor.Resources;
using Telerik.Windows.Controls;
using Telerik.Windows.Data;
using Telerik.Windows.Media.Imaging;
using System.Windows.Browser;
using System.IO;

namespace Bradetix.ConfigurationWeb.Controls
{
    public partial class CurveChartControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing field for SelectedValue; while set, this control is subscribed to its
        /// PropertyChanged.
        /// </summary>
        private MeasurementData m_selectedValue;
        public MeasurementData SelectedValue
        {
            get
            {
                return m_selectedValue;
            }
            set
            {                
                if (m_selectedValue != value)
                {
                    // Detach from the previous measurement, otherwise its later interval changes
                    // would still rewrite this axis.
                    if (m_selectedValue != null)
                    {
                        m_selectedValue.PropertyChanged -= OnHorizontalTickIntervalChanged;
                    }


                    m_selectedValue = value;

                    //workaround for automatic y-axis refresh
                    DataContext = null;
                    m_NumericsTileControl.DataContext = null;

                    // Clearing first and then setting the same object makes every binding re-read,
                    // since assigning an unchanged DataContext raises no change.
                    DataContext = this;
                    m_NumericsTileControl.DataContext = this;


                    if (m_selectedValue != null)
                    {
                        // Apply the current interval now, because the handler only reacts to later
                        // changes.
                        m_chartControlTimeAxis.MajorTickInterval = m_selectedValue.HorizontalTickInterval;
                        m_selectedValue.PropertyChanged += OnHorizontalTickIntervalChanged;
                    }
                    NotifyPropertyChanged("SelectedValue");
                }
            }
        }

        /// <summary>
        /// Created once in the constructor, so the Contains and Remove checks in EnableTrackBall
        /// find this same instance.
        /// </summary>
        private ChartTrackBallBehavior m_trackBallBehavior;

        /// <summary>
        /// Not cached: each read goes to the device model singleton, and no change notification is
        /// raised for it here.
        /// </summary>
        public List<MeasurementData> AllValuesList
        {
            get
            {
                return DeviceModel.Instance.DeviceMeasurementData.AllChartValuesList;
            }
        }

        public CurveChartControl()
        {
            InitializeComponent();
            DataContext = this;
            m_NumericsTileControl.DataContext = this;                 

            m_trackBallBehavior = new ChartTrackBallBehavior();
            m_trackBallBehavior.ShowIntersectionPoints = true;
            m_trackBallBehavior.ShowTrackInfo = true;

        }

        /// <summary>
        /// Safe to call repeatedly: it adds only when absent and removes only when present.
        /// </summary>
        public void EnableTrackBall(bool enabled)  
        {
            if (enabled )
            {
                if (!m_chartControl.Behaviors.Contains(m_trackBallBehavior))
                {
                    m_chartControl.Behaviors.Add(m_trackBallBehavior);
                    // The info control is looked up in the chart's visual tree right after adding;
                    // if none is found yet, the margin is simply not applied.
                    TrackBallInfoControl trackBallControl = m_chartControl.ChildrenOfType<TrackBallInfoControl>().FirstOrDefault();

                    if (trackBallControl != null)
                    {                        
                        trackBallControl.Margin = new Thickness(0, 175, 0, 0);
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

        private void OnHorizontalTickIntervalChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes on the measurement are ignored; the value is read from
            // m_selectedValue rather than from sender.
            if (e.PropertyName.Equals("HorizontalTickInterval"))
            {
                m_chartControlTimeAxis.MajorTickInterval = m_selectedValue.HorizontalTickInterval;
            }
        }


        /// <summary>
        /// Nothing is written if the dialog is cancelled; the using block disposes the file stream
        /// after the export.
        /// </summary>
        private void OnSaveToFileClicked(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.DefaultExt = "png";
            saveFileDialog.Filter = "Png (*.png)|*.png";
            if (saveFileDialog.ShowDialog() == true)
            {
                using (Stream s = saveFileDialog.OpenFile())
                {
                    m_chartControl.ExportToImage(s, new PngBitmapEncoder());
                }
            }
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call does not cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
   

    }
}
