/*
 * Keeps the live state of one measured quantity for display. Sample batches arrive through
 * AddRange, which does several things with each batch. It appends the samples to a five-minute
 * logging buffer in the quantity's native unit. It adds a converted, rounded copy to the chart
 * line series buffer. It periodically adds a mean point to a trend buffer. It updates the latest
 * value, minimum, maximum and running average. The string properties format these numbers for
 * binding and raise PropertyChanged so bound views refresh. Changing Unit reformats everything,
 * and LoadIntoChartBuffer refills the chart from a time window of the logging buffer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Bradetix.ProfileEditor.Resources;

namespace Bradetix.ProfileEditor.Model
{
    /// <summary>
    /// Holds three ring buffers plus running statistics for the quantity given at construction; its
    /// Name is fixed once set because the setter is private.
    /// </summary>
    public class MeasurementData : INotifyPropertyChanged
    {
        /// <summary>
        /// Samples per second; every conversion between seconds and buffer positions in this class
        /// multiplies or divides by this, for example 10 seconds are 400 samples.
        /// </summary>
        public const int DATA_UPDATE_RATE_HZ = 40;
        public const int CHART_BUFFER_SIZE_MIN_SECONDS = 1;
        public const int CHART_BUFFER_SIZE_DEFAULT_SECONDS = 10;
        public const int CHART_BUFFER_SIZE_MAX_SECONDS = 20;

        /// <summary>
        /// Length of the logging history, 300 seconds, which is 12000 samples at 40 Hz.
        /// </summary>
        public const int TRENDING_BUFFER_SIZE_SECONDS = 300;
        // *** CONSTRUCTION ***
        public MeasurementData(Value name)
        {
            // Name must be assigned first, because GetLiveDataUnit switches on Name.ValueId to
            // choose the starting unit.
            Name = name;
            m_unit = new Unit(GetLiveDataUnit());

            // initialize buffers. An additional point is aded at the end of the
            // line series buffer because the zero point is also used.
            m_liveDataLoggingBuffer = new RingBuffer(DATA_UPDATE_RATE_HZ * TRENDING_BUFFER_SIZE_SECONDS + 1, double.NaN);
            // 300 * 40 / 20 + 1 = 601 trend points, filled with 0 rather than NaN; at one point
            // per 20 samples (half a second) this covers the same 300 seconds as the logging
            // buffer.
            m_chartTrendIndicatorBuffer = new RingBuffer(TRENDING_BUFFER_SIZE_SECONDS * DATA_UPDATE_RATE_HZ / CHART_BUFFER_SIZE_MAX_SECONDS + 1, 0);
            // Starts with room for the default 10 seconds, 40 * 10 + 1 = 401 samples;
            // SetChartBufferSizeSeconds later resizes it.
            m_chartLineSeriesBuffer = new RingBuffer(DATA_UPDATE_RATE_HZ * CHART_BUFFER_SIZE_DEFAULT_SECONDS + 1, double.NaN);

            // NaN makes FormatValue show "--" until the first batch arrives, and the first
            // AddRange call sees a zero counter and seeds min, max and average from that batch.
            m_value = m_min = m_max = m_average = double.NaN;
            m_pausePanelUpdates = false;
            m_statisticsCounter = 0;
        }


        public override string ToString()
        {
            // Delegates to the measured quantity's own text, so lists showing this object display
            // its name.
            return Name.ToString();
        }


        // *** PROPERTIES ***
        #region Properties
        public RingBuffer LoggingBuffer
        {
            // Always holds samples in the native unit from GetLiveDataUnit, never in the
            // configured Unit; LoadIntoChartBuffer converts when copying out.
            get { return m_liveDataLoggingBuffer; }
        }


        public RingBuffer ChartTrendingIndicatorBuffer
        {
            get { return m_chartTrendIndicatorBuffer; }
        }


        public RingBuffer ChartLineSeriesBuffer
        {
            // Holds values already converted to Unit and rounded to that unit's digit count.
            get { return m_chartLineSeriesBuffer; }
        }


        public string Value
        {
            // Raw samples are stored in the native unit; conversion and rounding happen only here
            // on read, so a unit change needs only a property notification.
            get { return FormatValue(m_value); }
        }


        public string Min
        {
            get { return FormatValue(m_min); }
        }


        public string Max
        {
            get { return FormatValue(m_max); }
        }


        public string Average
        {
            get { return FormatValue(m_average); }
        }


        public string StatisticsDuration
        {
            // Turns the sample count since the last reset into readable text, leaving out zero
            // parts.
            get
            {
                // Cycles since the statistics were reseted
                int sec = m_statisticsCounter / DATA_UPDATE_RATE_HZ;

                TimeSpan t = new TimeSpan(0, 0, sec);

                string result = String.Format("{0}{1}{2}{3}",
                    (t.Duration().Days > 0 ? String.Format("{0:0} days, ", t.Days) : string.Empty),
                    (t.Duration().Hours > 0 ? String.Format("{0:0} hours, ", t.Hours) : string.Empty),
                    (t.Duration().Minutes > 0 ? String.Format("{0:0} minutes, ", t.Minutes) : string.Empty),
                    (t.Duration().Seconds > 0 ? String.Format("{0:0} seconds", t.Seconds) : string.Empty));

                // When the seconds part is zero, as with 120 seconds giving "2 minutes, ", the
                // separator left behind is trimmed.
                if (result.EndsWith(", "))
                {
                    result = result.Substring(0, result.Length - 2);
                }

                // Under 40 samples, sec is 0 and every part is empty, so an explicit zero text is
                // used.
                if (string.IsNullOrEmpty(result))
                {
                    result = "0 seconds";
                }

                return result;
            }
        }


        public Value Name
        {
            get { return m_parameter; }

            private set
            {
                // Raises the notification only on a real change; the equality check is made on the
                // incoming value.
                if (!value.Equals(m_parameter))
                {
                    m_parameter = value;
                    NotifyPropertyChanged("Name");
                }
            }
        }


        public Unit Unit
        {
            get { return m_unit; }

            set
            {
                // Setting an equal unit does nothing, so buffers are not converted twice.
                if (!value.Equals(m_unit))
                {
                    // The old unit is captured before assignment so the line series buffer can
                    // convert its stored values from it to the new one.
                    UnitId oldUnit = m_unit.UnitId;
                    m_unit = value;
                    NotifyPropertyChanged("Unit");
                    // Min, max, average and value are stored in the native unit and converted in
                    // FormatValue, so notifying is enough to refresh them in the new unit.
                    NotifyPropertyChanged("Value");
                    NotifyPropertyChanged("Min");
                    NotifyPropertyChanged("Max");
                    NotifyPropertyChanged("Average");       
                    NotifyPropertyChanged("VerticalAxisTitle");
                    // Only the line series buffer is told; the logging and trend buffers stay in
                    // the native unit.
                    m_chartLineSeriesBuffer.OnUnitChanged(oldUnit, value.UnitId, GetNumberOfDigits(value.UnitId));
                }
            }
        }


        public string VerticalAxisTitle
        {
            // Combines the quantity's text and the current unit's text in square brackets; bound
            // views are told about it whenever Unit changes.
            get { return ( m_parameter.ToString() + " [" + m_unit.ToString() + "]"  ); }
        }


        public string HorizontalAxisTitle
        {
            get { return (Strings.CurveChartControl_TimeAxisTitle + " [" + Strings.Unit_Seconds_Short + "]"); }
        }


        public int HorizontalTickInterval
        {
            // Tick spacing counted in samples, so the default of 40 means one tick per second at
            // 40 Hz.
            get { return m_horizontalTickInterval; }

            set
            {
                if ((value != m_horizontalTickInterval))
                {
                    m_horizontalTickInterval = value;
                    NotifyPropertyChanged("HorizontalTickInterval");
                }
            }
        }
        private int m_horizontalTickInterval = DATA_UPDATE_RATE_HZ;
        #endregion Properties


        // *** METHODS ***
        #region Methods
        public string FormatValue(double value)
        {
            // Used for the value, min, max and average texts alike.
            if (double.IsNaN(value))
            {
                return ("--");
            }
            // ValueId.VM_ITOE has no physical unit
            else if (Name.ValueId == ValueId.VM_ITOE)
            {
                // This quantity is shown as a ratio; the sign chooses the side, so -2.5 gives
                // "1:2.5" and 2.5 gives "2.5:1".
                if (value < 0d)
                {
                    return string.Format("1:{0:F1}", Math.Abs(value));
                }
                return string.Format("{0:F1}:1", Math.Abs(value));
            }

            int numberOfDigits = GetNumberOfDigits(Unit.UnitId);
            // Converts from the native unit to Unit and rounds to the digit count for that pair;
            // "N" formatting adds group separators, so 1234.56 with one digit shows as "1,234.6"
            // in an English culture.
            return Math.Round(GetValueAsConfiguredUnit(value), numberOfDigits).ToString("N" + numberOfDigits);
        }


        /// <summary>
        /// Rebuilds the line series capacity for a new visible span; for example 20 seconds gives
        /// 801 samples and a tick every 40 samples. The argument is not checked against the min and
        /// max constants here.
        /// </summary>
        public void SetChartBufferSizeSeconds(int seconds)
        {
            ChartLineSeriesBuffer.Resize(DATA_UPDATE_RATE_HZ * seconds + 1);
            UpdateHorizontalTickInterval(seconds);
        }


        /// <summary>
        /// Fills the chart from a window of the logging history; for example 10 to 30 seconds gives
        /// indexes 400 to 1200 and, for the 20 second span, a tick every 40 samples.
        /// </summary>
        public void LoadIntoChartBuffer(int startTimeSeconds, int endTimeSeconds)
        {
            int fromIndex = startTimeSeconds * DATA_UPDATE_RATE_HZ;
            int toIndex = endTimeSeconds * DATA_UPDATE_RATE_HZ;
            // A negative start is clamped to the buffer start, and an end past the logging buffer
            // is clamped to its MaxSize.
            if (fromIndex < 0)
            {
                fromIndex = 0;
            }
            if (toIndex >= m_liveDataLoggingBuffer.MaxSize)
            {
                toIndex = m_liveDataLoggingBuffer.MaxSize;
            }
            // The copy converts from the native unit to the current Unit and rounds as AddRange
            // would, so loaded history matches live chart data.
            m_chartLineSeriesBuffer.CopyFrom(m_liveDataLoggingBuffer, fromIndex, toIndex, GetLiveDataUnit(), Unit.UnitId, GetNumberOfDigits(Unit.UnitId));
            UpdateHorizontalTickInterval(endTimeSeconds - startTimeSeconds);
        }


        /// <summary>
        /// Clears only the statistics; all three buffers and the pause state are kept.
        /// </summary>
        public void ResetStatistics()
        {
            m_value = m_min = m_max = m_average = double.NaN;
            // A zero counter makes the next AddRange reseed min, max and average from its batch.
            m_statisticsCounter = 0;
            NotifyPropertyChanged("Value");
            NotifyPropertyChanged("Min");
            NotifyPropertyChanged("Max");
            NotifyPropertyChanged("Average");
            NotifyPropertyChanged("StatisticsDuration");
        }


        /// <summary>
        /// Returns the object to its constructed state apart from Name, Unit, chart buffer size and
        /// tick interval.
        /// </summary>
        public void ResetAll()
        {
            m_value = m_min = m_max = m_average = double.NaN;
            // Drops any partial trend sum so the next trend point does not mix samples from before
            // the reset.
            m_trendingIndicatorValue = 0;
            m_trendingIndicatorCount = 0;
            m_liveDataLoggingBuffer.Clear();
            m_chartTrendIndicatorBuffer.Clear();
            m_chartLineSeriesBuffer.Clear();
            m_pausePanelUpdates = false;
            m_statisticsCounter = 0;

            NotifyPropertyChanged("Value");
            NotifyPropertyChanged("Min");
            NotifyPropertyChanged("Max");
            NotifyPropertyChanged("Average");
            NotifyPropertyChanged("StatisticsDuration");
        }


        /// <summary>
        /// While paused, AddRange still updates value and statistics but fills no buffer.
        /// </summary>
        public void PauseBufferUpdates(bool pause)
        {
            m_pausePanelUpdates = pause;
            // Each call with true appends padding again, so pausing twice adds two seconds of gap.
            if (m_pausePanelUpdates)
            {   // add 1 second of NaN padding ...
                List<double> list = new List<double>();
                for (int i = 0; i < DATA_UPDATE_RATE_HZ; i++)
                {
                    list.Add(double.NaN);
                }
                // NaN samples leave a visible gap in the logged history where the pause began.
                m_liveDataLoggingBuffer.AddRange(list);
                // ... and two additional padding values for the trending indicator
                m_chartTrendIndicatorBuffer.AddData(0);
                m_chartTrendIndicatorBuffer.AddData(0);
            }
            else
            {
                // On resume the live chart starts empty instead of joining pre-pause data to new
                // samples.
                m_chartLineSeriesBuffer.Clear();
            }
        }

        /// <summary>
        /// Typecasting conversion
        /// </summary>
        /// <param name="list">a list of float</param>
        public void AddRange(List<float> list)
        {
            // Widens each float to double and then uses the double overload, so both paths behave
            // the same.
            List<double> newList = new List<double>();
            foreach (float f in list)
            {
                newList.Add(f);
            }

            AddRange(newList);
        }

        // *** ADDRANGE METHODS ***
        /// <summary>
        /// Adds 40 samples of new data to the live data buffer and chart line
        /// series buffer.
        /// NOTE: Unit conversion is done here for the chart line series buffer
        /// </summary>
        /// <param name="list"></param>
        public void AddRange(List<double> list)
        {
            // Buffers are skipped while paused, but the statistics below still run.
            if (!m_pausePanelUpdates)
            {
                m_liveDataLoggingBuffer.AddRange(list);

                List<double> myList = new List<double>();
                for (int i = 0; i < list.Count; ++i )
                {
                    // The trend sum is rounded in the native unit's digit count, so trend points
                    // stay in the native unit while chart points use the configured one.
                    m_trendingIndicatorValue += Math.Round(list[i], GetNumberOfDigits(GetLiveDataUnit()));
                    m_trendingIndicatorCount++;
                    // Each chart point is converted to Unit first and then rounded to that unit's
                    // digits.
                    myList.Add(Math.Round(GetValueAsConfiguredUnit(list[i]), GetNumberOfDigits(Unit.UnitId)));
                }

                m_chartLineSeriesBuffer.AddRange(myList);
            }

            // The list must not be empty: reading its last element, and list[0] below, throw on an
            // empty list.
            m_value = list[list.Count - 1];
            NotifyPropertyChanged("Value");

            if (m_statisticsCounter == 0)
            {
                // For the first batch after a reset, average starts from 0. The incremental
                // formula then gives the plain mean; for example 2 and 4 give (0*0+2)/1 = 2, then
                // (2*1+4)/2 = 3.
                m_average = 0;
                double min = list[0];
                double max = list[0];

                foreach (double newValue in list)
                {
                    if (newValue < min)
                    {
                        min = newValue;
                    }
                    if (newValue > max)
                    {
                        max = newValue;
                    }
                    // Running mean without storing a sum: the old mean times the old count plus
                    // the new sample, divided by the new count.
                    m_average = (m_average * m_statisticsCounter + newValue) / (m_statisticsCounter + 1);
                    m_statisticsCounter++;
                }

                m_min = min;
                m_max = max;
                NotifyPropertyChanged("Average");
                NotifyPropertyChanged("Min");
                NotifyPropertyChanged("Max");
            }
            else
            {
                double bufferMin = list[0];
                double bufferMax = list[0];

                // If the average has turned NaN, for instance from NaN samples, it restarts from
                // this batch's first sample instead of staying NaN.
                if (double.IsNaN(m_average))
                {
                    m_average = list[0];
                }

                foreach (double newValue in list)
                {
                    if (newValue < bufferMin)
                    {
                        bufferMin = newValue;
                    }
                    if (newValue > bufferMax)
                    {
                        bufferMax = newValue;
                    }
                    m_average = (m_average * m_statisticsCounter + newValue) / (m_statisticsCounter + 1);
                    m_statisticsCounter++;
                }
                NotifyPropertyChanged("Average");

                // The overall min and max widen only when this batch goes past them, or when they
                // are still NaN; notifications go out only in that case.
                if ((bufferMin < m_min) || double.IsNaN(m_min))
                {
                    m_min = bufferMin;
                    NotifyPropertyChanged("Min");
                }
                if ((bufferMax > m_max) || double.IsNaN(m_max))
                {
                    m_max = bufferMax;
                    NotifyPropertyChanged("Max");
                }
            }

            // The duration text changes at most once per second, so it is announced only when the
            // counter lands on a whole second, which is every call for 40-sample batches.
            if ((m_statisticsCounter % DATA_UPDATE_RATE_HZ) == 0)
            {
                NotifyPropertyChanged("StatisticsDuration");
            }

            // This is checked once per call, after the whole batch. A trend point is added only
            // when the running count lands exactly on a multiple of 20, so batch sizes that step
            // over those multiples add no point. While paused, no point is added and the trend sum
            // is not grown. The point is the mean of every sample summed since the last one.
            if (!m_pausePanelUpdates && ((m_statisticsCounter % 20) == 0))
            {
                // Sum becomes the mean of the samples gathered since the last point; the sum and
                // count are then cleared for the next point.
                m_trendingIndicatorValue = m_trendingIndicatorValue / m_trendingIndicatorCount;
                m_chartTrendIndicatorBuffer.AddData(m_trendingIndicatorValue);
                m_trendingIndicatorValue = 0.0;
                m_trendingIndicatorCount = 0;
            }
        }
        #endregion Methods


        // *** HELPERS ***
        private int GetNumberOfDigits(UnitId unit)
        {
            // Display precision depends on both the quantity and the unit. For example, the same
            // mbar unit gets 0 digits for high pressure but 2 for differential pressure. Any pair
            // not listed gets 1 digit.
            switch (Name.ValueId)
            {
                case ValueId.VM_Flow:
                case ValueId.VM_PeakFlowInsp:
                case ValueId.VM_PeakFlowExp:
                    switch (unit)
                    {
                        case UnitId.units_Flow_mlPerMin:
                        case UnitId.units_Flow_mlPerS:
                            return 0;

                        case UnitId.units_Flow_lPerMin:
                            return 1;

                        case UnitId.units_Flow_lPerS:
                        case UnitId.units_Flow_cfm:
                            return 3;

                        default:
                            return 1;
                    }

                case ValueId.VM_HighPressure:
                case ValueId.VM_PressureAmbient:
                    switch (unit)
                    {
                        case UnitId.units_Pressure_mbar:
                        case UnitId.units_Pressure_inH2O:
                        case UnitId.units_Pressure_cmH2O:
                        case UnitId.units_Pressure_Torr:
                        case UnitId.units_Pressure_mmHg:
                        case UnitId.units_Pressure_hPa:
                            return 0;

                        case UnitId.units_Pressure_inHg:
                        case UnitId.units_Pressure_kPa:
                            return 1;

                        case UnitId.units_Pressure_psi:
                            return 2;

                        case UnitId.units_Pressure_bar:
                            return 3;

                        default:
                            return 1;
                    }

                case ValueId.VM_PressureDiff:
                case ValueId.VM_PressureFlowChannel:
                    switch (unit)
                    {
                        case UnitId.units_Pressure_mbar:
                        case UnitId.units_Pressure_inH2O:
                        case UnitId.units_Pressure_cmH2O:
                        case UnitId.units_Pressure_Torr:
                        case UnitId.units_Pressure_mmHg:
                        case UnitId.units_Pressure_hPa:
                            return 2;

                        case UnitId.units_Pressure_inHg:
                        case UnitId.units_Pressure_kPa:
                            return 3;

                        case UnitId.units_Pressure_psi:
                            return 4;

                        case UnitId.units_Pressure_bar:
                            return 5;

                        default:
                            return 1;
                    }

                case ValueId.VM_PeakPressure:
                case ValueId.VM_MeanPressure:
                case ValueId.VM_PeepOverPCAP:
                case ValueId.VM_PlateauPressure:
                case ValueId.VM_InspiratoryPositiveAirwayPressure:
                    switch (unit)
                    {
                        case UnitId.units_Pressure_mbar:
                        case UnitId.units_Pressure_inH2O:
                        case UnitId.units_Pressure_cmH2O:
                        case UnitId.units_Pressure_Torr:
                        case UnitId.units_Pressure_mmHg:
                        case UnitId.units_Pressure_hPa:
                            return 1;

                        case UnitId.units_Pressure_inHg:
                        case UnitId.units_Pressure_kPa:
                            return 2;

                        case UnitId.units_Pressure_psi:
                            return 3;

                        case UnitId.units_Pressure_bar:
                            return 4;

                        default:
                            return 1;
                    }

                case ValueId.VM_Volume:
                    switch (unit)
                    {
                        case UnitId.units_Volume_ml:
                            return 1;

                        case UnitId.units_Volume_l:
                            return 4;

                        case UnitId.units_Volume_cf:
                            return 5;

                        default:
                            return 1;
                    }

                case ValueId.VM_InspTime:
                case ValueId.VM_ExpTime:
                    if (unit == UnitId.units_Time_s)
                    {
                        return 2;
                    }
                    return 1;

                case ValueId.VM_Vti:
                case ValueId.VM_Vte:
                    switch (unit)
                    {
                        case UnitId.units_Volume_ml:
                            return 0;

                        case UnitId.units_Volume_l:
                            return 3;

                        case UnitId.units_Volume_cf:
                            return 4;

                        default:
                            return 1;
                    }

                case ValueId.VM_Vi:
                case ValueId.VM_Ve:
                    switch (unit)
                    {
                        case UnitId.units_Flow_mlPerMin:
                            return 1;

                        case UnitId.units_Flow_mlPerS:
                            return 2;

                        case UnitId.units_Flow_lPerMin:
                            return 3;

                        case UnitId.units_Flow_lPerS:
                        case UnitId.units_Flow_cfm:
                            return 5;

                        default:
                            return 1;
                    }

                case ValueId.VM_BreathRate:
                    switch (unit)
                    {
                        case UnitId.units_Breathrate_bPerMin:
                            return 1;

                        case UnitId.units_Breathrate_Hz:
                            return 2;

                        default:
                            return 1;
                    }

                case ValueId.VM_Compliance:
                    switch (unit)
                    {
                        // 0,0 => max 999
                        case UnitId.units_Compliance_mlPermbar:
                        // Milliliter-based compliance shows one decimal; liter-based shows four,
                        // because the same quantity is a thousand times smaller in liters.
                        case UnitId.units_Compliance_mlPercmH2O:
                            return 1;

                        // 0,001 => max 999,999
                        case UnitId.units_Compliance_lPermbar:
                        case UnitId.units_Compliance_lPercmH2O:
                            return 4;

                        default:
                            return 1;
                    }

                default:
                    return 1;
            }
        }


        private double GetValueAsConfiguredUnit(double value)
        {
            // Converts from the native unit to the user's Unit; FormatValue and the chart path
            // both use it.
            return UnitConverter.ConvertValue(value, GetLiveDataUnit(), Unit.UnitId);
        }


        private UnitId GetLiveDataUnit()
        {
            // Native unit in which incoming samples arrive and in which the logging buffer,
            // statistics and trend points are kept. Raw channels map to units_Raw, and quantities
            // not listed map to units_invalid.
            switch (Name.ValueId)
            {
                case ValueId.VM_Flow:
                    return UnitId.units_Flow_lPerMin;

                case ValueId.VM_PressureDiff:
                    return UnitId.units_Pressure_mbar;

                case ValueId.VM_PressureFlowChannel:
                    return UnitId.units_Pressure_mbar;

                case ValueId.VM_HighPressure:
                    return UnitId.units_Pressure_mbar;

                case ValueId.VM_PressureAmbient:
                    return UnitId.units_Pressure_mbar;

                case ValueId.VM_Temperature:
                    return UnitId.units_Temperature_C;

                case ValueId.VM_Humidity:
                    return UnitId.units_Relativity_PerCent;

                case ValueId.VM_Oxygen:
                    return UnitId.units_Relativity_PerCent;

                case ValueId.VM_Volume:
                    return UnitId.units_Volume_ml;

                case ValueId.VM_InspTime:
                    return UnitId.units_Time_s;

                case ValueId.VM_ExpTime:
                    return UnitId.units_Time_s;

                case ValueId.VM_ITOE:
                    return UnitId.units_None;

                case ValueId.VM_BreathRate:
                    return UnitId.units_Breathrate_bPerMin;

                case ValueId.VM_Vti:
                    return UnitId.units_Volume_ml;

                case ValueId.VM_Vte:
                    return UnitId.units_Volume_ml;

                case ValueId.VM_Vi:
                    return UnitId.units_Flow_lPerMin;

                case ValueId.VM_Ve:
                    return UnitId.units_Flow_lPerMin;

                case ValueId.VM_PeakPressure:
                    return UnitId.units_Pressure_mbar;

                case ValueId.VM_MeanPressure:
                    return UnitId.units_Pressure_mbar;

                case ValueId.VM_PeepOverPCAP:
                    return UnitId.units_Pressure_mbar;

                case ValueId.VM_TiOverTcycle:
                    return UnitId.units_Relativity_PerCent;

                case ValueId.VM_PeakFlowInsp:
                    return UnitId.units_Flow_lPerMin;

                case ValueId.VM_PeakFlowExp:
                    return UnitId.units_Flow_lPerMin;

                case ValueId.VM_PlateauPressure:
                case ValueId.VM_InspiratoryPositiveAirwayPressure:
                    return UnitId.units_Pressure_mbar;

                case ValueId.VM_Compliance:
                    return UnitId.units_Compliance_mlPermbar;

                case ValueId.VM_RawPressureDiff:
                case ValueId.VM_RawPressureFlowChannel:
                case ValueId.VM_RawOxygen:
                case ValueId.VM_RawTemperature:
                case ValueId.VM_RawHighPressure:
                case ValueId.VM_RawPressureDiffFlow:
                    return UnitId.units_Raw;

                default:
                    return UnitId.units_invalid;
            }
        }
        
        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion


        private void NotifyPropertyChanged(string propertyName)
        {
            // Skips raising when nothing is subscribed, since invoking a null delegate would
            // throw.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


        private void UpdateHorizontalTickInterval(int seconds)
        {
            // Picks tick spacing in samples from the visible span: up to 1 second gives 4 (0.1 s),
            // 2 seconds gives 8, 5 seconds gives 20 (0.5 s). From there 20 seconds gives 40 (1 s),
            // 40 seconds gives 80, 80 seconds gives 200 and 160 seconds gives 400. Longer spans
            // give 800, one tick per 20 seconds.
            if (seconds <= 1)
            {
                HorizontalTickInterval = 4;
                return;
            }
            if (seconds <= 2)
            {
                HorizontalTickInterval = 2 * 4;
                return;
            }
            if (seconds <= 5)
            {
                HorizontalTickInterval = 5 * 4;
                return;
            }
            if (seconds <= 20)
            {
                HorizontalTickInterval = 1 * DATA_UPDATE_RATE_HZ;
                return;
            }
            if (seconds <= 40)
            {
                HorizontalTickInterval = 2 * DATA_UPDATE_RATE_HZ;
                return;
            }
            if (seconds <= 80)
            {
                HorizontalTickInterval = 5 * DATA_UPDATE_RATE_HZ;
                return;
            }
            if (seconds <= 160)
            {
                HorizontalTickInterval = 10 * DATA_UPDATE_RATE_HZ;
                return;
            }
            HorizontalTickInterval = 20 * DATA_UPDATE_RATE_HZ;
        }
        
        /// <summary>
        /// Backs Name; it is set only in the constructor through the private setter.
        /// </summary>
        private Value m_parameter;
        private Unit m_unit;
        private RingBuffer m_liveDataLoggingBuffer;
        private RingBuffer m_chartTrendIndicatorBuffer;
        private RingBuffer m_chartLineSeriesBuffer;
        /// <summary>
        /// Samples counted since the last reset, including while paused; it drives the running
        /// average, the duration text and trend point timing.
        /// </summary>
        private int m_statisticsCounter;
        private double m_value;
        private double m_min;
        private double m_max;
        private double m_average;
        /// <summary>
        /// Sum of rounded native-unit samples since the last trend point, divided in place into
        /// their mean when a point is added.
        /// </summary>
        private double m_trendingIndicatorValue;
        private int m_trendingIndicatorCount;
        /// <summary>
        /// Set by PauseBufferUpdates; true stops AddRange from filling any buffer.
        /// </summary>
        private bool m_pausePanelUpdates;
    }
}
