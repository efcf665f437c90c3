/*
 * Enumerations of selectable device settings: curve time scale, filter level, trigger mode,
 * source, signal and edge, volume standard and screensaver timeout. Most end in a Last member
 * that, with implicit numbering from zero, equals the count of real options.
 */
namespace Bradetix.ProfileEditor
{
    public enum XAxisScaleEnum
    {
        Time_2Sec,
        Time_4Sec,
        Time_6Sec,
        Time_8Sec,
        Time_10Sec,

        /// <summary>
        /// Time_Last is 5, one past Time_10Sec.
        /// </summary>
        Time_Last
    };

    public enum FilterTypeEnum
    {
        None,
        Low,
        Medium,
        High,

        Last
    };

    public enum TriggerModeEnum
    {
        Adult,      // 0
        Pediatric,  // 1
        HighFreq,   // 2

        Last,
    }

    public enum TriggerSourceEnum
    {
        Internal,
        External,

        Last,
    }

    public enum TriggerSignalEnum
    {
        Flow,
        Pressure,

        Last,
    }

    public enum TriggerEdgeEnum
    {
        Rising,
        Falling,

        Last,
    }

    public enum VolumeStandardEnum
    {
        VolumeStandard_ATP,
        VolumeStandard_STP,
        VolumeStandard_BTPS,
        VolumeStandard_BTPD,
        VolumeStandard_0x1013,
        VolumeStandard_20x981,
        VolumeStandard_15x1013,
        VolumeStandard_20x1013,
        VolumeStandard_25x991,
        VolumeStandard_AP21,
        VolumeStandard_STPH,
        VolumeStandard_ATPD,
        VolumeStandard_ATPS,
        VolumeStandard_BTPS_A,
        VolumeStandard_BTPD_A,
        VolumeStandard_NTPD,
        VolumeStandard_NTPS,

        /// <summary>
        /// VolumeStandard_Last equals 17, the number of standards listed above it.
        /// </summary>
        VolumeStandard_Last
    }

    public enum DisplayScreensaverTimeoutEnum
    {
        /// <summary>
        /// Values are explicit and not contiguous, and there is no sentinel, so a value here is not
        /// an index.
        /// </summary>
        TIMEOUT_5 = 5,
        TIMEOUT_30 = 30,
        TIMEOUT_60 = 60,
        TIMEOUT_300 = 300,
        TIMEOUT_900 = 900,
        TIMEOUT_1800 = 1800
    }



}
