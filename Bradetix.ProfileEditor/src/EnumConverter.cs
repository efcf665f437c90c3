/*
 * Turns enum values into display text for data bindings. Convert tests the runtime type of the
 * bound value against each supported enum in turn. The matching block maps each known member to a
 * string, usually from the Strings resources but as fixed text for the chart time scale and
 * screensaver timeout, and returns at once. An unmatched member, an unsupported type or null gives
 * an empty string. The RS232 protocol label also depends on the device type held by
 * DeviceModel.Instance, so the same value can show different text. ConvertBack throws, so two-way
 * bindings cannot use this converter.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Bradetix.ProfileEditor.Resources;
using Bradetix.ProfileEditor.Model;

namespace Bradetix.ProfileEditor
{
    public class EnumConverter : IValueConverter
    {
        /// <summary>
        /// targetType, parameter and culture are ignored. The text comes only from the value's type
        /// and member, plus the device type for RS232 protocols. Every type block returns on all
        /// paths, so at most one block runs and their order does not change the result.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The is test fails for null, so a null value falls through every block to the empty
            // string at the end.
            if (value is RalmedexDeviceTypeEnum)
            {
                RalmedexDeviceTypeEnum enumValue = (RalmedexDeviceTypeEnum)value;
                // A member without a branch here shows as empty text rather than raising, and the
                // same holds in every block below.
                if (enumValue == RalmedexDeviceTypeEnum.Telvarel_H4)
                    return Strings.DeviceType_Ralmedex_H4;
                if (enumValue == RalmedexDeviceTypeEnum.Fluke_VT305)
                    return Strings.DeviceType_VT305;
                else
                    return "";
            }

            // Trigger source has two labels, Internal and External; any other value of this enum
            // gives empty text.
            if (value is TriggerSourceEnum)
            {
                TriggerSourceEnum enumValue = (TriggerSourceEnum)value;
                if (enumValue == TriggerSourceEnum.Internal)
                    return Strings.TriggerSource_Internal;
                if (enumValue == TriggerSourceEnum.External)
                    return Strings.TriggerSource_External;
                else
                    return "";
            }

            // The trigger signal reuses sensor labels: Pressure shows
            // Strings.Sensors_PressureFlowChannel, the same text used for the pressure flow
            // channel in the analog-out and compensation blocks.
            if (value is TriggerSignalEnum)
            {
                TriggerSignalEnum enumValue = (TriggerSignalEnum)value;
                if (enumValue == TriggerSignalEnum.Flow)
                    return Strings.Sensors_Flow;
                if (enumValue == TriggerSignalEnum.Pressure)
                    return Strings.Sensors_PressureFlowChannel;
                else
                    return "";
            }

            if (value is TriggerEdgeEnum)
            {
                TriggerEdgeEnum enumValue = (TriggerEdgeEnum)value;
                if (enumValue == TriggerEdgeEnum.Rising)
                    return Strings.TriggerEdge_Rising;
                if (enumValue == TriggerEdgeEnum.Falling)
                    return Strings.TriggerEdge_Falling;
                else
                    return "";
            }

            // Ten gas choices. The manual and automatic O2 variants of each mixture map to
            // separate labels, so each of the ten members gets its own text.
            if (value is GasTypeEnum)
            {
                GasTypeEnum enumValue = (GasTypeEnum)value;
                if (enumValue == GasTypeEnum.Air)
                    return Strings.GasType_Air;
                if (enumValue == GasTypeEnum.AirO2xMan)
                    return Strings.GasType_Air_O2_Manual;
                if (enumValue == GasTypeEnum.AirO2xAut)
                    return Strings.GasType_Air_O2_Auto;
                if (enumValue == GasTypeEnum.N2OxO2xMan)
                    return Strings.GasType_N2O_O2_Manual;
                if (enumValue == GasTypeEnum.N2OxO2xAut)
                    return Strings.GasType_N2O_O2_Auto;
                if (enumValue == GasTypeEnum.Heliox)
                    return Strings.GasType_Heliox;
                if (enumValue == GasTypeEnum.HeO2xMan)
                    return Strings.GasType_He_O2_Manual;
                if (enumValue == GasTypeEnum.HeO2xAut)
                    return Strings.GasType_He_O2_Auto;
                if (enumValue == GasTypeEnum.N2)
                    return Strings.GasType_N2;
                if (enumValue == GasTypeEnum.CO2)
                    return Strings.GasType_CO2;
                else
                    return "";
            }

            // Trigger modes; HighFreq maps to the resource named TriggerMode_HighFrequency.
            if (value is TriggerModeEnum)
            {
                TriggerModeEnum enumValue = (TriggerModeEnum)value;
                if (enumValue == TriggerModeEnum.Adult)
                    return Strings.TriggerMode_Adult;
                if (enumValue == TriggerModeEnum.Pediatric)
                    return Strings.TriggerMode_Pediatric;
                if (enumValue == TriggerModeEnum.HighFreq)
                    return Strings.TriggerMode_HighFrequency;
                else
                    return "";
            }

            // None has its own label rather than empty text, so an empty cell means an unmapped
            // value, not an unfiltered one.
            if (value is FilterTypeEnum)
            {
                FilterTypeEnum enumValue = (FilterTypeEnum)value;
                if (enumValue == FilterTypeEnum.None)
                    return Strings.FilterType_None;
                if (enumValue == FilterTypeEnum.Low)
                    return Strings.FilterType_Low;
                if (enumValue == FilterTypeEnum.Medium)
                    return Strings.FilterType_Medium;
                if (enumValue == FilterTypeEnum.High)
                    return Strings.FilterType_High;
                else
                    return "";
            }

            // Seventeen volume standards, each mapped one-to-one to a resource with the same stem.
            // The x in a member name matches an underscore in the resource name.
            if (value is VolumeStandardEnum)
            {
                VolumeStandardEnum enumValue = (VolumeStandardEnum)value;
                if (enumValue == VolumeStandardEnum.VolumeStandard_ATP)
                    return Strings.VolumeStandard_ATP;
                if (enumValue == VolumeStandardEnum.VolumeStandard_STP)
                    return Strings.VolumeStandard_STP;
                if (enumValue == VolumeStandardEnum.VolumeStandard_BTPS)
                    return Strings.VolumeStandard_BTPS;
                if (enumValue == VolumeStandardEnum.VolumeStandard_BTPD)
                    return Strings.VolumeStandard_BTPD;
                if (enumValue == VolumeStandardEnum.VolumeStandard_0x1013)
                    return Strings.VolumeStandard_0_1013;
                if (enumValue == VolumeStandardEnum.VolumeStandard_20x981)
                    return Strings.VolumeStandard_20_981;
                if (enumValue == VolumeStandardEnum.VolumeStandard_15x1013)
                    return Strings.VolumeStandard_15_1013;
                if (enumValue == VolumeStandardEnum.VolumeStandard_20x1013)
                    return Strings.VolumeStandard_20_1013;
                if (enumValue == VolumeStandardEnum.VolumeStandard_25x991)
                    return Strings.VolumeStandard_25_991;
                if (enumValue == VolumeStandardEnum.VolumeStandard_AP21)
                    return Strings.VolumeStandard_AP21;
                if (enumValue == VolumeStandardEnum.VolumeStandard_STPH)
                    return Strings.VolumeStandard_STPH;
                if (enumValue == VolumeStandardEnum.VolumeStandard_ATPD)
                    return Strings.VolumeStandard_ATPD;
                if (enumValue == VolumeStandardEnum.VolumeStandard_ATPS)
                    return Strings.VolumeStandard_ATPS;
                if (enumValue == VolumeStandardEnum.VolumeStandard_BTPS_A)
                    return Strings.VolumeStandard_BTPS_A;
                if (enumValue == VolumeStandardEnum.VolumeStandard_BTPD_A)
                    return Strings.VolumeStandard_BTPD_A;
                if (enumValue == VolumeStandardEnum.VolumeStandard_NTPD)
                    return Strings.VolumeStandard_NTPD;

                // Only the last test in the chain carries the else. Earlier tests return on a
                // match, so falling through to empty text works the same as in the other blocks.
                if (enumValue == VolumeStandardEnum.VolumeStandard_NTPS)
                    return Strings.VolumeStandard_NTPS;
                else
                    return "";
            }

            // Chart x-axis spans run from 2s to 10s in steps of two. They are literals rather than
            // Strings resources, so they do not follow the resource culture.
            if (value is XAxisScaleEnum)
            {
                XAxisScaleEnum enumValue = (XAxisScaleEnum)value;
                if (enumValue == XAxisScaleEnum.Time_2Sec)
                    return "2s";
                if (enumValue == XAxisScaleEnum.Time_4Sec)
                    return "4s";
                if (enumValue == XAxisScaleEnum.Time_6Sec)
                    return "6s";
                if (enumValue == XAxisScaleEnum.Time_8Sec)
                    return "8s";
                if (enumValue == XAxisScaleEnum.Time_10Sec)
                    return "10s";
                else
                    return "";
            }

            // Analog output sources share the Sensors_ labels with the trigger and compensation
            // blocks; HighPressure uses Sensors_PressureHigh.
            if (value is AnalogOutValueModelIdEnum)
            {
                AnalogOutValueModelIdEnum enumValue = (AnalogOutValueModelIdEnum)value;
                if (enumValue == AnalogOutValueModelIdEnum.AnalogOut_Flow)
                    return Strings.Sensors_Flow;
                if (enumValue == AnalogOutValueModelIdEnum.AnalogOut_PressureDiff)
                    return Strings.Sensors_PressureDiff;
                if (enumValue == AnalogOutValueModelIdEnum.AnalogOut_PressureFlowChannel)
                    return Strings.Sensors_PressureFlowChannel;
                if (enumValue == AnalogOutValueModelIdEnum.AnalogOut_HighPressure)
                    return Strings.Sensors_PressureHigh;
                if (enumValue == AnalogOutValueModelIdEnum.AnalogOut_Oxygen)
                    return Strings.Sensors_Oxygen;
                if (enumValue == AnalogOutValueModelIdEnum.AnalogOut_Temperature)
                    return Strings.Sensors_Temperature;
                else
                    return "";
            }

            // pChannel and pHigh show the same sensor labels as the matching analog-out members.
            if (value is SensorPressureCompensationTypeEnum)
            {
                SensorPressureCompensationTypeEnum enumValue = (SensorPressureCompensationTypeEnum)value;
                if (enumValue == SensorPressureCompensationTypeEnum.pChannel)
                    return Strings.Sensors_PressureFlowChannel;
                if (enumValue == SensorPressureCompensationTypeEnum.pHigh)
                    return Strings.Sensors_PressureHigh;
                else
                    return "";
            }

            // Ethernet addressing mode; each of the three members has its own resource.
            if (value is EthernetIpModeEnum)
            {
                EthernetIpModeEnum enumValue = (EthernetIpModeEnum)value;
                if (enumValue == EthernetIpModeEnum.Default)
                    return Strings.EthernetMode_Default;
                if (enumValue == EthernetIpModeEnum.Config)
                    return Strings.EthernetMode_Config;
                if (enumValue == EthernetIpModeEnum.DHCP)
                    return Strings.EthernetMode_DHCP;
                else
                    return "";
            }

            // Member names carry the timeout in seconds, and the text rescales the larger ones:
            // TIMEOUT_300 is 300 s, shown as "5 minutes", and TIMEOUT_1800 is shown as "30
            // minutes". These strings are literals, not resources.
            if (value is DisplayScreensaverTimeoutEnum)
            {
                DisplayScreensaverTimeoutEnum enumValue = (DisplayScreensaverTimeoutEnum)value;
                if (enumValue == DisplayScreensaverTimeoutEnum.TIMEOUT_5)
                    return "5 seconds";
                if (enumValue == DisplayScreensaverTimeoutEnum.TIMEOUT_30)
                    return "30 seconds";
                if (enumValue == DisplayScreensaverTimeoutEnum.TIMEOUT_60)
                    return "60 seconds";
                if (enumValue == DisplayScreensaverTimeoutEnum.TIMEOUT_300)
                    return "5 minutes";
                if (enumValue == DisplayScreensaverTimeoutEnum.TIMEOUT_900)
                    return "15 minutes";
                if (enumValue == DisplayScreensaverTimeoutEnum.TIMEOUT_1800)
                    return "30 minutes";
                else
                    return "";
            }

            if (value is RS232ProtocolEnum)
            {
                RS232ProtocolEnum enumValue = (RS232ProtocolEnum)value;
                // Reads the selected device from the DeviceModel singleton on every call. The
                // label reflects the device type at the moment the binding runs Convert.
                RalmedexDeviceTypeEnum deviceType = DeviceModel.Instance.DeviceParameter.DeviceType;
                // The else pairs with the inner device-type test. Both arms return, so the later
                // checks never see this value. On the VT305 both WELVIREL protocol versions show the
                // same ASCII label, so the two look alike in a list.
                if (enumValue == RS232ProtocolEnum.WelvirelProtocolV1)
                    if (deviceType == RalmedexDeviceTypeEnum.Fluke_VT305 )
                        return Strings.RS232Protocol_ASCII;
                    else
                        return Strings.RS232Protocol_IMTV1;
                // TSI4000 and Prima labels do not depend on the device type.
                if (enumValue == RS232ProtocolEnum.TSI4000Protocol)
                    return Strings.RS232Protocol_TSI4000;
                if (enumValue == RS232ProtocolEnum.WelvirelProtocolV2)
                    if (deviceType == RalmedexDeviceTypeEnum.Fluke_VT305)
                        return Strings.RS232Protocol_ASCII;
                    else
                        return Strings.RS232Protocol_IMTV2;
                // A protocol member with no branch shows as empty text on either device.
                if (enumValue == RS232ProtocolEnum.PrimaProtocol)
                    return Strings.RS232Protocol_Prima;
                else
                    return "";
            }

            // The three respiratory pressure sources use RespiratoryPressureSource_ resources
            // rather than the shared Sensors_ labels.
            if (value is RespiratoryPressureSourceEnum)
            {
                RespiratoryPressureSourceEnum enumValue = (RespiratoryPressureSourceEnum)value;
                if (enumValue == RespiratoryPressureSourceEnum.PressureChannel)
                    return Strings.RespiratoryPressureSource_PressureChannel;
                if (enumValue == RespiratoryPressureSourceEnum.PressureDiff)
                    return Strings.RespiratoryPressureSource_PressureDiff;
                if (enumValue == RespiratoryPressureSourceEnum.PressureHigh)
                    return Strings.RespiratoryPressureSource_PressureHigh;
                else
                    return "";
            }
            // Reached only when the value is null or of a type not tested above. The empty string
            // keeps the bound text blank instead of showing the raw value.
            return "";

        }
        /// <summary>
        /// Any binding that tries to write back through this converter gets NotSupportedException,
        /// so bind these labels one way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
}
