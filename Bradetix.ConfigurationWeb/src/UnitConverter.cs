using System;

namespace Bradetix.ConfigurationWeb
{
    // Utility class.
    // Conversion between various units.
    internal class UnitConverter
    {
        #region constants

        // Flow conversion constants
        private const double LPM_TO_CFM = 0.035314667;
        /// <summary>
        /// Each X_TO_Y factor is how many Y make one X, where X is the base unit of its family.
        /// Values are divided by the factor to reach the base unit and multiplied to leave it. With
        /// 1/60 here, 30 l/min becomes 0.5 l/s.
        /// </summary>
        private const double LPM_TO_LPERS = 1.0 / 60d;
        private const double LPM_TO_MLPERMIN = 1000d;
        /// <summary>
        /// 50/3 equals 1000/60: 60 l/min is 1000 ml/s, so one l/min is about 16.667 ml/s.
        /// </summary>
        private const double LPM_TO_MLPERS = 50.0d / 3d;

        // Temperature conversion constants
        private const double DEGC_TO_DEGF_FACTOR = 1.8;
        /// <summary>
        /// F = C × 1.8 + 32 and K = C + 273.15. When leaving °C, the offset is added after scaling.
        /// When entering °C, it is subtracted before dividing.
        /// </summary>
        private const double DEGC_TO_DEGF_OFFSET = 32d;
        private const double DEGC_TO_DEGK_OFFSET = 273.15;

        // Pressure conversion constants
        private const double MBAR_TO_BAR = 0.001;
        private const double MBAR_TO_MMHG = 0.7500637554192106;
        private const double MBAR_TO_INHG = 0.029530069110992544;
        /// <summary>
        /// Same factor as MBAR_TO_MMHG, so mmHg and Torr results are identical.
        /// </summary>
        private const double MBAR_TO_TORR = 0.7500637554192106;
        /// <summary>
        /// This is 1 / 0.980665, the reciprocal of MLPERMBAR_TO_MLPERCMH2O below. The two must stay
        /// in step or pressure and compliance conversions disagree. For example, 10 cmH2O is about
        /// 9.81 mbar.
        /// </summary>
        private const double MBAR_TO_CMH2O = 1.0197162129779282;
        private const double MBAR_TO_INH2O = 0.40185657738753044;
        private const double MBAR_TO_PSI = 0.014503683935719673;
        private const double MBAR_TO_HPA = 1.0;
        private const double MBAR_TO_KPA = 0.1;

        // Volume conversion constants
        private const double ML_TO_CF = 3.5314667E-5;
        /// <summary>
        /// ML_TO_CF × 1000 equals LPM_TO_CFM, since one litre is about 0.0353 cubic feet. The
        /// volume and flow factors must stay in step.
        /// </summary>
        private const double ML_TO_L = (1.0 / 1000.0);

        // Respiratory rate conversion constants
        private const double BPM_TO_HZ = (1.0 / 60.0);

        // Compliance conversion constants
        private const double MLPERMBAR_TO_LPERMBAR = 0.001;
        /// <summary>
        /// 1 cmH2O is 0.980665 mbar, so compliance per cmH2O is the per-mbar value times this
        /// factor. For example, 50 ml/mbar gives about 49.03 ml/cmH2O.
        /// </summary>
        private const double MLPERMBAR_TO_MLPERCMH2O = 0.980665;
        /// <summary>
        /// Product of the two factors above: 0.001 × 0.980665.
        /// </summary>
        private const double MLPERMBAR_TO_LPERCMH2O = 0.000980665;

        #endregion

        /// <summary>
        /// Converts a value to new unit.
        /// </summary>
        /// <param name="value">Value to convert.</param>
        /// <param name="currentUnit">Current value unit.</param>
        /// <param name="newUnit">New unit.</param>
        /// <returns>Value in new unit.</returns>
        public static double ConvertValue(double value, UnitId currentUnit, UnitId newUnit)
        {
            // Equal units return the value unchanged before any family check. This holds even for
            // a unit that belongs to no family.
            if (currentUnit.Equals(newUnit))
            {
                return value;
            }

            // Only currentUnit picks the family. The family converter then returns NaN for a
            // newUnit from another family, such as mbar to l/min. Checks run in this order, so the
            // first range that contains currentUnit wins.
            if (IsPressureUnit(currentUnit))
            {
                return ConvertPressureUnit(value, currentUnit, newUnit);
            }
            if (IsFlowUnit(currentUnit))
            {
                return ConvertFlowUnit(value, currentUnit, newUnit);
            }
            if (IsTemperatureUnit(currentUnit))
            {
                return ConvertTemperature(value, currentUnit, newUnit);
            }
            if (IsVolumeUnit(currentUnit))
            {
                return ConvertVolume(value, currentUnit, newUnit);
            }
            if (IsBreathRateUnit(currentUnit))
            {
                return ConvertBreathRate(value, currentUnit, newUnit);
            }
            if (IsComplianceUnit(currentUnit))
            {
                return ConvertCompliance(value, currentUnit, newUnit);
            }

            // NaN marks an unknown unit or a cross-family request. NaN compares unequal to
            // everything, itself included, so callers must test with double.IsNaN.
            return Double.NaN;
        }

        /// <summary>
        /// Checks if given unit is a pressure unit.
        /// </summary>
        /// <param name="unitToCheck">Unit to check.</param>
        /// <returns>True if unit is pressure unit, false otherwise.</returns>
        private static bool IsPressureUnit(UnitId unitToCheck)
        {
            // A unit counts as pressure only if its UnitId value lies between PressureUnits.First
            // and PressureUnits.Last. A new pressure unit must sit inside that range and appear in
            // both pressure switches, or it converts to NaN. The other Is...Unit checks follow the
            // same rule for their families.
            return unitToCheck >= PressureUnits.First && unitToCheck <= PressureUnits.Last;
        }

        /// <summary>
        /// Converts value in current pressure unit to value in mbar.
        /// </summary>
        /// <param name="pressure">Pressure value in current unit.</param>
        /// <param name="currentUnit">Current pressure unit.</param>
        /// <returns>Pressure value in mbar.</returns>
        private static double ConvertPressureToMbar(double pressure, UnitId currentUnit)
        {
            switch (currentUnit)
            {
                case UnitId.units_Pressure_mbar:
                    return pressure;
                case UnitId.units_Pressure_bar:
                    // Dividing reverses the multiplication in ConvertMbarToPressure: 1.5 bar /
                    // 0.001 = 1500 mbar.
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

            // Reached for a UnitId inside the pressure range that has no case here. The NaN then
            // passes through the second step unchanged.
            return Double.NaN;
        }

        /// <summary>
        /// Converts pressure value in mbar to value in target unit.
        /// </summary>
        /// <param name="pressureMbar">Pressure value in mbar.</param>
        /// <param name="newUnit">Target unit.</param>
        /// <returns>Pressure value in target unit.</returns>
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

        /// <summary>
        /// Converts pressure value from one pressure unit to another pressure unit.
        /// </summary>
        /// <param name="value">Pressure value to convert.</param>
        /// <param name="currentUnit">Current unit.</param>
        /// <param name="newUnit">New unit.</param>
        /// <returns>Pressure value in new unit.</returns>
        private static double ConvertPressureUnit(double value, UnitId currentUnit, UnitId newUnit)
        {
            // When called from ConvertValue, currentUnit is already known to be pressure, so the
            // check that matters is newUnit.
            if (!IsPressureUnit(currentUnit) || !IsPressureUnit(newUnit))
            {
                return Double.NaN;
            }

            // Every pair goes through mbar, so one factor per unit covers all pairs. For example,
            // 2 psi / 0.0145037 ≈ 137.9 mbar, then × 0.40186 ≈ 55.4 inH2O.
            return ConvertMbarToPressure(ConvertPressureToMbar(value, currentUnit), newUnit);
        }

        /// <summary>
        /// Checks if given unit is a flow unit.
        /// </summary>
        /// <param name="unitToCheck">Unit to check.</param>
        /// <returns>True if unit is flow unit, false otherwise.</returns>
        private static bool IsFlowUnit(UnitId unitToCheck)
        {
            return unitToCheck >= FlowUnits.First && unitToCheck <= FlowUnits.Last;
        }

        /// <summary>
        /// Converts value in current flow unit to value in l/min.
        /// </summary>
        /// <param name="flow">Flow value in current unit.</param>
        /// <param name="currentUnit">Current flow unit.</param>
        /// <returns>Flow value in l/min.</returns>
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
        /// Converts flow value in l/min to value in target unit.
        /// </summary>
        /// <param name="flowLpm">Flow value in l/min.</param>
        /// <param name="newUnit">Target unit.</param>
        /// <returns>Flow value in target unit.</returns>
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

        /// <summary>
        /// Converts flow value from one flow unit to another flow unit.
        /// </summary>
        /// <param name="value">Flow value to convert.</param>
        /// <param name="currentUnit">Current unit.</param>
        /// <param name="newUnit">New unit.</param>
        /// <returns>Flow value in new unit.</returns>
        private static double ConvertFlowUnit(double value, UnitId currentUnit, UnitId newUnit)
        {
            if (!IsFlowUnit(currentUnit) || !IsFlowUnit(newUnit))
            {
                return Double.NaN;
            }

            // Example: 0.5 l/s / (1/60) = 30 l/min, then × 1000 = 30000 ml/min.
            return ConvertLpmToFlow(ConvertFlowToLpm(value, currentUnit), newUnit);
        }

        /// <summary>
        /// Checks if given unit is a temperature unit.
        /// </summary>
        /// <param name="unitToCheck">Unit to check.</param>
        /// <returns>True if unit is temperature unit, false otherwise.</returns>
        private static bool IsTemperatureUnit(UnitId unitToCheck)
        {
            return unitToCheck >= TemperatureUnits.First && unitToCheck <= TemperatureUnits.Last;
        }

        /// <summary>
        /// Converts value in current temperature unit to value in °C.
        /// </summary>
        /// <param name="temperature">Temperature value in current unit.</param>
        /// <param name="currentUnit">Current temperature unit.</param>
        /// <returns>Temperature value in °C.</returns>
        private static double ConvertTemperatureToCelsius(double temperature, UnitId currentUnit)
        {
            switch (currentUnit)
            {
                case UnitId.units_Temperature_C:
                    return temperature;
                case UnitId.units_Temperature_K:
                    return temperature - DEGC_TO_DEGK_OFFSET;
                case UnitId.units_Temperature_F:
                    // The offset is subtracted before dividing: (98.6 − 32) / 1.8 = 37 °C.
                    return (temperature - DEGC_TO_DEGF_OFFSET) / DEGC_TO_DEGF_FACTOR;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Converts tempertaure value in °C to value in target unit.
        /// </summary>
        /// <param name="temperatureCelsius">Temperature value in °C.</param>
        /// <param name="newUnit">Target unit.</param>
        /// <returns>Temperature value in target unit.</returns>
        private static double ConvertCelsiusToTemperature(double temperatureCelsius, UnitId newUnit)
        {
            switch (newUnit)
            {
                case UnitId.units_Temperature_C:
                    return temperatureCelsius;
                case UnitId.units_Temperature_K:
                    return temperatureCelsius + DEGC_TO_DEGK_OFFSET;
                case UnitId.units_Temperature_F:
                    return (temperatureCelsius * DEGC_TO_DEGF_FACTOR) + DEGC_TO_DEGF_OFFSET;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Converts temperature value from one temperature unit to another temperature unit.
        /// </summary>
        /// <param name="value">Temperature value to convert.</param>
        /// <param name="currentUnit">Current unit.</param>
        /// <param name="newUnit">New unit.</param>
        /// <returns>Temperature value in new unit.</returns>
        private static double ConvertTemperature(double value, UnitId currentUnit, UnitId newUnit)
        {
            if (!IsTemperatureUnit(currentUnit) || !IsTemperatureUnit(newUnit))
            {
                return Double.NaN;
            }

            // Values are treated as absolute temperatures, so a temperature difference would pick
            // up the offset. For example, 98.6 °F gives 37 + 273.15 = 310.15 K.
            return ConvertCelsiusToTemperature(ConvertTemperatureToCelsius(value, currentUnit), newUnit);
        }

        /// <summary>
        /// Checks if given unit is a volume unit.
        /// </summary>
        /// <param name="unitToCheck">Unit to check.</param>
        /// <returns>True if unit is volume unit, false otherwise.</returns>
        private static bool IsVolumeUnit(UnitId unitToCheck)
        {
            return unitToCheck >= VolumeUnits.First && unitToCheck <= VolumeUnits.Last;
        }

        /// <summary>
        /// Converts value in current volume unit to value in ml.
        /// </summary>
        /// <param name="volume">Volume value in current unit.</param>
        /// <param name="currentUnit">Current volume unit.</param>
        /// <returns>Volume value in ml.</returns>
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
        /// Converts volume value in ml to value in target unit.
        /// </summary>
        /// <param name="volumeMl">Volume value in ml.</param>
        /// <param name="newUnit">Target unit.</param>
        /// <returns>Volume value in target unit.</returns>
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

        /// <summary>
        /// Converts volume value from one volume unit to another volume unit.
        /// </summary>
        /// <param name="value">Volume value to convert.</param>
        /// <param name="currentUnit">Current unit.</param>
        /// <param name="newUnit">New unit.</param>
        /// <returns>Volume value in new unit.</returns>
        private static double ConvertVolume(double value, UnitId currentUnit, UnitId newUnit)
        {
            if (!IsVolumeUnit(currentUnit) || !IsVolumeUnit(newUnit))
            {
                return Double.NaN;
            }

            // Example: 2 l / 0.001 = 2000 ml, then × 3.5314667E-5 ≈ 0.0706 cf.
            return ConvertMillilitersToVolume(ConvertVolumeToMilliliters(value, currentUnit), newUnit);
        }

        /// <summary>
        /// Checks if given unit is a breath rate unit.
        /// </summary>
        /// <param name="unitToCheck">Unit to check.</param>
        /// <returns>True if unit is breath rate unit, false otherwise.</returns>
        private static bool IsBreathRateUnit(UnitId unitToCheck)
        {
            return unitToCheck >= BreathrateUnits.First && unitToCheck <= BreathrateUnits.Last;
        }

        /// <summary>
        /// Converts value in current breath rate unit to value in bpm.
        /// </summary>
        /// <param name="value">Breath rate value in current unit.</param>
        /// <param name="currentUnit">Current breath rate unit.</param>
        /// <returns>Breath rate value in bpm.</returns>
        private static double ConvertBreathRateToBpm(double value, UnitId currentUnit)
        {
            switch (currentUnit)
            {
                case UnitId.units_Breathrate_bPerMin:
                    return value;
                case UnitId.units_Breathrate_Hz:
                    // Example: 0.2 Hz / (1/60) = 12 bpm.
                    return value / BPM_TO_HZ;
            }

            return Double.NaN;
        }

        /// <summary>
        /// Converts breath rate value in bpm to value in target unit.
        /// </summary>
        /// <param name="bpm">Breath rate value in bpm.</param>
        /// <param name="newUnit">Target unit.</param>
        /// <returns>Breath rate value in target unit.</returns>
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

        /// <summary>
        /// Converts breath rate value from one breath rate unit to another breath rate unit.
        /// </summary>
        /// <param name="value">Breath rate value to convert.</param>
        /// <param name="currentUnit">Current unit.</param>
        /// <param name="newUnit">New unit.</param>
        /// <returns>Breath rate value in new unit.</returns>
        private static double ConvertBreathRate(double value, UnitId currentUnit, UnitId newUnit)
        {
            if (!IsBreathRateUnit(currentUnit) || !IsBreathRateUnit(newUnit))
            {
                return Double.NaN;
            }

            // Example: 12 bpm × 1/60 = 0.2 Hz, and the reverse gives back 12.
            return ConvertBpmToBreathRate(ConvertBreathRateToBpm(value, currentUnit), newUnit);
        }

        /// <summary>
        /// Checks if given unit is a compliance unit.
        /// </summary>
        /// <param name="unitToCheck">Unit to check.</param>
        /// <returns>True if unit is compliance unit, false otherwise.</returns>
        private static bool IsComplianceUnit(UnitId unitToCheck)
        {
            return unitToCheck >= ComplianceUnits.First && unitToCheck <= ComplianceUnits.Last;
        }

        /// <summary>
        /// Converts value in current compliance unit to value in ml/mbar.
        /// </summary>
        /// <param name="value">Compliance value in current unit.</param>
        /// <param name="currentUnit">Current compliance unit.</param>
        /// <returns>Compliance value in ml/mbar.</returns>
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
        /// Converts compliance value in ml/mbar to value in target unit.
        /// </summary>
        /// <param name="mlPerMbar">Compliance value in ml/mbar.</param>
        /// <param name="newUnit">Target unit.</param>
        /// <returns>Compliance value in target unit.</returns>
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

        /// <summary>
        /// Converts compliance value from one compliance unit to another compliance unit.
        /// </summary>
        /// <param name="value">Compliance value to convert.</param>
        /// <param name="currentUnit">Current unit.</param>
        /// <param name="newUnit">New unit.</param>
        /// <returns>Compliance value in new unit.</returns>
        private static double ConvertCompliance(double value, UnitId currentUnit, UnitId newUnit)
        {
            if (!IsComplianceUnit(currentUnit) || !IsComplianceUnit(newUnit))
            {
                return Double.NaN;
            }

            // Example: 0.05 l/cmH2O / 0.000980665 ≈ 50.99 ml/mbar, then × 0.001 ≈ 0.051 l/mbar.
            return ConvertMlPerMbarToCompliance(ConvertComplianceToMlPerMbar(value, currentUnit), newUnit);
        }
    }
}
