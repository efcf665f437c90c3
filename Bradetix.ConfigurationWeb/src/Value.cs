using System;
using System.ComponentModel;

namespace Bradetix.ConfigurationWeb
{
	/// <summary>
	/// Class used to describe a value that can be set in the alarm values page
	/// </summary>
	public class Value : INotifyPropertyChanged
	{
		/// <summary>
		/// To string method
		/// Returns the string coresponding to the current unit
		/// or "--" if there is an error.
		/// </summary>
		/// <returns>String corresponding to the value</returns>
		public override string ToString()
		{
			// Get string corresponding to the text
			if (m_valueId != ValueId.values_invalid)
				return s_DisplayText[(int)m_valueId];
			// Reached only for values_invalid. Any other id indexes s_DisplayText directly, so
			// that array must follow the ValueId enum order entry for entry.
			return "--";
		}

		/// <summary>
		/// Value member variable
		/// </summary>
		private ValueId m_valueId = ValueId.values_invalid;

		/// <summary>
		/// Initialization flag. Property change notifications are only sent once initialized.
		/// </summary>
		private bool m_isInitialized;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="valueId">Value described by this item</param>
		public Value(ValueId valueId)
		{
			// No notification is raised here. m_isInitialized starts false, so PropertyChanged
			// stays silent, even for later ValueId changes, until EndInit is called.
			m_valueId = valueId;
		}

		/// <summary>
		/// ValueId property
		/// </summary>
		/// 
		public ValueId ValueId
		{
			get { return m_valueId; }
			set
			{
				// Assigning the current id again raises nothing. A different id raises ValueId
				// only once the item is initialized.
				if (value != m_valueId)
				{	// If state is different from the current state, then update the var
					m_valueId = value;
					NotifyPropertyChanged("ValueId");	// Notify property has changed, for data-binding. 
				}
			}
		}

		/// <summary>
		/// Returns the VMId corresponding to the currently selected alarm
		/// </summary>
		public uint VMId
		{
			// Looked up on every read. VMId raises no notification of its own, so a binding on it
			// is not told when ValueId changes.
			get { return FromValueIdToVMId(ValueId); }
		}

		/// <summary>
		/// ValidUnits property
		/// </summary>
		/// returns the units associated with the current alarm value.
		public System.Collections.Generic.List<Unit> ValidUnits
		{
			get
			{
				// A new list with new Unit objects is built on every read, so two reads never
				// return the same instance. The list is never empty, because every branch, the
				// fallback included, adds at least one unit.
				System.Collections.Generic.List<Unit> unitList = new System.Collections.Generic.List<Unit>();
				// Branches are tested in order and the first match wins.
				if (ValueId == ValueId.VM_Flow || ValueId == ValueId.VM_PeakFlowInsp || ValueId == ValueId.VM_PeakFlowExp ||
					ValueId == ValueId.VM_Vi || ValueId == ValueId.VM_Ve)
				{
					// Automatic cast as all values are defined in that order 
					for (UnitId i = FlowUnits.First; i <= FlowUnits.Last; i++)
					{

						// Relies on the flow UnitIds being consecutive from FlowUnits.First to
						// FlowUnits.Last. Any id placed inside that range is offered too.
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_Oxygen || ValueId == ValueId.VM_TiOverTcycle || ValueId == ValueId.VM_Humidity)
				{
					unitList.Add(new Unit(UnitId.units_Relativity_PerCent));
				}
				else if (ValueId == ValueId.VM_Temperature || ValueId == ValueId.VM_ADCtAmbient)
				{
					// Automatic cast as all values are defined in that order for temperature
					for (UnitId i = TemperatureUnits.First; i <= TemperatureUnits.Last; i++)
					{
						// Same contiguity rule for TemperatureUnits. The list order follows UnitId
						// order.
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_PressureDiff || ValueId == ValueId.VM_PressureFlowChannel ||
					ValueId == ValueId.VM_HighPressure || ValueId == ValueId.VM_PressureAmbient ||
					ValueId == ValueId.VM_PeakPressure || ValueId == ValueId.VM_MeanPressure ||
					ValueId == ValueId.VM_PeepOverPCAP || ValueId == ValueId.VM_PlateauPressure ||
					ValueId == ValueId.VM_InspiratoryPositiveAirwayPressure)
				{
					// Automatic cast as all values are defined in that order 
					for (UnitId i = PressureUnits.First; i <= PressureUnits.Last; i++)
					{
						// Same contiguity rule for PressureUnits. Moving a pressure id out of that
						// range drops it from this list.
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_InspTime || ValueId == ValueId.VM_ExpTime)
				{
					// Only one unit for time values
					unitList.Add(new Unit(UnitId.units_Time_s));
				}
				else if (ValueId == ValueId.VM_BreathRate)
				{	// Automatic cast as all values are defined in that order 
					for (UnitId i = BreathrateUnits.First; i <= BreathrateUnits.Last; i++)
					{
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_Volume || ValueId == ValueId.VM_Vti || ValueId == ValueId.VM_Vte)
				{	// Automatic cast as all values are defined in that order 
					for (UnitId i = VolumeUnits.First; i <= VolumeUnits.Last; i++)
					{
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_ITOE)
				{
					unitList.Add(new Unit(UnitId.units_None));
				}
				else if (ValueId == ValueId.VM_Compliance)
				{	// Automatic cast as all values are defined in that order 
					for (UnitId i = ComplianceUnits.First; i <= ComplianceUnits.Last; i++)
					{
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_TotChannelPressure)
				{
					unitList.Add(new Unit(UnitId.units_Pressure_mbar));
				}
				else if (ValueId == ValueId.VM_RawPressureDiff || ValueId == ValueId.VM_RawPressureFlowChannel ||
					ValueId == ValueId.VM_RawOxygen || ValueId == ValueId.VM_RawTemperature || ValueId == ValueId.VM_RawHighPressure ||
					ValueId == ValueId.VM_RawPressureAmbient || ValueId == ValueId.VM_RawPressureDiffFlow ||
					ValueId == ValueId.VM_RawADC3_3V || ValueId == ValueId.VM_RawADC14VOled	|| ValueId == ValueId.VM_RawADCVAccu ||
					ValueId == ValueId.VM_RawADC11VA || ValueId == ValueId.VM_RawADCUSBIn || ValueId == ValueId.VM_RawADC3_3VdPFlow ||
					ValueId == ValueId.VM_RawPAmbient || ValueId == ValueId.VM_RawADCtAmbient)
				{
					// Raw readings get units_Raw as their only choice.
					unitList.Add(new Unit(UnitId.units_Raw));
				}
				else if (ValueId == ValueId.VM_ADC3_3V || ValueId == ValueId.VM_ADC14VOled || ValueId == ValueId.VM_ADCVAccu ||
					ValueId == ValueId.VM_ADC11VA || ValueId == ValueId.VM_ADCUSBIn || ValueId == ValueId.VM_ADC3_3VdPFlow)
				{
					unitList.Add(new Unit(UnitId.units_Voltage_V));
				}
				else if (ValueId == ValueId.VM_TotChannelPressure || ValueId == ValueId.VM_PressDiffFlow ||
					ValueId == ValueId.VM_PressureFlowChannelUncompensated)
				{
					unitList.Add(new Unit(UnitId.units_Pressure_mbar));
				}
				else
				{	// There is no other unit for this item
					// Any id not matched above, values_invalid included, gets the single
					// units_None entry.
					unitList.Add(new Unit(UnitId.units_None));
				}
				return unitList;
			}
		}
		/// <summary>
		/// ValidUnitsH3 property
		/// Used to get the list of valid unit to use with the H3
		/// returns the units associated with the current alarm value.
		/// </summary>
		public System.Collections.Generic.List<Unit> ValidUnitsH3
		{
			get
			{
				System.Collections.Generic.List<Unit> unitList = new System.Collections.Generic.List<Unit>();
				// Same branch order and first-match rule as ValidUnits. Only the flow and pressure
				// branches differ.
				if (ValueId == ValueId.VM_Flow || ValueId == ValueId.VM_PeakFlowInsp || ValueId == ValueId.VM_PeakFlowExp ||
					ValueId == ValueId.VM_Vi || ValueId == ValueId.VM_Ve)
				{
					// Flow units are named one by one, so this set and this order hold whatever
					// FlowUnits.First and FlowUnits.Last cover.
					unitList.Add(new Unit(UnitId.units_Flow_lPerMin));
					unitList.Add(new Unit(UnitId.units_Flow_cfm));
					unitList.Add(new Unit(UnitId.units_Flow_lPerS));					
				}
				else if (ValueId == ValueId.VM_Oxygen || ValueId == ValueId.VM_TiOverTcycle || ValueId == ValueId.VM_Humidity)
				{
					unitList.Add(new Unit(UnitId.units_Relativity_PerCent));
				}
				else if (ValueId == ValueId.VM_Temperature || ValueId == ValueId.VM_ADCtAmbient)
				{
					// Automatic cast as all values are defined in that order for temperature
					for (UnitId i = TemperatureUnits.First; i <= TemperatureUnits.Last; i++)
					{
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_PressureDiff || ValueId == ValueId.VM_PressureFlowChannel ||
					ValueId == ValueId.VM_HighPressure || ValueId == ValueId.VM_PressureAmbient ||
					ValueId == ValueId.VM_PeakPressure || ValueId == ValueId.VM_MeanPressure ||
					ValueId == ValueId.VM_PeepOverPCAP || ValueId == ValueId.VM_PlateauPressure ||
					ValueId == ValueId.VM_InspiratoryPositiveAirwayPressure)
				{
					// Fixed pressure set in this order, independent of the PressureUnits range.
					unitList.Add(new Unit(UnitId.units_Pressure_mbar));
					unitList.Add(new Unit(UnitId.units_Pressure_bar));
					unitList.Add(new Unit(UnitId.units_Pressure_inH2O));
					unitList.Add(new Unit(UnitId.units_Pressure_cmH2O));
					unitList.Add(new Unit(UnitId.units_Pressure_mmHg));
				}
				else if (ValueId == ValueId.VM_InspTime || ValueId == ValueId.VM_ExpTime)
				{
					// Only one unit for time values
					unitList.Add(new Unit(UnitId.units_Time_s));
				}
				else if (ValueId == ValueId.VM_BreathRate)
				{	// Automatic cast as all values are defined in that order 
					for (UnitId i = BreathrateUnits.First; i <= BreathrateUnits.Last; i++)
					{
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_Volume || ValueId == ValueId.VM_Vti || ValueId == ValueId.VM_Vte)
				{	// Automatic cast as all values are defined in that order 
					for (UnitId i = VolumeUnits.First; i <= VolumeUnits.Last; i++)
					{
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_ITOE)
				{
					unitList.Add(new Unit(UnitId.units_None));
				}
				else if (ValueId == ValueId.VM_Compliance)
				{	// Automatic cast as all values are defined in that order 
					for (UnitId i = ComplianceUnits.First; i <= ComplianceUnits.Last; i++)
					{
						unitList.Add(new Unit(i));
					}
				}
				else if (ValueId == ValueId.VM_TotChannelPressure)
				{
					unitList.Add(new Unit(UnitId.units_Pressure_mbar));
				}
				else if (ValueId == ValueId.VM_RawPressureDiff || ValueId == ValueId.VM_RawPressureFlowChannel ||
					ValueId == ValueId.VM_RawOxygen || ValueId == ValueId.VM_RawTemperature || ValueId == ValueId.VM_RawHighPressure ||
					ValueId == ValueId.VM_RawPressureAmbient || ValueId == ValueId.VM_RawPressureDiffFlow ||
					ValueId == ValueId.VM_RawADC3_3V || ValueId == ValueId.VM_RawADC14VOled || ValueId == ValueId.VM_RawADCVAccu ||
					ValueId == ValueId.VM_RawADC11VA || ValueId == ValueId.VM_RawADCUSBIn || ValueId == ValueId.VM_RawADC3_3VdPFlow ||
					ValueId == ValueId.VM_RawPAmbient || ValueId == ValueId.VM_RawADCtAmbient)
				{
					unitList.Add(new Unit(UnitId.units_Raw));
				}
				else if (ValueId == ValueId.VM_ADC3_3V || ValueId == ValueId.VM_ADC14VOled || ValueId == ValueId.VM_ADCVAccu ||
					ValueId == ValueId.VM_ADC11VA || ValueId == ValueId.VM_ADCUSBIn || ValueId == ValueId.VM_ADC3_3VdPFlow)
				{
					unitList.Add(new Unit(UnitId.units_Voltage_V));
				}
				else if (ValueId == ValueId.VM_TotChannelPressure || ValueId == ValueId.VM_PressDiffFlow ||
					ValueId == ValueId.VM_PressureFlowChannelUncompensated)
				{
					unitList.Add(new Unit(UnitId.units_Pressure_mbar));
				}
				else
				{	// There is no other unit for this item
					unitList.Add(new Unit(UnitId.units_None));
				}
				return unitList;
			}
		}

		/// <summary>
		/// Maps textual info about value to VM IDs
		/// </summary>
		public static uint FromValueIdToVMId(ValueId id)
		{
			// Plain array index, so s_vmId must stay in ValueId order. For example, VM_Compliance
			// (24) gives 6029 and VM_InspiratoryPositiveAirwayPressure (25) gives 6042, so device
			// ids cannot be computed by offset. An index outside the array throws
			// IndexOutOfRangeException.
			return s_vmId[(int)id];
		}
		/// <summary>
		/// Maps textual info about value to VM IDs
		/// </summary>
		public static ValueId FromVMIdToValueId(uint vmId)
		{
			// Linear search over the same table, and the first match wins. For example, 6042
			// returns index 25, VM_InspiratoryPositiveAirwayPressure.
			for (int i = 0; i < s_vmId.Length; i++)
			{
				if (vmId == s_vmId[i])
					return (ValueId)i;
			}
			// Device ids not in the table map to values_invalid instead of throwing.
			return ValueId.values_invalid;
		}
		
		/// <summary>
		/// Begin init function.
		/// Called before init to mask a single 'notify property has changed'
		/// </summary>
		public void BeginInit()
		{
			// Only clears the flag. Changes made between this call and EndInit raise nothing.
			m_isInitialized = false;
		}
		
		/// <summary>
		/// EndInit function.
		/// Called after the item has been initialized.
		/// Masks only one 'notify property has changed', even if all properties
		/// have been updated
		/// </summary>
		public void EndInit()
		{
			// The flag must be set before notifying, otherwise NotifyPropertyChanged would drop
			// this call.
			m_isInitialized = true;
			// Always raised once, whether or not ValueId changed during the init block, so batched
			// edits produce a single refresh.
			NotifyPropertyChanged("ValueId");
		}

		/// <summary>
		/// Raises the PropertyChanged event, once the item is initialized
		/// </summary>
		/// <param name="info">Name of the property that has changed</param>
		private void NotifyPropertyChanged(string info)
		{
			// A local copy, so a handler removed between the null test and the call cannot leave a
			// null delegate to invoke.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (m_isInitialized && handler != null)
			{
				handler(this, new PropertyChangedEventArgs(info));
			}
		}

		/// <summary>
		/// Property changed event, for data-binding
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// List of display text for all the values. Must be in the same order as the ValueId enum.
		/// </summary>
		private static string[] s_DisplayText = new String[] {
			"Flow",						// = 0,		// Flow
			"P Diff.",					// = 1,		// Pressure Differential 
			"P Channel",				// = 2,		// Pressure Flow Channel 
			"Volume",					// = 3,		// Volume
			"O2",						// = 4,		// Oxygen
			"Temp.",					// = 5,		// Temperature
			"Humid.",					// = 6,		// Humidity
			"P High",					// = 7,		// High Pressure
			"P Atmo.",					// = 8,		// Pressure Ambient
			"Ti",						// = 9,		// Time of inspiration
			"Te",						// = 10,	// Time of expiration
			"I:E",						// = 11,	// ITOE Rate
			"Rate",						// = 12,	// Breath rate
			"Vti",						// = 13,	// Volume inspired
			"Vte",						// = 14,	// Volume expired
			"Vi",						// = 15,	// Volume inspiratory from expired
			"Ve",						// = 16,	// Volume expiratory from inspired
			"Ppeak",					// = 17,	// Peak pressure
			"Pmean",					// = 18,	// Mean pressure
			"PEEP",						// = 19,	// Pressure out of PEEP
			"Ti/Tcyc",					// = 20,	// Ti/Tcyc
			"PF Insp.",					// = 21,	// Peak flow Insp
			"PF Exp.",					// = 22,	// Peak flow Exp
			"Pplateau",					// = 23,	// Plateau pressure
			"Cstat",					// = 24,	// Static compliance
			"IPAP",						// = 25,	// Inspiratory positive airway pressure (IPAP)
			"rPDiff",					// = 26,	// Raw Pressure Differential
			"rPFlow",					// = 27,	// Raw Pressure Flow Channel
			"rOxy.",					// = 28,	// Raw Oxygen
			"rTemp.",					// = 29,	// Raw Temperature
			"rPHigh",					// = 30,	// Raw High Pressure
			"rPAmb.",					// = 31,	// Raw Pressure Ambient
			"rdPFlow",					// = 32,	// Raw Pressure Flow
			"U 3.3V",					// = 33,	// Voltage 3.3V reference
			"U 14V",					// = 34,	// Voltage OLED supply
			"U Accu",					// = 35,	// Voltage battery
			"U 11VA",					// = 36,	// Voltage main 11V A
			"U USB",					// = 37,	// USB voltage in
			"U dPFl",					// = 38,	// 3.3V in for diff. pressure sensor
			"T. Int.",					// = 39,	// Temp internal
			"r 3.3V",					// = 40,	// Raw voltage 3.3V reference
			"r 14V",					// = 41,	// Raw voltage OLED supply
			"r Accu",					// = 42,	// Raw voltage battery
			"r 11VA",					// = 43,	// Raw voltage main 11V A
			"r USB",					// = 44,	// Raw USB voltage in
			"r dPfl",					// = 45,	// Raw 3.3V in for diff. pressure sensor
			"r tInt.",					// = 46,	// Raw temp internal
			"r PaHW",					// = 47,	// Raw High pressure sensor
			"P Total",					// = 48,	// Total channel pressure
			"Density",					// = 49,	// Air density
			"Visc.",					// = 50,	// Air viscosity
			"dP Flow",					// = 51,	// Uncalibrated DiffP over Flow
			"B State",					// = 52,	// Battery state
			"P Unc.",					// = 53,	// Uncompensated Pressurer
			"None"						// = 54		// No units
		};

		/// <summary>
		/// List of Vm ids for all possible entries
		/// </summary>
		private static uint[] s_vmId = new uint[] {
			6002,	// VM_Flow = 0,
			6003,	// VM_PressureDiff = 1,
			6004,	// VM_PressureFlowChannel = 2,
			6006,	// VM_Volume = 3,
			6007,	// VM_Oxygen = 4,
			6009,	// VM_Temperature = 5,
			6008,	// VM_Humidity = 6,
			6010,	// VM_HighPressure = 7,
			6011,	// VM_PressureAmbient = 8,
			6014,	// VM_InspTime = 9,
			6015,	// VM_ExpTime = 10,
			6016,	// VM_ITOE = 11,
			6017,	// VM_BreathRate = 12,
			6018,	// VM_Vti = 13,
			6019,	// VM_Vte = 14,
			6020,	// VM_Vi = 15,
			6021,	// VM_Ve = 16,
			6022,	// VM_PeakPressure = 17,
			6023,	// VM_MeanPressure = 18,
			6024,	// VM_PeepOverPCAP = 19,
			6025,	// VM_TiOverTcycle = 20,
			6026,	// VM_PeakFlowInsp = 21,
			6027,	// VM_PeakFlowExp = 22,
			6028,	// VM_PlateauPressure = 23
			6029,	// VM_Compliance = 24,
			6042,	// VM_InspiratoryPositiveAirwayPressure = 25,
			6030,	// VM_RawPressureDiff = 26,
			6031,	// VM_RawPressureFlowChannel = 27,
			6032,	// VM_RawOxygen = 28,
			6033,	// VM_RawTemperature = 29,
			6034,	// VM_RawHighPressure = 30,
			6035,   // VM_RawPressureAmbient = 31,
			6036,	// VM_RawPressureDiffFlow = 32,
			5106,	// VM_ADC3_3V = 33,
			5107,	// VM_ADC14VOled = 34,
			5108,	// VM_ADCVAccu = 35,
			5109,	// VM_ADC11VA = 36,
			5110,	// VM_ADCUSBIn = 37,
			5111,	// VM_ADC3_3VdPFlow = 38,
			5141,	// VM_ADCtAmbient = 39,
			5100,	// VM_RawADC3_3V = 40,
			5101,	// VM_RawADC14VOled = 41,
			5102,	// VM_RawADCVAccu = 42,
			5103,	// VM_RawADC11VA = 43,
			5104,	// VM_RawADCUSBIn = 44,
			5105,	// VM_RawADC3_3VdPFlow = 45,
			5140,	// VM_RawADCtAmbient = 46,
			5112,	// VM_RawPAmbient = 47,
			6037,	// VM_TotChannelPressure = 48,
			6038,	// VM_Density = 49,
			6039,	// VM_Viscosity = 50,
			6012,	// VM_PressDiffFlow = 51,
			6040,	// VM_BatteryState = 52,
			6041,	// VM_PressureFlowChannelUncompensated = 53,
			6045	// VM_O2CellO2Compensated = 54
		};
	}
}
