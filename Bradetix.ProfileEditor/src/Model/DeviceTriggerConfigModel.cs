/*
 * Keeps three trigger configurations in a fixed array, index 0 for adult, 1 for pediatric and 2
 * for high-frequency, each with a trigger source and start and end triggers on the flow signal.
 * The constructor creates the three objects and writes default levels, edges and delays into them
 * without raising events. Property setters and ResetToDefault both pass each config through the
 * partial hook OnTriggerConfigAssigned before any PropertyChanged is raised, using the public
 * PROPERTY_ constants as event names.
 */
using System;
using System.ComponentModel;

namespace Bradetix.ProfileEditor.Model
{
    public partial class DeviceTriggerConfigModel : INotifyPropertyChanged
    {
        #region fields
        /// <summary>
        /// Fixed length 3; each property maps to one index, so the getters, setters and the three
        /// reset helpers must agree on that index order.
        /// </summary>
        private TriggerConfig[] m_triggerConfigs;
        #endregion

        #region properties

        public TriggerConfig TriggerConfigAdult
        {
            get { return m_triggerConfigs[0]; }
            set
            {
                // The hook runs before the equality test, so it sees every assignment, including
                // one that leaves the stored config unchanged and raises no event.
                OnTriggerConfigAssigned(0, value);
                // Only a config that Equals reports as different is stored and announced.
                if (!value.Equals(m_triggerConfigs[0]))
                {
                    m_triggerConfigs[0] = value;
                    NotifyPropertyChanged(PROPERTY_ADULT_TRIGGER);
                }
            }
        }

        public TriggerConfig TriggerConfigPediatric
        {
            get { return m_triggerConfigs[1]; }
            set
            {
                OnTriggerConfigAssigned(1, value);
                if (!value.Equals(m_triggerConfigs[1]))
                {
                    m_triggerConfigs[1] = value;
                    NotifyPropertyChanged(PROPERTY_PEDIATRIC_TRIGGER);
                }
            }
        }

        public TriggerConfig TriggerConfigHighFrequency
        {
            get { return m_triggerConfigs[2]; }
            set
            {
                OnTriggerConfigAssigned(2, value);
                if (!value.Equals(m_triggerConfigs[2]))
                {
                    m_triggerConfigs[2] = value;
                    NotifyPropertyChanged(PROPERTY_HIGH_FREQUENCY_TRIGGER);
                }
            }
        }

        #endregion


        public event PropertyChangedEventHandler PropertyChanged;

        public DeviceTriggerConfigModel()
        {
            // Filled before ResetMembersToDefault runs, because the helpers write into the
            // existing elements instead of creating them.
            m_triggerConfigs = new TriggerConfig[3]
                                 {new TriggerConfig(), new TriggerConfig(), new TriggerConfig()};
            // Sets defaults without calling the hook or raising events; no handler can be attached
            // yet at this point.
            ResetMembersToDefault();
        }

        /// <summary>
        /// Equal to the property names so listeners can compare PropertyName against them; renaming
        /// a property requires changing the matching constant too.
        /// </summary>
        public const string PROPERTY_ADULT_TRIGGER = "TriggerConfigAdult";
        public const string PROPERTY_PEDIATRIC_TRIGGER = "TriggerConfigPediatric";
        
        public const string PROPERTY_HIGH_FREQUENCY_TRIGGER = "TriggerConfigHighFrequency";

        /// <summary>
        /// The helpers change the held configs directly instead of going through the setters, so
        /// this method calls the hook for all three and raises all three events itself, even when
        /// nothing differed from the defaults.
        /// </summary>
        public void ResetToDefault()
        {
            ResetMembersToDefault();
            OnTriggerConfigAssigned(0, m_triggerConfigs[0]);
            OnTriggerConfigAssigned(1, m_triggerConfigs[1]);
            OnTriggerConfigAssigned(2, m_triggerConfigs[2]);

            NotifyPropertyChanged(PROPERTY_ADULT_TRIGGER);
            NotifyPropertyChanged(PROPERTY_PEDIATRIC_TRIGGER);
            NotifyPropertyChanged(PROPERTY_HIGH_FREQUENCY_TRIGGER);
        }

        /// <summary>
        /// Writes adult, pediatric and high-frequency defaults in turn; none of them replaces an
        /// array element.
        /// </summary>
        private void ResetMembersToDefault()
        {
            ResetMembersAdultTriggerToDefault();
            ResetMembersPediatricTriggerToDefault();
            ResetMembersHighFrequencyTriggerToDefault();
        }

        private void ResetMembersAdultTriggerToDefault()
        {

            m_triggerConfigs[0].TriggerSource = TriggerSourceEnum.Internal;

            m_triggerConfigs[0].StartTrigger.TriggerSignal = TriggerSignalEnum.Flow;
            // Start and end levels mirror each other around zero: a rising edge past +3 starts, a
            // falling edge past -3 ends.
            m_triggerConfigs[0].StartTrigger.TriggerLevel =  3.0f;      //[l/min]
            m_triggerConfigs[0].StartTrigger.TriggerEdge = TriggerEdgeEnum.Rising;
            m_triggerConfigs[0].StartTrigger.TriggerDelay = 60;          //[ms]
  
            m_triggerConfigs[0].EndTrigger.TriggerSignal = TriggerSignalEnum.Flow;
            m_triggerConfigs[0].EndTrigger.TriggerLevel = -3.0f;        //[l/min]
            m_triggerConfigs[0].EndTrigger.TriggerEdge = TriggerEdgeEnum.Falling;
            m_triggerConfigs[0].EndTrigger.TriggerDelay = 60;
        }

        private void ResetMembersPediatricTriggerToDefault()
        {
           
            m_triggerConfigs[1].TriggerSource = TriggerSourceEnum.Internal;

            m_triggerConfigs[1].StartTrigger.TriggerSignal = TriggerSignalEnum.Flow;
            // Pediatric differs from adult only in the smaller levels, +1 and -1 instead of +3 and
            // -3.
            m_triggerConfigs[1].StartTrigger.TriggerLevel = 1.0f;      //[l/min]
            m_triggerConfigs[1].StartTrigger.TriggerEdge = TriggerEdgeEnum.Rising;
            m_triggerConfigs[1].StartTrigger.TriggerDelay = 60;        //[ms]
    
            m_triggerConfigs[1].EndTrigger.TriggerSignal = TriggerSignalEnum.Flow;
            m_triggerConfigs[1].EndTrigger.TriggerLevel = -1.0f;        //[l/min]
            m_triggerConfigs[1].EndTrigger.TriggerEdge = TriggerEdgeEnum.Falling;
            m_triggerConfigs[1].EndTrigger.TriggerDelay = 60;
        }

        private void ResetMembersHighFrequencyTriggerToDefault()
        {
            
            m_triggerConfigs[2].TriggerSource = TriggerSourceEnum.Internal;

            m_triggerConfigs[2].StartTrigger.TriggerSignal = TriggerSignalEnum.Flow;
            m_triggerConfigs[2].StartTrigger.TriggerLevel = 3.0f;      //[l/min]
            m_triggerConfigs[2].StartTrigger.TriggerEdge = TriggerEdgeEnum.Rising;
            // High-frequency keeps the adult levels but shortens both delays from 60 to 10.
            m_triggerConfigs[2].StartTrigger.TriggerDelay = 10;       //[ms]
    
            m_triggerConfigs[2].EndTrigger.TriggerSignal = TriggerSignalEnum.Flow;
            m_triggerConfigs[2].EndTrigger.TriggerLevel = -3.0f;        //[l/min]
            m_triggerConfigs[2].EndTrigger.TriggerEdge = TriggerEdgeEnum.Falling;
            m_triggerConfigs[2].EndTrigger.TriggerDelay = 10;
        }

        /// <summary>
        /// Called with every config a view assigns, even the instance already held, and with each
        /// config ResetToDefault writes.
        /// </summary>
        partial void OnTriggerConfigAssigned(int index, TriggerConfig value);

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
