/*
 * Maps an identifier of a measured or raw device value to a short display label, to a numeric VM
 * id and to the list of units it may be shown in, and reports changes of the selected identifier
 * to bound listeners. Both static tables are indexed by the integer value of ValueId, so the two
 * conversions and ToString all rest on the same position order. Change notification is held back
 * until EndInit has been called, after which setting ValueId to a different identifier raises
 * PropertyChanged. ValidUnits is recomputed on every read from the current identifier.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.ComponentModel;

namespace Bradetix.ProfileEditor
{
    /// <summary>
    /// Wraps one ValueId and holds no measured number itself, only the identifier and what is
    /// derived from it.
    /// </summary>
    public class Value : INotifyPropertyChanged
    {
        #region private

        /// <summary>
        /// Starts as values_invalid, which ToString shows as "--"; the constructor overwrites it
        /// with the given identifier.
        /// </summary>
        private ValueId m_valueId = ValueId.values_invalid;

        /// <summary>
        /// Gates NotifyPropertyChanged: false from construction until EndInit, and false again
        /// after BeginInit, so no events fire in between.
        /// </summary>
        bool m_isInitialized = false;

        /// <summary>
        /// Labels returned by ToString, one per ValueId position; entry i must describe the same
        /// value as s_vmId[i], and both arrays hold 54 entries in the same order.
        /// </summary>
        private static string[] s_DisplayText = {  "Flow",
                                                   "P Diff.", 
                                                   "P Channel",
                                                   "Volume", 
                                                   "O2",
                                                   "Temp.",
                                                   "Humid.", 
                                                   "P High", 
                                                   "P Atmo.",

                                                   "Ti", 
                                                   "Te", 
                                                   "I:E", 
                                                   "Rate", 

                                                   "Vti", 
                                                   "Vte", 
                                                   "Vi", 
                                                   "Ve",

                                                   "Ppeak", 
                                                   "Pmean", 
                                                   "PEEP", 
                                                   "Ti/Tcyc",

                                                   "PF Insp.",
                                                   "PF Exp.",

                                                   "Pplateau",
                                                   "Cstat",

                                                   "IPAP",

                                                   //PD_Library:
                                                   "rPDiff",
                                                   "rPFlow",
                                                   "rOxy.",
                                                   "rTemp.",
                                                   "rPHigh",
                                                   "rPAmb.",
                                                   "rdPFlow",

                                                   "U 3.3V",
                                                   "U 14V",
                                                   "U Accu",
                                                   "U 11VA",
                                                   "U USB",
                                                   "U dPFl",
                                                   "T. Int.",

                                                   "r 3.3V",
                                                   "r 14V",
                                                   "r Accu",
                                                   "r 11VA",
                                                   "r USB",
                                                   "r dPfl",
                                                   "r tInt.",
                                                   "r PaHW",                                                   

                                                   "P Total",
                                                   "Density",
                                                   "Visc.",

                                                   "dP Flow",

                                                   "B State", 
                                                   "P Unc."
                                          };

        /// <summary>
        /// VM ids in the same order as s_DisplayText; the order follows ValueId and not the
        /// numbers, so the ids are not sorted (Temp. 6009 comes before Humid. 6008, and IPAP 6042
        /// sits at position 25 between 6029 and 6030). Adding a ValueId needs an entry in both
        /// arrays at the same position.
        /// </summary>
        private static uint[] s_vmId = {  6002u,              //Flow
                                          6003u,              //P Diff.
                                          6004u,              //P Channel
                                          6006u,              //Volume
                                          6007u,              //O2
                                          6009u,              //Temp.
                                          6008u,              //Humid.
                                          6010u,              //P High
                                          6011u,              //P Atmo.

                                          6014u,              //Ti
                                          6015u,              //Te
                                          6016u,              //I:E
                                          6017u,              //Rate

                                          6018u,              //Vti
                                          6019u,              //Vte
                                          6020u,              //Vi
                                          6021u,              //Ve     

                                          6022u,              //Ppeak 
                                          6023u,              //Pmean 
                                          6024u,              //PEEP  
                                          6025u,              //Ti/Tcyc   
                        
                                          6026u,              //PF Insp. 
                                          6027u,              //PF Exp.

                                          6028u,              //Pplateau
                                          6029u,              //Cstat
                        
                                          6042u,              //IPAP
                        
                                          //PD_Library:
                                          6030u,              //r PDiff
                                          6031u,              //r PFlow
                                          6032u,              //r Oxy.
                                          6033u,              //r Temp.
                                          6034u,              //r PHigh
                                          6035u,              //r PAmb.
                                          6036u,              //r dPFlow

                                          5106u,              //U 3.3V
                                          5107u,              //U 14V
                                          5108u,              //U Accu
                                          5109u,              //U 11VA
                                          5110u,              //U USB
                                          5111u,              //U dPFl
                                          5141u,              //T. Int.

                                          5100u,              //r 3.3V
                                          5101u,              //r 14V
                                          5102u,              //r Accu
                                          5103u,              //r 11VA
                                          5104u,              //r USB
                                          5105u,              //r dPfl
                                          5140u,              //r tInt.
                                          5112u,              //r PaHW

                                          6037u,              //P Total
                                          6038u,              //Density
                                          6039u,              //Visc.
                                        
                                          6012u,              //dP Flow
                        
                                          6040u,              //B State
                                          6041u               //P Unc.
                                      };
        #endregion

        /// <summary>
        /// Does not call EndInit, so a new instance raises no PropertyChanged until EndInit is
        /// called.
        /// </summary>
        public Value(ValueId valueId)
        {
            m_valueId = valueId;
        }

        /// <summary>
        /// Direct array lookup by the enum's integer value; an identifier whose integer lies
        /// outside 0 to 53 makes the indexer throw IndexOutOfRangeException.
        /// </summary>
        public static uint FromValueIdToVMId(ValueId id)
        {
            return s_vmId[(int)id];
        }

        /// <summary>
        /// Reverse of FromValueIdToVMId by linear search over all 54 entries, returning the
        /// position of the first match cast to ValueId; for example 6042u is found at index 25 and
        /// yields the ValueId whose integer is 25.
        /// </summary>
        public static ValueId FromVMIdToValueId(uint vmId)
        {
            for (int i = 0; i < s_vmId.Length; i++)
            {
                if (vmId == s_vmId[i]) return (ValueId)i;
            }
            // Any id not in the table, such as 0, ends up here rather than throwing.
            return ValueId.values_invalid;
        }

        /// <summary>
        /// Suppresses change events until the matching EndInit; a ValueId set in between is stored
        /// silently.
        /// </summary>
        public void BeginInit()
        {
            m_isInitialized = false;
        }
        public void EndInit()
        {
            m_isInitialized = true;
            // Raised even if nothing changed, so listeners pick up any identifier that was set
            // while notifications were suppressed.
            NotifyPropertyChanged("ValueId");
        }

        /// <summary>
        /// Single raise point used by the ValueId setter and EndInit; the event is dropped while
        /// not initialized or when nobody has subscribed.
        /// </summary>
        private void NotifyPropertyChanged(String info)
        {
            if (m_isInitialized && (null != PropertyChanged))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #region properties

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gives the label used wherever the object is turned into text, such as an item in a list.
        /// </summary>
        public override string ToString()
        {
            // values_invalid is caught here so it never indexes the label table.
            return (m_valueId != ValueId.values_invalid) 
                    ? s_DisplayText[(int)m_valueId]
                    : "--";
        }

        public ValueId ValueId
        {
            get
            {
                return m_valueId;
            }
            set
            {
                // Equal assignments are ignored, so setting the same identifier again raises no
                // event.
                if (value != m_valueId)
                {
                    m_valueId = value;
                    NotifyPropertyChanged("ValueId");
                }
            }
        }

        /// <summary>
        /// Computed from ValueId on every read and never raises its own change event, so listeners
        /// of ValueId must read it again after a change.
        /// </summary>
        public uint VMId
        {
            get
            {
                return Value.FromValueIdToVMId(ValueId);
            }
        }

        /// <summary>
        /// Builds a fresh list on each read from a chain of checks on ValueId; the first matching
        /// branch decides, and any identifier not named in a branch gets units_None as its only
        /// entry.
        /// </summary>
        public List<Unit> ValidUnits
        {
            get
            {
                List<Unit> list = new List<Unit>();

                if(ValueId == ValueId.VM_Flow ||
                   ValueId == ValueId.VM_PeakFlowInsp ||
                   ValueId == ValueId.VM_PeakFlowExp ||
                   ValueId == ValueId.VM_Vi ||
                   ValueId == ValueId.VM_Ve)
                {
                    // Adds every UnitId from FlowUnits.First up to and including FlowUnits.Last,
                    // which relies on those enum members being contiguous; the same inclusive
                    // pattern is used for the temperature, pressure, breath rate, volume and
                    // compliance ranges.
                    for(UnitId unitId = FlowUnits.First; unitId <= FlowUnits.Last; unitId++)
                    {
                        list.Add(new Unit(unitId));
                    }
                }
                else if(ValueId == ValueId.VM_Oxygen ||
                        ValueId == ValueId.VM_TiOverTcycle ||
                        ValueId == ValueId.VM_Humidity)
                {
                    // Oxygen, Ti/Tcyc and humidity allow only the percent unit.
                    list.Add(new Unit(UnitId.units_Relativity_PerCent));
                }
                else if(ValueId == ValueId.VM_Temperature ||
                        ValueId == ValueId.VM_ADCtAmbient)
                {
                    // VM_ADCtAmbient shares this range with VM_Temperature, while its raw
                    // counterpart VM_RawADCtAmbient falls under units_Raw further down.
                    for(UnitId unitId = TemperatureUnits.First; unitId <= TemperatureUnits.Last; unitId++)
                    {
                        list.Add(new Unit(unitId));
                    }
                }
                else if (ValueId == ValueId.VM_PressureDiff ||
                        ValueId == ValueId.VM_PressureFlowChannel ||
                        ValueId == ValueId.VM_HighPressure ||
                        ValueId == ValueId.VM_PressureAmbient ||
                        ValueId == ValueId.VM_PeakPressure ||
                        ValueId == ValueId.VM_MeanPressure ||
                        ValueId == ValueId.VM_PeepOverPCAP ||
                        ValueId == ValueId.VM_PlateauPressure ||
                        ValueId == ValueId.VM_InspiratoryPositiveAirwayPressure)
                {
                    for(UnitId unitId = PressureUnits.First; unitId <= PressureUnits.Last; unitId++)
                    {
                        list.Add(new Unit(unitId));
                    }
                }
                else if (ValueId == ValueId.VM_InspTime ||
                        ValueId == ValueId.VM_ExpTime)
                {
                    // Inspiration and expiration time offer seconds as their only choice.
                    list.Add(new Unit(UnitId.units_Time_s));
                }
                else if (ValueId == ValueId.VM_BreathRate)
                {
                    for(UnitId unitId = BreathrateUnits.First; unitId <= BreathrateUnits.Last; unitId++)
                    {
                        list.Add(new Unit(unitId));
                    }
                }
                else if (ValueId == ValueId.VM_Volume ||
                        ValueId == ValueId.VM_Vti ||
                        ValueId == ValueId.VM_Vte)
                {
                    for(UnitId unitId = VolumeUnits.First; unitId <= VolumeUnits.Last; unitId++)
                    {
                        list.Add(new Unit(unitId));
                    }
                }
                else if (ValueId == ValueId.VM_ITOE)
                {
                    // I:E gets units_None as its single entry, the same result the final else
                    // would give.
                    list.Add(new Unit(UnitId.units_None));
                }
                else if (ValueId == ValueId.VM_Compliance)
                {
                    for(UnitId unitId = ComplianceUnits.First; unitId <= ComplianceUnits.Last; unitId++)
                    {
                        list.Add(new Unit(unitId));
                    }
                }
                else if (ValueId == ValueId.VM_TotChannelPressure)
                {
                    // Total channel pressure is fixed to mbar.
                    list.Add(new Unit(UnitId.units_Pressure_mbar));
                }
                else if (ValueId == ValueId.VM_RawPressureDiff ||
                        ValueId == ValueId.VM_RawPressureFlowChannel ||
                        ValueId == ValueId.VM_RawOxygen ||
                        ValueId == ValueId.VM_RawTemperature ||
                        ValueId == ValueId.VM_RawHighPressure ||
                        ValueId == ValueId.VM_RawPressureAmbient ||
                        ValueId == ValueId.VM_RawPressureDiffFlow ||
                        ValueId == ValueId.VM_RawADC3_3V ||
                        ValueId == ValueId.VM_RawADC14VOled ||
                        ValueId == ValueId.VM_RawADCVAccu ||
                        ValueId == ValueId.VM_RawADC11VA ||
                        ValueId == ValueId.VM_RawADCUSBIn ||
                        ValueId == ValueId.VM_RawADC3_3VdPFlow ||
                        ValueId == ValueId.VM_RawPAmbient ||
                        ValueId == ValueId.VM_RawADCtAmbient)
                {
                    // Raw sensor and ADC readings, including the raw ambient pressure and raw dP
                    // flow channels, allow only units_Raw.
                    list.Add(new Unit(UnitId.units_Raw));
                }
                else if (ValueId == ValueId.VM_ADC3_3V ||
                        ValueId == ValueId.VM_ADC14VOled ||
                        ValueId == ValueId.VM_ADCVAccu ||
                        ValueId == ValueId.VM_ADC11VA ||
                        ValueId == ValueId.VM_ADCUSBIn ||
                        ValueId == ValueId.VM_ADC3_3VdPFlow)
                {
                    // The converted ADC voltages are offered in volts only; VM_ADCtAmbient is
                    // absent here because the temperature branch already matched it.
                    list.Add(new Unit(UnitId.units_Voltage_V));
                }
                else if (ValueId == ValueId.VM_TotChannelPressure ||
                        ValueId == ValueId.VM_PressDiffFlow ||
                        ValueId == ValueId.VM_PressureFlowChannelUncompensated)
                {
                    // Gives mbar to the flow differential pressure and to the uncompensated
                    // channel pressure.
                    list.Add(new Unit(UnitId.units_Pressure_mbar));
                }
                else
                {
                    // Fallback for identifiers not named above, for example values_invalid, so the
                    // list always holds at least one unit.
                    list.Add(new Unit(UnitId.units_None));
                }

                return list;
            }
        }
        #endregion
    }
}
