namespace Bradetix.ProfileEditor
{
    /// <summary>
    /// Ids are explicit and not contiguous; AnalogOut_Last is one past the highest,
    /// AnalogOut_HighPressure.
    /// </summary>
    public enum AnalogOutValueModelIdEnum : int
    {
        AnalogOut_Flow = 6002,
        AnalogOut_PressureDiff = 6003, //MDM_DifferentialPressure
        AnalogOut_PressureFlowChannel = 6004, 
        
        AnalogOut_HighPressure = 6010,
        AnalogOut_Oxygen = 6007,
        AnalogOut_Temperature = 6009,
        AnalogOut_Last = 6011
    };

    public enum ScreenIdEnum
    {
        Curve_1,
        Curve_2,
        Curve_3,
        Curve_4,

        Value_1,
        Value_2,
        Value_3,
        Value_4,
        Value_5,
        Value_6,

        Last
    };
}
