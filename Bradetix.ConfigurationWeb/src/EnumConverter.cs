/*
 * Turns enum values from the model into display text for data binding. Convert tests the runtime
 * type of the bound value against each supported enum in turn and maps each member to a resource
 * string from Strings, or to literal text for axis scales and screensaver timeouts. An unmatched
 * member, an unsupported type or null all give an empty string, so a binding never receives null
 * from it. The RS232 protocol label also depends on the device type held by the shared DeviceModel
 * instance, and ConvertBack throws, so the converter serves only one-way bindings.
 */
using System;
using System.Globalization;
using System.Windows.Data;

using Bradetix.ConfigurationWeb.Model;
using Bradetix.ProfileEditor.Resources;

namespace Bradetix.ConfigurationWeb
{
    /// <summary>
    /// Holds no fields, so one instance can be shared by any number of bindings.
    /// </summary>
    public class EnumConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// The targetType, parameter and culture arguments are never read, and every path returns a
        /// string. Example: TriggerEdgeEnum.Falling fails the RalmedexDeviceTypeEnum,
        /// TriggerSourceEnum and TriggerSignalEnum tests, matches the fourth test and returns
        /// Strings.TriggerEdge_Falling.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The Telvarel_* members map to DeviceType_Ralmedex_* resource keys. The names differ, so
            // this switch is the only place where the two are paired.
            if (value is RalmedexDeviceTypeEnum)
            {
                // The cast cannot fail because the is test above has already matched this enum
                // type.
                RalmedexDeviceTypeEnum cdt = (RalmedexDeviceTypeEnum)value;
                switch (cdt)
                {
                    case RalmedexDeviceTypeEnum.Telvarel_H3:
                        return Strings.DeviceType_Ralmedex_H3;
                    case RalmedexDeviceTypeEnum.Telvarel_H4:
                        return Strings.DeviceType_Ralmedex_H4;
                    case RalmedexDeviceTypeEnum.Fluke_VT305:
                        return Strings.DeviceType_VT305;
                    case RalmedexDeviceTypeEnum.Telvarel_H5:
                        return Strings.DeviceType_Ralmedex_H5;
                    
                    //
                    // ignore invalid/unknown device type
                    //
                    case RalmedexDeviceTypeEnum.Invalid:
                    // Invalid shares this branch, so it gives the same empty text as any value
                    // outside the named members, such as an integer cast to the enum.
                    default:
                        return "";
                }
            }
            // Like the block above, this is a separate if, while the else-if chain only starts at
            // TriggerSignalEnum. Every branch of each block returns, so the result is the same as
            // if all the tests were chained.
            if (value is TriggerSourceEnum)
            {
                TriggerSourceEnum tse = (TriggerSourceEnum)value;
                switch (tse)
                {
                    case TriggerSourceEnum.Internal:
                        return Strings.TriggerSource_Internal;
                    case TriggerSourceEnum.External:
                        return Strings.TriggerSource_External;
                    default:
                        return "";
                }
            }

            if (value is TriggerSignalEnum)
            {
                TriggerSignalEnum tse = (TriggerSignalEnum)value;
                switch (tse)
                {
                    // Flow reuses Sensors_Flow and Pressure reuses Sensors_PressureFlowChannel, so
                    // editing either resource also changes the analog output and pressure
                    // compensation labels further down.
                    case TriggerSignalEnum.Flow:
                        return Strings.Sensors_Flow;
                    case TriggerSignalEnum.Pressure:
                        return Strings.Sensors_PressureFlowChannel;
                    default:
                        return "";
                }
            }
            else if (value is TriggerEdgeEnum)
            {
                // Any edge value other than Rising or Falling shows as blank text.
                TriggerEdgeEnum tee = (TriggerEdgeEnum)value;
                switch (tee)
                {
                    case TriggerEdgeEnum.Rising:
                        return Strings.TriggerEdge_Rising;
                    case TriggerEdgeEnum.Falling:
                        return Strings.TriggerEdge_Falling;
                    default:
                        return "";
                }
            }
            else if (value is GasTypeEnum)
            {
                GasTypeEnum gte = (GasTypeEnum)value;
                // Ten members have labels here; a member added to GasTypeEnum without a case of
                // its own falls to the default and shows as blank text.
                switch (gte)
                {
                    case GasTypeEnum.Air:
                        return Strings.GasType_Air;
                    case GasTypeEnum.AirO2xMan:
                        return Strings.GasType_Air_O2_Manual;
                    case GasTypeEnum.AirO2xAut:
                        return Strings.GasType_Air_O2_Auto;
                    case GasTypeEnum.N2OxO2xMan:
                        return Strings.GasType_N2O_O2_Manual;
                    case GasTypeEnum.N2OxO2xAut:
                        return Strings.GasType_N2O_O2_Auto;
                    case GasTypeEnum.Heliox:
                        return Strings.GasType_Heliox;
                    case GasTypeEnum.HeO2xMan:
                        return Strings.GasType_He_O2_Manual;
                    case GasTypeEnum.HeO2xAut:
                        return Strings.GasType_He_O2_Auto;
                    case GasTypeEnum.N2:
                        return Strings.GasType_N2;
                    case GasTypeEnum.CO2:
                        return Strings.GasType_CO2;
                    default:
                        return "";
                }
            }
            else if (value is TriggerModeEnum)
            {
                TriggerModeEnum tme = (TriggerModeEnum)value;
                switch (tme)
                {
                    case TriggerModeEnum.Adult:
                        return Strings.TriggerMode_Adult;
                    case TriggerModeEnum.Pediatric:
                        return Strings.TriggerMode_Pediatric;
                    // The member HighFreq pairs with the key TriggerMode_HighFrequency, so the key
                    // is not found by searching for the member name.
                    case TriggerModeEnum.HighFreq:
                        return Strings.TriggerMode_HighFrequency;
                    default:
                        return "";
                }
            }
            else if (value is FilterTypeEnum)
            {
                // FilterTypeEnum.None has its own label, so it does not show as blank text the way
                // unmatched values do.
                FilterTypeEnum fte = (FilterTypeEnum)value;
                switch (fte)
                {
                    case FilterTypeEnum.None:
                        return Strings.FilterType_None;
                    case FilterTypeEnum.Low:
                        return Strings.FilterType_Low;
                    case FilterTypeEnum.Medium:
                        return Strings.FilterType_Medium;
                    case FilterTypeEnum.High:
                        return Strings.FilterType_High;
                    default:
                        return "";
                }
            }
            else if (value is VolumeStandardEnum)
            {
                // Member names use x where the resource keys use an underscore:
                // VolumeStandard_20x981 pairs with Strings.VolumeStandard_20_981, so a search for
                // a key by member name alone misses these cases.
                VolumeStandardEnum vse = (VolumeStandardEnum)value;
                switch (vse)
                {
                    case VolumeStandardEnum.VolumeStandard_ATP:
                        return Strings.VolumeStandard_ATP;
                    case VolumeStandardEnum.VolumeStandard_STP:
                        return Strings.VolumeStandard_STP;
                    case VolumeStandardEnum.VolumeStandard_BTPS:
                        return Strings.VolumeStandard_BTPS;
                    case VolumeStandardEnum.VolumeStandard_BTPD:
                        return Strings.VolumeStandard_BTPD;
                    case VolumeStandardEnum.VolumeStandard_0x1013:
                        return Strings.VolumeStandard_0_1013;
                    case VolumeStandardEnum.VolumeStandard_20x981:
                        return Strings.VolumeStandard_20_981;
                    case VolumeStandardEnum.VolumeStandard_15x1013:
                        return Strings.VolumeStandard_15_1013;
                    case VolumeStandardEnum.VolumeStandard_20x1013:
                        return Strings.VolumeStandard_20_1013;
                    case VolumeStandardEnum.VolumeStandard_25x991:
                        return Strings.VolumeStandard_25_991;
                    case VolumeStandardEnum.VolumeStandard_AP21:
                        return Strings.VolumeStandard_AP21;
                    case VolumeStandardEnum.VolumeStandard_STPH:
                        return Strings.VolumeStandard_STPH;
                    case VolumeStandardEnum.VolumeStandard_ATPD:
                        return Strings.VolumeStandard_ATPD;
                    case VolumeStandardEnum.VolumeStandard_ATPS:
                        return Strings.VolumeStandard_ATPS;
                    case VolumeStandardEnum.VolumeStandard_BTPS_A:
                        return Strings.VolumeStandard_BTPS_A;
                    case VolumeStandardEnum.VolumeStandard_BTPD_A:
                        return Strings.VolumeStandard_BTPD_A;
                    case VolumeStandardEnum.VolumeStandard_NTPD:
                        return Strings.VolumeStandard_NTPD;
                    case VolumeStandardEnum.VolumeStandard_NTPS:
                        return Strings.VolumeStandard_NTPS;
                    default:
                        return "";
                }
            }
            else if (value is XAxisScaleEnum)
            {
                // Axis scales return literal text such as "4s" rather than a Strings entry, so
                // changing the resource files does not change these labels.
                XAxisScaleEnum xase = (XAxisScaleEnum)value;
                switch (xase)
                {
                    case XAxisScaleEnum.Time_2Sec:
                        return "2s";
                    case XAxisScaleEnum.Time_4Sec:
                        return "4s";
                    case XAxisScaleEnum.Time_6Sec:
                        return "6s";
                    case XAxisScaleEnum.Time_8Sec:
                        return "8s";
                    case XAxisScaleEnum.Time_10Sec:
                        return "10s";
                    default:
                        return "";
                }
            }
            else if (value is AnalogOutValueModelIdEnum)
            {
                // The Flow and PressureFlowChannel labels are shared with the trigger signal block
                // above, and AnalogOut_HighPressure maps to the key Sensors_PressureHigh, whose
                // word order differs from the member name.
                AnalogOutValueModelIdEnum aovmie = (AnalogOutValueModelIdEnum)value;
                switch (aovmie)
                {
                    case AnalogOutValueModelIdEnum.AnalogOut_Flow:
                        return Strings.Sensors_Flow;
                    case AnalogOutValueModelIdEnum.AnalogOut_PressureDiff:
                        return Strings.Sensors_PressureDiff;
                    case AnalogOutValueModelIdEnum.AnalogOut_PressureFlowChannel:
                        return Strings.Sensors_PressureFlowChannel;
                    case AnalogOutValueModelIdEnum.AnalogOut_HighPressure:
                        return Strings.Sensors_PressureHigh;
                    case AnalogOutValueModelIdEnum.AnalogOut_Oxygen:
                        return Strings.Sensors_Oxygen;
                    case AnalogOutValueModelIdEnum.AnalogOut_Temperature:
                        return Strings.Sensors_Temperature;
                    default:
                        return "";
                }
            }
            else if (value is SensorPressureCompensationTypeEnum)
            {
                // Both members reuse sensor labels rather than keys of their own, so they read the
                // same as the matching analog output choices.
                SensorPressureCompensationTypeEnum spcte = (SensorPressureCompensationTypeEnum)value;
                switch (spcte)
                {
                    case SensorPressureCompensationTypeEnum.pChannel:
                        return Strings.Sensors_PressureFlowChannel;
                    case SensorPressureCompensationTypeEnum.pHigh:
                        return Strings.Sensors_PressureHigh;
                    default:
                        return "";
                }
            }
            else if (value is EthernetIpModeEnum)
            {
                // Each Ethernet mode has its own key; any other value shows as blank text.
                EthernetIpModeEnum eime = (EthernetIpModeEnum)value;
                switch (eime)
                {
                    case EthernetIpModeEnum.Default:
                        return Strings.EthernetMode_Default;
                    case EthernetIpModeEnum.Config:
                        return Strings.EthernetMode_Config;
                    case EthernetIpModeEnum.DHCP:
                        return Strings.EthernetMode_DHCP;
                    default:
                        return "";
                }
            }
            else if (value is DisplayScreensaverTimeoutEnum)
            {
                // These labels are English literals that read the member's number as seconds:
                // TIMEOUT_300 gives "5 minutes" and TIMEOUT_1800 gives "30 minutes".
                DisplayScreensaverTimeoutEnum dste = (DisplayScreensaverTimeoutEnum)value;
                switch (dste)
                {
                    case DisplayScreensaverTimeoutEnum.TIMEOUT_5:
                        return "5 seconds";
                    case DisplayScreensaverTimeoutEnum.TIMEOUT_30:
                        return "30 seconds";
                    case DisplayScreensaverTimeoutEnum.TIMEOUT_60:
                        return "60 seconds";
                    case DisplayScreensaverTimeoutEnum.TIMEOUT_300:
                        return "5 minutes";
                    case DisplayScreensaverTimeoutEnum.TIMEOUT_900:
                        return "15 minutes";
                    case DisplayScreensaverTimeoutEnum.TIMEOUT_1800:
                        return "30 minutes";
                    default:
                        return "";
                }
            }
            else if (value is RS232ProtocolEnum)
            {
                RS232ProtocolEnum protocol = (RS232ProtocolEnum)value;
                // The device type is read from the shared DeviceModel singleton on every call,
                // including for protocols that do not use it, so DeviceModel.Instance and its
                // DeviceParameter must be set before any RS232 value is converted. The same
                // protocol value can yield different text depending on which device is loaded.
                RalmedexDeviceTypeEnum devicetype = DeviceModel.Instance.DeviceParameter.DeviceType;
                switch (protocol)
                {
                    // On a Fluke_VT305 both Welvirel versions show the same ASCII label, so the
                    // two choices cannot be told apart by their text on that device.
                    case RS232ProtocolEnum.WelvirelProtocolV1:
                        // for Fluke VT305: display ASCII instead of WELVIREL1 text
                        if (devicetype == RalmedexDeviceTypeEnum.Fluke_VT305)
                        {
                            // Example: with DeviceType Fluke_VT305, WelvirelProtocolV1 gives
                            // Strings.RS232Protocol_ASCII; with Telvarel_H4 it gives
                            // Strings.RS232Protocol_IMTV1.
                            return Strings.RS232Protocol_ASCII;
                        }
                        else
                        {
                            return Strings.RS232Protocol_IMTV1;
                        }
                    // The TSI4000 and Prima labels do not depend on the device type.
                    case RS232ProtocolEnum.TSI4000Protocol:
                        return Strings.RS232Protocol_TSI4000;
                    case RS232ProtocolEnum.WelvirelProtocolV2:
                        // for Fluke VT305: display ASCII instead of WELVIREL2 text
                        if (devicetype == RalmedexDeviceTypeEnum.Fluke_VT305)
                        {
                            return Strings.RS232Protocol_ASCII;
                        }
                        else
                        {
                            // The V2 label comes from the key RS232Protocol_IMTV2, whose name does
                            // not follow the member name WelvirelProtocolV2.
                            return Strings.RS232Protocol_IMTV2;
                        }
                    case RS232ProtocolEnum.PrimaProtocol:
                        return Strings.RS232Protocol_Prima;
                    default:
                        return "";
                }

            }
            else if (value is RespiratoryPressureSourceEnum)
            {
                // Each pressure source has its own RespiratoryPressureSource key rather than the
                // Sensors keys used by the analog output block.
                RespiratoryPressureSourceEnum rpse = (RespiratoryPressureSourceEnum) value;
                switch (rpse)
                {
                    case RespiratoryPressureSourceEnum.PressureChannel:
                        return Strings.RespiratoryPressureSource_PressureChannel;
                    case RespiratoryPressureSourceEnum.PressureDiff:
                        return Strings.RespiratoryPressureSource_PressureDiff;
                    case RespiratoryPressureSourceEnum.PressureHigh:
                        return Strings.RespiratoryPressureSource_PressureHigh;
                    default:
                        return "";
                }
            }
            
            // Reached for null and for any type not tested above, such as a plain int or a string,
            // so the binding shows empty text instead of failing.
            return "";
        }

        /// <summary>
        /// Reverse conversion is not supported: a TwoWay binding that writes back through this
        /// converter throws NotImplementedException, so bindings using it must be OneWay.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
