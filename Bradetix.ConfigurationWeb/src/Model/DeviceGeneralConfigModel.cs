/*
 * Holds the general settings of one connected device for data binding and keeps them in step with
 * the device in both directions. Values reported by DeviceConfigRemoteObject arrive in
 * OnDevicePropertyChanged, which copies them into the public properties. Every setter that sees a
 * new value raises PropertyChanged and then hands the property name to SendDataToDevice, which
 * calls the matching Send method on the same remote object, so a user edit and an incoming device
 * value take the same path. Some flags also refresh derived display text, the ActiveOptions
 * summary or the choice lists that depend on them, and those derived notifications never reach the
 * device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;

using Welvirel.Base.Remoting;

using Bradetix.ProfileEditor.Resources;
using Bradetix.ConfigurationWeb.Remoting;


namespace Bradetix.ConfigurationWeb.Model
{
    /// <summary>
    /// The string constants below serve both as PropertyChanged names and as the keys
    /// SendDataToDevice switches on, so each must equal the name of its property exactly, or
    /// bindings will not refresh and the device send will not match.
    /// </summary>
    public class DeviceGeneralConfigModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Names of the stored settings; most of them have a case in SendDataToDevice, so raising
        /// one both updates bindings and sends that setting to the device.
        /// </summary>
        public const string PROPERTY_SCALE_X_AXIS = "ScaleXAxis";
        public const string PROPERTY_ANALOG_OUT1_VM_ID = "AnalogOut1ValueModelId";
        public const string PROPERTY_ANALOG_OUT2_VM_ID = "AnalogOut2ValueModelId";
        public const string PROPERTY_OWNER_NAME = "OwnerName";
        public const string PROPERTY_COMPANY_NAME = "CompanyName";
        public const string PROPERTY_ETHERNET_IP_MODE = "EthernetIpMode";
        public const string PROPERTY_ETHERNET_IP_ADDR = "EthernetIpAddr";
        public const string PROPERTY_ETHERNET_IP_MASK = "EthernetIpMask";
        public const string PROPERTY_SCREEN_ROTATION_LOCKED = "ScreenRotationLocked";
        public const string PROPERTY_PRESSURE_COMPENSATION_TYPE = "PressureCompensationType";
        public const string PROPERTY_FILTER_TYPE = "FilterType";
        public const string PROPERTY_TRIGGER_MODE = "TriggerMode";
        public const string PROPERTY_GAS_TYPE = "GasType";
        public const string PROPERTY_VOLUME_STANDARD = "VolumeStandard";
        public const string PROPERTY_GASTYPE_OXYGENCONCENTRATION = "GasTypeOxygenConcentration";
        public const string PROPERTY_HUMIDITY = "Humidity";
        public const string PROPERTY_BASEFLOW_ENABLED = "BaseFlowEnabled";
        public const string PROPERTY_BASEFLOW_VALUE = "BaseFlowValue";
        public const string PROPERTY_OPTION_OXYGEN_ENABLED = "OxygenOptionEnabled";
        public const string PROPERTY_OPTION_MONITORING_ENABLED = "MonitoringOptionEnabled";
        public const string PROPERTY_DISPLAY_DIMMING_ENABLED = "DisplayDimmingEnabled";
        public const string PROPERTY_DISPLAY_DIMMING_TIMEOUT = "DisplayDimmingTimeout";
        public const string PROPERTY_DISPLAY_OFF_ENABLED = "DisplayOffEnabled";
        public const string PROPERTY_DISPLAY_OFF_TIMEOUT = "DisplayOffTimeout";
        public const string PROPERTY_OPTION_TSI4000PROTOCOL_ENABLED = "TSI4000ProtocolOptionEnabled";
        public const string PROPERTY_RS232_PROTOCOL = "RS232Protocol";
        public const string PROPERTY_OPTION_FLOWLAB_ENABLED = "FlowLabOptionEnabled";
        public const string PROPERTY_MASS_STORAGE_ENABLED = "MassStorageEnabled";
        public const string PROPERTY_RESPIRATORY_PRESSURE_SOURCE = "RespiratoryPressureSource";
        public const string PROPERTY_ACTIVE_OPTIONS = "ActiveOptions";

        /// <summary>
        /// Names of the derived display-text properties; SendDataToDevice has no case for them, so
        /// their notifications only reach bindings.
        /// </summary>
        public const string PROPERTY_SCREEN_ROTATION_LOCKED_TEXT = "ScreenRotationLockedText";
        public const string PROPERTY_BASEFLOW_ENABLED_TEXT = "BaseFlowEnabledText";
        public const string PROPERTY_DISPLAY_DIMMING_ENABLED_TEXT = "DisplayDimmingEnabledText";
        public const string PROPERTY_DISPLAY_OFF_ENABLED_TEXT = "DisplayOffEnabledText";
        public const string PROPERTY_MASS_STORAGE_ENABLED_TEXT = "MassStorageEnabledText";

        /// <summary>
        /// Names of list properties, raised through NotifyPropertyChangedWebOnly so a bound
        /// selector re-reads its items; GasTypeList and RS232ProtocolList are raised this way when
        /// their option flags change.
        /// </summary>
        public const string LIST_GAS_TYPE = "GasTypeList";
        public const string LIST_VOLUME_STANDARD = "VolumeStandardList";
        public const string LIST_X_AXIS_SCALE = "XAxisScaleList";
        public const string LIST_FILTER_TYPE = "FilterTypeList";
        public const string LIST_ANALOG_OUT_VALUE_MODEL_ID = "AnalogOutValueModelIdList";
        public const string LIST_PRESSURE_COMPENSATION = "PressureCompensationTypeList";
        public const string LIST_RS232_PROTOCOL = "RS232ProtocolList";

        /// <summary>
        /// Set once in the constructor; it is both the source of incoming device values and the
        /// target of every Send call, so the model cannot work without it.
        /// </summary>
        private DeviceConfigRemoteObject m_remoteObject;

        private XAxisScaleEnum m_scaleXAxis;
        private AnalogOutValueModelIdEnum m_analogOut1ValueModelId;
        private AnalogOutValueModelIdEnum m_analogOut2ValueModelId;
        private string m_ownerName;
        private string m_companyName;
        private EthernetIpModeEnum m_ethernetIpMode;
        private string m_ethernetIpAddr;
        private string m_ethernetSubnetMask;
        private bool m_screenRotationLocked;
        private SensorPressureCompensationTypeEnum m_pressureCompensationType;
        private FilterTypeEnum m_filterType;
        private TriggerModeEnum m_triggerMode;
        private GasTypeEnum m_gasType;
        private VolumeStandardEnum m_volumeStandard;
        private float m_gasTypeOxygenConcentrationPercent;
        private float m_humidityPercent;
        private bool m_baseFlowEnabled;
        private float m_baseFlowValue;
        private bool m_oxygenOptionEnabled;
        private bool m_monitoringOptionEnabled;
        private bool m_displayDimmingEnabled;
        private bool m_displayOffEnabled;
        private DisplayScreensaverTimeoutEnum m_displayDimmingTimeout;
        private DisplayScreensaverTimeoutEnum m_displayOffTimeout;
        private bool m_tsi4000ProtocolOptionEnabled;
        private RS232ProtocolEnum m_rs232Protocol;
        private bool m_flowLabOptionEnabled;
        private bool m_massStorageEnabled;
        private RespiratoryPressureSourceEnum m_respiratoryPressureSource;

        /// <summary>
        /// Has no initial value in the constructor, so ActiveOptions reads null until an option
        /// flag first changes and UpdateActiveOptions runs.
        /// </summary>
        private string m_activeOptions;
        /// <summary>
        /// These text fields hold resource strings that mirror the matching bool flags; the
        /// constructor seeds them and the bool setters refresh them.
        /// </summary>
        private string m_screenRotationLockedText;
        private string m_baseFlowEnabledText;
        private string m_displayDimmingEnabledText;
        private string m_displayOffEnabledText;
        private string m_massStorageEnabledText;

        /// <summary>
        /// Raised for the stored settings and for the derived text and list names; in
        /// NotifyPropertyChanged the handlers run before the device send.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public XAxisScaleEnum ScaleXAxis
        {
            get { return m_scaleXAxis; }
            // Pattern shared by most setters here: an equal value is ignored, so re-applying the
            // same device value neither raises an event nor sends it again. A different value is
            // stored before notifying, so handlers and SendDataToDevice read the new value.
            set
            {
                if (m_scaleXAxis != value)
                {
                    m_scaleXAxis = value;
                    NotifyPropertyChanged(PROPERTY_SCALE_X_AXIS);
                }
            }
        }

        public AnalogOutValueModelIdEnum AnalogOut1ValueModelId
        {
            get { return m_analogOut1ValueModelId; }
            set
            {
                if (m_analogOut1ValueModelId != value)
                {
                    m_analogOut1ValueModelId = value;
                    NotifyPropertyChanged(PROPERTY_ANALOG_OUT1_VM_ID);
                }
            }
        }

        public AnalogOutValueModelIdEnum AnalogOut2ValueModelId
        {
            get { return m_analogOut2ValueModelId; }
            set
            {
                if (m_analogOut2ValueModelId != value)
                {
                    m_analogOut2ValueModelId = value;
                    NotifyPropertyChanged(PROPERTY_ANALOG_OUT2_VM_ID);
                }
            }
        }

        public string OwnerName
        {
            get { return m_ownerName; }
            set
            {
                // The equality check runs before validation, so assigning the current name again
                // never reaches the regex. A null value that differs from the stored one reaches
                // Regex.Replace, which throws ArgumentNullException.
                if (m_ownerName != value)
                {
                    // Additional check for web app to check provided values are valid
                    if (Regex.Replace(value, "[^\x20-\x7F]", string.Empty).Length < value.Length)
                        throw new System.ComponentModel.DataAnnotations.ValidationException("Owner name should not contain any special characters (limited to ASCII characters)!");

                    // Only reached after validation passes, so a rejected name leaves the previous
                    // value in place, raises nothing and sends nothing to the device.
                    m_ownerName = value;
                    NotifyPropertyChanged(PROPERTY_OWNER_NAME);
                }
            }
        }

        public string CompanyName
        {
            get { return m_companyName; }
            set
            {
                // Same validation as OwnerName. A rejected value throws ValidationException and
                // leaves m_companyName unchanged.
                if (m_companyName != value)
                {
                    // Additional check for web app to check provided values are valid
                    if (Regex.Replace(value, "[^\x20-\x7F]", string.Empty).Length < value.Length)
                        throw new System.ComponentModel.DataAnnotations.ValidationException("Company name should not contain any special characters (limited to ASCII characters)!");

                    m_companyName = value;
                    // The device send for this name goes through SendOwnerCompany in
                    // SendDataToDevice.
                    NotifyPropertyChanged(PROPERTY_COMPANY_NAME);
                }
            }
        }

        public EthernetIpModeEnum EthernetIpMode
        {
            get { return m_ethernetIpMode; }
            set
            {
                // Unlike the other setters there is no equality check, so every assignment, even
                // of the current mode, raises the event and sends the whole Ethernet configuration
                // again.
                m_ethernetIpMode = value;
                NotifyPropertyChanged(PROPERTY_ETHERNET_IP_MODE);
            }
        }

        public string EthernetIpAddr
        {
            get { return m_ethernetIpAddr; }
            set
            {
                // SendDataToDevice has no case for this name, so a new address is only raised to
                // bindings; it reaches the device when EthernetIpMode is next assigned, which
                // sends mode, address and mask together. A caller changing address and mask should
                // therefore set them before setting the mode.
                if (m_ethernetIpAddr != value)
                {
                    m_ethernetIpAddr = value;
                    NotifyPropertyChanged(PROPERTY_ETHERNET_IP_ADDR);
                }
            }
        }

        public string EthernetIpMask
        {
            get { return m_ethernetSubnetMask; }
            set
            {
                // Like the address, the mask is only sent as part of the EthernetIpMode send.
                if (m_ethernetSubnetMask != value)
                {
                    m_ethernetSubnetMask = value;
                    NotifyPropertyChanged(PROPERTY_ETHERNET_IP_MASK);
                }
            }
        }

        public bool ScreenRotationLocked
        {
            get { return m_screenRotationLocked; }
            set
            {
                if (m_screenRotationLocked != value)
                {
                    m_screenRotationLocked = value;
                    NotifyPropertyChanged(PROPERTY_SCREEN_ROTATION_LOCKED);

                    // The text is updated after the flag's own notification, so bindings and the
                    // device send see the flag first. The text setter has its own equality check
                    // and no send case, so this step only refreshes bindings.
                    if (m_screenRotationLocked)
                        ScreenRotationLockedText = Strings.Locked;
                    else
                        ScreenRotationLockedText = Strings.Unlocked;
                }
            }
        }

        public SensorPressureCompensationTypeEnum PressureCompensationType
        {
            get { return m_pressureCompensationType; }
            set
            {
                if (m_pressureCompensationType != value)
                {
                    m_pressureCompensationType = value;
                    NotifyPropertyChanged(PROPERTY_PRESSURE_COMPENSATION_TYPE);
                }
            }
        }

        public FilterTypeEnum FilterType
        {
            get { return m_filterType; }
            set
            {
                if (m_filterType != value)
                {
                    m_filterType = value;
                    NotifyPropertyChanged(PROPERTY_FILTER_TYPE);
                }
            }
        }

        public TriggerModeEnum TriggerMode
        {
            get { return m_triggerMode; }
            set
            {
                if (m_triggerMode != value)
                {
                    m_triggerMode = value;
                    NotifyPropertyChanged(PROPERTY_TRIGGER_MODE);
                }
            }
        }

        public GasTypeEnum GasType
        {
            get { return m_gasType; }
            set
            {
                if (m_gasType != value)
                {
                    m_gasType = value;
                    NotifyPropertyChanged(PROPERTY_GAS_TYPE);
                }
            }
        }

        public VolumeStandardEnum VolumeStandard
        {
            get { return m_volumeStandard; }
            set
            {
                if (m_volumeStandard != value)
                {
                    m_volumeStandard = value;
                    NotifyPropertyChanged(PROPERTY_VOLUME_STANDARD);
                }
            }
        }

        public float GasTypeOxygenConcentration
        {
            get { return m_gasTypeOxygenConcentrationPercent; }
            set
            {
                // Uses exact float equality, so 21.0 against 21.000001 counts as a change and is
                // raised and sent, while the same float value arriving twice is ignored.
                if (m_gasTypeOxygenConcentrationPercent != value)
                {
                    m_gasTypeOxygenConcentrationPercent = value;
                    NotifyPropertyChanged(PROPERTY_GASTYPE_OXYGENCONCENTRATION);
                }
            }
        }

        public float Humidity
        {
            get { return m_humidityPercent; }
            set
            {
                if (m_humidityPercent != value)
                {
                    m_humidityPercent = value;
                    NotifyPropertyChanged(PROPERTY_HUMIDITY);
                }
            }
        }

        public bool BaseFlowEnabled
        {
            get { return m_baseFlowEnabled; }
            set
            {
                if (m_baseFlowEnabled != value)
                {
                    m_baseFlowEnabled = value;
                    NotifyPropertyChanged(PROPERTY_BASEFLOW_ENABLED);

                    // Keeps BaseFlowEnabledText in step with the flag; it only changes when the
                    // flag itself changes, which is why the constructor seeds the text.
                    if (m_baseFlowEnabled)
                        BaseFlowEnabledText = Strings.Enabled;
                    else
                        BaseFlowEnabledText = Strings.Disabled;
                }
            }
        }

        public float BaseFlowValue
        {
            get { return m_baseFlowValue; }
            set
            {
                if (m_baseFlowValue != value)
                {
                    m_baseFlowValue = value;
                    NotifyPropertyChanged(PROPERTY_BASEFLOW_VALUE);
                }
            }
        }

        public bool OxygenOptionEnabled
        {
            get { return m_oxygenOptionEnabled; }
            // Private setter: within this class only OnDevicePropertyChanged assigns it. The
            // option flags have no case in SendDataToDevice, so this value is never sent back to
            // the device.
            private set
            {
                if (m_oxygenOptionEnabled != value)
                {
                    m_oxygenOptionEnabled = value;
                    NotifyPropertyChanged(PROPERTY_OPTION_OXYGEN_ENABLED);
                    // The summary text is rebuilt first, then the gas type list and GasType are
                    // re-raised so a selector shows or hides the automatic oxygen entries.
                    UpdateActiveOptions();
                    UpdateGasTypeList();
                }
            }
        }

        public bool MonitoringOptionEnabled
        {
            get { return m_monitoringOptionEnabled; }
            set
            {
                // Public setter, but there is no send case for this name, so setting it locally
                // only changes ActiveOptions and what bindings show.
                if (m_monitoringOptionEnabled != value)
                {
                    m_monitoringOptionEnabled = value;
                    NotifyPropertyChanged(PROPERTY_OPTION_MONITORING_ENABLED);
                    UpdateActiveOptions();
                }
            }
        }

        public bool DisplayDimmingEnabled
        {
            get { return m_displayDimmingEnabled; }
            set
            {
                if (m_displayDimmingEnabled != value)
                {
                    m_displayDimmingEnabled = value;
                    NotifyPropertyChanged(PROPERTY_DISPLAY_DIMMING_ENABLED);

                    // Same pattern as BaseFlowEnabled: the text follows the flag and is not sent
                    // to the device.
                    if (m_displayDimmingEnabled)
                        DisplayDimmingEnabledText = Strings.Enabled;
                    else
                        DisplayDimmingEnabledText = Strings.Disabled;
                }
            }
        }

        public DisplayScreensaverTimeoutEnum DisplayDimmingTimeout
        {
            get { return m_displayDimmingTimeout; }
            set
            {
                if (m_displayDimmingTimeout != value)
                {
                    m_displayDimmingTimeout = value;
                    NotifyPropertyChanged(PROPERTY_DISPLAY_DIMMING_TIMEOUT);
                }
            }
        }

        public bool DisplayOffEnabled
        {
            get { return m_displayOffEnabled; }
            set
            {
                if (m_displayOffEnabled != value)
                {
                    m_displayOffEnabled = value;
                    NotifyPropertyChanged(PROPERTY_DISPLAY_OFF_ENABLED);

                    // Keeps DisplayOffEnabledText in step with the flag, after the flag itself has
                    // been raised and sent.
                    if (m_displayOffEnabled)
                        DisplayOffEnabledText = Strings.Enabled;
                    else
                        DisplayOffEnabledText = Strings.Disabled;
                }
            }
        }

        public DisplayScreensaverTimeoutEnum DisplayOffTimeout
        {
            get { return m_displayOffTimeout; }
            set
            {
                if (m_displayOffTimeout != value)
                {
                    m_displayOffTimeout = value;
                    NotifyPropertyChanged(PROPERTY_DISPLAY_OFF_TIMEOUT);
                }
            }
        }

        public bool TSI4000ProtocolOptionEnabled
        {
            get { return m_tsi4000ProtocolOptionEnabled; }
            set
            {
                if (m_tsi4000ProtocolOptionEnabled != value)
                {
                    m_tsi4000ProtocolOptionEnabled = value;
                    NotifyPropertyChanged(PROPERTY_OPTION_TSI4000PROTOCOL_ENABLED);
                    // After the summary, the RS232 protocol list is re-raised; a binding that
                    // re-reads RS232ProtocolList gains or loses the TSI4000Protocol entry, and
                    // that getter may also switch RS232Protocol.
                    UpdateActiveOptions();
                    UpdateRS232ProtocolList();
                }
            }
        }

        public RS232ProtocolEnum RS232Protocol
        {
            get { return m_rs232Protocol; }
            set
            {
                // Incoming device values and selections made from RS232ProtocolList both pass
                // through here and are sent with SendRS232Protocol.
                if (m_rs232Protocol != value)
                {
                    m_rs232Protocol = value;
                    NotifyPropertyChanged(PROPERTY_RS232_PROTOCOL);
                }
            }
        }

        public bool FlowLabOptionEnabled
        {
            get { return m_flowLabOptionEnabled; }
            set
            {
                if (m_flowLabOptionEnabled != value)
                {
                    m_flowLabOptionEnabled = value;
                    NotifyPropertyChanged(PROPERTY_OPTION_FLOWLAB_ENABLED);
                    UpdateActiveOptions();
                }
            }
        }

        public bool MassStorageEnabled
        {
            get { return m_massStorageEnabled; }
            set
            {
                if (m_massStorageEnabled != value)
                {
                    m_massStorageEnabled = value;
                    NotifyPropertyChanged(PROPERTY_MASS_STORAGE_ENABLED);

                    // Same text pattern as the other enabled flags; MassStorageEnabled itself is
                    // sent, its text is not.
                    if (m_massStorageEnabled)
                        MassStorageEnabledText = Strings.Enabled;
                    else
                        MassStorageEnabledText = Strings.Disabled;
                }
            }
        }

        public RespiratoryPressureSourceEnum RespiratoryPressureSource
        {
            get { return m_respiratoryPressureSource; }
            set
            {
                if (m_respiratoryPressureSource != value)
                {
                    m_respiratoryPressureSource = value;
                    NotifyPropertyChanged(PROPERTY_RESPIRATORY_PRESSURE_SOURCE);
                }
            }
        }

        public string ActiveOptions
        {
            get { return m_activeOptions; }
            // Private setter fed only by UpdateActiveOptions; the equality check keeps an
            // unchanged summary from raising an event.
            private set
            {
                if (m_activeOptions != value)
                {
                    m_activeOptions = value;
                    NotifyPropertyChanged(PROPERTY_ACTIVE_OPTIONS);
                }
            }
        }

        public string ScreenRotationLockedText
        {
            get { return m_screenRotationLockedText; }
            private set
            {
                if (m_screenRotationLockedText != value)
                {
                    m_screenRotationLockedText = value;
                    NotifyPropertyChanged(PROPERTY_SCREEN_ROTATION_LOCKED_TEXT);
                }
            }
        }

        public string BaseFlowEnabledText
        {
            get { return m_baseFlowEnabledText; }
            private set
            {
                if (m_baseFlowEnabledText != value)
                {
                    m_baseFlowEnabledText = value;
                    NotifyPropertyChanged(PROPERTY_BASEFLOW_ENABLED_TEXT);
                }
            }
        }

        public string DisplayDimmingEnabledText
        {
            get { return m_displayDimmingEnabledText; }
            private set
            {
                if (m_displayDimmingEnabledText != value)
                {
                    m_displayDimmingEnabledText = value;
                    NotifyPropertyChanged(PROPERTY_DISPLAY_DIMMING_ENABLED_TEXT);
                }
            }
        }

        public string DisplayOffEnabledText
        {
            get { return m_displayOffEnabledText; }
            private set
            {
                if (m_displayOffEnabledText != value)
                {
                    m_displayOffEnabledText = value;
                    NotifyPropertyChanged(PROPERTY_DISPLAY_OFF_ENABLED_TEXT);
                }
            }
        }

        public string MassStorageEnabledText
        {
            get { return m_massStorageEnabledText; }
            private set
            {
                if (m_massStorageEnabledText != value)
                {
                    m_massStorageEnabledText = value;
                    NotifyPropertyChanged(PROPERTY_MASS_STORAGE_ENABLED_TEXT);
                }
            }
        }

        /// <summary>
        /// Built fresh on every read from OxygenOptionEnabled. Without the option it has 6 entries;
        /// with it 8, each automatic variant placed right after its manual one: Air, AirO2xMan,
        /// AirO2xAut, N2OxO2xMan, N2OxO2xAut, Heliox, N2, CO2.
        /// </summary>
        public List<GasTypeEnum> GasTypeList
        {
            get
            {
                List<GasTypeEnum> lTmp;

                lTmp = new List<GasTypeEnum>();
                lTmp.Add(GasTypeEnum.Air);
                lTmp.Add(GasTypeEnum.AirO2xMan);
                if (OxygenOptionEnabled)
                    lTmp.Add(GasTypeEnum.AirO2xAut);
                lTmp.Add(GasTypeEnum.N2OxO2xMan);
                if (OxygenOptionEnabled)
                    lTmp.Add(GasTypeEnum.N2OxO2xAut);
                lTmp.Add(GasTypeEnum.Heliox);
                lTmp.Add(GasTypeEnum.N2);
                lTmp.Add(GasTypeEnum.CO2);

                return lTmp;
            }
        }

        /// <summary>
        /// The same order as GasTypeList but without Heliox, N2 and CO2, so it holds 3 entries
        /// without the oxygen option and 5 with it.
        /// </summary>
        public List<GasTypeEnum> GasTypeListH3
        {
            get
            {
                List<GasTypeEnum> lTmp;

                lTmp = new List<GasTypeEnum>();
                lTmp.Add(GasTypeEnum.Air);
                lTmp.Add(GasTypeEnum.AirO2xMan);
                if (OxygenOptionEnabled)
                    lTmp.Add(GasTypeEnum.AirO2xAut);
                lTmp.Add(GasTypeEnum.N2OxO2xMan);
                if (OxygenOptionEnabled)
                    lTmp.Add(GasTypeEnum.N2OxO2xAut);

                return lTmp;
            }
        }

        /// <summary>
        /// A new list of 17 entries is returned on each read, so a caller that changes the returned
        /// list does not affect later reads.
        /// </summary>
        public List<VolumeStandardEnum> VolumeStandardList
        {
            get
            {
                return new List<VolumeStandardEnum>
                {
                    VolumeStandardEnum.VolumeStandard_ATP,
                    VolumeStandardEnum.VolumeStandard_ATPD,
                    VolumeStandardEnum.VolumeStandard_ATPS,
                    VolumeStandardEnum.VolumeStandard_AP21,
                    VolumeStandardEnum.VolumeStandard_STP,
                    VolumeStandardEnum.VolumeStandard_STPH,
                    VolumeStandardEnum.VolumeStandard_BTPS,
                    VolumeStandardEnum.VolumeStandard_BTPS_A,
                    VolumeStandardEnum.VolumeStandard_BTPD,
                    VolumeStandardEnum.VolumeStandard_BTPD_A,
                    VolumeStandardEnum.VolumeStandard_0x1013,
                    VolumeStandardEnum.VolumeStandard_20x981,
                    VolumeStandardEnum.VolumeStandard_15x1013,
                    VolumeStandardEnum.VolumeStandard_25x991,
                    VolumeStandardEnum.VolumeStandard_20x1013,
                    VolumeStandardEnum.VolumeStandard_NTPD,
                    VolumeStandardEnum.VolumeStandard_NTPS
                };
            }
        }

        /// <summary>
        /// Holds the first nine entries of VolumeStandardList, ending at VolumeStandard_BTPD, in
        /// the same order.
        /// </summary>
        public List<VolumeStandardEnum> VolumeStandardListH3
        {
            get
            {
                return new List<VolumeStandardEnum>
                {
                    VolumeStandardEnum.VolumeStandard_ATP,
                    VolumeStandardEnum.VolumeStandard_ATPD,
                    VolumeStandardEnum.VolumeStandard_ATPS,
                    VolumeStandardEnum.VolumeStandard_AP21,
                    VolumeStandardEnum.VolumeStandard_STP,
                    VolumeStandardEnum.VolumeStandard_STPH,
                    VolumeStandardEnum.VolumeStandard_BTPS,
                    VolumeStandardEnum.VolumeStandard_BTPS_A,
                    VolumeStandardEnum.VolumeStandard_BTPD
                };
            }
        }

        /// <summary>
        /// Fixed choices offered for ScaleXAxis; the model does not check that a device value is
        /// one of them.
        /// </summary>
        public List<XAxisScaleEnum> XAxisScaleList
        {
            get
            {
                return new List<XAxisScaleEnum>
                {
                    XAxisScaleEnum.Time_2Sec,
                    XAxisScaleEnum.Time_4Sec,
                    XAxisScaleEnum.Time_6Sec,
                    XAxisScaleEnum.Time_8Sec,
                    XAxisScaleEnum.Time_10Sec
                };
            }
        }

        public List<FilterTypeEnum> FilterTypeList
        {
            get
            {
                return new List<FilterTypeEnum>
                {
                    FilterTypeEnum.None,
                    FilterTypeEnum.Low,
                    FilterTypeEnum.Medium,
                    FilterTypeEnum.High
                };
            }
        }

        /// <summary>
        /// Six fixed choices shared by both analog outputs; AnalogOut1ValueModelId and
        /// AnalogOut2ValueModelId may hold the same entry.
        /// </summary>
        public List<AnalogOutValueModelIdEnum> AnalogOutValueModelIdList
        {
            get
            {
                return new List<AnalogOutValueModelIdEnum>
                {
                    AnalogOutValueModelIdEnum.AnalogOut_Flow, 
                    AnalogOutValueModelIdEnum.AnalogOut_PressureDiff, 
                    AnalogOutValueModelIdEnum.AnalogOut_PressureFlowChannel,
                    AnalogOutValueModelIdEnum.AnalogOut_HighPressure,
                    AnalogOutValueModelIdEnum.AnalogOut_Oxygen,
                    AnalogOutValueModelIdEnum.AnalogOut_Temperature
                };
            }
        }

        public List<SensorPressureCompensationTypeEnum> PressureCompensationTypeList
        {
            get
            {
                return new List<SensorPressureCompensationTypeEnum>
                {
                    SensorPressureCompensationTypeEnum.pChannel, 
                    SensorPressureCompensationTypeEnum.pHigh
                };
            }
        }

        /// <summary>
        /// Choices for EthernetIpMode; picking one sends mode, address and mask to the device
        /// together.
        /// </summary>
        public List<EthernetIpModeEnum> EthernetIpModeList
        {
            get
            {
                return new List<EthernetIpModeEnum>
                {
                    EthernetIpModeEnum.Default,
                    EthernetIpModeEnum.Config,
                    EthernetIpModeEnum.DHCP
                };
            }
        }

        /// <summary>
        /// DisplayDimmingTimeoutList and DisplayOffTimeoutList return the same six values in the
        /// same order.
        /// </summary>
        public List<DisplayScreensaverTimeoutEnum> DisplayDimmingTimeoutList
        {
            get
            {
                return new List<DisplayScreensaverTimeoutEnum>
                {
                    DisplayScreensaverTimeoutEnum.TIMEOUT_5,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_30,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_60,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_300,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_900,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_1800
                };
            }
        }

        public List<DisplayScreensaverTimeoutEnum> DisplayOffTimeoutList
        {
            get
            {
                return new List<DisplayScreensaverTimeoutEnum>
                {
                    DisplayScreensaverTimeoutEnum.TIMEOUT_5,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_30,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_60,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_300,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_900,
                    DisplayScreensaverTimeoutEnum.TIMEOUT_1800
                };
            }
        }

        /// <summary>
        /// Built from DeviceModel.Instance.DeviceParameter.DeviceType each time it is read, so
        /// DeviceParameter must already be set when a binding first reads the list. Fluke_VT305
        /// never gets WelvirelProtocolV1, Telvarel_H4 never gets WelvirelProtocolV2, and only
        /// Telvarel_H5 gets PrimaProtocol. For example, an Telvarel_H4 without the TSI4000 option
        /// offers only WelvirelProtocolV1, and a Fluke_VT305 with the option offers
        /// WelvirelProtocolV2 and TSI4000Protocol. Reading this getter can change RS232Protocol: on
        /// a Fluke_VT305 set to V1, the switch to V2 goes through the setter and is sent to the
        /// device.
        /// </summary>
        public List<RS232ProtocolEnum> RS232ProtocolList
        {
            get
            {
                List<RS232ProtocolEnum> lRS232ProtocolList = new List<RS232ProtocolEnum>();

                RalmedexDeviceTypeEnum dVersion = DeviceModel.Instance.DeviceParameter.DeviceType;

                // Fluke VT305 does not support V1
                if (dVersion != RalmedexDeviceTypeEnum.Fluke_VT305)
                    lRS232ProtocolList.Add(RS232ProtocolEnum.WelvirelProtocolV1);

                // Ralmedex H4 does not support V2
                if (dVersion != RalmedexDeviceTypeEnum.Telvarel_H4)
                    lRS232ProtocolList.Add(RS232ProtocolEnum.WelvirelProtocolV2);

                // The option entry is added for every device type when the flag is set, after the
                // two base protocols and before PrimaProtocol; for example a Telvarel_H5 with the
                // option yields WelvirelProtocolV1, WelvirelProtocolV2, TSI4000Protocol,
                // PrimaProtocol.
                if (TSI4000ProtocolOptionEnabled)
                    lRS232ProtocolList.Add(RS232ProtocolEnum.TSI4000Protocol);

                // H5 is also supporting PrimaProtocol
                if (dVersion == RalmedexDeviceTypeEnum.Telvarel_H5)
                    lRS232ProtocolList.Add(RS232ProtocolEnum.PrimaProtocol);

                // If Fluke VT305 and using V1, change to V2
                if (dVersion == RalmedexDeviceTypeEnum.Fluke_VT305 && RS232Protocol == RS232ProtocolEnum.WelvirelProtocolV1)
                    RS232Protocol = RS232ProtocolEnum.WelvirelProtocolV2;

                // Any protocol correction above has already been applied through the setter by
                // this point, so the returned list and RS232Protocol agree when the binding
                // applies them.
                return lRS232ProtocolList;
            }
        }

        /// <summary>
        /// Fixed choices for RespiratoryPressureSource, which is sent with
        /// SendRespiratoryPressureSource when it changes.
        /// </summary>
        public List<RespiratoryPressureSourceEnum> RespiratoryPressureSourceList
        {
            get
            {
                return new List<RespiratoryPressureSourceEnum>
                {
                    RespiratoryPressureSourceEnum.PressureChannel,
                    RespiratoryPressureSourceEnum.PressureDiff
                };
            }
        }


        /// <summary>
        /// A null remoteObject throws NullReferenceException on the subscription line, before any
        /// field defaults are assigned.
        /// </summary>
        public DeviceGeneralConfigModel(DeviceConfigRemoteObject remoteObject)
        {
            this.m_remoteObject = remoteObject;
            // From here on, device changes raised by the remote object's handler are routed
            // through OnDevicePropertyChanged into this model's setters.
            this.m_remoteObject.PropertyChangedHandler.PropertyChanged += new PropertyChangedEventHandler(OnDevicePropertyChanged);
            // Starting the names at "" means the first device name is compared with an empty
            // string, not null, in the equality checks of the name setters.
            m_ownerName = "";
            m_companyName = "";
            m_ethernetIpAddr = "0.0.0.0";
            m_ethernetSubnetMask = "0.0.0.0";

            // The bool fields all start false and their setters only refresh text on a change, so
            // a device that reports false would otherwise leave these texts null. No one is
            // subscribed yet and the text names have no send case, so nothing is raised or sent
            // here.
            if (BaseFlowEnabled)
                BaseFlowEnabledText = Strings.Enabled;
            else
                BaseFlowEnabledText = Strings.Disabled;
            if (DisplayDimmingEnabled)
                DisplayDimmingEnabledText = Strings.Enabled;
            else
                DisplayDimmingEnabledText = Strings.Disabled;
            if (DisplayOffEnabled)
                DisplayOffEnabledText = Strings.Enabled;
            else
                DisplayOffEnabledText = Strings.Disabled;
            if (ScreenRotationLocked)
                ScreenRotationLockedText = Strings.Locked;
            else
                ScreenRotationLockedText = Strings.Unlocked;
            if (MassStorageEnabled)
                MassStorageEnabledText = Strings.Enabled;
            else
                MassStorageEnabledText = Strings.Disabled;
        }

        /// <summary>
        /// Maps the remote object's "Device…" names onto this model's setters; unknown names fall
        /// through and are ignored. Every assignment goes through the normal setter, so a value
        /// that differs from the stored one is raised to bindings and also passed back to the
        /// matching Send method, while an equal value stops at the equality check.
        /// </summary>
        private void OnDevicePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "DeviceScaleXAxis":
                    ScaleXAxis = m_remoteObject.DeviceScaleXAxis;
                    break;
                case "DeviceAnalogOut1ValueModelId":
                    AnalogOut1ValueModelId = m_remoteObject.DeviceAnalogOut1ValueModelId;
                    break;
                case "DeviceAnalogOut2ValueModelId":
                    AnalogOut2ValueModelId = m_remoteObject.DeviceAnalogOut2ValueModelId;
                    break;
                case "DeviceOwnerName":
                    // If the device name fails the ASCII check, each offending character is
                    // replaced with "?", so "Müller" becomes "M?ller". That value passes the
                    // setter's check and is stored, raised and sent to the device.
                    try
                    {
                        OwnerName = m_remoteObject.DeviceOwnerName;
                    }
                    catch (System.ComponentModel.DataAnnotations.ValidationException)
                    {
                        // If validation exception arises, replace invalid characters
                        // and notify
                        OwnerName = Regex.Replace(m_remoteObject.DeviceOwnerName, "[^\x20-\x7F]", "?");
                    }

                    break;
                case "DeviceCompanyName":
                    // Same replacement as for the owner name; the cleaned value is stored and sent
                    // through SendOwnerCompany.
                    try
                    {
                        CompanyName = m_remoteObject.DeviceCompanyName;
                    }
                    catch (System.ComponentModel.DataAnnotations.ValidationException)
                    {
                        // If validation exception arises, replace invalid characters
                        // and notify
                        CompanyName = Regex.Replace(m_remoteObject.DeviceCompanyName, "[^\x20-\x7F]", "?");
                    }
                    break;
                case "DeviceEthernetIpMode":
                    EthernetIpMode = m_remoteObject.DeviceEthernetIpMode;
                    break;
                case "DeviceEthernetIpAddr":
                    EthernetIpAddr = m_remoteObject.DeviceEthernetIpAddr;
                    break;
                case "DeviceEthernetIpMask":
                    EthernetIpMask = m_remoteObject.DeviceEthernetIpMask;
                    break;
                case "DeviceScreenRotationLocked":
                    ScreenRotationLocked = m_remoteObject.DeviceScreenRotationLocked;
                    break;
                case "DevicePressureCompensationType":
                    PressureCompensationType = m_remoteObject.DevicePressureCompensationType;
                    break;
                case "DeviceFilterType":
                    FilterType = m_remoteObject.DeviceFilterType;
                    break;
                case "DeviceTriggerMode":
                    TriggerMode = m_remoteObject.DeviceTriggerMode;
                    break;
                case "DeviceGasType":
                    GasType = m_remoteObject.DeviceGasType;
                    break;
                case "DeviceVolumeStandard":
                    VolumeStandard = m_remoteObject.DeviceVolumeStandard;
                    break;
                case "DeviceGasTypeOxygenConcentration":
                    GasTypeOxygenConcentration = m_remoteObject.DeviceGasTypeOxygenConcentration;
                    break;
                case "DeviceHumidity":
                    Humidity = m_remoteObject.DeviceHumidity;
                    break;
                case "DeviceBaseFlowEnabled":
                    BaseFlowEnabled = m_remoteObject.DeviceBaseFlowEnabled;
                    break;
                case "DeviceBaseFlowValue":
                    BaseFlowValue = m_remoteObject.DeviceBaseFlowValue;
                    break;
                case "DeviceOxygenOptionEnabled":
                    // The only place OxygenOptionEnabled is assigned, which in turn refreshes
                    // ActiveOptions and the gas type list.
                    OxygenOptionEnabled = m_remoteObject.DeviceOxygenOptionEnabled;
                    break;
                case "DeviceMonitoringOptionEnabled":
                    MonitoringOptionEnabled = m_remoteObject.DeviceMonitoringOptionEnabled;
                    break;
                case "DeviceDisplayDimmingEnabled":
                    DisplayDimmingEnabled = m_remoteObject.DeviceDisplayDimmingEnabled;
                    break;
                case "DeviceDisplayDimmingTimeout":
                    // Any exception thrown in the try block falls back to TIMEOUT_30, which is
                    // then stored and sent to the device like any other value.
                    try
                    {
                        DisplayDimmingTimeout = (DisplayScreensaverTimeoutEnum)m_remoteObject.DeviceDisplayDimmingTimeout;
                    }
                    catch (Exception) // Timeout value invalid
                    {
                        // Use default
                        DisplayDimmingTimeout = DisplayScreensaverTimeoutEnum.TIMEOUT_30;
                    }
                    break;
                case "DeviceDisplayOffEnabled":
                    DisplayOffEnabled = m_remoteObject.DeviceDisplayOffEnabled;
                    break;
                case "DeviceDisplayOffTimeout":
                    // Same fallback as the dimming timeout: any exception leads to TIMEOUT_30
                    // being stored and sent.
                    try
                    {
                        DisplayOffTimeout = (DisplayScreensaverTimeoutEnum)m_remoteObject.DeviceDisplayOffTimeout;
                    }
                    catch (Exception) // Timeout value invalid
                    {
                        // Use default
                        DisplayOffTimeout = DisplayScreensaverTimeoutEnum.TIMEOUT_30;
                    }
                    break;
                case "DeviceTSI4000ProtocolOptionEnabled":
                    // A change here re-raises RS232ProtocolList, so a bound selector re-reads the
                    // allowed protocols.
                    TSI4000ProtocolOptionEnabled = m_remoteObject.DeviceTSI4000ProtocolOptionEnabled;
                    break;
                case "DeviceFlowLabOptionEnabled":
                    FlowLabOptionEnabled = m_remoteObject.DeviceFlowLabOptionEnabled;
                    break;
                case "DeviceMassStorageEnabled":
                    MassStorageEnabled = m_remoteObject.DeviceMassStorageEnabled;
                    break;
                case "DeviceRS232Protocol":
                    // Applied like any other device value; a later read of RS232ProtocolList can
                    // still replace it on a device type that does not allow V1.
                    RS232Protocol = m_remoteObject.DeviceRS232Protocol;
                    break;
                case "DeviceRespiratoryPressureSource":
                    RespiratoryPressureSource = m_remoteObject.DeviceRespiratoryPressureSource;
                    break;
            }
        }

        /// <summary>
        /// Copies the handler to a local first, so a subscriber removed between the null check and
        /// the call cannot cause a NullReferenceException. The device send follows the handlers and
        /// happens even when no one is subscribed; if a handler throws, the send for that change
        /// does not happen.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));

            SendDataToDevice(propertyName);
        }

        /// <summary>
        /// Same event raise without SendDataToDevice; used for list refreshes and for re-raising
        /// GasType or RS232Protocol, so nothing is sent to the device.
        /// </summary>
        private void NotifyPropertyChangedWebOnly(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Names without a case are ignored here: EthernetIpAddr, EthernetIpMask, the option flags,
        /// ActiveOptions and every text or list name. Each call sends the current property value,
        /// read after the setter has stored it.
        /// </summary>
        private void SendDataToDevice(string propertyNameChanged)
        {
            switch (propertyNameChanged)
            {
                case PROPERTY_SCALE_X_AXIS:
                    m_remoteObject.SendScaleXAxis(ScaleXAxis);
                    break;
                case PROPERTY_ANALOG_OUT1_VM_ID:
                    m_remoteObject.SendAnalogOut1ValueModelId(AnalogOut1ValueModelId);
                    break;
                case PROPERTY_ANALOG_OUT2_VM_ID:
                    m_remoteObject.SendAnalogOut2ValueModelId(AnalogOut2ValueModelId);
                    break;
                case PROPERTY_OWNER_NAME:
                    m_remoteObject.SendOwnerName(OwnerName);
                    break;
                case PROPERTY_COMPANY_NAME:
                    m_remoteObject.SendOwnerCompany(CompanyName);
                    break;
                case PROPERTY_ETHERNET_IP_MODE:
                    // Mode, address and mask always travel together; this is the only path by
                    // which address and mask reach the device.
                    m_remoteObject.SendEthernetConfiguration(EthernetIpMode, EthernetIpAddr, EthernetIpMask);
                    break;
                case PROPERTY_SCREEN_ROTATION_LOCKED:
                    m_remoteObject.SendScreenRotationLocked(ScreenRotationLocked);
                    break;
                case PROPERTY_PRESSURE_COMPENSATION_TYPE:
                    m_remoteObject.SendPressureCompensationType(PressureCompensationType);
                    break;
                case PROPERTY_FILTER_TYPE:
                    m_remoteObject.SendFilterType(FilterType);
                    break;
                case PROPERTY_TRIGGER_MODE:
                    m_remoteObject.SendTriggerMode(TriggerMode);
                    break;
                case PROPERTY_GAS_TYPE:
                    m_remoteObject.SendGasType(GasType);
                    break;
                case PROPERTY_VOLUME_STANDARD:
                    m_remoteObject.SendVolumeStandard(VolumeStandard);
                    break;
                case PROPERTY_GASTYPE_OXYGENCONCENTRATION:
                    m_remoteObject.SendGasTypeOxygenConcentration(GasTypeOxygenConcentration);
                    break;
                case PROPERTY_HUMIDITY:
                    m_remoteObject.SendHumidity(Humidity);
                    break;
                case PROPERTY_BASEFLOW_ENABLED:
                    m_remoteObject.SendBaseFlowEnabled(BaseFlowEnabled);
                    break;
                case PROPERTY_BASEFLOW_VALUE:
                    m_remoteObject.SendBaseFlowValue(BaseFlowValue);
                    break;
                case PROPERTY_DISPLAY_DIMMING_ENABLED:
                    m_remoteObject.SendDisplayDimmingEnabled(DisplayDimmingEnabled);
                    break;
                case PROPERTY_DISPLAY_DIMMING_TIMEOUT:
                    // The timeout enum is sent as its underlying numeric value cast to uint; the
                    // off timeout below is sent the same way.
                    m_remoteObject.SendDisplayDimmingTimeout((uint)DisplayDimmingTimeout);
                    break;
                case PROPERTY_DISPLAY_OFF_ENABLED:
                    m_remoteObject.SendDisplayOffEnabled(DisplayOffEnabled);
                    break;
                case PROPERTY_DISPLAY_OFF_TIMEOUT:
                    m_remoteObject.SendDisplayOffTimeout((uint)DisplayOffTimeout);
                    break;
                case PROPERTY_RS232_PROTOCOL:
                    m_remoteObject.SendRS232Protocol(RS232Protocol);
                    break;
                case PROPERTY_MASS_STORAGE_ENABLED:
                    m_remoteObject.SendMassStorageEnabled(MassStorageEnabled);
                    break;
                case PROPERTY_RESPIRATORY_PRESSURE_SOURCE:
                    m_remoteObject.SendRespiratoryPressureSource(RespiratoryPressureSource);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the summary in a fixed order: oxygen, monitoring, protocol, FlowLab. With
        /// oxygen and FlowLab enabled the result is the two resource strings joined by ", "; with
        /// none enabled it is an empty string. ActiveOptions only raises an event when the joined
        /// text differs.
        /// </summary>
        private void UpdateActiveOptions()
        {
            List<string> lActiveOptions = new List<string>();
            if (OxygenOptionEnabled)
                lActiveOptions.Add(Strings.Options_Oxygen);
            if (MonitoringOptionEnabled)
                lActiveOptions.Add(Strings.Options_Monitoring);
            if (TSI4000ProtocolOptionEnabled)
                lActiveOptions.Add(Strings.Options_TSI4000Protocol);
            if (FlowLabOptionEnabled)
                lActiveOptions.Add(Strings.Options_FlowLab);

            ActiveOptions = String.Join(", ", lActiveOptions.ToArray());
        }

        private void UpdateGasTypeList()
        {
            // The list name is raised first and GasType after it, so a selector bound to both
            // reloads its items before it re-applies the selected value.
            NotifyPropertyChangedWebOnly(LIST_GAS_TYPE);
            NotifyPropertyChangedWebOnly(PROPERTY_GAS_TYPE);
        }

        private void UpdateRS232ProtocolList()
        {
            // Re-raising the list makes a binding call the RS232ProtocolList getter, which may
            // switch RS232Protocol; RS232Protocol is then re-raised so the selection shown
            // matches.
            NotifyPropertyChangedWebOnly(LIST_RS232_PROTOCOL);
            NotifyPropertyChangedWebOnly(PROPERTY_RS232_PROTOCOL);
        }
    }
}
