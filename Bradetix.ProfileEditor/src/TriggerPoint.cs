/*
 * Holds one editable trigger setting (signal, level, edge and delay) and raises PropertyChanged
 * when any of them changes. The level and delay setters handle out-of-range input by storing the
 * nearest bound, notifying, then throwing ArgumentException, so the stored value stays in range
 * while the caller still learns of the rejection. The level's allowed range depends on the signal,
 * so changing the signal re-clamps the current level. Assign copies another instance in one step,
 * and Equals/GetHashCode compare all four values.
 */
using System;
using System.ComponentModel;

namespace Bradetix.ProfileEditor
{
    public class TriggerPoint : INotifyPropertyChanged
    {
        /// <summary>
        /// Limits for the level and delay; the error messages give their units as l/min, mbar and
        /// ms.
        /// </summary>
        private static float FLOW_TRIGGER_MIN = -250.0f;
        private static float FLOW_TRIGGER_MAX = 250.0f;
        private static float PRESSURE_TRIGGER_MIN = -50.0f;
        private static float PRESSURE_TRIGGER_MAX = 150.0f;
        private static UInt16 TRIGGER_DELAY_MIN = 10;
        private static UInt16 TRIGGER_DELAY_MAX = 120;

        private TriggerSignalEnum m_triggerSignal;
        /// <summary>
        /// Changing the signal clamps TriggerLevel into the new signal's range but never throws
        /// itself.
        /// </summary>
        public TriggerSignalEnum TriggerSignal
        {
            get
            {
                return m_triggerSignal;
            }
            set
            {
                if (value != m_triggerSignal)
                {
                    // The field is set before clamping because the TriggerLevel setter checks
                    // against the current TriggerSignal; with the old signal it would test the
                    // wrong range.
                    m_triggerSignal = value;

                    if (value == TriggerSignalEnum.Flow)
                    {
                        // Example: switching from Flow to Pressure with a level of 200 sets the
                        // level to 150. The clamped value is inside the new range, so the
                        // TriggerLevel setter does not throw here, and its notification fires
                        // before the TriggerSignal one.
                        if (TriggerLevel < FLOW_TRIGGER_MIN)
                            TriggerLevel = FLOW_TRIGGER_MIN;

                        if (TriggerLevel > FLOW_TRIGGER_MAX)
                            TriggerLevel = FLOW_TRIGGER_MAX;
                    }

                    else if (value == TriggerSignalEnum.Pressure)
                    {
                        if (TriggerLevel < PRESSURE_TRIGGER_MIN)
                            TriggerLevel = PRESSURE_TRIGGER_MIN;

                        if (TriggerLevel > PRESSURE_TRIGGER_MAX)
                            TriggerLevel = PRESSURE_TRIGGER_MAX;
                    }

                    NotifyPropertyChanged("TriggerSignal");
                }
            }
        }

        private float m_triggerLevel;
        public float TriggerLevel
        {
            get
            {
                return m_triggerLevel;
            }
            set
            {
                // An equal value returns without notifying. For any signal other than Flow or
                // Pressure, no range is enforced.
                if (value != m_triggerLevel)
                {
                    if (TriggerSignal == TriggerSignalEnum.Flow)
                    {
                        if (value < FLOW_TRIGGER_MIN)
                        {
                            // The bound is stored and announced before throwing so bound views
                            // refresh to a valid value; for example, -300 under Flow leaves -250
                            // and throws.
                            m_triggerLevel = FLOW_TRIGGER_MIN;
                            NotifyPropertyChanged("TriggerLevel");
                            throw new ArgumentException("Flow trigger level must be in range of " + FLOW_TRIGGER_MIN + " to " + FLOW_TRIGGER_MAX + " l/min.");
                        }

                        else if (value > FLOW_TRIGGER_MAX)
                        {
                            m_triggerLevel = FLOW_TRIGGER_MAX;
                            NotifyPropertyChanged("TriggerLevel");
                            throw new ArgumentException("Flow trigger level must be in range of " + FLOW_TRIGGER_MIN + " to " + FLOW_TRIGGER_MAX + " l/min.");
                        }
                    }

                    else if (TriggerSignal == TriggerSignalEnum.Pressure)
                    {
                        if (value < PRESSURE_TRIGGER_MIN)
                        {
                            m_triggerLevel = PRESSURE_TRIGGER_MIN;
                            NotifyPropertyChanged("TriggerLevel");
                            throw new ArgumentException("Pressure trigger level must be in range of " + PRESSURE_TRIGGER_MIN + " to " + PRESSURE_TRIGGER_MAX + " mbar.");
                        }

                        if (value > PRESSURE_TRIGGER_MAX)
                        {
                            m_triggerLevel = PRESSURE_TRIGGER_MAX;
                            NotifyPropertyChanged("TriggerLevel");
                            throw new ArgumentException("Pressure trigger level must be in range of " + PRESSURE_TRIGGER_MIN + " to " + PRESSURE_TRIGGER_MAX + " mbar.");
                        }
                    }

                    // Reached only when the value is in range for the current signal, or the
                    // signal has no range.
                    m_triggerLevel = value;
                    NotifyPropertyChanged("TriggerLevel");
                }
            }
        }

        private TriggerEdgeEnum m_triggerEdge;
        public TriggerEdgeEnum TriggerEdge
        {
            get
            {
                return m_triggerEdge;
            }
            set
            {
                if (value != m_triggerEdge)
                {
                    m_triggerEdge = value;
                    NotifyPropertyChanged("TriggerEdge");
                }
            }
        }

        private UInt16 m_triggerDelay;
        public UInt16 TriggerDelay
        {
            get
            {
                return m_triggerDelay;
            }
            set
            {
                 if (value != m_triggerDelay)
                 {
                    // Example: 5 ms stores 10 and throws; 200 ms stores 120 and throws; 60 ms is
                    // stored as given.
                    if (value < TRIGGER_DELAY_MIN)
                    { 
                        m_triggerDelay = TRIGGER_DELAY_MIN;
                        NotifyPropertyChanged("TriggerDelay");
                        throw new ArgumentException("Trigger delay must be in range of " + TRIGGER_DELAY_MIN + " to " + TRIGGER_DELAY_MAX + " ms.");
                    }

                    else if (value > TRIGGER_DELAY_MAX)
                    {
                        m_triggerDelay = TRIGGER_DELAY_MAX;
                        NotifyPropertyChanged("TriggerDelay");
                        throw new ArgumentException("Trigger delay must be in range of " + TRIGGER_DELAY_MIN + " to " + TRIGGER_DELAY_MAX + " ms.");
                    }

                    m_triggerDelay = value;
                    NotifyPropertyChanged("TriggerDelay");
                }
            }
        }

        /// <summary>
        /// No setter runs here, so the fields start at their defaults without any range check.
        /// </summary>
        public TriggerPoint()
        {

        }

        /// <summary>
        /// This copies fields directly, bypassing the setters' clamping and exceptions, so the
        /// other instance's values are taken as they are. Notifications are raised only for fields
        /// that changed, and only after all four are written, so handlers see the complete new
        /// state.
        /// </summary>
        public void Assign(TriggerPoint other)
        {
            bool trgSignalChagned = (m_triggerSignal == other.TriggerSignal) ? false : true;
            if (trgSignalChagned)
                m_triggerSignal = other.TriggerSignal;

            bool trgLevelChagned = (m_triggerLevel == other.TriggerLevel) ? false : true;
            if (trgLevelChagned)
                m_triggerLevel = other.TriggerLevel;
            
            bool trgEdgeChagned = (m_triggerEdge == other.TriggerEdge) ? false : true;
            if (trgEdgeChagned)
                m_triggerEdge = other.TriggerEdge;

            bool trgDelayChagned = (m_triggerDelay == other.TriggerDelay) ? false : true;
            if (trgDelayChagned)
                m_triggerDelay = other.TriggerDelay;

            if (trgSignalChagned)
                NotifyPropertyChanged("TriggerSignal");

            if (trgLevelChagned)
                NotifyPropertyChanged("TriggerLevel");

            if (trgEdgeChagned)
                NotifyPropertyChanged("TriggerEdge");

            if (trgDelayChagned)
                NotifyPropertyChanged("TriggerDelay");
        }

        /// <summary>
        /// Null and non-TriggerPoint objects are unequal; the level is compared with exact float
        /// equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            TriggerPoint item = obj as TriggerPoint;
            if (item == null)
                return false;

            return (TriggerSignal == item.TriggerSignal) && (TriggerLevel == item.TriggerLevel) && (TriggerEdge == item.TriggerEdge) && (TriggerDelay == item.TriggerDelay);
        }

        public override int GetHashCode()
        {
            // This XORs the same four values that Equals compares, so equal instances give equal
            // hashes.
            return TriggerSignal.GetHashCode() ^ TriggerLevel.GetHashCode() ^ TriggerEdge.GetHashCode() ^ TriggerDelay.GetHashCode();
        }

        /// <summary>
        /// Unlike PropertyChangedSmartDispatcher, this raises the event synchronously on the
        /// calling thread.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
