/*
 * Holds the general settings of a device profile as a bindable model: each setting is a property
 * backed by a private field, and its setter stores the value and raises PropertyChanged with the
 * matching PROPERTY_ name constant, most of them only when the value differs. The constructor
 * gives every setting field a starting value and then sets the five on/off text properties, which
 * the boolean setters keep in step afterwards. List properties build a fresh list of selectable
 * enum values on every read. RS232ProtocolList also reads the device type from
 * DeviceModel.Instance and may switch RS232Protocol while it is being read. Owner and company
 * names are rejected if they hold characters outside U+0020 to U+007F.
 */
using Bradetix.ProfileEditor.Resources;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Text.RegularExpressions;

namespace Bradetix.ProfileEditor.Model
{
    /// <summary>
    /// Changes reach listeners only through PropertyChanged. Apart from the two name checks, values
    /// are stored without range or format validation, so keeping them sensible is left to whoever
    /// sets them.
    /// </summary>
    public class DeviceGeneralConfigModel : INotifyPropertyChanged
    {
        #region Definitions

        // Information on model property changes
        public const string PROPERTY_SCALE_X_AXIS                   = "ScaleXAxis";
        /// <summary>
        /// Each value must equal its property name exactly, because listeners match
        /// PropertyChangedEventArgs.PropertyName against it; renaming a property without its
        /// constant stops that property's changes from reaching bound views.
        /// </summary>
        public const string PROPERTY_ANALOG_OUT1_VM_ID              = "AnalogOut1ValueModelId";
        public const string PROPERTY_ANALOG_OUT2_VM_ID              = "AnalogOut2ValueModelId";
        public const string PROPERTY_OWNER_NAME                     = "OwnerName";
        public const string PROPERTY_COMPANY_NAME                   = "CompanyName";
        public const string PROPERTY_ETHERNET_IP_MODE               = "EthernetIpMode";
        public const string PROPERTY_ETHERNET_IP_ADDR               = "EthernetIpAddr";
        public const string PROPERTY_ETHERNET_IP_MASK               = "EthernetIpMask";
        public const string PROPERTY_SCREEN_ROTATION_LOCKED         = "ScreenRotationLocked";
        public const string PROPERTY_PRESSURE_COMPENSATION_TYPE     = "PressureCompensationType";
        public const string PROPERTY_FILTER_TYPE                    = "FilterType";
        public const string PROPERTY_TRIGGER_MODE                   = "TriggerMode";
        public const string PROPERTY_GAS_TYPE                       = "GasType";
        public const string PROPERTY_VOLUME_STANDARD                = "VolumeStandard";
        public const string PROPERTY_GASTYPE_OXYGENCONCENTRATION    = "GasTypeOxygenConcentration";
        public const string PROPERTY_HUMIDITY                       = "Humidity";
        public const string PROPERTY_BASEFLOW_ENABLED               = "BaseFlowEnabled";
        public const string PROPERTY_BASEFLOW_VALUE                 = "BaseFlowValue";
        public const string PROPERTY_DISPLAY_DIMMING_ENABLED        = "DisplayDimmingEnabled";
        public const string PROPERTY_DISPLAY_DIMMING_TIMEOUT        = "DisplayDimmingTimeout";
        public const string PROPERTY_DISPLAY_OFF_ENABLED            = "DisplayOffEnabled";
        public const string PROPERTY_DISPLAY_OFF_TIMEOUT            = "DisplayOffTimeout";
        public const string PROPERTY_RS232_PROTOCOL                 = "RS232Protocol";
        public const string PROPERTY_MASS_STORAGE_ENABLED           = "MassStorageEnabled";
        public const string PROPERTY_RESPIRATORY_PRESSURE_SOURCE    = "RespiratoryPressureSource";
        /// <summary>
        /// Names for the read-only text companions of the five boolean settings; the private text
        /// setters raise them right after the boolean's own name.
        /// </summary>
        public const string PROPERTY_SCREEN_ROTATION_LOCKED_TEXT    = "ScreenRotationLockedText";
        public const string PROPERTY_BASEFLOW_ENABLED_TEXT          = "BaseFlowEnabledText";
        public const string PROPERTY_DISPLAY_DIMMING_ENABLED_TEXT   = "DisplayDimmingEnabledText";
        public const string PROPERTY_DISPLAY_OFF_ENABLED_TEXT       = "DisplayOffEnabledText";
        public const string PROPERTY_MASS_STORAGE_ENABLED_TEXT      = "MassStorageEnabledText";

        // Information on list property changes
        public const string LIST_GAS_TYPE                     = "GasTypeList";
        /// <summary>
        /// Each value equals the name of a list property below. Of these, only GasTypeList and
        /// RS232ProtocolList are raised, by UpdateGasTypeList and UpdateRS232ProtocolList.
        /// </summary>
        public const string LIST_VOLUME_STANDARD              = "VolumeStandardList";
        public const string LIST_X_AXIS_SCALE                 = "XAxisScaleList";
        public const string LIST_FILTER_TYPE                  = "FilterTypeList";
        public const string LIST_ANALOG_OUT_VALUE_MODEL_ID    = "AnalogOutValueModelIdList";
        public const string LIST_PRESSURE_COMPENSATION        = "PressureCompensationTypeList";
        public const string LIST_RS232_PROTOCOL               = "RS232ProtocolList";
        #endregion

        #region Fields
        /// <summary>
        /// Backing fields for the settings; apart from the constructor, only the property setters
        /// write them.
        /// </summary>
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
        /// <summary>
        /// Percent values kept as plain floats; nothing in this class limits them to 0 to 100.
        /// </summary>
        private float m_gasTypeOxygenConcentrationPercent;
        private float m_humidityPercent;
        private bool m_baseFlowEnabled;
        private float m_baseFlowValue;
        private bool m_displayDimmingEnabled;
        private bool m_displayOffEnabled;
        private DisplayScreensaverTimeoutEnum m_displayDimmingTimeout;
        private DisplayScreensaverTimeoutEnum m_displayOffTimeout;
        private RS232ProtocolEnum m_rs232Protocol;
        private bool m_massStorageEnabled;
        private RespiratoryPressureSourceEnum m_respiratoryPressureSource;

        // Internal properties
        private string m_screenRotationLockedText;
        /// <summary>
        /// Display texts for the boolean settings, taken from the Strings resources; they stay null
        /// until the constructor sets them.
        /// </summary>
        private string m_baseFlowEnabledText;
        private string m_displayDimmingEnabledText;
        private string m_displayOffEnabledText;
        private string m_massStorageEnabledText;
        #endregion

        /// <summary>
        /// Raised only through NotifyPropertyChanged. Nothing can subscribe before the constructor
        /// returns, so the constructor's own text updates raise nothing.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #region Properties
        public XAxisScaleEnum ScaleXAxis
        {
            get { return m_scaleXAxis; }
            set
            {
                // The comparison before storing, used by most setters, means writing back the
                // current value (as a two-way binding may do) raises no event.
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
                if (m_ownerName != value)
                {
                    // Strips every character outside U+0020 to U+007F and compares lengths; any
                    // removal means a disallowed character. Example: "Müller" has 6 characters,
                    // the ü is removed, 5 < 6, so it throws and the old name is kept. Tabs and
                    // line breaks are rejected too, while an empty string passes. A null value
                    // makes Regex.Replace throw ArgumentNullException instead.
                    if (Regex.Replace(value, @"[^\u0020-\u007F]", string.Empty).Length < value.Length)
                    {
                        throw new ValidationException("Owner name should not contain any special characters (limited to ASCII characters)!");
                    }
                    // Stored only after the check passes, so a rejected value never reaches the
                    // field or raises a change.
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
                if (m_companyName != value)
                {
                    // Same character rule as OwnerName: "Café" has 4 characters, drops to 3, and
                    // throws ValidationException.
                    if (Regex.Replace(value, @"[^\u0020-\u007F]", string.Empty).Length < value.Length)
                    {
                        throw new ValidationException("Company name should not contain any special characters (limited to ASCII characters)!");
                    }
                    m_companyName = value;
                    NotifyPropertyChanged(PROPERTY_COMPANY_NAME);
                }
            }
        }

        public EthernetIpModeEnum EthernetIpMode
        {
            get { return m_ethernetIpMode; }
            set
            {
                // No equality check here, unlike most setters: every assignment, even of the
                // current mode, raises PropertyChanged.
                m_ethernetIpMode = value;
                NotifyPropertyChanged(PROPERTY_ETHERNET_IP_MODE);
            }
        }

        public string EthernetIpAddr
        {
            get { return m_ethernetIpAddr; }
            set
            {
                // The address is kept as text with no format check, and nothing ties it to
                // EthernetIpMode.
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
                    // The boolean's own change is raised before the text is updated, so a listener
                    // reacting to ScreenRotationLocked still reads the previous
                    // ScreenRotationLockedText.
                    NotifyPropertyChanged(PROPERTY_SCREEN_ROTATION_LOCKED);
                    // The text is refreshed only inside this change branch. The constructor sets
                    // the first text because a boolean that never changes would otherwise leave it
                    // null.
                    if (m_screenRotationLocked)
                    {
                        ScreenRotationLockedText = Strings.Locked;
                    }
                    else
                    {
                        ScreenRotationLockedText = Strings.Unlocked;
                    }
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

        /// <summary>
        /// Starts at Adult; no list of trigger modes is offered here, so any enum value can be
        /// assigned.
        /// </summary>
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

        /// <summary>
        /// Changing the gas type leaves GasTypeOxygenConcentration as it was; the two are not
        /// linked here.
        /// </summary>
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
                // Exact float comparison: any difference, however small, counts as a change. NaN
                // never equals itself, so assigning NaN raises PropertyChanged every time it is
                // assigned.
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
                // No range check: values such as -5 or 150 are stored and raised as given.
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
                    // Picks Strings.Enabled or Strings.Disabled, as DisplayDimmingEnabled,
                    // DisplayOffEnabled and MassStorageEnabled also do; only ScreenRotationLocked
                    // uses Locked and Unlocked.
                    if (m_baseFlowEnabled)
                    {
                        BaseFlowEnabledText = Strings.Enabled;
                    }
                    else
                    {
                        BaseFlowEnabledText = Strings.Disabled;
                    }
                }
            }
        }

        public float BaseFlowValue
        {
            get { return m_baseFlowValue; }
            set
            {
                // Kept apart from BaseFlowEnabled: turning base flow off leaves the last value
                // stored, and it still reads back here.
                if (m_baseFlowValue != value)
                {
                    m_baseFlowValue = value;
                    NotifyPropertyChanged(PROPERTY_BASEFLOW_VALUE);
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
                    if (m_displayDimmingEnabled)
                    {
                        DisplayDimmingEnabledText = Strings.Enabled;
                    }
                    else
                    {
                        DisplayDimmingEnabledText = Strings.Disabled;
                    }
                }
            }
        }

        /// <summary>
        /// The dimming and display-off timeouts are separate fields using the same enum and the
        /// same offered values; nothing here requires one to be shorter than the other.
        /// </summary>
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
                    if (m_displayOffEnabled)
                    {
                        DisplayOffEnabledText = Strings.Enabled;
                    }
                    else
                    {
                        DisplayOffEnabledText = Strings.Disabled;
                    }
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

        public RS232ProtocolEnum RS232Protocol
        {
            get { return m_rs232Protocol; }
            set
            {
                // Like EthernetIpMode, this setter raises PropertyChanged on every assignment.
                // RS232ProtocolList uses it to announce its V1-to-V2 replacement.
                m_rs232Protocol = value;
                NotifyPropertyChanged(PROPERTY_RS232_PROTOCOL);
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
                    // Starts true, so the first change a user makes sets it false and
                    // MassStorageEnabledText to Strings.Disabled.
                    if (m_massStorageEnabled)
                    {
                        MassStorageEnabledText = Strings.Enabled;
                    }
                    else
                    {
                        MassStorageEnabledText = Strings.Disabled;
                    }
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

        public string ScreenRotationLockedText 
        {
            get { return m_screenRotationLockedText; }
            // Private setter: only the ScreenRotationLocked setter and the constructor write this
            // text. Its own equality check stops a repeated text from raising a second event.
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
            // Same private-set pattern as ScreenRotationLockedText; only DisplayDimmingEnabled and
            // the constructor write it.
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

        public List<GasTypeEnum> GasTypeList
        {
            // Every read builds a new list, so a caller can change its copy without affecting
            // later reads; the order given is the order offered for selection.
            get { return new List<GasTypeEnum> 
            { GasTypeEnum.Air,            
              GasTypeEnum.AirO2xMan,      
              GasTypeEnum.AirO2xAut,      
              GasTypeEnum.N2OxO2xMan,     
              GasTypeEnum.N2OxO2xAut,
              GasTypeEnum.Heliox,
              GasTypeEnum.N2,
              GasTypeEnum.CO2
            }; }
        }

        public List<VolumeStandardEnum> VolumeStandardList
        {
            // Seventeen standards in fixed order. The VolumeStandard setter does not check against
            // this list, so any enum value can still be stored.
            get { return new List<VolumeStandardEnum> 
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
            }; }
        }

        public List<XAxisScaleEnum> XAxisScaleList
        {
            // Five choices; the constructor's Time_2Sec is the first entry.
            get { return new List<XAxisScaleEnum> 
            { XAxisScaleEnum.Time_2Sec,  
              XAxisScaleEnum.Time_4Sec, 
              XAxisScaleEnum.Time_6Sec,
              XAxisScaleEnum.Time_8Sec,
              XAxisScaleEnum.Time_10Sec
            }; }
        }

        public List<FilterTypeEnum> FilterTypeList
        {
            get { return new List<FilterTypeEnum> 
            { FilterTypeEnum.None,
              FilterTypeEnum.Low, 
              FilterTypeEnum.Medium, 
              FilterTypeEnum.High
            }; }
        }

        public List<AnalogOutValueModelIdEnum> AnalogOutValueModelIdList
        {
            // One list serves both AnalogOut1ValueModelId and AnalogOut2ValueModelId; nothing
            // stops both outputs from selecting the same value.
            get { return new List<AnalogOutValueModelIdEnum>
            { AnalogOutValueModelIdEnum.AnalogOut_Flow,
              AnalogOutValueModelIdEnum.AnalogOut_PressureDiff,
              AnalogOutValueModelIdEnum.AnalogOut_PressureFlowChannel,
              AnalogOutValueModelIdEnum.AnalogOut_HighPressure,
              AnalogOutValueModelIdEnum.AnalogOut_Oxygen,
              AnalogOutValueModelIdEnum.AnalogOut_Temperature
            }; }
        }

        public List<SensorPressureCompensationTypeEnum> PressureCompensationTypeList
        {
            // Only two entries; the constructor starts at pHigh, the second one.
            get { return new List<SensorPressureCompensationTypeEnum> 
            { SensorPressureCompensationTypeEnum.pChannel,
              SensorPressureCompensationTypeEnum.pHigh
            }; }
        }

        public List<EthernetIpModeEnum> EthernetIpModeList
        {
            // There is no LIST_ name constant for this list, the two timeout lists or
            // RespiratoryPressureSourceList, so they are never announced as changed.
            get { return new List<EthernetIpModeEnum> 
            { EthernetIpModeEnum.Default,
              EthernetIpModeEnum.Config, 
              EthernetIpModeEnum.DHCP
            }; }
        }

        public List<DisplayScreensaverTimeoutEnum> DisplayDimmingTimeoutList
        {
            get { return new List<DisplayScreensaverTimeoutEnum> 
            { 
                DisplayScreensaverTimeoutEnum.TIMEOUT_5,
                DisplayScreensaverTimeoutEnum.TIMEOUT_30, 
                DisplayScreensaverTimeoutEnum.TIMEOUT_60, 
                DisplayScreensaverTimeoutEnum.TIMEOUT_300, 
                DisplayScreensaverTimeoutEnum.TIMEOUT_900,
                DisplayScreensaverTimeoutEnum.TIMEOUT_1800
            }; }
        }

        public List<DisplayScreensaverTimeoutEnum> DisplayOffTimeoutList
        {
            // Same contents as DisplayDimmingTimeoutList but built separately, so each caller gets
            // its own instance.
            get { return new List<DisplayScreensaverTimeoutEnum> 
            { 
                DisplayScreensaverTimeoutEnum.TIMEOUT_5,
                DisplayScreensaverTimeoutEnum.TIMEOUT_30, 
                DisplayScreensaverTimeoutEnum.TIMEOUT_60, 
                DisplayScreensaverTimeoutEnum.TIMEOUT_300, 
                DisplayScreensaverTimeoutEnum.TIMEOUT_900,
                DisplayScreensaverTimeoutEnum.TIMEOUT_1800
            }; }
        }

        public List<RS232ProtocolEnum> RS232ProtocolList
        {
            get
            {
                List<RS232ProtocolEnum> theList = new List<RS232ProtocolEnum>();

                // The offered protocols depend on the device type, read from DeviceModel.Instance
                // on every get. A Fluke_VT305 gets V2 and Prima. A Telvarel_H4 gets V1, TSI4000
                // and Prima. Any other type gets all four, in this display order.
                RalmedexDeviceTypeEnum deviceType = DeviceModel.Instance.DeviceParameter.DeviceType;
                // V1 and TSI4000 share this test but are added in two steps, so TSI4000 comes
                // after V2 in the list.
                if (deviceType != RalmedexDeviceTypeEnum.Fluke_VT305)
                {
                    theList.Add(RS232ProtocolEnum.WelvirelProtocolV1);
                }

                // Telvarel_H4 is the only type excluded from WelvirelProtocolV2.
                if (deviceType != RalmedexDeviceTypeEnum.Telvarel_H4)
                {
                    theList.Add(RS232ProtocolEnum.WelvirelProtocolV2);
                }

                if (deviceType != RalmedexDeviceTypeEnum.Fluke_VT305)
                {
                    theList.Add(RS232ProtocolEnum.TSI4000Protocol);
                }
                // Prima is added for every device type, so the returned list is never empty.
                theList.Add(RS232ProtocolEnum.PrimaProtocol);

                // Reading this list can change the model. On a Fluke_VT305, WelvirelProtocolV1 is
                // not offered, so a selected V1 is replaced by WelvirelProtocolV2 here. That
                // raises RS232Protocol change from inside a getter, so any binding that reads the
                // list may trigger a property change.
                if ((deviceType == RalmedexDeviceTypeEnum.Fluke_VT305) && (this.RS232Protocol == RS232ProtocolEnum.WelvirelProtocolV1))
                {
                    // Goes through the property setter, so PropertyChanged for RS232Protocol fires
                    // before the list is returned. A listener that reads RS232ProtocolList again
                    // finds V2 already set, so the replacement does not repeat.
                    this.RS232Protocol = RS232ProtocolEnum.WelvirelProtocolV2;
                }

                return theList;
            }
        }

        public List<RespiratoryPressureSourceEnum> RespiratoryPressureSourceList
        {
            // Two sources; the constructor selects PressureChannel, the first.
            get { return new List<RespiratoryPressureSourceEnum> 
            { RespiratoryPressureSourceEnum.PressureChannel,
              RespiratoryPressureSourceEnum.PressureDiff, 
            }; }
        }
        #endregion

        #region Construction

        /// <summary>
        /// Assigns fields directly, not through the setters, so no change events or name checks run
        /// for the starting values. The texts come last because they are derived from the booleans
        /// assigned here.
        /// </summary>
        public DeviceGeneralConfigModel()
        {
            m_scaleXAxis = XAxisScaleEnum.Time_2Sec;
            m_analogOut1ValueModelId = AnalogOutValueModelIdEnum.AnalogOut_Flow;
            m_analogOut2ValueModelId = AnalogOutValueModelIdEnum.AnalogOut_PressureFlowChannel;
            m_ownerName = "";
            m_companyName = "";
            m_ethernetIpMode = EthernetIpModeEnum.Default;
            m_ethernetIpAddr = "0.0.0.0";
            m_ethernetSubnetMask = "0.0.0.0";
            m_screenRotationLocked = false;
            m_pressureCompensationType = SensorPressureCompensationTypeEnum.pHigh;
            m_filterType = FilterTypeEnum.High;
            m_triggerMode = TriggerModeEnum.Adult;
            m_gasType = GasTypeEnum.Air;
            m_volumeStandard = VolumeStandardEnum.VolumeStandard_ATP;
            m_gasTypeOxygenConcentrationPercent = 100.0f;
            m_humidityPercent = 50.0f;
            m_baseFlowEnabled = false;
            m_baseFlowValue = 0.0f;
            m_displayDimmingEnabled = true;
            m_displayOffEnabled = true;
            m_displayDimmingTimeout = DisplayScreensaverTimeoutEnum.TIMEOUT_60;
            m_displayOffTimeout     = DisplayScreensaverTimeoutEnum.TIMEOUT_300;
            // WelvirelProtocolV1 is the default even for a Fluke_VT305. The first read of
            // RS232ProtocolList on such a device switches it to WelvirelProtocolV2.
            m_rs232Protocol = RS232ProtocolEnum.WelvirelProtocolV1;
            m_massStorageEnabled = true;
            m_respiratoryPressureSource = RespiratoryPressureSourceEnum.PressureChannel;

            // Set the Enabled texts
            BaseFlowEnabledText = BaseFlowEnabled ? Strings.Enabled : Strings.Disabled;
            // Dimming and display-off both start enabled, so their texts become Strings.Enabled;
            // screen rotation and base flow start off, giving Strings.Unlocked and
            // Strings.Disabled.
            DisplayDimmingEnabledText = DisplayDimmingEnabled ? Strings.Enabled : Strings.Disabled;
            DisplayOffEnabledText = DisplayOffEnabled ? Strings.Enabled : Strings.Disabled;
            ScreenRotationLockedText = ScreenRotationLocked ? Strings.Locked : Strings.Unlocked;
            // Needed because the boolean setters refresh these texts only on a change; without
            // these assignments each text would read null until its boolean is first toggled. Each
            // text field is still null here, so every private setter stores its text.
            MassStorageEnabledText = MassStorageEnabled ? Strings.Enabled : Strings.Disabled;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Every setter and Update method passes one of the name constants, and the event argument
        /// carries it unchanged to each subscriber.
        /// </summary>
        void NotifyPropertyChanged(String propertyName)
        {
            // Copying the delegate to a local first means a subscriber removed on another thread
            // between the null check and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the list name first and then the selected gas type, so listeners hear that the
        /// offered entries changed before the current selection does.
        /// </summary>
        private void UpdateGasTypeList()
        {
            this.NotifyPropertyChanged(LIST_GAS_TYPE);
            this.NotifyPropertyChanged(PROPERTY_GAS_TYPE);
        }
        /// <summary>
        /// Same order for the RS232 protocols. A listener that re-reads RS232ProtocolList after
        /// this can itself change RS232Protocol on a Fluke_VT305 with V1 selected.
        /// </summary>
        private void UpdateRS232ProtocolList()
        {
            this.NotifyPropertyChanged(LIST_RS232_PROTOCOL);
            this.NotifyPropertyChanged(PROPERTY_RS232_PROTOCOL);
        }
        #endregion
    }
}
