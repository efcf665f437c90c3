/*
 * Holds the screen layout reported by the remote side and pushes a layout change for one screen to
 * it through the remoting base class. Each slot is a ScreenConfigPair of a value id and a unit id.
 * Deserialize fills all 31 slots from one incoming frame, and each private setter raises a change
 * notification through the shared PropertyChangedSmartDispatcher only when its pair differs.
 * SendScreenConfig compares a requested layout for one screen against those slots, stores the
 * screen id and config in two fields, and calls Send only when some pair differs. Serialize then
 * reads those two fields to write the screen id followed by that screen's value and unit pairs, so
 * the fields must be set before Send runs.
 */
using System;

using Welvirel.Base.Remoting.Interfaces;
using Bradetix.ConfigurationWeb.Model;

using Bradetix.ConfigurationWeb.Remoting;

namespace Bradetix.ConfigurationWeb.Remoting
{
    public class ScreenConfigRemoteObject : RemoteObjectAbs
    {
        /// <summary>
        /// Value and unit for one on-screen slot. Pairs compare by content rather than by
        /// reference, so the setters and SendScreenConfig can tell whether a slot really changed.
        /// </summary>
        public class ScreenConfigPair
        {
            /// <summary>
            /// Compared with == in Equals. Deserialize fills it through Value.FromVMIdToValueId,
            /// and SendScreenConfig fills it from FieldValues[i].ValueId.
            /// </summary>
            public ValueId Value;
            /// <summary>
            /// Deserialize fills this by casting the raw UInt32 taken from the frame, and Serialize
            /// casts it back to UInt32.
            /// </summary>
            public UnitId Unit;

            public ScreenConfigPair(ValueId value, UnitId unit)
            {
                this.Value = value;
                this.Unit = unit;
            }

            /// <summary>
            /// Two pairs are equal when both Value and Unit match with ==; a null or a non-pair
            /// object is never equal. Because a null argument returns false, the first assignment
            /// to a slot that is still null always counts as a change. Example: (value A, unit U1)
            /// against (A, U2) gives false, so the slot updates and notifies.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null)
                    return false;

                ScreenConfigPair other = obj as ScreenConfigPair;
                if (other == null)
                    return false;

                return this.Value == other.Value
                    && this.Unit == other.Unit;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        public const int FRAME_SIZE = 300;
        public const int NUMBER_OF_BYTES_USED = 252;

        /// <summary>
        /// Created once in the constructor and shared by every property setter. Listeners subscribe
        /// through PropertyChangedHandler and learn which slot changed from its property name.
        /// </summary>
        private PropertyChangedSmartDispatcher m_dispatcher;

        /// <summary>
        /// SendScreenConfig sets these and Serialize reads them. They keep the last requested
        /// screen even when no send follows, so any later Serialize writes that most recent
        /// request.
        /// </summary>
        private ScreenIdEnum m_screenIdToSend;
        private ScreenConfig m_screenConfigToSend;

        /// <summary>
        /// Cached slots for the four curve screens: screens 1 and 2 hold one pair each, and screens
        /// 3 and 4 hold two. They stay null until the first Deserialize.
        /// </summary>
        private ScreenConfigPair m_graphic1;

        private ScreenConfigPair m_graphic2;

        private ScreenConfigPair m_graphic3_Chart1;
        private ScreenConfigPair m_graphic3_Chart2;

        private ScreenConfigPair m_graphic4_Chart1;
        private ScreenConfigPair m_graphic4_Chart2;

        /// <summary>
        /// Cached slots for the six numeric screens, which hold 1, 2, 4, 6, 6 and 6 pairs in that
        /// order. Like the curve slots, they stay null until Deserialize assigns them.
        /// </summary>
        private ScreenConfigPair m_numeric1;

        private ScreenConfigPair m_numeric2_Value1;
        private ScreenConfigPair m_numeric2_Value2;

        private ScreenConfigPair m_numeric3_Value1;
        private ScreenConfigPair m_numeric3_Value2;
        private ScreenConfigPair m_numeric3_Value3;
        private ScreenConfigPair m_numeric3_Value4;

        private ScreenConfigPair m_numeric4_Value1;
        private ScreenConfigPair m_numeric4_Value2;
        private ScreenConfigPair m_numeric4_Value3;
        private ScreenConfigPair m_numeric4_Value4;
        private ScreenConfigPair m_numeric4_Value5;
        private ScreenConfigPair m_numeric4_Value6;

        private ScreenConfigPair m_numeric5_Value1;
        private ScreenConfigPair m_numeric5_Value2;
        private ScreenConfigPair m_numeric5_Value3;
        private ScreenConfigPair m_numeric5_Value4;
        private ScreenConfigPair m_numeric5_Value5;
        private ScreenConfigPair m_numeric5_Value6;

        private ScreenConfigPair m_numeric6_Value1;
        private ScreenConfigPair m_numeric6_Value2;
        private ScreenConfigPair m_numeric6_Value3;
        private ScreenConfigPair m_numeric6_Value4;
        private ScreenConfigPair m_numeric6_Value5;
        private ScreenConfigPair m_numeric6_Value6;

        /// <summary>
        /// Exposes the dispatcher so views can subscribe. It is the same instance for the object's
        /// lifetime, because only the constructor assigns it.
        /// </summary>
        public PropertyChangedSmartDispatcher PropertyChangedHandler
        {
            get
            {
                return m_dispatcher;
            }
        }

        /// <summary>
        /// First slot in Deserialize order, taken from UInt32 values 1 and 2 of the frame. The
        /// getter returns null before the first Deserialize.
        /// </summary>
        public ScreenConfigPair Graphic1
        {
            get
            {
                return m_graphic1;
            }
            // Private, so only Deserialize changes the cached slots. SendScreenConfig reads them
            // but never writes them.
            private set
            {
                // Calls Equals on the incoming pair. That pair is never null in this class,
                // because Deserialize always constructs a fresh one. Comparing by content means an
                // unchanged frame raises no notification for this slot.
                if (false == value.Equals(m_graphic1))
                {
                    m_graphic1 = value;

                    // Raised after the field is updated, so a listener that reads Graphic1 inside
                    // its handler sees the new pair. The string must match the property name
                    // exactly for name-based listeners to find it.
                    PropertyChangedHandler.NotifyPropertyChanged("Graphic1");
                }
            }
        }

        /// <summary>
        /// Second slot in Deserialize order, taken from UInt32 values 3 and 4, with the same
        /// check-then-notify pattern.
        /// </summary>
        public ScreenConfigPair Graphic2
        {
            get
            {
                return m_graphic2;
            }
            private set
            {
                if (false == value.Equals(m_graphic2))
                {
                    m_graphic2 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Graphic2");
                }
            }
        }

        /// <summary>
        /// Slots 3 and 4 in Deserialize order hold the two charts of curve screen 3.
        /// SendScreenConfig's Curve_3 case compares them together.
        /// </summary>
        public ScreenConfigPair Graphic3_Chart1
        {
            get
            {
                return m_graphic3_Chart1;
            }
            private set
            {
                if (false == value.Equals(m_graphic3_Chart1))
                {
                    m_graphic3_Chart1 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Graphic3_Chart1");
                }
            }
        }

        public ScreenConfigPair Graphic3_Chart2
        {
            get
            {
                return m_graphic3_Chart2;
            }
            private set
            {
                if (false == value.Equals(m_graphic3_Chart2))
                {
                    m_graphic3_Chart2 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Graphic3_Chart2");
                }
            }
        }

        /// <summary>
        /// Slots 5 and 6 hold the two charts of curve screen 4, compared against config indexes 0
        /// and 1.
        /// </summary>
        public ScreenConfigPair Graphic4_Chart1
        {
            get
            {
                return m_graphic4_Chart1;
            }
            private set
            {
                if (false == value.Equals(m_graphic4_Chart1))
                {
                    m_graphic4_Chart1 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Graphic4_Chart1");
                }
            }
        }

        public ScreenConfigPair Graphic4_Chart2
        {
            get
            {
                return m_graphic4_Chart2;
            }
            private set
            {
                if (false == value.Equals(m_graphic4_Chart2))
                {
                    m_graphic4_Chart2 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Graphic4_Chart2");
                }
            }
        }

        /// <summary>
        /// Slot 7, the single pair of numeric screen 1.
        /// </summary>
        public ScreenConfigPair Numeric1
        {
            get
            {
                return m_numeric1;
            }
            private set
            {
                if (false == value.Equals(m_numeric1))
                {
                    m_numeric1 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric1");
                }
            }
        }

        /// <summary>
        /// Slots 8 and 9 for numeric screen 2.
        /// </summary>
        public ScreenConfigPair Numeric2_Value1
        {
            get
            {
                return m_numeric2_Value1;
            }
            private set
            {
                if (false == value.Equals(m_numeric2_Value1))
                {
                    m_numeric2_Value1 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric2_Value1");
                }
            }
        }

        public ScreenConfigPair Numeric2_Value2
        {
            get
            {
                return m_numeric2_Value2;
            }
            private set
            {
                if (false == value.Equals(m_numeric2_Value2))
                {
                    m_numeric2_Value2 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric2_Value2");
                }
            }
        }

        /// <summary>
        /// Slots 10 to 13 for numeric screen 3. Serialize writes these four pairs from FieldValues
        /// and FieldUnits indexes 0 to 3.
        /// </summary>
        public ScreenConfigPair Numeric3_Value1
        {
            get
            {
                return m_numeric3_Value1;
            }
            private set
            {
                if (false == value.Equals(m_numeric3_Value1))
                {
                    m_numeric3_Value1 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric3_Value1");
                }
            }
        }

        public ScreenConfigPair Numeric3_Value2
        {
            get
            {
                return m_numeric3_Value2;
            }
            private set
            {
                if (false == value.Equals(m_numeric3_Value2))
                {
                    m_numeric3_Value2 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric3_Value2");
                }
            }
        }

        public ScreenConfigPair Numeric3_Value3
        {
            get
            {
                return m_numeric3_Value3;
            }
            private set
            {
                if (false == value.Equals(m_numeric3_Value3))
                {
                    m_numeric3_Value3 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric3_Value3");
                }
            }
        }

        public ScreenConfigPair Numeric3_Value4
        {
            get
            {
                return m_numeric3_Value4;
            }
            private set
            {
                if (false == value.Equals(m_numeric3_Value4))
                {
                    m_numeric3_Value4 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric3_Value4");
                }
            }
        }

        /// <summary>
        /// Slots 14 to 19 for numeric screen 4. For example, Numeric4_Value1 is slot 14, so it
        /// comes from UInt32 values 27 and 28 of the incoming frame.
        /// </summary>
        public ScreenConfigPair Numeric4_Value1
        {
            get
            {
                return m_numeric4_Value1;
            }
            private set
            {
                if (false == value.Equals(m_numeric4_Value1))
                {
                    m_numeric4_Value1 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric4_Value1");
                }
            }
        }

        public ScreenConfigPair Numeric4_Value2
        {
            get
            {
                return m_numeric4_Value2;
            }
            private set
            {
                if (false == value.Equals(m_numeric4_Value2))
                {
                    m_numeric4_Value2 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric4_Value2");
                }
            }
        }

        public ScreenConfigPair Numeric4_Value3
        {
            get
            {
                return m_numeric4_Value3;
            }
            private set
            {
                if (false == value.Equals(m_numeric4_Value3))
                {
                    m_numeric4_Value3 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric4_Value3");
                }
            }
        }

        public ScreenConfigPair Numeric4_Value4
        {
            get
            {
                return m_numeric4_Value4;
            }
            private set
            {
                if (false == value.Equals(m_numeric4_Value4))
                {
                    m_numeric4_Value4 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric4_Value4");
                }
            }
        }

        public ScreenConfigPair Numeric4_Value5
        {
            get
            {
                return m_numeric4_Value5;
            }
            private set
            {
                if (false == value.Equals(m_numeric4_Value5))
                {
                    m_numeric4_Value5 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric4_Value5");
                }
            }
        }

        public ScreenConfigPair Numeric4_Value6
        {
            get
            {
                return m_numeric4_Value6;
            }
            private set
            {
                if (false == value.Equals(m_numeric4_Value6))
                {
                    m_numeric4_Value6 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric4_Value6");
                }
            }
        }

        /// <summary>
        /// Slots 20 to 25 for numeric screen 5, taken from UInt32 values 39 to 50.
        /// </summary>
        public ScreenConfigPair Numeric5_Value1
        {
            get
            {
                return m_numeric5_Value1;
            }
            private set
            {
                if (false == value.Equals(m_numeric5_Value1))
                {
                    m_numeric5_Value1 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric5_Value1");
                }
            }
        }

        public ScreenConfigPair Numeric5_Value2
        {
            get
            {
                return m_numeric5_Value2;
            }
            private set
            {
                if (false == value.Equals(m_numeric5_Value2))
                {
                    m_numeric5_Value2 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric5_Value2");
                }
            }
        }

        public ScreenConfigPair Numeric5_Value3
        {
            get
            {
                return m_numeric5_Value3;
            }
            private set
            {
                if (false == value.Equals(m_numeric5_Value3))
                {
                    m_numeric5_Value3 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric5_Value3");
                }
            }
        }

        public ScreenConfigPair Numeric5_Value4
        {
            get
            {
                return m_numeric5_Value4;
            }
            private set
            {
                if (false == value.Equals(m_numeric5_Value4))
                {
                    m_numeric5_Value4 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric5_Value4");
                }
            }
        }

        public ScreenConfigPair Numeric5_Value5
        {
            get
            {
                return m_numeric5_Value5;
            }
            private set
            {
                if (false == value.Equals(m_numeric5_Value5))
                {
                    m_numeric5_Value5 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric5_Value5");
                }
            }
        }

        public ScreenConfigPair Numeric5_Value6
        {
            get
            {
                return m_numeric5_Value6;
            }
            private set
            {
                if (false == value.Equals(m_numeric5_Value6))
                {
                    m_numeric5_Value6 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric5_Value6");
                }
            }
        }

        /// <summary>
        /// Slots 26 to 31 for numeric screen 6. These are the last six pairs Deserialize reads,
        /// ending at UInt32 values 61 and 62.
        /// </summary>
        public ScreenConfigPair Numeric6_Value1
        {
            get
            {
                return m_numeric6_Value1;
            }
            private set
            {
                if (false == value.Equals(m_numeric6_Value1))
                {
                    m_numeric6_Value1 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric6_Value1");
                }
            }
        }

        public ScreenConfigPair Numeric6_Value2
        {
            get
            {
                return m_numeric6_Value2;
            }
            private set
            {
                if (false == value.Equals(m_numeric6_Value2))
                {
                    m_numeric6_Value2 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric6_Value2");
                }
            }
        }

        public ScreenConfigPair Numeric6_Value3
        {
            get
            {
                return m_numeric6_Value3;
            }
            private set
            {
                if (false == value.Equals(m_numeric6_Value3))
                {
                    m_numeric6_Value3 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric6_Value3");
                }
            }
        }

        public ScreenConfigPair Numeric6_Value4
        {
            get
            {
                return m_numeric6_Value4;
            }
            private set
            {
                if (false == value.Equals(m_numeric6_Value4))
                {
                    m_numeric6_Value4 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric6_Value4");
                }
            }
        }

        public ScreenConfigPair Numeric6_Value5
        {
            get
            {
                return m_numeric6_Value5;
            }
            private set
            {
                if (false == value.Equals(m_numeric6_Value5))
                {
                    m_numeric6_Value5 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric6_Value5");
                }
            }
        }

        public ScreenConfigPair Numeric6_Value6
        {
            get
            {
                return m_numeric6_Value6;
            }
            private set
            {
                if (false == value.Equals(m_numeric6_Value6))
                {
                    m_numeric6_Value6 = value;

                    PropertyChangedHandler.NotifyPropertyChanged("Numeric6_Value6");
                }
            }
        }

        /// <summary>
        /// Passes the ScreenConfiguration entry of RemoteObjectIds to the base constructor as an
        /// int.
        /// </summary>
        public ScreenConfigRemoteObject()
        : base((int)RemoteObjectIds.ScreenConfiguration)
        {
            // The dispatcher must exist before the first Deserialize, because every setter that
            // sees a change calls through it.
            m_dispatcher = new PropertyChangedSmartDispatcher();
        }

        /// <summary>
        /// Requests a new layout for one screen. The config must carry at least as many FieldValues
        /// and FieldUnits entries as that screen has slots (1, 2, 4 or 6), or indexing past the end
        /// fails. The matching cached properties must already be filled by Deserialize, because
        /// Equals is called on them and calling it on a null slot throws. This method does not
        /// update the cached slots; they change only when Deserialize runs, so repeating the same
        /// new request before then sends it again.
        /// </summary>
        public void SendScreenConfig(ScreenIdEnum screenIdentifier, ScreenConfig config)
        {
            // Stays false for any screen id that has no case in the switch, so such a request
            // sends nothing, although the id and config are still stored.
            Boolean actualNewValue = false;

            // Stored before the comparison and before Send, because Serialize takes its payload
            // from these fields rather than from parameters.
            this.m_screenIdToSend = screenIdentifier;
            this.m_screenConfigToSend = config;

            // Each case builds pairs from the config's ValueId and UnitId at the same index as the
            // cached slot, and marks the request as new if any pair differs.
            switch (screenIdentifier)
            {
                case ScreenIdEnum.Curve_1:
                    // Negated because Equals reports sameness: a differing value or unit makes
                    // actualNewValue true.
                    actualNewValue = !Graphic1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    break;
                case ScreenIdEnum.Curve_2:
                    actualNewValue = !Graphic2.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    break;
                case ScreenIdEnum.Curve_3:
                    // Index 0 is checked against chart 1 and index 1 against chart 2, and both
                    // results are kept for the combination below.
                    Boolean C3_F1 = Graphic3_Chart1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    Boolean C3_F2 = Graphic3_Chart2.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[1].ValueId, m_screenConfigToSend.FieldUnits[1].UnitId));

                    // Example: chart 1 unchanged (true) and chart 2 with a new unit (false) gives
                    // !true || !false = true, so the frame is sent.
                    actualNewValue = (!C3_F1 || !C3_F2);
                    break;
                case ScreenIdEnum.Curve_4:
                    // The same two-chart check as Curve_3, made against the Graphic4 slots.
                    Boolean C4_F1 = Graphic4_Chart1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    Boolean C4_F2 = Graphic4_Chart2.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[1].ValueId, m_screenConfigToSend.FieldUnits[1].UnitId));

                    actualNewValue = (!C4_F1 || !C4_F2);
                    break;
                // A single-pair numeric screen, handled like Curve_1.
                case ScreenIdEnum.Value_1:
                    actualNewValue = !Numeric1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    break;
                case ScreenIdEnum.Value_2:
                    // Two slots, checked against indexes 0 and 1 as in the Curve_3 case.
                    Boolean V2_F1 = Numeric2_Value1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    Boolean V2_F2 = Numeric2_Value2.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[1].ValueId, m_screenConfigToSend.FieldUnits[1].UnitId));

                    actualNewValue = (!V2_F1 || !V2_F2);
                    break;
                // Four slots matched by indexes 0 to 3; one mismatch is enough to send.
                case ScreenIdEnum.Value_3:
                    Boolean V3_F1 = Numeric3_Value1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    Boolean V3_F2 = Numeric3_Value2.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[1].ValueId, m_screenConfigToSend.FieldUnits[1].UnitId));
                    Boolean V3_F3 = Numeric3_Value3.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[2].ValueId, m_screenConfigToSend.FieldUnits[2].UnitId));
                    Boolean V3_F4 = Numeric3_Value4.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[3].ValueId, m_screenConfigToSend.FieldUnits[3].UnitId));

                    actualNewValue = (!V3_F1 || !V3_F2 || !V3_F3 || !V3_F4);
                    break;
                // Six slots matched by indexes 0 to 5, so FieldValues and FieldUnits need at least
                // six entries here and in the two cases below.
                case ScreenIdEnum.Value_4:
                    Boolean V4_F1 = Numeric4_Value1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    Boolean V4_F2 = Numeric4_Value2.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[1].ValueId, m_screenConfigToSend.FieldUnits[1].UnitId));
                    Boolean V4_F3 = Numeric4_Value3.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[2].ValueId, m_screenConfigToSend.FieldUnits[2].UnitId));
                    Boolean V4_F4 = Numeric4_Value4.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[3].ValueId, m_screenConfigToSend.FieldUnits[3].UnitId));
                    Boolean V4_F5 = Numeric4_Value5.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[4].ValueId, m_screenConfigToSend.FieldUnits[4].UnitId));
                    Boolean V4_F6 = Numeric4_Value6.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[5].ValueId, m_screenConfigToSend.FieldUnits[5].UnitId));

                    actualNewValue = (!V4_F1 || !V4_F2 || !V4_F3 || !V4_F4 || !V4_F5 || !V4_F6);
                    break;
                case ScreenIdEnum.Value_5:
                    Boolean V5_F1 = Numeric5_Value1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    Boolean V5_F2 = Numeric5_Value2.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[1].ValueId, m_screenConfigToSend.FieldUnits[1].UnitId));
                    Boolean V5_F3 = Numeric5_Value3.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[2].ValueId, m_screenConfigToSend.FieldUnits[2].UnitId));
                    Boolean V5_F4 = Numeric5_Value4.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[3].ValueId, m_screenConfigToSend.FieldUnits[3].UnitId));
                    Boolean V5_F5 = Numeric5_Value5.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[4].ValueId, m_screenConfigToSend.FieldUnits[4].UnitId));
                    Boolean V5_F6 = Numeric5_Value6.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[5].ValueId, m_screenConfigToSend.FieldUnits[5].UnitId));

                    actualNewValue = (!V5_F1 || !V5_F2 || !V5_F3 || !V5_F4 || !V5_F5 || !V5_F6);
                    break;
                case ScreenIdEnum.Value_6:
                    Boolean V6_F1 = Numeric6_Value1.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[0].ValueId, m_screenConfigToSend.FieldUnits[0].UnitId));
                    Boolean V6_F2 = Numeric6_Value2.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[1].ValueId, m_screenConfigToSend.FieldUnits[1].UnitId));
                    Boolean V6_F3 = Numeric6_Value3.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[2].ValueId, m_screenConfigToSend.FieldUnits[2].UnitId));
                    Boolean V6_F4 = Numeric6_Value4.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[3].ValueId, m_screenConfigToSend.FieldUnits[3].UnitId));
                    Boolean V6_F5 = Numeric6_Value5.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[4].ValueId, m_screenConfigToSend.FieldUnits[4].UnitId));
                    Boolean V6_F6 = Numeric6_Value6.Equals(new ScreenConfigPair(m_screenConfigToSend.FieldValues[5].ValueId, m_screenConfigToSend.FieldUnits[5].UnitId));

                    actualNewValue = (!V6_F1 || !V6_F2 || !V6_F3 || !V6_F4 || !V6_F5 || !V6_F6);
                    break;
            }
            // Skipping Send when nothing differs avoids sending a frame identical to the cached
            // layout.
            if (actualNewValue)
            {
                Send();
            }
        }

        /// <summary>
        /// Writes the frame for the screen stored by SendScreenConfig. It pushes the screen id cast
        /// to Byte, then, for each of that screen's slots in index order, the VMId and the unit id
        /// as UInt32. It returns false for any screen id outside the listed cases, after the id
        /// byte has already been pushed.
        /// </summary>
        protected override Boolean Serialize(Serializer serializer)
        {
            // The id goes out as a single Byte, so only enum values from 0 to 255 survive the cast
            // unchanged.
            serializer.Push((Byte)this.m_screenIdToSend);

            UInt32 vMId, unitId;

            switch (this.m_screenIdToSend)
            {
                // Curve screens 1 and 2 carry one pair each and share this branch.
                case ScreenIdEnum.Curve_1:
                case ScreenIdEnum.Curve_2:
                    // The wire carries VMId, while SendScreenConfig compared ValueId. Deserialize
                    // maps incoming VMIds back with Value.FromVMIdToValueId, so the cached slots
                    // stay in ValueId form.
                    vMId = this.m_screenConfigToSend.FieldValues[0].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[0].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    break;
                // Two pairs are written, index 0 then index 1, in the same order that Deserialize
                // reads the matching chart slots.
                case ScreenIdEnum.Curve_3:
                case ScreenIdEnum.Curve_4:
                    vMId = this.m_screenConfigToSend.FieldValues[0].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[0].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[1].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[1].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    break;
                // One pair, the same layout as the Curve_1 branch.
                case ScreenIdEnum.Value_1:
                    vMId = this.m_screenConfigToSend.FieldValues[0].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[0].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    break;
                // Two pairs, the same layout as the Curve_3 branch.
                case ScreenIdEnum.Value_2:
                    vMId = this.m_screenConfigToSend.FieldValues[0].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[0].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[1].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[1].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    break;
                // Four pairs from indexes 0 to 3. This frame holds the id byte followed by eight
                // UInt32 values.
                case ScreenIdEnum.Value_3:
                    vMId = this.m_screenConfigToSend.FieldValues[0].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[0].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[1].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[1].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[2].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[2].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[3].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[3].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    break;
                // Six pairs from indexes 0 to 5, giving the id byte plus twelve UInt32 values for
                // each of these three screens.
                case ScreenIdEnum.Value_4:
                case ScreenIdEnum.Value_5:
                case ScreenIdEnum.Value_6:
                    vMId = this.m_screenConfigToSend.FieldValues[0].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[0].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[1].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[1].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[2].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[2].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[3].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[3].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[4].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[4].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    vMId = this.m_screenConfigToSend.FieldValues[5].VMId;
                    unitId = (UInt32)this.m_screenConfigToSend.FieldUnits[5].UnitId;
                    serializer.Push(vMId);
                    serializer.Push(unitId);
                    break;
                // Unlisted screen ids report failure to the base class through the return value.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads a full snapshot of every screen: 31 value and unit pairs, or 62 UInt32 values, in
        /// a fixed order. Unlike Serialize's output, it has no leading screen id. Each VMId is
        /// mapped to a ValueId and each unit is cast to UnitId before assignment. Every assignment
        /// goes through a private setter, so only changed slots notify. The pop order must match
        /// the sender's layout exactly; swapping two lines would put pairs into the wrong slots.
        /// </summary>
        protected override void Deserialize(Serializer serializer)
        {
            // Reused for every pair. Each pair is popped in full before it is wrapped, so the two
            // locals never mix values from different slots.
            UInt32 vmId, unitId;

            // Within each pair the VMId is popped before the unit id, the same order Serialize
            // pushes them in.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            // A fresh pair is built each time, so a changed slot receives a new object instead of
            // having the old one mutated.
            Graphic1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Graphic2 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);

            // Curve screen 3 charts, slots 3 and 4.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Graphic3_Chart1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Graphic3_Chart2 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);

            // Curve screen 4 charts, slots 5 and 6.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Graphic4_Chart1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Graphic4_Chart2 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);

            // Numeric screen 1, slot 7.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);

            // Numeric screen 2, slots 8 and 9.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric2_Value1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric2_Value2 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);

            // Numeric screen 3, slots 10 to 13.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric3_Value1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric3_Value2 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric3_Value3 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric3_Value4 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);

            // Numeric screen 4, slots 14 to 19.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric4_Value1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric4_Value2 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric4_Value3 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric4_Value4 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric4_Value5 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric4_Value6 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);

            // Numeric screen 5, slots 20 to 25.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric5_Value1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric5_Value2 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric5_Value3 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric5_Value4 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric5_Value5 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric5_Value6 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);

            // Numeric screen 6, slots 26 to 31, read from the final twelve UInt32 values of the
            // frame.
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric6_Value1 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric6_Value2 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric6_Value3 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric6_Value4 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric6_Value5 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
            serializer.Pop(out vmId);
            serializer.Pop(out unitId);
            Numeric6_Value6 = new ScreenConfigPair(Value.FromVMIdToValueId(vmId), (UnitId)unitId);
        }

        /// <summary>
        /// Hands only UniqueId to the shared remoting service. The payload itself is not passed
        /// here, which is why SendScreenConfig stores the screen id and config in fields first.
        /// </summary>
        private void Send()
        {
            ApplicationModel.Instance.RemotingService.Send(this.UniqueId);
        }
    }
}
