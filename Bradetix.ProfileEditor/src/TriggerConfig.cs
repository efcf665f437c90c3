/*
 * Models a trigger setup made of a source plus a start and an end TriggerPoint, and relays changes
 * to bound views through PropertyChanged. Each setter raises an event only when the new value
 * differs. The trigger setters also move the OnTriggerChanged subscription from the old
 * TriggerPoint to the new one, so an edit inside a TriggerPoint surfaces as a StartTrigger or
 * EndTrigger change. Assign copies another configuration into the existing TriggerPoint instances,
 * which keeps those subscriptions intact, and Equals compares all three parts by value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Bradetix.ProfileEditor
{
    public class TriggerConfig : INotifyPropertyChanged
    {
        /* Fields defining configurable trigger settings */
        private TriggerSourceEnum m_triggerSource;
        private TriggerPoint m_startTrigger;
        private TriggerPoint m_endTrigger;

        /* Accessors */
        public TriggerSourceEnum TriggerSource
        {
            get 
            {
                return m_triggerSource;
            }

            set
            {
                if (value != m_triggerSource)
                {
                    m_triggerSource = value;
                    NotifyPropertyChanged("TriggerSource");
                }
            }
        }

        public TriggerPoint StartTrigger
        {
            get
            {
                return m_startTrigger;
            }

            set
            {
                // The new TriggerPoint must be non-null, because the handler is attached to it
                // directly. The old one is detached first so it stops forwarding events.
                if (value != m_startTrigger)
                {
                    if (m_startTrigger != null)
                    {
                        m_startTrigger.PropertyChanged -= OnTriggerChanged;
                    }
                    m_startTrigger = value;
                    m_startTrigger.PropertyChanged += OnTriggerChanged;
                    NotifyPropertyChanged("StartTrigger");
                }
            }
        }

        public TriggerPoint EndTrigger
        {
            get
            {
                return m_endTrigger;
            }

            set
            {
                if (value != m_endTrigger)
                {
                    if (m_endTrigger != null)
                    {
                        m_endTrigger.PropertyChanged -= OnTriggerChanged;
                    }
                    m_endTrigger = value;
                    m_endTrigger.PropertyChanged += OnTriggerChanged;
                    NotifyPropertyChanged("EndTrigger");
                }
            }
        }

        /* Lists for GUI */
        public IEnumerable<TriggerEdgeEnum> TriggerEdgeList          
        {
            // Each of these getters returns a new two-element array in a fixed order, for use as a
            // selection list.
            get
            {
                return new TriggerEdgeEnum[] { TriggerEdgeEnum.Rising, TriggerEdgeEnum.Falling };
            }
        }

        public IEnumerable<TriggerSignalEnum> TriggerSignalList
        {
            get
            {
                return new TriggerSignalEnum[] { TriggerSignalEnum.Flow, TriggerSignalEnum.Pressure };
            }
        }

        public IEnumerable<TriggerSourceEnum> TriggerSourceList
        {
            get
            {
                return new TriggerSourceEnum[] { TriggerSourceEnum.Internal, TriggerSourceEnum.External };
            }
        }

        /// <summary>
        /// Going through the setters attaches OnTriggerChanged to both new points. The
        /// notifications raised here have no listeners yet.
        /// </summary>
        public TriggerConfig()
        {
            // Create new TriggerPoint objects
            StartTrigger = new TriggerPoint();
            EndTrigger = new TriggerPoint();
        }

        /// <summary>
        /// other and both of its triggers must be non-null. Detaching first keeps any events the
        /// TriggerPoints raise while being copied into from being forwarded one by one. After
        /// reattaching, one notification is raised for each part that actually differed. Example:
        /// if only the end trigger differs, only EndTrigger is announced, and the source and start
        /// trigger stay untouched.
        /// </summary>
        public void Assign(TriggerConfig other)
        {
            // Unregister temporarily change notifications
            m_startTrigger.PropertyChanged -= OnTriggerChanged;
            m_endTrigger.PropertyChanged -= OnTriggerChanged;

            bool updatedTriggerSource = m_triggerSource != other.TriggerSource;
            if(updatedTriggerSource)
            {
                m_triggerSource = other.TriggerSource;
            }

            bool updatedStartTrigger = !m_startTrigger.Equals(other.StartTrigger);
            if(updatedStartTrigger)
            {
                m_startTrigger.Assign(other.StartTrigger);
            }

            bool updatedEndTrigger = !m_endTrigger.Equals(other.EndTrigger);
            if (updatedEndTrigger)
            {
                m_endTrigger.Assign(other.EndTrigger);
            }

            m_startTrigger.PropertyChanged += OnTriggerChanged;
            m_endTrigger.PropertyChanged += OnTriggerChanged;

            // Notifications wait until both handlers are back, so a listener reading the object
            // sees every part already copied.
            if(updatedTriggerSource)
            {
                NotifyPropertyChanged("TriggerSource");
            }

            if(updatedStartTrigger)
            {
                NotifyPropertyChanged("StartTrigger");
            }

            if(updatedEndTrigger)
            {
                NotifyPropertyChanged("EndTrigger");
            }
        }
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to TriggerConfig return false.
            TriggerConfig other = obj as TriggerConfig;
            if (other == null)
            {
                return false;
            }

            // Return true if the fields match:
            if (StartTrigger == null || EndTrigger == null || other.StartTrigger == null || other.EndTrigger == null)
            {
                return false;
            }

            // Start and end points are compared with TriggerPoint.Equals, so two configurations
            // holding different TriggerPoint instances with equal contents count as equal.
            return ((TriggerSource == other.TriggerSource) && StartTrigger.Equals(other.StartTrigger) && EndTrigger.Equals(other.EndTrigger));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Any property change inside a point is reported as a change of the whole StartTrigger or
        /// EndTrigger. A sender matching neither is ignored.
        /// </summary>
        private void OnTriggerChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender == m_startTrigger)
            {
                NotifyPropertyChanged("StartTrigger");
            }
            else if (sender == m_endTrigger)
            {
                NotifyPropertyChanged("EndTrigger");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
