/*
 * Holds a single unit-of-measure identifier and turns it into a short display label. It raises
 * property-change notifications only after EndInit has been called, so values can be set
 * beforehand without informing listeners. A static helper turns a numeric string into a UnitId by
 * its position among the enum's values. Two instances are equal when their UnitId values match.
 */
using System;
using System.ComponentModel;

namespace Bradetix.ProfileEditor
{
    public class Unit : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts false, so a newly constructed Unit raises no PropertyChanged until EndInit is
        /// called.
        /// </summary>
        private bool m_isInitialized = false;

        private UnitId m_unitId = UnitId.units_invalid;

        /// <summary>
        /// Indexed by the integer value of UnitId, so the order here must match the enum's
        /// numbering.
        /// </summary>
        private static string[] s_DisplayText = new string[]
        {
            "mbar",
            "bar",
            "inH2O",
            "cmH2O",
            "psi",
            "Torr",
            "inHg",
            "mmHg",
            "hPa",
            "kPa",
            "l/min",
            "ml/min",
            "cfm",
            "l/s",
            "ml/s",
            "°C",
            "K",
            "°F",
            "%",
            "ml",
            "l",
            "cf",
            "b/min",
            "Hz",
            "s",
            "ml/mbar",
            "l/mbar",
            "ml/cmH2O",
            "l/cmH2O",
            "V",
            "raw",
            "-"
        };

        public override string ToString()
        {
            if (m_unitId != UnitId.units_invalid)
            {
                // A UnitId whose integer value falls outside this array throws
                // IndexOutOfRangeException.
                return s_DisplayText[(int)m_unitId];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Setting the field directly raises no notification; notifications are also off until
        /// EndInit.
        /// </summary>
        public Unit(UnitId unitId)
        {
            m_unitId = unitId;
        }

        #region Properties
        public UnitId UnitId
        {
            get 
            {
                return m_unitId;
            }
            set
            {
                if (value != m_unitId)
                {
                    m_unitId = value;
                    NotifyPropertyChanged("UnitId");
                }
            }
        }
        #endregion

        #region static Methodes
        /// <summary>
        /// Converts the UnitId as string to UnitId
        /// </summary>
        /// <param name="strId"></param>
        /// <returns></returns>
        public static UnitId FromUnitStringToUnitId(string strId)
        {
            try
            {
                // Any failure, such as null, non-numeric text, overflow or an index outside the
                // enum, lands in the empty catch and yields units_invalid.
                int position = Int32.Parse(strId);
                // Treats the number as a position in Enum.GetValues, which is sorted by underlying
                // value, not as the enum value itself; "2" selects the third member.
                return (UnitId)Enum.GetValues(typeof(UnitId)).GetValue(position);
            }
            catch (Exception)
            {
            }
            return UnitId.units_invalid;
        }
        #endregion

        /// <summary>
        /// Check wether the object equas the current
        /// </summary>
        /// <param name="obj">object to compare</param>
        /// <returns>true if it is the same</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Unit objAsPart = obj as Unit;
            if (objAsPart == null)
            {
                return false;
            }
            else
            {
                // Equality rests only on UnitId, matching GetHashCode below.
                return (this.UnitId == objAsPart.UnitId);
            }
        }
        public override int GetHashCode()
        {
            return UnitId.GetHashCode();
        }

        #region Change Notification
        /// <summary>
        /// The process is going to install Values
        /// </summary>
        public void BeginInit()
        {
            m_isInitialized = false;
        }
        /// <summary>
        /// The Process is finished
        /// No changed can be reported till finish
        /// </summary>
        public void EndInit()
        {
            m_isInitialized = true;
            // Raised on every EndInit call, even without a change, so listeners pick up any value
            // set while notifications were off.
            NotifyPropertyChanged("UnitId");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String info)
        {
            // Copying the delegate first means a subscriber removed after the null check cannot
            // leave a null handler to be invoked.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (m_isInitialized && null!= handler)
            {
                handler(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }
}
