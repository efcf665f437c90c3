/*
 * Converts a number between units of one physical quantity: pressure, flow, temperature, volume,
 * breath rate or compliance. ConvertValue picks the quantity from the source unit's UnitId range.
 * Each quantity then converts in two steps: the value is first brought to a base unit (mbar,
 * l/min, °C, ml, breaths per minute, ml per mbar) and then taken from that base to the target. Any
 * unit pair the code cannot handle gives Double.NaN rather than an exception. The class holds no
 * state, only constant factors, so calls may come in any order.
 */
using System;

namespace Bradetix.ProfileEditor
{
    class UnitConverter
    {
        /// <summary>
        /// Flow factors give the amount of each unit in one litre per minute. ConvertLpmToFlow
        /// multiplies by them and ConvertFlowToLpm divides, so one constant serves both directions.
        /// </summary>
        private const double LPM_TO_CFM = 0.035314667;
        private const double LPM_TO_LPERS = 1.0 / 60;
        private const double LPM_TO_MLPERMIN = 1000;
        private const double LPM_TO_MLPERS = 16.666666666666668;

        /// <summary>
        /// Celsius is the temperature base; Fahrenheit needs both a factor and an offset, Kelvin
        /// only an offset.
        /// </summary>
        private const double DEGC_TO_DEGF_FACTOR = 1.8;
        private const double DEGC_TO_DEGF_OFFSET = 32;
        private const double DEGC_TO_DEGK_OFFSET = 273.15;

        /// <summary>
        /// Each pressure factor is the amount of the unit per millibar: ConvertMbarToPressure
        /// multiplies and ConvertPressureToMbar divides. The Torr and mmHg factors are equal, so
        /// those two units convert to identical numbers.
        /// </summary>
        private const double MBAR_TO_BAR = 0.001;
        private const double MBAR_TO_MMHG = 1 / 1.33322;
        private const double MBAR_TO_INHG = 0.029530069110992544;
        private const double MBAR_TO_TORR = 1 / 1.33322;
        private const double MBAR_TO_CMH2O = 1 / 0.980665;
        private const double MBAR_TO_INH2O = 0.40185657738753044;
        private const double MBAR_TO_PSI = 0.014503683935719673;
        private const double MBAR_TO_HPA = 1;
        private const double MBAR_TO_KPA = 0.1;

        /// <summary>
        /// Volume factors are per millilitre, the volume base unit.
        /// </summary>
        private const double ML_TO_CF = 0.0000353146667;
        private const double ML_TO_L = 0.001;

        /// <summary>
        /// BPM_TO_HZ is 1/60, so 15 breaths per minute times this is 0.25 Hz.
        /// </summary>
        private const double BPM_TO_HZ = 1.0 / 60;

        /// <summary>
        /// Compliance factors convert from ml per mbar, the compliance base.
        /// </summary>
        private const double MLPERMBAR_TO_LPERMBAR = 0.001;
        private const double MLPERMBAR_TO_MLPERCMH2O = 0.980665;
        private const double MLPERMBAR_TO_LPERCMH2O = 0.000980665;

        /// <summary>
        /// Only currentUnit selects the quantity. If newUnit belongs to another quantity, the
        /// chosen converter rejects it and the result is NaN, as it is for a currentUnit outside
        /// every range. Example: 2 in units_Flow_lPerS to units_Flow_lPerMin gives 2 / (1/60) =
        /// 120.
        /// </summary>
        public static double ConvertValue(double value, UnitId currentUnit, UnitId newUnit)
        {
            // Identical units return the input untouched, skipping the round trip through the base
            // unit and its floating-point rounding.
            if (currentUnit.Equals(newUnit))
                return value;

            // Ranges are tested in this order and the first hit wins. Each test compares UnitId
            // ordering against the quantity's First and Last bounds, so it relies on each
            // quantity's ids being contiguous.
            if (IsPressureUnit(currentUnit))
            {
                return ConvertPressureUnit(value, currentUnit, newUnit);
            }
            else if (IsFlowUnit(currentUnit))
            {
                return ConvertFlowUnit(value, currentUnit, newUnit);
            }
            else if (IsTemperatureUnit(currentUnit))
            {
                return ConvertTemperature(value, currentUnit, newUnit);
            }
            else if (IsVolumeUnit(currentUnit))
            {
                return ConvertVolume(value, currentUnit, newUnit);
            }
            else if (IsBreathRateUnit(currentUnit))
            {
                return ConvertBreathRate(value, currentUnit, newUnit);
            }
            else if (IsComplianceUnit(currentUnit))
            {
                return ConvertCompliance(value, currentUnit, newUnit);
            }

            // No quantity range contains currentUnit, so callers get NaN, which compares unequal
            // to every number including itself.
            return Double.NaN;
          }

        /// <summary>
        /// Inclusive range test: any UnitId from PressureUnits.First to PressureUnits.Last counts
        /// as pressure, even one that no case in the switches below handles.
        /// </summary>
        private static bool IsPressureUnit(UnitId unitToCheck)
        {
            return unitToCheck >= PressureUnits.First && unitToCheck <= PressureUnits.Last;
        }

        /// <summary>
        /// Divides by the per-mbar factor to reach millibar. Example: 10 cmH2O / (1/0.980665) =
        /// 9.80665 mbar, and 1 bar / 0.001 = 1000 mbar.
        /// </summary>
        private static double ConvertPressureToMbar(double pressure, UnitId currentUnit)
        {
            switch (currentUnit)
            {
                case UnitId.units_Pressure_mbar:
                    return pressure;
                case UnitId.units_Pressure_bar:
                    return pressure / MBAR_TO_BAR;
                case UnitId.units_Pressure_inH2O:
                    return pressure / MBAR_TO_INH2O;
                case UnitId.units_Pressure_cmH2O:
                    return pressure / MBAR_TO_CMH2O;
                case UnitId.units_Pressure_psi:
                    return pressure / MBAR_TO_PSI;
                case UnitId.units_Pressure_Torr:
                    return pressure / MBAR_TO_TORR;
                case UnitId.units_Pressure_inHg:
                    return pressure / MBAR_TO_INHG;
                case UnitId.units_Pressure_mmHg:
                    return pressure / MBAR_TO_MMHG;
                case UnitId.units_Pressure_hPa:
                    return pressure / MBAR_TO_HPA;
                case UnitId.units_Pressure_kPa:
                    return pressure / MBAR_TO_KPA;
            }

            // Reached for a pressure-range id with no case here; the NaN then passes through
            // ConvertMbarToPressure unchanged.
            return Double.NaN;
        }

        /// <summary>
        /// Multiplies millibar by the target's factor, so 9.80665 mbar becomes 0.980665 kPa.
        /// </summary>
        private static double ConvertMbarToPressure(double pressureMbar, UnitId newUnit)
        {
            switch (newUnit)
            {
                case UnitId.units_Pressure_mbar:
                    return pressureMbar;
                case UnitId.units_Pressure_bar:
                    return pressureMbar * MBAR_TO_BAR;
                case UnitId.units_Pressure_inH2O:
                    return pressureMbar * MBAR_TO_INH2O;
                case UnitId.units_Pressure_cmH2O:
                    return pressureMbar * MBAR_TO_CMH2O;
                case UnitId.units_Pressure_psi:
                    return pressureMbar * MBAR_TO_PSI;
                case UnitId.units_Pressure_Torr:
                    return pressureMbar * MBAR_TO_TORR;
                case UnitId.units_Pressure_inHg:
                    return pressureMbar * MBAR_TO_INHG;
                case UnitId.units_Pressure_mmHg:
                    return pressureMbar * MBAR_TO_MMHG;
                case UnitId.units_Pressure_hPa:
                    return pressureMbar * MBAR_TO_HPA;
                case UnitId.units_Pressure_kPa:
                    return pressureMbar * MBAR_TO_KPA;
            }

            return Double.NaN;
        }

        private static double ConvertPressureUnit(double value, UnitId currentUnit, UnitId newUnit)
        {
            // Both ends are checked again because ConvertValue only tested currentUnit; a
            // pressure-to-flow request stops here with NaN.
            if (!IsPressureUnit(currentUnit) || !IsPressureUnit(newUnit))
                return Double.NaN;

            // The inner call runs first: source to mbar, then mbar to target.
            return ConvertMbarToPressure(ConvertPressureToMbar(value, currentUnit), newUnit);
        }

        private static bool IsFlowUnit(UnitId unitToCheck)
        {
            return unitToCheck >= FlowUnits.First && unitToCheck <= FlowUnits.Last;
        }

        /// <summary>
        /// Divides by the per-l/min factor; 2 l/s becomes 2 / (1/60) = 120 l/min.
        /// </summary>
        private static double ConvertFlowToLpm(double flow, UnitId currentUnit)
        {
            switch (currentUnit)
            {
                case UnitId.units_Flow_lPerMin:
                    return flow;
                case UnitId.units_Flow_mlPerMin:
                    return flow / LPM_TO_MLPERMIN;
                case UnitId.units_Flow_cfm:
                    return flow / LPM_TO_CFM;
                case UnitId.units_Flow_lPerS:
                    return flow / LPM_TO_LPERS;
                case UnitId.units_Flow_mlPerS:
                    return flow / LPM_TO_MLPERS;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Multiplies the l/min value by the target factor; 120 l/min to ml/s is 120 × 16.666… ≈
        /// 2000.
        /// </summary>
        private static double ConvertLpmToFlow(double flowLpm, UnitId newUnit)
        {
            switch (newUnit)
            {
                case UnitId.units_Flow_lPerMin:
                    return flowLpm;
                case UnitId.units_Flow_mlPerMin:
                    return flowLpm * LPM_TO_MLPERMIN;
                case UnitId.units_Flow_cfm:
                    return flowLpm * LPM_TO_CFM;
                case UnitId.units_Flow_lPerS:
                    return flowLpm * LPM_TO_LPERS;
                case UnitId.units_Flow_mlPerS:
                    return flowLpm * LPM_TO_MLPERS;
            }

            return Double.NaN;
        }

        private static double ConvertFlowUnit(double value, UnitId currentUnit, UnitId newUnit)
        {
            // Rejects a target outside the flow range, which ConvertValue does not test.
            if (!IsFlowUnit(currentUnit) || !IsFlowUnit(newUnit))
                return Double.NaN;

            return ConvertLpmToFlow(ConvertFlowToLpm(value, currentUnit), newUnit);
        }

        private static bool IsTemperatureUnit(UnitId unitToCheck)
        {
            return unitToCheck >= TemperatureUnits.First && unitToCheck <= TemperatureUnits.Last;
        }

        /// <summary>
        /// Undoes each offset or factor to reach Celsius. Example: 98.6 °F gives (98.6 − 32) / 1.8
        /// = 37 °C, and 310.15 K gives 37 °C.
        /// </summary>
        private static double ConvertTemperatureToCelsius(double temperature, UnitId currentUnit)
        {
            switch (currentUnit)
            {
                case UnitId.units_Temperature_C:
                    return temperature;
                case UnitId.units_Temperature_K:
                    return temperature - DEGC_TO_DEGK_OFFSET;
                case UnitId.units_Temperature_F:
                    return (temperature - DEGC_TO_DEGF_OFFSET) / DEGC_TO_DEGF_FACTOR;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Applies the factor before the offset for Fahrenheit: 37 °C becomes 37 × 1.8 + 32 = 98.6
        /// °F, or 310.15 K.
        /// </summary>
        private static double ConvertCelsiusToTemperature(double temperatureCelsius, UnitId newUnit)
        {
            switch (newUnit)
            {
                case UnitId.units_Temperature_C:
                    return temperatureCelsius;
                case UnitId.units_Temperature_K:
                    return temperatureCelsius + DEGC_TO_DEGK_OFFSET;
                case UnitId.units_Temperature_F:
                    return temperatureCelsius * DEGC_TO_DEGF_FACTOR + DEGC_TO_DEGF_OFFSET;
            }

            return Double.NaN;
        }

        private static double ConvertTemperature(double value, UnitId currentUnit, UnitId newUnit)
        {
            // Mismatched quantities give NaN. Otherwise the value goes through Celsius, so K to F
            // removes one offset and adds another.
            if (!IsTemperatureUnit(currentUnit) || !IsTemperatureUnit(newUnit))
                return Double.NaN;

            return ConvertCelsiusToTemperature(ConvertTemperatureToCelsius(value, currentUnit), newUnit);
        }

        private static bool IsVolumeUnit(UnitId unitToCheck)
        {
            return unitToCheck >= VolumeUnits.First && unitToCheck <= VolumeUnits.Last;
        }

        /// <summary>
        /// Divides by the per-ml factor: 0.5 l / 0.001 = 500 ml.
        /// </summary>
        private static double ConvertVolumeToMilliliters(double volume, UnitId currentUnit)
        {
            switch (currentUnit)
            {
                case UnitId.units_Volume_ml:
                    return volume;
                case UnitId.units_Volume_l:
                    return volume / ML_TO_L;
                case UnitId.units_Volume_cf:
                    return volume / ML_TO_CF;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Multiplies by the per-ml factor; 500 ml becomes 0.5 l.
        /// </summary>
        private static double ConvertMillilitersToVolume(double volumeMl, UnitId newUnit)
        {
            switch (newUnit)
            {
                case UnitId.units_Volume_ml:
                    return volumeMl;
                case UnitId.units_Volume_l:
                    return volumeMl * ML_TO_L;
                case UnitId.units_Volume_cf:
                    return volumeMl * ML_TO_CF;
            }

            return Double.NaN;
        }

        private static double ConvertVolume(double value, UnitId currentUnit, UnitId newUnit)
        {
            // Same guard as the other quantities: both units must be volume ids.
            if (!IsVolumeUnit(currentUnit) || !IsVolumeUnit(newUnit))
                return Double.NaN;

            return ConvertMillilitersToVolume(ConvertVolumeToMilliliters(value, currentUnit), newUnit);
        }

        private static bool IsBreathRateUnit(UnitId unitToCheck)
        {
            return unitToCheck >= BreathrateUnits.First && unitToCheck <= BreathrateUnits.Last;
        }

        /// <summary>
        /// Hz to breaths per minute divides by 1/60, so 0.25 Hz becomes 15 per minute.
        /// </summary>
        private static double ConvertBreathRateToBpm(double value, UnitId currentUnit)
        {
            switch (currentUnit)
            {
                case UnitId.units_Breathrate_bPerMin:
                    return value;
                case UnitId.units_Breathrate_Hz:
                    return value / BPM_TO_HZ;
            }

            return Double.NaN;
        }

        private static double ConvertBpmToBreathRate(double bpm, UnitId newUnit)
        {
            switch (newUnit)
            {
                case UnitId.units_Breathrate_bPerMin:
                    return bpm;
                case UnitId.units_Breathrate_Hz:
                    return bpm * BPM_TO_HZ;
            }

            return Double.NaN;
        }

        private static double ConvertBreathRate(double value, UnitId currentUnit, UnitId newUnit)
        {
            // NaN unless both units are breath-rate ids.
            if (!IsBreathRateUnit(currentUnit) || !IsBreathRateUnit(newUnit))
                return Double.NaN;

            return ConvertBpmToBreathRate(ConvertBreathRateToBpm(value, currentUnit), newUnit);
        }

        private static bool IsComplianceUnit(UnitId unitToCheck)
        {
            return unitToCheck >= ComplianceUnits.First && unitToCheck <= ComplianceUnits.Last;
        }

        /// <summary>
        /// Divides by the per-ml/mbar factor. Example: 50 ml/cmH2O / 0.980665 ≈ 50.99 ml/mbar, and
        /// 0.05 l/mbar / 0.001 = 50 ml/mbar.
        /// </summary>
        private static double ConvertComplianceToMlPerMbar(double value, UnitId currentUnit)
        {
            switch (currentUnit)
            {

                case UnitId.units_Compliance_mlPermbar:
                    return value;
                case UnitId.units_Compliance_lPermbar:
                    return value / MLPERMBAR_TO_LPERMBAR;
                case UnitId.units_Compliance_mlPercmH2O:
                    return value / MLPERMBAR_TO_MLPERCMH2O;
                case UnitId.units_Compliance_lPercmH2O:
                    return value / MLPERMBAR_TO_LPERCMH2O;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Multiplies by the target factor: 50.99 ml/mbar is about 0.051 l/mbar, and 50.99 ×
        /// 0.000980665 ≈ 0.05 l/cmH2O.
        /// </summary>
        private static double ConvertMlPerMbarToCompliance(double mlPerMbar, UnitId newUnit)
        {
            switch (newUnit)
            {
                case UnitId.units_Compliance_mlPermbar:
                    return mlPerMbar;
                case UnitId.units_Compliance_lPermbar:
                    return mlPerMbar * MLPERMBAR_TO_LPERMBAR;
                case UnitId.units_Compliance_mlPercmH2O:
                    return mlPerMbar * MLPERMBAR_TO_MLPERCMH2O;
                case UnitId.units_Compliance_lPercmH2O:
                    return mlPerMbar * MLPERMBAR_TO_LPERCMH2O;
            }

            return Double.NaN;
        }

        private static double ConvertCompliance(double value, UnitId currentUnit, UnitId newUnit)
        {
            // A target outside the compliance range returns NaN, as in the other quantity
            // converters.
            if (!IsComplianceUnit(currentUnit) || !IsComplianceUnit(newUnit))
                return Double.NaN;

            return ConvertMlPerMbarToCompliance(ConvertComplianceToMlPerMbar(value, currentUnit), newUnit);
        }
    }
}
