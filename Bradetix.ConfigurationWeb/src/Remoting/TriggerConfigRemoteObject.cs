/*
 * Mirrors the device's three trigger configurations (adult, pediatric, high frequency) from
 * received frames, and sends one wanted configuration back. Deserialize reads all three value
 * blocks in a fixed order and assigns them through property setters. Each setter raises a change
 * notification through the dispatcher only when the new values differ from the stored ones. A Send
 * method stores an identifier and a value block in two fields, then passes only this object's id
 * to the remoting service. Serialize takes no data argument and writes from those two fields, so
 * it always writes what the latest Send method stored.
 */
using System;
using System.Windows;
using Welvirel.Base.Remoting.Interfaces;
using Bradetix.ConfigurationWeb.Model;

namespace Bradetix.ConfigurationWeb.Remoting
{
    public class TriggerConfigRemoteObject : RemoteObjectAbs
    {
        /// <summary>
        /// Nombre de bytes composant une trame.
        /// </summary>
        public const int FRAME_SIZE = 100;

        /// <summary>
        /// Nombre de bytes composant la donnée que l'on souhaite faire passer dans la trame.
        /// </summary>
        public const int NUMBER_OF_BYTES_USED = 55;

        /// <summary>
        /// Names passed to NotifyPropertyChanged by the matching setters; each equals the name of
        /// the property it reports.
        /// </summary>
        public const string PROPERTY_ADULT_TRIGGER = "DeviceAdultTrigger";
        public const string PROPERTY_PEDIATRIC_TRIGGER = "DevicePediatricTrigger";
        public const string PROPERTY_HIGH_FREQUENCY_TRIGGER = "DeviceHighFrequencyTrigger";

        /// <summary>
        /// Written as the first byte of an outgoing frame to mark which of the three configurations
        /// the block that follows belongs to.
        /// </summary>
        private const byte IDENTIFIER_ADULT = 0;
        private const byte IDENTIFIER_PEDIATRIC = 1;
        private const byte IDENTIFIER_HIGH_FREQUENCY = 2;

        private PropertyChangedSmartDispatcher m_dispatcher;

        /// <summary>
        /// Values last read from the device; no constructor sets them, so they are null until the
        /// first Deserialize.
        /// </summary>
        private TriggerConfigValues m_adultTrigger;
        private TriggerConfigValues m_pediatricTrigger;
        private TriggerConfigValues m_highFrequencyTrigger;

        /// <summary>
        /// Written by the Send methods and read by Serialize, which gets only the serializer and
        /// must find the data here.
        /// </summary>
        private byte m_triggerConfigToSendIdentifier;
        private TriggerConfigValues m_triggerConfigToSendData;

        public PropertyChangedSmartDispatcher PropertyChangedHandler { get { return m_dispatcher; } }

        public TriggerConfigValues DeviceAdultTrigger
        {
            get
            {
                return m_adultTrigger;
            }
            // The comparison calls Equals on the new value, so a stored null compares unequal and
            // is replaced. An identical frame received again raises no notification.
            private set
            {
                if (!value.Equals(m_adultTrigger))
                {
                    m_adultTrigger = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_ADULT_TRIGGER);
                }
            }
        }

        public TriggerConfigValues DevicePediatricTrigger
        {
            get
            {
                return m_pediatricTrigger;
            }
            private set
            {
                if (!value.Equals(m_pediatricTrigger))
                {
                    m_pediatricTrigger = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_PEDIATRIC_TRIGGER);
                }
            }
        }

        public TriggerConfigValues DeviceHighFrequencyTrigger
        {
            get
            {
                return m_highFrequencyTrigger;
            }
            private set
            {
                if (!value.Equals(m_highFrequencyTrigger))
                {
                    m_highFrequencyTrigger = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_HIGH_FREQUENCY_TRIGGER);
                }
            }
        }

        /// <summary>
        /// The base class is given the TriggerConfiguration id. The dispatcher is created here
        /// because every setter calls it.
        /// </summary>
        public TriggerConfigRemoteObject()
            : base((int)RemoteObjectIds.TriggerConfiguration)
        {
            m_dispatcher = new PropertyChangedSmartDispatcher();
        }

        /// <summary>
        /// Sends only when the wanted values differ from the last adult values received. For
        /// example, if the device reported StartDelay 100 and the new config also has 100 with all
        /// else equal, nothing is sent; with 120 it is sent. The two fields are overwritten even
        /// when nothing is sent.
        /// </summary>
        public void SendTriggerConfigAdult(TriggerConfig config)
        {
            m_triggerConfigToSendIdentifier = IDENTIFIER_ADULT;
            m_triggerConfigToSendData = new TriggerConfigValues(config);
            if (!m_adultTrigger.Equals(m_triggerConfigToSendData))
            {
                Send();
            }
        }

        /// <summary>
        /// Same pattern as the adult method, with identifier 1 and the pediatric values as the
        /// comparison base.
        /// </summary>
        public void SendTriggerConfigPediatric(TriggerConfig config)
        {
            m_triggerConfigToSendIdentifier = IDENTIFIER_PEDIATRIC;
            m_triggerConfigToSendData = new TriggerConfigValues(config);
            if (!m_pediatricTrigger.Equals(m_triggerConfigToSendData))
            {
                Send();
            }
        }

        /// <summary>
        /// Same pattern, with identifier 2 and the high frequency values as the comparison base.
        /// </summary>
        public void SendTriggerConfigHighFrequency(TriggerConfig config)
        {
            m_triggerConfigToSendIdentifier = IDENTIFIER_HIGH_FREQUENCY;
            m_triggerConfigToSendData = new TriggerConfigValues(config);
            if (!m_highFrequencyTrigger.Equals(m_triggerConfigToSendData))
            {
                Send();
            }
        }

        /// <summary>
        /// The outgoing layout is one identifier byte followed by a single value block, not all
        /// three. It returns true in every case.
        /// </summary>
        protected override bool Serialize(Serializer serializer)
        {
            serializer.Push(m_triggerConfigToSendIdentifier);
            SerializeTriggerConfigValues(serializer, m_triggerConfigToSendData);

            return true;
        }

        /// <summary>
        /// The incoming frame holds three blocks in the order adult, pediatric, high frequency;
        /// reordering these lines would assign them to the wrong properties. Each assignment goes
        /// through its setter, so only blocks that changed notify.
        /// </summary>
        protected override void Deserialize(Serializer serializer)
        {
            DeviceAdultTrigger = DeserializeTriggerConfigValues(serializer);
            DevicePediatricTrigger = DeserializeTriggerConfigValues(serializer);
            DeviceHighFrequencyTrigger = DeserializeTriggerConfigValues(serializer);
        }

        /// <summary>
        /// Reads one block in the exact order SerializeTriggerConfigValues writes it. The order is
        /// source, start signal, start edge, start level, start delay, then end signal, end edge,
        /// end level and end delay. Enum casts from byte keep a value that has no named member as
        /// that number.
        /// </summary>
        private TriggerConfigValues DeserializeTriggerConfigValues(Serializer serializer)
        {
            TriggerConfigValues val = new TriggerConfigValues();
            
            byte inTriggerSource;
            serializer.Pop(out inTriggerSource);
            val.Source = (TriggerSourceEnum)inTriggerSource;

            byte inStartTriggerSignalType;
            serializer.Pop(out inStartTriggerSignalType);
            val.StartSignal = (TriggerSignalEnum)inStartTriggerSignalType;

            byte inStartTriggerEdge;
            serializer.Pop(out inStartTriggerEdge);
            val.StartEdge = (TriggerEdgeEnum)inStartTriggerEdge;
            
            float inStartTriggerLevel;
            serializer.Pop(out inStartTriggerLevel);
            val.StartLevel = inStartTriggerLevel;
            
            ushort inStartTriggerDelay;
            serializer.Pop(out inStartTriggerDelay);
            val.StartDelay = inStartTriggerDelay;


            byte inEndTriggerSignalType;
            serializer.Pop(out inEndTriggerSignalType);
            val.EndSignal = (TriggerSignalEnum)inEndTriggerSignalType;

            byte inEndTriggerEdge;
            serializer.Pop(out inEndTriggerEdge);
            val.EndEdge = (TriggerEdgeEnum)inEndTriggerEdge;
            
            float inEndTriggerLevel;
            serializer.Pop(out inEndTriggerLevel);
            val.EndLevel = inEndTriggerLevel;
            
            ushort inEndTriggerDelay;
            serializer.Pop(out inEndTriggerDelay);
            val.EndDelay = inEndTriggerDelay;

            return val;
        }

        /// <summary>
        /// Push order must match the Pop order in DeserializeTriggerConfigValues field for field;
        /// changing one requires the same change in the other.
        /// </summary>
        private void SerializeTriggerConfigValues(Serializer serializer, TriggerConfigValues configToSerialize)
        {
            byte outTriggerSource = (byte)configToSerialize.Source;
            serializer.Push(outTriggerSource);

            byte outStartTriggerSignalType = (byte)configToSerialize.StartSignal;
            serializer.Push(outStartTriggerSignalType);

            byte outStartTriggerEdge = (byte)configToSerialize.StartEdge;
            serializer.Push(outStartTriggerEdge);

            float outStartTriggerLevel = configToSerialize.StartLevel;
            serializer.Push(outStartTriggerLevel);

            ushort outStartTriggerDelay = configToSerialize.StartDelay;
            serializer.Push(outStartTriggerDelay);


            byte outEndTriggerSignalType = (byte)configToSerialize.EndSignal;
            serializer.Push(outEndTriggerSignalType);

            byte outEndTriggerEdge = (byte)configToSerialize.EndEdge;
            serializer.Push(outEndTriggerEdge);

            float outEndTriggerLevel = configToSerialize.EndLevel;
            serializer.Push(outEndTriggerLevel);

            ushort outEndTriggerDelay = configToSerialize.EndDelay;
            serializer.Push(outEndTriggerDelay);
        }

        /// <summary>
        /// Only the object id is handed over; the data to send is what the Send methods left in the
        /// two m_triggerConfigToSend fields.
        /// </summary>
        private void Send()
        {
            ApplicationModel.Instance.RemotingService.Send(this.UniqueId);
        }

        /// <summary>
        /// A flat copy of a TriggerConfig: one source plus the signal, edge, level and delay of the
        /// start point and the end point. It is used both for the received values and for the
        /// values to send.
        /// </summary>
        public class TriggerConfigValues
        {
            public TriggerSourceEnum Source;

            public TriggerSignalEnum StartSignal;
            public TriggerEdgeEnum StartEdge;
            public float StartLevel;
            public ushort StartDelay;

            public TriggerSignalEnum EndSignal;
            public TriggerEdgeEnum EndEdge;
            public float EndLevel;
            public ushort EndDelay;

            public TriggerConfigValues(TriggerSourceEnum source, TriggerSignalEnum startSignal, TriggerEdgeEnum startEdge, float startLevel, 
                ushort startDelay, TriggerSignalEnum endSignal, TriggerEdgeEnum endEdge, float endLevel, ushort endDelay)
            {
                this.Source = source;

                this.StartSignal = startSignal;
                this.StartEdge = startEdge;
                this.StartLevel = startLevel;
                this.StartDelay = startDelay;

                this.EndSignal = endSignal;
                this.EndEdge = endEdge;
                this.EndLevel = endLevel;
                this.EndDelay = endDelay;
            }

            /// <summary>
            /// Used by Deserialize, which fills the fields one by one.
            /// </summary>
            public TriggerConfigValues()
            {

            }

            /// <summary>
            /// Flattens config.StartTrigger into the Start fields and config.EndTrigger into the
            /// End fields; ToTriggerConfig does the reverse mapping.
            /// </summary>
            public TriggerConfigValues(TriggerConfig config)
            {
                this.Source = config.TriggerSource;

                this.StartSignal = config.StartTrigger.TriggerSignal;
                this.StartEdge = config.StartTrigger.TriggerEdge;
                this.StartLevel = config.StartTrigger.TriggerLevel;
                this.StartDelay = config.StartTrigger.TriggerDelay;

                this.EndSignal = config.EndTrigger.TriggerSignal;
                this.EndEdge = config.EndTrigger.TriggerEdge;
                this.EndLevel = config.EndTrigger.TriggerLevel;
                this.EndDelay = config.EndTrigger.TriggerDelay;
            }

            /// <summary>
            /// Two value holders are equal only when all nine fields match exactly. Levels are
            /// compared with float ==, so any difference in a level counts as a change and leads to
            /// a send or a notification.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                TriggerConfigValues conf = obj as TriggerConfigValues;

                // Casting to System.Object makes this a plain reference test for the failed as
                // cast.
                if ((System.Object)conf == null)
                {
                    return false;
                }

                return (Source == conf.Source) &&
                    (StartSignal == conf.StartSignal) &&
                    (StartEdge == conf.StartEdge) &&
                    (StartLevel == conf.StartLevel) &&
                    (StartDelay == conf.StartDelay) &&
                    (EndSignal == conf.EndSignal) &&
                    (EndEdge == conf.EndEdge) &&
                    (EndLevel == conf.EndLevel) &&
                    (EndDelay == conf.EndDelay);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }

            /// <summary>
            /// Builds new TriggerConfig and TriggerPoint instances on every call, with the Start
            /// fields going to StartTrigger and the End fields to EndTrigger.
            /// </summary>
            public TriggerConfig ToTriggerConfig()
            {
                var conf = new TriggerConfig();
                var inTrigger = new TriggerPoint();
                var outTrigger = new TriggerPoint();

                conf.TriggerSource = Source;

                inTrigger.TriggerSignal = StartSignal;
                inTrigger.TriggerEdge = StartEdge;
                inTrigger.TriggerLevel = StartLevel;
                inTrigger.TriggerDelay = StartDelay;

                outTrigger.TriggerSignal = EndSignal;
                outTrigger.TriggerEdge = EndEdge;
                outTrigger.TriggerLevel = EndLevel;
                outTrigger.TriggerDelay = EndDelay;

                conf.StartTrigger = inTrigger;
                conf.EndTrigger = outTrigger;

                return conf;
            }
        }
    }
}
