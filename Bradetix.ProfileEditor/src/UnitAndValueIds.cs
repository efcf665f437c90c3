namespace Bradetix.ProfileEditor
{
    /// <summary>
    /// Values are implicit from 0 in declaration order, so inserting or reordering a member
    /// renumbers every later unit.
    /// </summary>
    public enum UnitId : int
    {
        units_Pressure_mbar,
        units_Pressure_bar,
        units_Pressure_inH2O,
        units_Pressure_cmH2O,
        units_Pressure_psi,
        units_Pressure_Torr,
        units_Pressure_inHg,
        units_Pressure_mmHg,
        units_Pressure_hPa,
        units_Pressure_kPa,

        /// <summary>
        /// Flow units start at 10, after the ten pressure units.
        /// </summary>
        units_Flow_lPerMin,
        units_Flow_mlPerMin,
        units_Flow_cfm,
        units_Flow_lPerS,
        units_Flow_mlPerS,

        units_Temperature_C,
        units_Temperature_K,
        units_Temperature_F,

        units_Relativity_PerCent,

        units_Volume_ml,
        units_Volume_l,
        units_Volume_cf,

        units_Breathrate_bPerMin,
        units_Breathrate_Hz,

        units_Time_s,

        units_Compliance_mlPermbar,
        units_Compliance_lPermbar,
        units_Compliance_mlPercmH2O,
        units_Compliance_lPercmH2O,
        units_Voltage_V,
        /// <summary>
        /// units_Raw is 30 and units_None is 31, so both fall inside the valid range below
        /// units_invalid.
        /// </summary>
        units_Raw,
        units_None,

        /// <summary>
        /// Equals 32, the number of units above, and ends the list rather than naming a unit.
        /// </summary>
        units_invalid
    };

    /// <summary>
    /// Values are implicit from 0, so each id is its position; adding one anywhere but at the end
    /// renumbers all later ids.
    /// </summary>
    public enum ValueId : int
    {
        // (analoge) Messungen
        VM_Flow,                    // Flow
        VM_PressureDiff,            // PressureDiff
        VM_PressureFlowChannel,     // PressureFlowChannel
        // berechnete Messwerte - 1. Gruppe
        VM_Volume,                  // aktuelles TidalVolume
        VM_Oxygen,                  // aktuelle O2-Konzentration
        VM_Temperature,             // aktuelle Temperatur
        VM_Humidity,                // aktuelle relative Humidity
        VM_HighPressure,            // PressureHigh
        VM_PressureAmbient,         // AmbientPressure
        VM_InspTime,                // InspirationTime
        VM_ExpTime,                 // ExpirationTime
        VM_ITOE,                    // I-Time over E-Time
        VM_BreathRate,              // aktuelle Breathrate
        VM_Vti,                     // TidalVolumeInsp
        VM_Vte,                     // TidalVolumeExp
        VM_Vi,                      // MinuteVolumeInsp
        VM_Ve,                      // MinuteVolumeExp
        VM_PeakPressure,            // PeakPressure
        VM_MeanPressure,            // MeanPressure
        VM_PeepOverPCAP,            // PEEP overPCAP
        VM_TiOverTcycle,            // TiOverInspTcycle
        VM_PeakFlowInsp,            // PeakFlowInsp
        VM_PeakFlowExp,             // PeakFlowExp
        VM_PlateauPressure,         // PTPP1s
        VM_Compliance,              // StaticLung
        VM_InspiratoryPositiveAirwayPressure,    // IPAP
        // berechnete Messwerte - 2 Gruppe
        VM_RawPressureDiff,             // раw PressureDiff
        VM_RawPressureFlowChannel,      // раw PressureFlowChannel
        VM_RawOxygen,                   // раw Oxygen
        VM_RawTemperature,              // раw Temperature
        VM_RawHighPressure,             // раw PressureHigh
        VM_RawPressureAmbient,          // раw PressureAmbient
        VM_RawPressureDiffFlow,         // uncompensated PressureDiffFlow
        /// <summary>
        /// ADC readings 33 to 39 have uncompensated twins at 40 to 46, in the same order, seven
        /// places later.
        /// </summary>
        VM_ADC3_3V,                     // ADC 3.3V
        VM_ADC14VOled,                  // ADC 14VOled
        VM_ADCVAccu,                    // ADC VAccu
        VM_ADC11VA,                     // ADC 11VA
        VM_ADCUSBIn,                    // ADC USBIn
        VM_ADC3_3VdPFlow,               // ADC 3.3V dpFlow
        VM_ADCtAmbient,                 // ADC tAmbient
        VM_RawADC3_3V,                  // uncompensated ADC 3.3V
        VM_RawADC14VOled,               // uncompensated ADC 14VOled
        VM_RawADCVAccu,                 // uncompensated ADC VAccu 
        VM_RawADC11VA,                  // uncompensated ADC 11VA
        VM_RawADCUSBIn,                 // uncompensated ADC USBIn
        VM_RawADC3_3VdPFlow,            // uncompensated ADC 3.3V dpFlow
        VM_RawADCtAmbient,              // uncompensated ADC tAmbient
        VM_RawPAmbient,                 // раw PressureAmbient address on calibration page
        VM_TotChannelPressure,          // equals to PressureFlowChannel + PressureAmbient when Backpressure is true, otherwise PressureFlowChannel
        VM_CurGasDensity,               // actively used gas density
        VM_CurGasViscosity,             // [index]
        VM_PressDiffFlow,               // compensated pressure difference
        VM_BreathState,                 // Atemphase (0-Atemstillstand, 1-Insp., 2-Exp.)
        /// <summary>
        /// Last real id, 53; values_invalid after it is 54, the number of ids.
        /// </summary>
        VM_PressureFlowChannelUncompensated,    // PressureFlowChannel that not compensated by Ambient 

        // Count
        values_invalid
    };
}
