#pragma warning disable 1591

namespace Bradetix.ConfigurationWeb {
    using System.Windows;
    using Welvirel.Base.Remoting.Interfaces;
    using Bradetix.ConfigurationWeb.Remoting;
    using Welvirel.Base.Remoting.Impl;
    
    
    public enum UnitId {
        
        units_Pressure_mbar = 0,
        
        units_Pressure_bar = 1,
        
        units_Pressure_inH2O = 2,
        
        units_Pressure_cmH2O = 3,
        
        units_Pressure_psi = 4,
        
        units_Pressure_Torr = 5,
        
        units_Pressure_inHg = 6,
        
        units_Pressure_mmHg = 7,
        
        units_Pressure_hPa = 8,
        
        units_Pressure_kPa = 9,
        
        units_Flow_lPerMin = 10,
        
        units_Flow_mlPerMin = 11,
        
        units_Flow_cfm = 12,
        
        units_Flow_lPerS = 13,
        
        units_Flow_mlPerS = 14,
        
        units_Temperature_C = 15,
        
        units_Temperature_K = 16,
        
        units_Temperature_F = 17,
        
        units_Relativity_PerCent = 18,
        
        units_Volume_ml = 19,
        
        units_Volume_l = 20,
        
        units_Volume_cf = 21,
        
        units_Breathrate_bPerMin = 22,
        
        units_Breathrate_Hz = 23,
        
        units_Time_s = 24,
        
        units_Compliance_mlPermbar = 25,
        
        units_Compliance_lPermbar = 26,
        
        units_Compliance_mlPercmH2O = 27,
        
        units_Compliance_lPercmH2O = 28,
        
        units_Voltage_V = 29,
        
        units_Raw = 30,
        
        units_None = 31,
        
        units_invalid = 32,
    }
    
    public enum ValueId {
        
        VM_Flow = 0,
        
        VM_PressureDiff = 1,
        
        VM_PressureFlowChannel = 2,
        
        VM_Volume = 3,
        
        VM_Oxygen = 4,
        
        VM_Temperature = 5,
        
        VM_Humidity = 6,
        
        VM_HighPressure = 7,
        
        VM_PressureAmbient = 8,
        
        VM_InspTime = 9,
        
        VM_ExpTime = 10,
        
        VM_ITOE = 11,
        
        VM_BreathRate = 12,
        
        VM_Vti = 13,
        
        VM_Vte = 14,
        
        VM_Vi = 15,
        
        VM_Ve = 16,
        
        VM_PeakPressure = 17,
        
        VM_MeanPressure = 18,
        
        VM_PeepOverPCAP = 19,
        
        VM_TiOverTcycle = 20,
        
        VM_PeakFlowInsp = 21,
        
        VM_PeakFlowExp = 22,
        
        VM_PlateauPressure = 23,
        
        VM_Compliance = 24,
        
        VM_InspiratoryPositiveAirwayPressure = 25,
        
        VM_RawPressureDiff = 26,
        
        VM_RawPressureFlowChannel = 27,
        
        VM_RawOxygen = 28,
        
        VM_RawTemperature = 29,
        
        VM_RawHighPressure = 30,
        
        VM_RawPressureAmbient = 31,
        
        VM_RawPressureDiffFlow = 32,
        
        VM_ADC3_3V = 33,
        
        VM_ADC14VOled = 34,
        
        VM_ADCVAccu = 35,
        
        VM_ADC11VA = 36,
        
        VM_ADCUSBIn = 37,
        
        VM_ADC3_3VdPFlow = 38,
        
        VM_ADCtAmbient = 39,
        
        VM_RawADC3_3V = 40,
        
        VM_RawADC14VOled = 41,
        
        VM_RawADCVAccu = 42,
        
        VM_RawADC11VA = 43,
        
        VM_RawADCUSBIn = 44,
        
        VM_RawADC3_3VdPFlow = 45,
        
        VM_RawADCtAmbient = 46,
        
        VM_RawPAmbient = 47,
        
        VM_TotChannelPressure = 48,
        
        VM_CurGasDensity = 49,
        
        VM_CurGasViscosity = 50,
        
        VM_PressDiffFlow = 51,
        
        VM_BreathState = 52,
        
        VM_PressureFlowChannelUncompensated = 53,
        
        VM_None = 54,
        
        values_invalid = 55,
    }
    
    public enum AnalogOutValueModelIdEnum {
        
        AnalogOut_Flow = 6002,
        
        AnalogOut_PressureDiff = 6003,
        
        AnalogOut_PressureFlowChannel = 6004,
        
        AnalogOut_HighPressure = 6010,
        
        AnalogOut_Oxygen = 6007,
        
        AnalogOut_Temperature = 6009,
        
        AnalogOut_Last = 6011,
    }
    
    public enum TriggerSignalEnum {
        
        Flow = 0,
        
        Pressure = 1,
        
        Last = 2,
    }
    
    public enum TriggerModeEnum {
        
        Adult = 0,
        
        Pediatric = 1,
        
        HighFreq = 2,
        
        Last = 3,
    }
    
    public enum TriggerEdgeEnum {
        
        Rising = 0,
        
        Falling = 1,
        
        Last = 2,
    }
    
    public enum TriggerSourceEnum {
        
        Internal = 0,
        
        External = 1,
        
        Last = 2,
    }
    
    public enum RespiratoryPressureSourceEnum {
        
        PressureChannel = 0,
        
        PressureDiff = 1,
        
        PressureHigh = 2,
        
        Last = 3,
    }
    
    public enum VolumeStandardEnum {
        
        VolumeStandard_ATP = 0,
        
        VolumeStandard_STP = 1,
        
        VolumeStandard_BTPS = 2,
        
        VolumeStandard_BTPD = 3,
        
        VolumeStandard_0x1013 = 4,
        
        VolumeStandard_20x981 = 5,
        
        VolumeStandard_15x1013 = 6,
        
        VolumeStandard_20x1013 = 7,
        
        VolumeStandard_25x991 = 8,
        
        VolumeStandard_AP21 = 9,
        
        VolumeStandard_STPH = 10,
        
        VolumeStandard_ATPD = 11,
        
        VolumeStandard_ATPS = 12,
        
        VolumeStandard_BTPS_A = 13,
        
        VolumeStandard_BTPD_A = 14,
        
        VolumeStandard_NTPD = 15,
        
        VolumeStandard_NTPS = 16,
        
        VolumeStandard_Last = 17,
    }
    
    public enum GasTypeEnum {
        
        Air = 0,
        
        AirO2xMan = 1,
        
        AirO2xAut = 2,
        
        N2OxO2xMan = 3,
        
        N2OxO2xAut = 4,
        
        Heliox = 5,
        
        HeO2xMan = 6,
        
        HeO2xAut = 7,
        
        N2 = 8,
        
        CO2 = 9,
        
        Custom = 10,
        
        Last = 11,
    }
    
    public enum EthernetIpModeEnum {
        
        Default = 0,
        
        Config = 1,
        
        DHCP = 2,
        
        Last = 3,
    }
    
    public enum RS232ProtocolEnum {
        
        WelvirelProtocolV1 = 0,
        
        TSI4000Protocol = 1,
        
        Calibration = 2,
        
        WelvirelProtocolV2 = 3,
        
        PrimaProtocol = 4,
        
        Last = 5,
    }
    
    public enum DisplayScreensaverTimeoutEnum {
        
        TIMEOUT_5 = 5,
        
        TIMEOUT_30 = 30,
        
        TIMEOUT_60 = 60,
        
        TIMEOUT_300 = 300,
        
        TIMEOUT_900 = 900,
        
        TIMEOUT_1800 = 1800,
    }
    
    public enum RalmedexDeviceTypeEnum {
        
        Invalid = 0,
        
        Telvarel_H4 = 1,
        
        Fluke_VT305 = 2,
        
        Telvarel_H5 = 3,
        
        Telvarel_H3 = 4,
        
        cdt_Last = 5,
    }
    
    public enum FilterTypeEnum {
        
        None = 0,
        
        Low = 1,
        
        Medium = 2,
        
        High = 3,
        
        Last = 4,
    }
    
    public enum SensorPressureCompensationTypeEnum {
        
        pChannel = 0,
        
        pHigh = 1,
        
        Last = 2,
    }
    
    public enum ScreenIdEnum {
        
        Curve_1 = 0,
        
        Curve_2 = 1,
        
        Curve_3 = 2,
        
        Curve_4 = 3,
        
        Value_1 = 4,
        
        Value_2 = 5,
        
        Value_3 = 6,
        
        Value_4 = 7,
        
        Value_5 = 8,
        
        Value_6 = 9,
        
        Last = 10,
    }
    
    public enum XAxisScaleEnum {
        
        Time_2Sec = 0,
        
        Time_4Sec = 1,
        
        Time_6Sec = 2,
        
        Time_8Sec = 3,
        
        Time_10Sec = 4,
        
        Time_Last = 5,
    }
}

#pragma warning restore 1591
namespace Bradetix.ConfigurationWeb.Remoting {
    using Welvirel.Base.Remoting.Interfaces;
    
    
    internal enum RemoteObjectIds {
        
        Undefined = 1,
        
        DeviceParameters = 2,
        
        ScreenConfiguration = 3,
        
        TriggerConfiguration = 4,
        
        DeviceConfiguration = 5,
        
        LiveData = 6,
        
        Command = 7,
    }
    
    internal enum RemoteCommandIds {
        
        None = 0,
        
        ActivateOptionOxygen = 1,
        
        ActivateOptionMonitoring = 2,
        
        ActivateOptionTSI4000Protocol = 3,
        
        ActivateOptionFlowLab = 4,
    }
}
