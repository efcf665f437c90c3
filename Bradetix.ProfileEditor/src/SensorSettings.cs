/*
 * Pressure source and compensation choices; Last in each equals its option count, 3 and 2.
 */
namespace Bradetix.ProfileEditor
{
    public enum RespiratoryPressureSourceEnum
    {
        PressureChannel,
        PressureDiff,
        PressureHigh,

        Last
    }

    public enum SensorPressureCompensationTypeEnum
    {
        pChannel,
        pHigh,

        Last
    }
}
