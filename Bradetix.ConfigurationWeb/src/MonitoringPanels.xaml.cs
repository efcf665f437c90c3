using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Bradetix.ConfigurationWeb.Controls;
using Bradetix.ConfigurationWeb.Model;

namespace Bradetix.ConfigurationWeb
{
    public partial class MonitoringPanels : UserControl, INotifyPropertyChanged
    {
        #region " Fields "
        private DateTime m_periodStart;
        private DateTime m_periodEnd;
        private DateTime m_selectionStart;
        private DateTime m_selectionEnd;
        private DateTime m_defaultStartTime;
        private bool m_pauseMode;
        private int m_chartBufferSizeSeconds;
        #endregion
        #region " Properties "
        public event PropertyChangedEventHandler PropertyChanged;
        
        public string ChartBufferSizeString
        {
            get
            {
                return string.Format("{0} seconds", m_chartBufferSizeSeconds);
            }
        }

        public DateTime PeriodStart
        {
            get
            {
                return m_periodStart;
            }
            set
            {
                m_periodStart = value;
                NotifyPropertyChanged("PeriodStart");
            }
        }

        public DateTime PeriodEnd
        {
            get
            {
                return m_periodEnd;
            }
            set
            {
                m_periodEnd = value;
                NotifyPropertyChanged("PeriodEnd");
            }
        }

        public DateTime SelectionStart
        {
            get
            {
                return m_selectionStart;
            }
            set
            {
                // Clamps to the period start only; nothing here keeps the start before
                // SelectionEnd.
                if (value < PeriodStart)
                {
                    m_selectionStart = PeriodStart;
                }
                else
                {
                    m_selectionStart = value;
                }
                NotifyPropertyChanged("SelectionStart");
            }
        }

        public DateTime SelectionEnd
        {
            get
            {
                return m_selectionEnd;
            }
            set
            {
                // Clamps to the period end, so the marker cannot run past the 300-second bar.
                if (value > PeriodEnd)
                {
                    m_selectionEnd = PeriodEnd;
                }
                else
                {
                    m_selectionEnd = value;
                }
                NotifyPropertyChanged("SelectionEnd");
            }
        }

        #endregion
        

        public MonitoringPanels()
        {
            InitializeComponent();

            // chart bufferSize, must be set before creating data
            m_chartBufferSizeSeconds = MeasurementData.CHART_BUFFER_SIZE_DEFAULT_SECONDS;

            // initialize chart with default hardware parameters
            m_chart1.SelectedValue = DeviceModel.Instance.DeviceMeasurementData.Flow;
            m_chart2.SelectedValue = DeviceModel.Instance.DeviceMeasurementData.PressureChannel;

            // set data sources for sparklines
            // on page load, DataContext will be set again from calling charts
            m_sparkLineChart1.DataContext = m_chart1;
            m_sparkLineChart2.DataContext = m_chart2;

            // set data source for timeBar
            m_timeBar.DataContext = this;
            m_timeBar.IsEnabled = false;

            // create control variables for time scale marker
            m_defaultStartTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            // create init data for time scale marker
            ResetSelectionMarker();

            // 1 to 300 seconds is the same range the scale-up and scale-down steps produce.
            m_timeBar.MinSelectionRange = TimeSpan.FromSeconds(MeasurementData.CHART_BUFFER_SIZE_MIN_SECONDS);
            m_timeBar.MaxSelectionRange = TimeSpan.FromSeconds(MeasurementData.TRENDING_BUFFER_SIZE_SECONDS);

            m_timeBar.SelectionChanged += OnTimeBarSelectionChanged;
            // The roll handler is attached to the first chart's buffer only; the second chart does
            // not move the marker.
            m_chart1.SelectedValue.ChartLineSeriesBuffer.OldestElementRemovedEvent += OnRollChartBuffer;
        }
        
        #region " Event Handler "
        
        // Reset button clicked
        private void OnResetStatisticsClicked(object sender, RoutedEventArgs e)
        {
            // set everything to default
            SetChartBufferSize(MeasurementData.CHART_BUFFER_SIZE_DEFAULT_SECONDS);
            DeviceModel.Instance.DeviceMeasurementData.SetChartBufferSizeSeconds(m_chartBufferSizeSeconds);
            DeviceModel.Instance.DeviceMeasurementData.ResetAll();
            if (m_pauseMode)
            {
                SetControlsToPlayMode();
                m_pauseMode = false;

                DeviceModel.Instance.DeviceMeasurementData.PauseBufferUpdates(false);
            }
            ResetSelectionMarker();
        }

        // Scale Down button clicked
        private void OnScaleDownClicked(object sender, RoutedEventArgs e)
        {
            if (!m_pauseMode)
            {
                // normal DisplayMode
                ScaleChartBufferDown();
                UpdateSelectionMarker();
            }
            else
            {
                // buffer mode

                // determine new size, and call update for individual devices from here
                int newBufferSize = GetSmallerChartBufferSize(Convert.ToInt32((this.SelectionEnd - this.SelectionStart).TotalSeconds));
                DeviceModel.Instance.DeviceMeasurementData.LoadFromDataBufferIntoChartArea(0, newBufferSize); // enforced conversion
                SetChartBufferSize(newBufferSize);
                UpdateSelectionMarker();
            }
        }

        // Scale Up button clicked
        private void OnScaleUpClicked(object sender, RoutedEventArgs e)
        {
            if (!m_pauseMode)
            {
                // normal DisplayMode
                ScaleChartBufferUp();
                UpdateSelectionMarker();
            }
            else
            {
                // buffer mode

                // determine new size, and call update for individual devices from here
                int newBufferSize = GetBiggerChartBufferSize(Convert.ToInt32((this.SelectionEnd - this.SelectionStart).TotalSeconds));
                DeviceModel.Instance.DeviceMeasurementData.LoadFromDataBufferIntoChartArea(0, newBufferSize); // enforced conversion
                SetChartBufferSize(newBufferSize);
                UpdateSelectionMarker();
            }
        }

        // Set timescale marker to default state
        private void ResetSelectionMarker()
        {
            // The period is set before the selection because the selection setters clamp against
            // it.
            this.PeriodStart = m_defaultStartTime;
            this.PeriodEnd = m_defaultStartTime.AddSeconds(MeasurementData.TRENDING_BUFFER_SIZE_SECONDS);  // 300 seconds = 5 minutes
            this.SelectionStart = m_defaultStartTime;
            // The default selection is [0, buffer size] seconds, so for example 0 to 10.
            this.SelectionEnd = m_defaultStartTime.AddSeconds(m_chartBufferSizeSeconds);
            NotifyPropertyChanged("ChartBufferSizeString");
        }

        private int GetSelectionStartInSeconds()
        {
             // Example: SelectionStart at 00:00:12 gives 12.
             return Convert.ToInt32((SelectionStart - m_defaultStartTime).TotalSeconds);
        }

        private int GetSelectionEndInSeconds()
        {
            return Convert.ToInt32((SelectionEnd - m_defaultStartTime).TotalSeconds);
        }

        // Update timescale marker position based on device buffer percentage
        private void UpdateSelectionMarker()
        {
            // calculate for first device (other devices can not be paused or summed up)
            int usedFields = m_chart1.SelectedValue.LoggingBuffer.BufferWritePosition;

            // A write position equal to MaxSize means the logging buffer has been filled once, and
            // from then on the marker stays pinned to the end of the period.
            if (usedFields == m_chart1.SelectedValue.LoggingBuffer.MaxSize)
            {
                // filled with values once, buffer overrun. from now on always "roll" area
                this.SelectionEnd = PeriodEnd;
                this.SelectionStart = PeriodEnd.Subtract(TimeSpan.FromSeconds(m_chartBufferSizeSeconds));
                // load new chart values into chart area buffer
                DeviceModel.Instance.DeviceMeasurementData.LoadFromDataBufferIntoChartArea(GetSelectionStartInSeconds(), GetSelectionEndInSeconds());
            }
            else  // display buffer not filled yet, get chart buffer data
            {
                // This value is in milliseconds. For example, 400 fields times 25
                // ms gives 10000 ms, which is 10 s.
                double filledMilliSeconds = 25 * (double) usedFields;  // each field contains 25 millisec data

                // if no scrolling (first data buffer not yet full) check chart buffer(after scrolling)
                int usedChartFields = m_chart1.SelectedValue.ChartLineSeriesBuffer.BufferWritePosition;
                if (usedChartFields == m_chart1.SelectedValue.LoggingBuffer.MaxSize)
                {
                    // all chart fields filled, scrolling
                    DateTime endDateTime = this.PeriodStart.AddMilliseconds(filledMilliSeconds);
                    if (endDateTime > this.PeriodEnd)
                    {
                        endDateTime = PeriodEnd;
                        // set everything
                        this.SelectionEnd = endDateTime;
                        // The end is set first because the start is taken from the end after it
                        // has been clamped.
                        this.SelectionStart = SelectionEnd.Subtract(TimeSpan.FromSeconds(m_chartBufferSizeSeconds));
                        // load new chart values into chart area buffer
                        DeviceModel.Instance.DeviceMeasurementData.LoadFromDataBufferIntoChartArea(GetSelectionStartInSeconds(), GetSelectionEndInSeconds());
                    }
                    else
                    {
                        this.SelectionEnd = endDateTime;
                        this.SelectionStart = SelectionEnd.Subtract(TimeSpan.FromSeconds(m_chartBufferSizeSeconds));
                    }
                }
                else
                {
                    // chart not yet fully filled with values, no scrolling
                    

                    double filledChartMilliSeconds = 25 * (double)usedChartFields;  // each field contains 25 millisec data
                    // This keeps the width at the buffer size while the chart fills. For example,
                    // with a 10 s buffer and 120 chart fields (3000 ms), it waits 7000 ms, so the
                    // end lies 7 s ahead of the data.
                    double waitingMilliSeconds = (m_chartBufferSizeSeconds * 1000) - filledChartMilliSeconds;

                    DateTime endDateTime = this.PeriodStart.AddMilliseconds(filledMilliSeconds + waitingMilliSeconds);

                    // The chart area is reloaded only when the end hits the period limit. Below
                    // that limit, only the marker moves.
                    if (endDateTime > this.PeriodEnd)
                    {
                        endDateTime = PeriodEnd;
                        // set everything
                        this.SelectionEnd = endDateTime;
                        this.SelectionStart = SelectionEnd.Subtract(TimeSpan.FromSeconds(m_chartBufferSizeSeconds));
                        // load new chart values into chart area buffer
                        DeviceModel.Instance.DeviceMeasurementData.LoadFromDataBufferIntoChartArea(GetSelectionStartInSeconds(), GetSelectionEndInSeconds());
                    }
                    else
                    {
                        this.SelectionEnd = endDateTime;
                        this.SelectionStart = SelectionEnd.Subtract(TimeSpan.FromSeconds(m_chartBufferSizeSeconds));
                    }
                }
            }

            NotifyPropertyChanged("ChartBufferSizeString");
        }       
        #endregion
#region " Event Handler "
        private void OnPlayClicked(object sender, RoutedEventArgs e)
        {
            if (m_pauseMode)
            {
                // pause mode & play clicked, switch to display mode
                SetControlsToPlayMode();

                // set buffer and chart sizes as before
                if (m_chartBufferSizeSeconds > MeasurementData.CHART_BUFFER_SIZE_MAX_SECONDS)
                {
                    // Play mode allows at most 20 s, the same cap that GetBiggerChartBufferSize
                    // applies outside pause mode.
                    SetChartBufferSize(MeasurementData.CHART_BUFFER_SIZE_MAX_SECONDS);                        
                }

                // update chart with correct buffer values
                m_pauseMode = false;

                // The size is capped before updates resume, so live data refills a window of at
                // most 20 s.
                DeviceModel.Instance.DeviceMeasurementData.PauseBufferUpdates(false);

                // resetting selection marker will display marked buffer values in chart area
                UpdateSelectionMarker();
            }
        }

        private void OnPauseClicked(object sender, RoutedEventArgs e)
        {
            if (!m_pauseMode)
            {                    
                SetControlsToPauseMode();

                // set buffer, switch to buffer mode
                m_pauseMode = true;

                DeviceModel.Instance.DeviceMeasurementData.PauseBufferUpdates(true);
            
                // selection marker moving stops in buffermode

                // data are already buffered continously
            }
        }

        private void SetControlsToPlayMode()
        {
            // The time bar is locked in play mode. The marker is moved only by code there.
            m_timeBar.IsEnabled = false;
            m_playButton.Style = this.FindResource<Style>("PlayButtonActive");
            m_pauseButton.Style = this.FindResource<Style>("PauseButton");

            // Disable TrackBall for curve charts, because updating every new value would look strange
            m_chart1.EnableTrackBall(false);
            m_chart2.EnableTrackBall(false);
        }

        private void SetControlsToPauseMode()
        {
            // Only in pause mode can the user drag the selection, which then reloads buffered
            // data.
            m_timeBar.IsEnabled = true;
            m_playButton.Style = this.FindResource<Style>("PlayButton");
            m_pauseButton.Style = this.FindResource<Style>("PauseButtonActive");

            m_chart1.EnableTrackBall(true);
            m_chart2.EnableTrackBall(true);
        }

        private void OnTimeBarSelectionChanged(object sender, RadRoutedEventArgs e)
        {
            // textblocks are bound to selectionStart & selectionEnd
            // must explicitly refresh data here
            if (m_pauseMode)
            {
                DeviceModel.Instance.DeviceMeasurementData.LoadFromDataBufferIntoChartArea(GetSelectionStartInSeconds(), GetSelectionEndInSeconds());
                // After a drag, the chart buffer size follows the new selection width. That width
                // is then the start point for the next zoom step.
                SetChartBufferSize(Convert.ToInt32((this.SelectionEnd - this.SelectionStart).TotalSeconds));                    
            }
        }

        private void OnRollChartBuffer(Object sender, RingBuffer.ItemsRemovedEventArgs e)
        {
            // keep timescale marker at same position in buffer mode
            if (this.SelectionEnd < this.PeriodEnd)
            {
                // fieldEntryLength = 25000 microsec & fieldLength = 40 values!!
                int addMilliSeconds = e.ItemsRemoved * 1000 / MeasurementData.DATA_UPDATE_RATE_HZ;

                // The end may be clamped to the period end; the start keeps the selection's width.
                TimeSpan selectionWidth = SelectionEnd - SelectionStart;
                SelectionEnd = SelectionEnd.AddMilliseconds(addMilliSeconds);
                SelectionStart = SelectionEnd.Subtract(selectionWidth);
            }
        }

        #endregion

        private void ScaleChartBufferDown()
        {
            SetChartBufferSize(GetSmallerChartBufferSize(m_chartBufferSizeSeconds));
        }

        private void ScaleChartBufferUp()
        {
            SetChartBufferSize(GetBiggerChartBufferSize(m_chartBufferSizeSeconds));
        }

        private void SetChartBufferSize(int seconds)
        {
            m_chartBufferSizeSeconds = seconds;
            // The device model is always updated together with the field, and bindings to
            // ChartBufferSizeString are refreshed.
            DeviceModel.Instance.DeviceMeasurementData.SetChartBufferSizeSeconds(seconds);
            NotifyPropertyChanged("ChartBufferSizeString");
        }

        // higher scale mode
        private int GetBiggerChartBufferSize(int currentBufferSize)
        {
            int newBufferSize;

            if (currentBufferSize < 1)
            {
                newBufferSize = 1;
            }
            else if (currentBufferSize < 2)
            {
                newBufferSize = 2;
            }
            else if (currentBufferSize < 5)
            {
                newBufferSize = 5;
            }
            else if (currentBufferSize < 10)
            {
                newBufferSize = 10;
            }
            else if (currentBufferSize < 20)
            {
                newBufferSize = 20;
            }
            else if (currentBufferSize < 40)
            {
                newBufferSize = 40;
            }
            else if (currentBufferSize < 80)
            {
                newBufferSize = 80;
            }
            else if (currentBufferSize < 160)
            {
                newBufferSize = 160;
            }
            else
            {
                newBufferSize = 300;
            }
            
            // restrict selection in normal mode to 20 seconds, previous measurements are stored in plc device
            if (m_pauseMode)
            {
                // restrict to max selection time 300 seconds
                if (newBufferSize > MeasurementData.TRENDING_BUFFER_SIZE_SECONDS)
                {
                    newBufferSize = MeasurementData.TRENDING_BUFFER_SIZE_SECONDS;
                }
            }
            else
            {
                // fixed to 20 sec
                if (newBufferSize > MeasurementData.CHART_BUFFER_SIZE_MAX_SECONDS)
                {
                    newBufferSize = MeasurementData.CHART_BUFFER_SIZE_MAX_SECONDS;
                }
            }

            return newBufferSize;
        }

        // lower scale mode
        private int GetSmallerChartBufferSize(int currentBufferSize)
        {
            int newBufferSize;

            if (currentBufferSize > 160)
            {
                newBufferSize = 160;
            }
            else if (currentBufferSize > 80)
            {
                newBufferSize = 80;
            }
            else if (currentBufferSize > 40)
            {
                newBufferSize = 40;
            }
            else if (currentBufferSize > 20)
            {
                newBufferSize = 20;
            }
            else if (currentBufferSize > 10)
            {
                newBufferSize = 10;
            }
            else if (currentBufferSize > 5)
            {
                newBufferSize = 5;                    
            }
            else if (currentBufferSize > 2)
            {
                newBufferSize = 2;                    
            }
            else
            {
                newBufferSize = 1;
            }

            return newBufferSize;
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            // PropertyChanged is null when there are no subscribers.
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
