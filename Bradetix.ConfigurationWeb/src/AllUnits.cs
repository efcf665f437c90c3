/*
 * Each class holds public static UnitId values named First and Last, and every class except
 * AllUnits also holds a Default. In every class that has a Default, it is the same value as that
 * class's First.
 */
namespace Bradetix.ConfigurationWeb
{
  /// <summary>
  /// AllUnits has no Default, and its First is the same value as PressureUnits.First.
  /// </summary>
  class AllUnits
  {
    public static UnitId First = UnitId.units_Pressure_mbar;
    /// <summary>
    /// Unlike the other classes, this Last is units_None rather than a unit of a measured quantity.
    /// </summary>
    public static UnitId Last = UnitId.units_None;
  }

  class PressureUnits
  {
    public static UnitId First = UnitId.units_Pressure_mbar;
    public static UnitId Last = UnitId.units_Pressure_kPa;
    public static UnitId Default = UnitId.units_Pressure_mbar;
  }

  class FlowUnits
  {
    public static UnitId First = UnitId.units_Flow_lPerMin;
    public static UnitId Last = UnitId.units_Flow_mlPerS;
    public static UnitId Default = UnitId.units_Flow_lPerMin;
  }

  class TemperatureUnits
  {
    public static UnitId First = UnitId.units_Temperature_C;
    public static UnitId Last = UnitId.units_Temperature_F;
    public static UnitId Default = UnitId.units_Temperature_C;
  }

  class VolumeUnits
  {
    public static UnitId First = UnitId.units_Volume_ml;
    public static UnitId Last = UnitId.units_Volume_cf;
    public static UnitId Default = UnitId.units_Volume_ml;
  }

  class ComplianceUnits
  {
    public static UnitId First = UnitId.units_Compliance_mlPermbar;
    public static UnitId Last = UnitId.units_Compliance_lPercmH2O;
    public static UnitId Default = UnitId.units_Compliance_mlPermbar;
  }

  class BreathrateUnits
  {
    public static UnitId First = UnitId.units_Breathrate_bPerMin;
    public static UnitId Last = UnitId.units_Breathrate_Hz;
    public static UnitId Default = UnitId.units_Breathrate_bPerMin;
  }
}
