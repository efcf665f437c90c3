/*
 * Decodes a live-data record from a Serializer into a set of read-only measurement properties.
 * Deserialize pops 42 floats in a fixed order: five groups of four go into fresh lists, and 22
 * single values go into scalar properties. Unlike per-property change events, a single
 * notification named NEW_LIVE_DATA is raised only after every value has been assigned, so
 * listeners read a complete, consistent set. The dispatcher is created in the constructor and is
 * the only channel for that notification. Serialize writes nothing and returns false.
 */
using System;
using System.Collections.Generic;
using Welvirel.Base.Remoting.Interfaces;

namespace Bradetix.ConfigurationWeb.Remoting
{
    public class LiveDataRemoteObject : RemoteObjectAbs
    {
        #region fields

        private PropertyChangedSmartDispatcher m_dispatcher;

        public const int FRAME_SIZE = 300;
        public const int NUMBER_OF_BYTES_USED = 172;

        /// <summary>
        /// Used as the property name in the single notification raised at the end of each decode,
        /// not the name of any real property.
        /// </summary>
        public const string NEW_LIVE_DATA = "LiveDataRemoteObject";

        #endregion ///////////////////////////////// fields

        #region properties

        public PropertyChangedSmartDispatcher PropertyChangedHandler
        {
            get { return m_dispatcher; }
        }

        /// <summary>
        /// Each decode assigns new list instances rather than changing the old ones, so a list
        /// fetched earlier keeps its previous four values. Every list is null until the first
        /// decode.
        /// </summary>
        public List<float> Flow { get; private set; }
        public List<float> RawDpFlow { get; private set; }
        public List<float> PressureDiff { get; private set; }
        public List<float> PressureChannel { get; private set; }
        public List<float> PressureHigh { get; private set; }

        /// <summary>
        /// The auto-properties raise no change notifications themselves; callers learn about
        /// updates only through the NEW_LIVE_DATA notification.
        /// </summary>
        public float PressureAmbient { get; private set; }
        public float Temperature { get; private set; }
        public float Humidity { get; private set; }

        public float OxygenConcentration { get; private set; }

        public float Volume { get; private set; }
        public float Ti { get; private set; }
        public float Te { get; private set; }
        public float ItoE { get; private set; }
        public float Rate { get; private set; }

        public float Vti { get; private set; }
        public float Vte { get; private set; }
        public float Vi { get; private set; }
        public float Ve { get; private set; }
        public float PPeak { get; private set; }
        public float PMean { get; private set; }
        public float Peep { get; private set; }
        public float TitoTcyc { get; private set; }
        public float PFInsp { get; private set; }
        public float PFExp { get; private set; }
        public float PPlateau { get; private set; }
        public float Compliance { get; private set; }

        public float Ipap { get; private set; }



        #endregion ///////////////////////////////// properties

        #region constructors

        public LiveDataRemoteObject()
            : base((int)RemoteObjectIds.LiveData)
        {
            m_dispatcher = new PropertyChangedSmartDispatcher();
        }

        #endregion ///////////////////////////////// constructors

        #region overridden methods

        protected override bool Serialize(Serializer serializer)
        {
            return false;
        }

        /// <summary>
        /// The pop order is the wire layout: 20 floats in five groups of four, then 22 single
        /// floats from PressureAmbient through Ipap. Any reordering shifts every value that
        /// follows.
        /// </summary>
        protected override void Deserialize(Serializer serializer)
        {
            float value;
            List<float> flow1234 = new List<float>();
            // Exactly four values per group; the group sizes are fixed here, not read from the
            // stream.
            for (int i = 0; i < 4; i++)
            {
                serializer.Pop(out value);
                flow1234.Add(value);
            }
            this.Flow = flow1234;

            List<float> rawDpflow1234 = new List<float>();
            for (int i = 0; i < 4; i++)
            {
                serializer.Pop(out value);
                rawDpflow1234.Add(value);
            }
            this.RawDpFlow = rawDpflow1234;

            List<float> pressureDiff1234 = new List<float>();
            for (int i = 0; i < 4; i++)
            {
                serializer.Pop(out value);
                pressureDiff1234.Add(value);
            }
            this.PressureDiff = pressureDiff1234;

            List<float> pressureChannel = new List<float>();
            for (int i = 0; i < 4; i++)
            {
                serializer.Pop(out value);
                pressureChannel.Add(value);
            }
            this.PressureChannel = pressureChannel;

            List<float> pressureHigh1234 = new List<float>();
            for (int i = 0; i < 4; i++)
            {
                serializer.Pop(out value);
                pressureHigh1234.Add(value);
            }
            this.PressureHigh = pressureHigh1234;
            

            serializer.Pop(out value);
            this.PressureAmbient = value;

            serializer.Pop(out value);
            this.Temperature = value;

            serializer.Pop(out value);
            this.Humidity = value;

            serializer.Pop(out value);
            this.OxygenConcentration = value;

            serializer.Pop(out value);
            this.Volume = value;

            serializer.Pop(out value);
            this.Ti = value;

            serializer.Pop(out value);
            this.Te = value;

            serializer.Pop(out value);
            this.ItoE = value;

            serializer.Pop(out value);
            this.Rate = value;

            serializer.Pop(out value);
            this.Vti = value;

            serializer.Pop(out value);
            this.Vte = value;

            serializer.Pop(out value);
            this.Vi = value;

            serializer.Pop(out value);
            this.Ve = value;

            serializer.Pop(out value);
            this.PPeak = value;

            serializer.Pop(out value);
            this.PMean = value;

            serializer.Pop(out value);
            this.Peep = value;
            // In this stretch each pop sits before a blank line and feeds the assignment that
            // follows it, so each property still receives one value in order.
            serializer.Pop(out value);

            this.TitoTcyc = value;
            serializer.Pop(out value);
            
            this.PFInsp = value;
            serializer.Pop(out value);
            
            this.PFExp = value;
            serializer.Pop(out value);
            
            this.PPlateau = value;
            serializer.Pop(out value);
            
            this.Compliance = value;
           
            serializer.Pop(out value);
            this.Ipap = value;

            // Raised last, after all properties are set, so a handler that reads them sees only
            // values from this decode.
            PropertyChangedHandler.NotifyPropertyChanged(NEW_LIVE_DATA);

        }

        #endregion ///////////////////////////////// overridden methods

    }
}
