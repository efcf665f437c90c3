/*
 * Holds four pairs of ValueId bounds, each naming the first and last value of one group, as static
 * fields set when the type initializes.
 */
namespace Bradetix.ProfileEditor
{
  class AllValues
  {
    /// <summary>
    /// Shares its start with MeasurementValues.First and its end with EngineeringValues.Last.
    /// </summary>
    public static ValueId First = ValueId.VM_Flow;
    public static ValueId Last = ValueId.VM_PressureFlowChannelUncompensated;
  }
  class MeasurementValues
  {
    public static ValueId First = ValueId.VM_Flow;
    public static ValueId Last = ValueId.VM_PressureAmbient;
  }
  class RespiratoryValues
  {
    public static ValueId First = ValueId.VM_InspTime;
    public static ValueId Last = ValueId.VM_InspiratoryPositiveAirwayPressure;
  }
  class EngineeringValues
  {
    public static ValueId First = ValueId.VM_RawPressureDiff;
    public static ValueId Last = ValueId.VM_PressureFlowChannelUncompensated;
  }
}
