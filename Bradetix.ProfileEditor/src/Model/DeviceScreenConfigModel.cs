/*
 * Builds ten default ScreenConfig objects, four for curve screens and six for value screens, and
 * exposes them through getter-only properties. Each config is created with a name and a number and
 * then filled slot by slot with a Value and a matching Unit. All of this runs from the
 * constructor, so every property is non-null once it returns and nothing in this class replaces
 * the configs later.
 */
using System;
using System.ComponentModel;

namespace Bradetix.ProfileEditor.Model
{
    public class DeviceScreenConfigModel : INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Curve configs are named "Screen 1" to "Screen 4" and value configs "Screen 1" to "Screen
        /// 6", so names overlap and only the field tells which group a config belongs to.
        /// </summary>
        private ScreenConfig m_screenConfigCurve1;
        private ScreenConfig m_screenConfigCurve2;
        private ScreenConfig m_screenConfigCurve3;
        private ScreenConfig m_screenConfigCurve4;
        private ScreenConfig m_screenConfigValue1;
        private ScreenConfig m_screenConfigValue2;
        private ScreenConfig m_screenConfigValue3;
        private ScreenConfig m_screenConfigValue4;
        private ScreenConfig m_screenConfigValue5;
        private ScreenConfig m_screenConfigValue6;

        #endregion

        #region Public properties

        /// <summary>
        /// Getter only: callers receive the held ScreenConfig, and no PropertyChanged is raised for
        /// these properties anywhere in this class.
        /// </summary>
        public ScreenConfig ScreenConfigCurve1
        {
            get { return m_screenConfigCurve1; }
        }

        public ScreenConfig ScreenConfigCurve2
        {
            get { return m_screenConfigCurve2; }
        }

        public ScreenConfig ScreenConfigCurve3
        {
            get { return m_screenConfigCurve3; }
        }

        public ScreenConfig ScreenConfigCurve4
        {
            get { return m_screenConfigCurve4; }
        }

        public ScreenConfig ScreenConfigValue1
        {
            get { return m_screenConfigValue1; }
        }

        public ScreenConfig ScreenConfigValue2
        {
            get { return m_screenConfigValue2; }
        }

        public ScreenConfig ScreenConfigValue3
        {
            get { return m_screenConfigValue3; }
        }

        public ScreenConfig ScreenConfigValue4
        {
            get { return m_screenConfigValue4; }
        }

        public ScreenConfig ScreenConfigValue5
        {
            get { return m_screenConfigValue5; }
        }

        public ScreenConfig ScreenConfigValue6
        {
            get { return m_screenConfigValue6; }
        }

        #endregion

        public DeviceScreenConfigModel()
        {
            // Must run here because the properties have no setters; it is the only place the ten
            // fields are assigned.
            InitializeDefaultScreenConfigs();
        }

        /// <summary>
        /// All ten configs are created first, then filled, since the InitializeFieldValue and
        /// InitializeFieldUnit calls below act on these instances.
        /// </summary>
        private void InitializeDefaultScreenConfigs()
        {
            // In every config the slots filled run from 0 to one less than the second constructor
            // argument: Curve3 gets 2 and fills slots 0 and 1, Value4 gets 6 and fills 0 to 5. A
            // new slot added here keeps that pattern only if the argument grows with it.
            m_screenConfigCurve1 = new ScreenConfig("Screen 1", 1);
            m_screenConfigCurve2 = new ScreenConfig("Screen 2", 1);
            m_screenConfigCurve3 = new ScreenConfig("Screen 3", 2);
            m_screenConfigCurve4 = new ScreenConfig("Screen 4", 2);
            m_screenConfigValue1 = new ScreenConfig("Screen 1", 1);
            m_screenConfigValue2 = new ScreenConfig("Screen 2", 2);
            m_screenConfigValue3 = new ScreenConfig("Screen 3", 4);
            m_screenConfigValue4 = new ScreenConfig("Screen 4", 6);
            m_screenConfigValue5 = new ScreenConfig("Screen 5", 6);
            m_screenConfigValue6 = new ScreenConfig("Screen 6", 6);

            // Each slot is given its Value first and its Unit second at the same index; Curve1
            // shows Flow in l/min.
            m_screenConfigCurve1.InitializeFieldValue(0, new Value(ValueId.VM_Flow));
            m_screenConfigCurve1.InitializeFieldUnit(0, new Unit(UnitId.units_Flow_lPerMin));

            // Curve2 and Curve3 both start with flow-channel pressure in mbar at slot 0.
            m_screenConfigCurve2.InitializeFieldValue(0, new Value(ValueId.VM_PressureFlowChannel));
            m_screenConfigCurve2.InitializeFieldUnit(0, new Unit(UnitId.units_Pressure_mbar));

            m_screenConfigCurve3.InitializeFieldValue(0, new Value(ValueId.VM_PressureFlowChannel));
            m_screenConfigCurve3.InitializeFieldUnit(0, new Unit(UnitId.units_Pressure_mbar));
            m_screenConfigCurve3.InitializeFieldValue(1, new Value(ValueId.VM_Flow));
            m_screenConfigCurve3.InitializeFieldUnit(1, new Unit(UnitId.units_Flow_lPerMin));

            // Curve4 pairs Flow with Volume across slots 0 and 1, where Curve3 pairs channel
            // pressure with Flow.
            m_screenConfigCurve4.InitializeFieldValue(0, new Value(ValueId.VM_Flow));
            m_screenConfigCurve4.InitializeFieldUnit(0, new Unit(UnitId.units_Flow_lPerMin));
            m_screenConfigCurve4.InitializeFieldValue(1, new Value(ValueId.VM_Volume));
            m_screenConfigCurve4.InitializeFieldUnit(1, new Unit(UnitId.units_Volume_ml));

            m_screenConfigValue1.InitializeFieldValue(0, new Value(ValueId.VM_Flow));
            m_screenConfigValue1.InitializeFieldUnit(0, new Unit(UnitId.units_Flow_lPerMin));

            // Peak pressure and PeepOverPCAP share the mbar unit.
            m_screenConfigValue2.InitializeFieldValue(0, new Value(ValueId.VM_PeakPressure));
            m_screenConfigValue2.InitializeFieldUnit(0, new Unit(UnitId.units_Pressure_mbar));
            m_screenConfigValue2.InitializeFieldValue(1, new Value(ValueId.VM_PeepOverPCAP));
            m_screenConfigValue2.InitializeFieldUnit(1, new Unit(UnitId.units_Pressure_mbar));

            m_screenConfigValue3.InitializeFieldValue(0, new Value(ValueId.VM_BreathRate));
            m_screenConfigValue3.InitializeFieldUnit(0, new Unit(UnitId.units_Breathrate_bPerMin));
            m_screenConfigValue3.InitializeFieldValue(1, new Value(ValueId.VM_ITOE));
            // ITOE is the only value in this method set to units_None.
            m_screenConfigValue3.InitializeFieldUnit(1, new Unit(UnitId.units_None));
            m_screenConfigValue3.InitializeFieldValue(2, new Value(ValueId.VM_InspTime));
            m_screenConfigValue3.InitializeFieldUnit(2, new Unit(UnitId.units_Time_s));
            m_screenConfigValue3.InitializeFieldValue(3, new Value(ValueId.VM_ExpTime));
            m_screenConfigValue3.InitializeFieldUnit(3, new Unit(UnitId.units_Time_s));

            m_screenConfigValue4.InitializeFieldValue(0, new Value(ValueId.VM_Vti));
            m_screenConfigValue4.InitializeFieldUnit(0, new Unit(UnitId.units_Volume_ml));
            m_screenConfigValue4.InitializeFieldValue(1, new Value(ValueId.VM_Vte));
            m_screenConfigValue4.InitializeFieldUnit(1, new Unit(UnitId.units_Volume_ml));
            // Vi and Ve take l/min although they sit beside Vti and Vte, which take ml.
            m_screenConfigValue4.InitializeFieldValue(2, new Value(ValueId.VM_Vi));
            m_screenConfigValue4.InitializeFieldUnit(2, new Unit(UnitId.units_Flow_lPerMin));
            m_screenConfigValue4.InitializeFieldValue(3, new Value(ValueId.VM_Ve));
            m_screenConfigValue4.InitializeFieldUnit(3, new Unit(UnitId.units_Flow_lPerMin));
            m_screenConfigValue4.InitializeFieldValue(4, new Value(ValueId.VM_PeakFlowInsp));
            m_screenConfigValue4.InitializeFieldUnit(4, new Unit(UnitId.units_Flow_lPerMin));
            m_screenConfigValue4.InitializeFieldValue(5, new Value(ValueId.VM_PeakFlowExp));
            m_screenConfigValue4.InitializeFieldUnit(5, new Unit(UnitId.units_Flow_lPerMin));

            m_screenConfigValue5.InitializeFieldValue(0, new Value(ValueId.VM_PressureFlowChannel));
            m_screenConfigValue5.InitializeFieldUnit(0, new Unit(UnitId.units_Pressure_mbar));
            m_screenConfigValue5.InitializeFieldValue(1, new Value(ValueId.VM_HighPressure));
            // HighPressure is the one pressure here shown in bar; every other pressure in this
            // method uses mbar.
            m_screenConfigValue5.InitializeFieldUnit(1, new Unit(UnitId.units_Pressure_bar));
            m_screenConfigValue5.InitializeFieldValue(2, new Value(ValueId.VM_PressureDiff));
            m_screenConfigValue5.InitializeFieldUnit(2, new Unit(UnitId.units_Pressure_mbar));
            m_screenConfigValue5.InitializeFieldValue(3, new Value(ValueId.VM_PressureAmbient));
            m_screenConfigValue5.InitializeFieldUnit(3, new Unit(UnitId.units_Pressure_mbar));
            m_screenConfigValue5.InitializeFieldValue(4, new Value(ValueId.VM_MeanPressure));
            m_screenConfigValue5.InitializeFieldUnit(4, new Unit(UnitId.units_Pressure_mbar));
            m_screenConfigValue5.InitializeFieldValue(5, new Value(ValueId.VM_PlateauPressure));
            m_screenConfigValue5.InitializeFieldUnit(5, new Unit(UnitId.units_Pressure_mbar));

            m_screenConfigValue6.InitializeFieldValue(0, new Value(ValueId.VM_Temperature));
            m_screenConfigValue6.InitializeFieldUnit(0, new Unit(UnitId.units_Temperature_C));
            m_screenConfigValue6.InitializeFieldValue(1, new Value(ValueId.VM_Humidity));
            m_screenConfigValue6.InitializeFieldUnit(1, new Unit(UnitId.units_Relativity_PerCent));
            m_screenConfigValue6.InitializeFieldValue(2, new Value(ValueId.VM_Oxygen));
            m_screenConfigValue6.InitializeFieldUnit(2, new Unit(UnitId.units_Relativity_PerCent));
            // Volume appears in Curve4 slot 1 too; each call creates its own Value and Unit, so
            // the two configs are handed separate objects.
            m_screenConfigValue6.InitializeFieldValue(3, new Value(ValueId.VM_Volume));
            m_screenConfigValue6.InitializeFieldUnit(3, new Unit(UnitId.units_Volume_ml));
            // TiOverTcycle is shown in percent, like humidity and oxygen.
            m_screenConfigValue6.InitializeFieldValue(4, new Value(ValueId.VM_TiOverTcycle));
            m_screenConfigValue6.InitializeFieldUnit(4, new Unit(UnitId.units_Relativity_PerCent));
            m_screenConfigValue6.InitializeFieldValue(5, new Value(ValueId.VM_Compliance));
            // Compliance gets its own combined unit of ml per mbar.
            m_screenConfigValue6.InitializeFieldUnit(5, new Unit(UnitId.units_Compliance_mlPermbar));

        }

        public event PropertyChangedEventHandler PropertyChanged;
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
