/*
 * Holds a count of value/unit slot pairs for a named setting and raises PropertyChanged when they
 * change, so a bound view can refresh. The constructor fills every slot with invalid placeholders.
 * InitializeFieldValue and InitializeFieldUnit then replace whole objects at an index, while
 * UpdateField and UpdateAllFields edit the existing Value and Unit objects in place. The two lists
 * run in parallel: index i of FieldValues and index i of FieldUnits describe the same slot, and
 * CountValues holds the count given at construction.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;


namespace Bradetix.ProfileEditor
{
    public class ScreenConfig : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public const string PROPERTY_FIELD_VALUE = "FieldValue";
        public const string PROPERTY_FIELD_UNIT = "FieldUnit";
        public const string PROPERTY_FIELD_VALUE_AND_UNIT = "FieldValueAndUnit";

        private List<Value> m_fieldValues;
        public IList<Value> FieldValues
        {
            get { return m_fieldValues; }
        }

        private List<Unit> m_fieldUnits;
        public IList<Unit> FieldUnits
        {
            get { return m_fieldUnits; }
        }

        private string m_settingName;
        public string SettingName
        {
            get { return m_settingName; }
            private set
            {
                if (value != m_settingName)
                {
                    m_settingName = value;
                    NotifyPropertyChanged("SettingName");
                }
            }
        }

        public int CountValues
        {
            get;
            private set;
        }

        /// <summary>
        /// A count of zero or below leaves both lists empty. No listener can be attached yet, so
        /// the SettingName notification raised here reaches nobody.
        /// </summary>
        public ScreenConfig(string settingName, int count)
        {
            SettingName = settingName;
            CountValues = count;

            List<Value> values = new List<Value>();
            List<Unit> units = new List<Unit>();

            for(int i = 0; i < count; i++)
            {
                values.Add(new Value(ValueId.values_invalid));
                units.Add(new Unit(UnitId.units_invalid));
            }

            m_fieldValues = values;
            m_fieldUnits = units;
        }

        /// <summary>
        /// The index must lie within 0 to CountValues-1, otherwise List throws. The stored object
        /// is replaced rather than edited, and only the FieldValue name is raised.
        /// </summary>
        public void InitializeFieldValue(int index, Value value)
        {
            m_fieldValues[index] = value;
            NotifyPropertyChanged(PROPERTY_FIELD_VALUE);
        }

        public void InitializeFieldUnit(int index, Unit unit)
        {
            m_fieldUnits[index] = unit;
            NotifyPropertyChanged(PROPERTY_FIELD_UNIT);
        }

        public void UpdateField(int index, ValueId value, UnitId unit)
        {
            // Acts only when the value or the unit differs. All three change names are then
            // raised, even if only one of the pair changed.
            if (m_fieldValues[index].ValueId != value || m_fieldUnits[index].UnitId != unit)
            {
                m_fieldValues[index].BeginInit();
                m_fieldUnits[index].BeginInit();

                m_fieldValues[index].ValueId = value;
                m_fieldUnits[index].UnitId = unit;

                m_fieldValues[index].EndInit();
                m_fieldUnits[index].EndInit();

                NotifyPropertyChanged(PROPERTY_FIELD_VALUE);
                NotifyPropertyChanged(PROPERTY_FIELD_UNIT);
                NotifyPropertyChanged(PROPERTY_FIELD_VALUE_AND_UNIT);
            }
        }

        /// <summary>
        /// Returns true when at least one slot differed. Both lists must hold at least CountValues
        /// entries. Example: with CountValues 3 and only slot 1 different, the first loop stops at
        /// i = 1, then all three slots are rewritten and one set of notifications is raised.
        /// </summary>
        public bool UpdateAllFields(List<ValueId> values, List<UnitId> units)
        {
            bool doUpdate = false;

            for (int i = 0; i < CountValues; i++)
            {
                if (m_fieldValues[i].ValueId != values[i] || m_fieldUnits[i].UnitId != units[i])
                {
                    doUpdate = true;
                    break;
                }
            }
            
            if(doUpdate)
            {
                for (int i = 0; i < CountValues; i++)
                {
                    m_fieldValues[i].BeginInit();
                    m_fieldUnits[i].BeginInit();

                    m_fieldValues[i].ValueId = values[i];
                    m_fieldUnits[i].UnitId = units[i];

                    m_fieldValues[i].EndInit();
                    m_fieldUnits[i].EndInit();
                }

                NotifyPropertyChanged(PROPERTY_FIELD_VALUE);
                NotifyPropertyChanged(PROPERTY_FIELD_UNIT);
                NotifyPropertyChanged(PROPERTY_FIELD_VALUE_AND_UNIT);
            }

            return doUpdate;
        }

        private void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
