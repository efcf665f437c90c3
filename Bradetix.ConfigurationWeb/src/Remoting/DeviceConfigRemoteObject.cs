/*
 * Keeps a local copy of one device's configuration, filled from a fixed-order frame in
 * Deserialize, and queues edits to send back to the device one setting at a time. Each Device*
 * property holds the last value read and raises a change notification through the shared
 * dispatcher when its value changes. Each Send* method compares the requested value with that
 * stored value and, when they differ, puts it in m_dataToSendDictionary under a queue key. A
 * DispatcherTimer asks the remoting service to send while the queue has entries, and each
 * Serialize call takes one entry off and writes its setting key followed by its value. Send*
 * methods never change the stored values; those change only when Deserialize reads the next frame.
 */
#region Namespaces

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using Welvirel.Base.Remoting.Interfaces;
using Bradetix.ConfigurationWeb.Model;

#endregion

namespace Bradetix.ConfigurationWeb.Remoting
{
    public class DeviceConfigRemoteObject : RemoteObjectAbs
    {
        #region Fields and Properties

        public const Int32 FRAME_SIZE = 150;
        public const Int32 NUMBER_OF_BYTES_USED = 98;
        
        /// <summary>
        /// Returns the dispatcher created in the constructor; every Device* setter reports its
        /// change through this one object, so listeners subscribe here for all of them.
        /// </summary>
        public PropertyChangedSmartDispatcher PropertyChangedHandler
        {
            get
            {
                return m_dispatcher;
            }
        }

        /// <summary>
        /// Like the other Device* properties, the setter notifies only when the new value differs,
        /// so re-reading an unchanged frame raises no notifications. With a private setter, only
        /// Deserialize writes it.
        /// </summary>
        public XAxisScaleEnum DeviceScaleXAxis
        {
            get
            {
                return m_scaleXAxis;
            }
            private set
            {
                if (m_scaleXAxis != value)
                {
                    m_scaleXAxis = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_SCALE_X_AXIS);
                }
            }
        }

        /// <summary>
        /// The text of each PROPERTY_* constant matches the name of the property that notifies with
        /// it. Renaming a property without its constant makes the notification name a property that
        /// no longer exists.
        /// </summary>
        public const string PROPERTY_SCALE_X_AXIS = "DeviceScaleXAxis";

        public AnalogOutValueModelIdEnum DeviceAnalogOut1ValueModelId
        {
            get 
            { 
                return m_analogOut1ValueModelId; 
            }
            private set
            {
                if (m_analogOut1ValueModelId != value)
                {
                    m_analogOut1ValueModelId = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_ANALOG_OUT1_VM_ID);
                }
            }
        }

        public const string PROPERTY_ANALOG_OUT1_VM_ID = "DeviceAnalogOut1ValueModelId";

        public AnalogOutValueModelIdEnum DeviceAnalogOut2ValueModelId
        {
            get 
            { 
                return m_analogOut2ValueModelId; 
            }
            private set
            {
                if (m_analogOut2ValueModelId != value)
                {
                    m_analogOut2ValueModelId = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_ANALOG_OUT2_VM_ID);
                }
            }
        }

        public const string PROPERTY_ANALOG_OUT2_VM_ID = "DeviceAnalogOut2ValueModelId";

        /// <summary>
        /// On strings, != compares contents, so reading the same name again does not notify. The
        /// field stays null until the first Deserialize.
        /// </summary>
        public string DeviceOwnerName
        {
            get { return m_ownerName; }
            private set
            {
                if (m_ownerName != value)
                {
                    m_ownerName = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_OWNER_NAME);
                }
            }
        }

        public const string PROPERTY_OWNER_NAME = "DeviceOwnerName";

        public string DeviceCompanyName
        {
            get { return m_companyName; }
            private set
            {
                if (m_companyName != value)
                {
                    m_companyName = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_COMPANY_NAME);
                }
            }
        }

        public const string PROPERTY_COMPANY_NAME = "DeviceCompanyName";

        public EthernetIpModeEnum DeviceEthernetIpMode
        {
            get
            {
                return m_ethernetIpMode;
            }
            private set
            {
                if (m_ethernetIpMode != value)
                {
                    m_ethernetIpMode = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_ETHERNET_IP_MODE);
                }
            }
        }

        public const string PROPERTY_ETHERNET_IP_MODE = "DeviceEthernetIpMode";

        public string DeviceEthernetIpAddr
        {
            get 
            {
                return m_ethernetIpAddr;
            }
            private set
            {
                if (m_ethernetIpAddr != value)
                {
                    m_ethernetIpAddr = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_ETHERNET_IP_ADDR);
                }
            }
        }

        public const string PROPERTY_ETHERNET_IP_ADDR = "DeviceEthernetIpAddr";

        public string DeviceEthernetIpMask
        {
            get 
            { 
                return m_ethernetSubnetMask; 
            }
            private set
            {
                if (m_ethernetSubnetMask != value)
                {
                    m_ethernetSubnetMask = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_ETHERNET_IP_MASK);
                }
            }
        }

        public const string PROPERTY_ETHERNET_IP_MASK = "DeviceEthernetIpMask";

        public bool DeviceScreenRotationLocked
        {
            get 
            { 
                return m_screenRotationLocked; 
            }
            private set
            {
                if (m_screenRotationLocked != value)
                {
                    m_screenRotationLocked = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_SCREEN_ROTATION_LOCKED);
                }
            }
        }

        public const string PROPERTY_SCREEN_ROTATION_LOCKED = "DeviceScreenRotationLocked";

        public SensorPressureCompensationTypeEnum DevicePressureCompensationType
        {
            get
            {
                return m_pressureCompensationType;
            }
            private set
            {
                if (m_pressureCompensationType != value)
                {
                    m_pressureCompensationType = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_PRESSURE_COMPENSATION_TYPE);
                }
            }
        }

        public const string PROPERTY_PRESSURE_COMPENSATION_TYPE = "DevicePressureCompensationType";

        public FilterTypeEnum DeviceFilterType
        {
            get
            {
                return m_filterType;
            }
            private set
            {
                if (m_filterType != value)
                {
                    m_filterType = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_FILTER_TYPE);
                }
            }
        }

        public const string PROPERTY_FILTER_TYPE = "DeviceFilterType";

        public TriggerModeEnum DeviceTriggerMode
        {
            get
            {
                return m_triggerMode;
            }
            private set
            {
                if (m_triggerMode != value)
                {
                    m_triggerMode = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_TRIGGER_MODE);
                }
            }
        }

        public const string PROPERTY_TRIGGER_MODE = "DeviceTriggerMode";

        public GasTypeEnum DeviceGasType
        {
            get
            {
                return m_gasType;
            }
            private set
            {
                if (m_gasType != value)
                {
                    m_gasType = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_GAS_TYPE);
                }
            }
        }

        public const string PROPERTY_GAS_TYPE = "DeviceGasType";

        public VolumeStandardEnum DeviceVolumeStandard
        {
            get
            {
                return m_volumeStandard;
            }
            private set
            {
                if (m_volumeStandard != value)
                {
                    m_volumeStandard = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_VOLUME_STANDARD);
                }
            }
        }

        public const string PROPERTY_VOLUME_STANDARD = "DeviceVolumeStandard";

        /// <summary>
        /// The comparison uses float !=. A NaN read from the frame never equals itself, so it would
        /// notify on every read.
        /// </summary>
        public float DeviceGasTypeOxygenConcentration
        {
            get
            {
                return m_gasTypeOxygenConcentrationPercent;
            }
            private set
            {
                if (m_gasTypeOxygenConcentrationPercent != value)
                {
                    m_gasTypeOxygenConcentrationPercent = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_GASTYPE_OXYGENCONCENTRATION);
                }
            }
        }

        public const string PROPERTY_GASTYPE_OXYGENCONCENTRATION = "DeviceGasTypeOxygenConcentration";

        public float DeviceHumidity
        {
            get
            {
                return m_humidityPercent;
            }
            private set
            {
                if (m_humidityPercent != value)
                {
                    m_humidityPercent = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_HUMIDITY);
                }
            }
        }

        public const string PROPERTY_HUMIDITY = "DeviceHumidity";

        public bool DeviceBaseFlowEnabled
        {
            get
            {
                return m_baseFlowEnabled;
            }
            private set
            {
                if (m_baseFlowEnabled != value)
                {
                    m_baseFlowEnabled = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_BASEFLOW_ENABLED);
                }
            }
        }

        public const string PROPERTY_BASEFLOW_ENABLED = "DeviceBaseFlowEnabled";

        public float DeviceBaseFlowValue
        {
            get
            {
                return m_baseFlowValue;
            }
            private set
            {
                if (m_baseFlowValue != value)
                {
                    m_baseFlowValue = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_BASEFLOW_VALUE);
                }
            }
        }

        public const string PROPERTY_BASEFLOW_VALUE = "DeviceBaseFlowValue";

        public bool DeviceOxygenOptionEnabled
        {
            get
            {
                return m_oxygenOptionEnabled;
            }
            private set
            {
                if (m_oxygenOptionEnabled != value)
                {
                    m_oxygenOptionEnabled = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_OPTION_OXYGEN_ENABLED);
                }
            }
        }

        public const string PROPERTY_OPTION_OXYGEN_ENABLED = "DeviceOxygenOptionEnabled";

        public bool DeviceMonitoringOptionEnabled
        {
            get
            {
                return m_monitoringOptionEnabled;
            }
            private set
            {
                if (m_monitoringOptionEnabled != value)
                {
                    m_monitoringOptionEnabled = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_OPTION_MONITORING_ENABLED);
                }
            }
        }

        public const string PROPERTY_OPTION_MONITORING_ENABLED = "DeviceMonitoringOptionEnabled";

        public bool DeviceDisplayDimmingEnabled
        {
            get
            {
                return m_displayDimmingEnabled;
            }
            private set
            {
                if (m_displayDimmingEnabled != value)
                {
                    m_displayDimmingEnabled = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_DISPLAY_DIMMING_ENABLED);
                }
            }
        }

        public const string PROPERTY_DISPLAY_DIMMING_ENABLED = "DeviceDisplayDimmingEnabled";

        /// <summary>
        /// One of the two Device* properties with a public setter. Code outside this class can
        /// change the value that SendDisplayDimmingTimeout compares against, and a later
        /// Deserialize overwrites it.
        /// </summary>
        public UInt32 DeviceDisplayDimmingTimeout
        {
            get
            {
                return m_displayDimmingTimeout;
            }
            set
            {
                if (m_displayDimmingTimeout != value)
                {
                    m_displayDimmingTimeout = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_DISPLAY_DIMMING_TIMEOUT);
                }
            }
        }

        public const string PROPERTY_DISPLAY_DIMMING_TIMEOUT = "DeviceDisplayDimmingTimeout";

        public bool DeviceDisplayOffEnabled
        {
            get
            {
                return m_displayOffEnabled;
            }
            private set
            {
                if (m_displayOffEnabled != value)
                {
                    m_displayOffEnabled = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_DISPLAY_OFF_ENABLED);
                }
            }
        }

        public const string PROPERTY_DISPLAY_OFF_ENABLED = "DeviceDisplayOffEnabled";

        /// <summary>
        /// The second public setter, with the same effect on SendDisplayOffTimeout as the dimming
        /// timeout has on its Send method.
        /// </summary>
        public UInt32 DeviceDisplayOffTimeout
        {
            get
            {
                return m_displayOffTimeout;
            }
            set
            {
                if (m_displayOffTimeout != value)
                {
                    m_displayOffTimeout = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_DISPLAY_OFF_TIMEOUT);
                }
            }
        }

        public const string PROPERTY_DISPLAY_OFF_TIMEOUT = "DeviceDisplayOffTimeout";

        public bool DeviceTSI4000ProtocolOptionEnabled
        {
            get
            {
                return m_tsi4000ProtocolOptionEnabled;
            }
            private set
            {
                if (m_tsi4000ProtocolOptionEnabled != value)
                {
                    m_tsi4000ProtocolOptionEnabled = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_OPTION_TSI4000PROTOCOL_ENABLED);
                }
            }
        }

        public const string PROPERTY_OPTION_TSI4000PROTOCOL_ENABLED = "DeviceTSI4000ProtocolOptionEnabled";

        public RS232ProtocolEnum DeviceRS232Protocol
        {
            get
            {
                return m_rs232Protocol;
            }
            private set
            {
                if (m_rs232Protocol != value)
                {
                    m_rs232Protocol = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_RS232_PROTOCOL);
                }
            }
        }

        public const string PROPERTY_RS232_PROTOCOL = "DeviceRS232Protocol";

        public bool DeviceFlowLabOptionEnabled
        {
            get
            {
                return m_flowLabOptionEnabled;
            }
            private set
            {
                if (m_flowLabOptionEnabled != value)
                {
                    m_flowLabOptionEnabled = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_OPTION_FLOWLAB_ENABLED);
                }
            }
        }

        public const string PROPERTY_OPTION_FLOWLAB_ENABLED = "DeviceFlowLabOptionEnabled";

        public bool DeviceMassStorageEnabled
        {
            get
            {
                return m_massStorageEnabled;
            }
            private set
            {
                if (m_massStorageEnabled != value)
                {
                    m_massStorageEnabled = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_MASS_STORAGE_ENABLED);
                }
            }
        }

        public const string PROPERTY_MASS_STORAGE_ENABLED = "DeviceMassStorageEnabled";

        public RespiratoryPressureSourceEnum DeviceRespiratoryPressureSource
        {
            get
            {
                return m_respiratoryPressureSource;
            }
            private set
            {
                if (m_respiratoryPressureSource != value)
                {
                    m_respiratoryPressureSource = value;
                    PropertyChangedHandler.NotifyPropertyChanged(PROPERTY_RESPIRATORY_PRESSURE_SOURCE);
                }
            }
        }

        public const string PROPERTY_RESPIRATORY_PRESSURE_SOURCE = "DeviceRespiratoryPressureSource";

        #endregion

        #region Initialization

        /// <summary>
        /// Registers this object with the base under the DeviceConfiguration id, which
        /// OnTimerSendData passes to the remoting service as UniqueId. It then starts the send
        /// timer at the slow 2000 ms interval.
        /// </summary>
        public DeviceConfigRemoteObject()
            : base((int)RemoteObjectIds.DeviceConfiguration)
        {
            m_dispatcher = new PropertyChangedSmartDispatcher();

            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
            // OnTimerSendData runs on that thread rather than on a worker thread.
            m_sendTimer = new DispatcherTimer();
            m_sendTimer.Interval = TimeSpan.FromMilliseconds(TIMEOUT_MS_BEFORE_SENDING_DATA);
            m_sendTimer.Tick += OnTimerSendData;
            m_sendTimer.Start();

            m_dataToSendDictionary = new Dictionary<uint, object>();
        }

        #endregion

        #region Updating device properties

        /// <summary>
        /// Each VM_* constant is the setting key that Serialize pushes as a uint before the value.
        /// The same constant labels the switch case that writes that value.
        /// </summary>
        private const uint VM_SCALE_X_AXIS = 0x0FB1;

        public void SendScaleXAxis(XAxisScaleEnum newValue)
        {
            // Compares with the last value read from the device, not with anything already queued.
            // An edit that matches the device's value is not queued, and an earlier edit of the
            // same setting still waiting in the queue is dropped, so a revert is not lost.
            m_dataToSendDictionary.Remove(VM_SCALE_X_AXIS);
            if (newValue != DeviceScaleXAxis)
            {
                AddDataToSendQueue(VM_SCALE_X_AXIS, newValue);
            }
        }

        private const uint VM_ANALOG_OUT1_VALUEMODEL_ID = 0x0FB4;

        /// <summary>
        /// Follows the same pattern as SendScaleXAxis. It drops any queued edit for this output,
        /// then queues the new id only if it differs from the id last read.
        /// </summary>
        public void SendAnalogOut1ValueModelId(AnalogOutValueModelIdEnum newValue)
        {
            m_dataToSendDictionary.Remove(VM_ANALOG_OUT1_VALUEMODEL_ID);
            if (newValue != DeviceAnalogOut1ValueModelId)
            {
                AddDataToSendQueue(VM_ANALOG_OUT1_VALUEMODEL_ID, newValue);
            }
        }

        private const uint VM_ANALOG_OUT2_VALUEMODEL_ID = 0x0FB5;

        public void SendAnalogOut2ValueModelId(AnalogOutValueModelIdEnum newValue)
        {
            m_dataToSendDictionary.Remove(VM_ANALOG_OUT2_VALUEMODEL_ID);
            if (newValue != DeviceAnalogOut2ValueModelId)
            {
                AddDataToSendQueue(VM_ANALOG_OUT2_VALUEMODEL_ID, newValue);
            }
        }

        /// <summary>
        /// After the setting key, Serialize writes the detail-type byte: 0x00 for company and 0x01
        /// for name. The device can then tell which of the two strings the 20-byte field holds.
        /// </summary>
        private const uint VM_OWNER_DETAILS = 0x0FA9;
        private const byte OWNER_DETAILS_COMPANY = 0x00;
        private const byte OWNER_DETAILS_NAME = 0x01;
        // Name and company wait in the queue under keys of their own, the detail type in the upper
        // half; Serialize sends both under VM_OWNER_DETAILS.
        private const uint QUEUE_OWNER_DETAILS_COMPANY = VM_OWNER_DETAILS | ((uint)OWNER_DETAILS_COMPANY << 16);
        /// <summary>
        /// Worked keys: the name key is 0x0FA9 | (1 &lt;&lt; 16) = 0x10FA9, and the company key is
        /// 0x0FA9 | 0 = 0x0FA9, the same as VM_OWNER_DETAILS. Both mask back to 0x0FA9 in
        /// Serialize.
        /// </summary>
        private const uint QUEUE_OWNER_DETAILS_NAME = VM_OWNER_DETAILS | ((uint)OWNER_DETAILS_NAME << 16);

        /// <summary>
        /// newOwnerName must not be null, because Equals is called on it. Before the first
        /// Deserialize the stored name is null, and Equals(null) is false, so any name is queued.
        /// </summary>
        public void SendOwnerName(string newOwnerName)
        {
            m_dataToSendDictionary.Remove(QUEUE_OWNER_DETAILS_NAME);
            if (!newOwnerName.Equals(DeviceOwnerName))
            {
                // Index 0 holds the detail byte and index 1 holds the text. Serialize casts them
                // in that order, so the byte must stay boxed as a byte.
                List<object> datalist = new List<object>();
                datalist.Add(OWNER_DETAILS_NAME);
                datalist.Add(newOwnerName);
                AddDataToSendQueue(QUEUE_OWNER_DETAILS_NAME, datalist);
            }
        }

        public void SendOwnerCompany(string newCompanyName)
        {
            m_dataToSendDictionary.Remove(QUEUE_OWNER_DETAILS_COMPANY);
            if (!newCompanyName.Equals(DeviceCompanyName))
            {
                List<object> datalist = new List<object>();
                datalist.Add(OWNER_DETAILS_COMPANY);
                datalist.Add(newCompanyName);
                AddDataToSendQueue(QUEUE_OWNER_DETAILS_COMPANY, datalist);
            }
        }

        /// <summary>
        /// Address and mask have no queue keys of their own. All three values go out together under
        /// VM_ETHERNET_IP_MODE, so the ADDR and MASK constants are not used in this class.
        /// </summary>
        private const uint VM_ETHERNET_IP_MODE = 0x0BC7;
        private const uint VM_ETHERNET_IP_ADDR = 0x0BC8;
        private const uint VM_ETHERNET_IP_MASK = 0x0BC9;

        /// <summary>
        /// Queues mode, address and mask together if any one of them differs from the last values
        /// read. For example, changing only the mask still resends the unchanged mode and address.
        /// Both strings must be non-null, and Serialize needs them to parse as addresses.
        /// </summary>
        public void SendEthernetConfiguration(EthernetIpModeEnum newMode, string newIpAddr, string newIpMask)
        {
            m_dataToSendDictionary.Remove(VM_ETHERNET_IP_MODE);
            if ((newMode != DeviceEthernetIpMode) ||
                (!newIpAddr.Equals(DeviceEthernetIpAddr)) ||
                (!newIpMask.Equals(DeviceEthernetIpMask)))
            {
                List<object> datalist = new List<object>();
                
                // The order mode, address, mask is what Serialize expects, because it reads index
                // 0 as the mode, 1 as the address and 2 as the mask.
                datalist.Add(newMode);
                datalist.Add(newIpAddr);
                datalist.Add(newIpMask);
                AddDataToSendQueue(VM_ETHERNET_IP_MODE, datalist);
            }
        }

        private const uint VM_SCREEN_ROTATION_LOCKED = 0x0FB6;

        public void SendScreenRotationLocked(Boolean newValue)
        {
            m_dataToSendDictionary.Remove(VM_SCREEN_ROTATION_LOCKED);
            if (newValue != DeviceScreenRotationLocked)
            {
                AddDataToSendQueue(VM_SCREEN_ROTATION_LOCKED, newValue);
            }
        }

        private const uint VM_PRESSURE_COMPENSATION_TYPE = 0x0FB9;

        public void SendPressureCompensationType(SensorPressureCompensationTypeEnum newValue)
        {
            m_dataToSendDictionary.Remove(VM_PRESSURE_COMPENSATION_TYPE);
            if (newValue != DevicePressureCompensationType)
            {
                AddDataToSendQueue(VM_PRESSURE_COMPENSATION_TYPE, newValue);
            }
        }

        private const uint VM_FILTER_TYPE = 0x0FB8;

        public void SendFilterType(FilterTypeEnum newValue)
        {
            m_dataToSendDictionary.Remove(VM_FILTER_TYPE);
            if (newValue != DeviceFilterType)
            {
                AddDataToSendQueue(VM_FILTER_TYPE, newValue);
            }
        }

        private const uint VM_TRIGGER_MODE = 0x0FB0;

        public void SendTriggerMode(TriggerModeEnum newValue)
        {
            m_dataToSendDictionary.Remove(VM_TRIGGER_MODE);
            if (newValue != DeviceTriggerMode)
            {
                AddDataToSendQueue(VM_TRIGGER_MODE, newValue);
            }
        }

        private const uint VM_GAS_TYPE = 0x0FAA;

        public void SendGasType(GasTypeEnum newGasType)
        {
            m_dataToSendDictionary.Remove(VM_GAS_TYPE);
            if (newGasType != DeviceGasType)
            {
                AddDataToSendQueue(VM_GAS_TYPE, newGasType);
            }
        }

        private const uint VM_VOLUME_STANDARD = 0x0FAB;
        public void SendVolumeStandard(VolumeStandardEnum newValue)
        {
            m_dataToSendDictionary.Remove(VM_VOLUME_STANDARD);
            if (newValue != DeviceVolumeStandard)
            {
                AddDataToSendQueue(VM_VOLUME_STANDARD, newValue);
            }
        }

        private const uint VM_GAS_TYPE_OXYGENCONCENTRATION = 0x0FAC;

        /// <summary>
        /// Compares the floats exactly with !=. A value that differs only by rounding from the one
        /// read still counts as a change and is queued.
        /// </summary>
        public void SendGasTypeOxygenConcentration(float newValue)
        {
            m_dataToSendDictionary.Remove(VM_GAS_TYPE_OXYGENCONCENTRATION);
            if (newValue != DeviceGasTypeOxygenConcentration)
            {
                AddDataToSendQueue(VM_GAS_TYPE_OXYGENCONCENTRATION, newValue);
            }
        }

        private const uint VM_HUMIDITY = 0x1778;

        public void SendHumidity(float newValue)
        {
            m_dataToSendDictionary.Remove(VM_HUMIDITY);
            if (newValue != DeviceHumidity)
            {
                AddDataToSendQueue(VM_HUMIDITY, newValue);
            }
        }

        private const uint VM_BASEFLOW_SETTINGS = 0x0FB3;
        private const byte BASEFLOW_SETTINGS_ENABLED = 0x00;
        private const byte BASEFLOW_SETTINGS_VALUE = 0x01;
        // The same upper-half queue keys as for the owner details; both go out as VM_BASEFLOW_SETTINGS.
        private const uint QUEUE_BASEFLOW_SETTINGS_ENABLED = VM_BASEFLOW_SETTINGS | ((uint)BASEFLOW_SETTINGS_ENABLED << 16);
        private const uint QUEUE_BASEFLOW_SETTINGS_VALUE = VM_BASEFLOW_SETTINGS | ((uint)BASEFLOW_SETTINGS_VALUE << 16);

        public void SendBaseFlowEnabled(bool newBaseFlowEnabled)
        {
            m_dataToSendDictionary.Remove(QUEUE_BASEFLOW_SETTINGS_ENABLED);
            if (newBaseFlowEnabled != DeviceBaseFlowEnabled)
            {
                List<object> dataToSend = new List<object>();
                dataToSend.Add(BASEFLOW_SETTINGS_ENABLED);
                dataToSend.Add(newBaseFlowEnabled);
                AddDataToSendQueue(QUEUE_BASEFLOW_SETTINGS_ENABLED, dataToSend);
            }
        }

        /// <summary>
        /// Uses float.Equals rather than !=. Equals treats NaN as equal to NaN, so a NaN request is
        /// not queued when the stored value is also NaN, whereas SendHumidity would queue it.
        /// </summary>
        public void SendBaseFlowValue(float newBaseFlowValue)
        {
            m_dataToSendDictionary.Remove(QUEUE_BASEFLOW_SETTINGS_VALUE);
            if (!newBaseFlowValue.Equals(DeviceBaseFlowValue))
            {
                List<object> dataToSend = new List<object>();

                dataToSend.Add(BASEFLOW_SETTINGS_VALUE);
                dataToSend.Add(newBaseFlowValue);
                AddDataToSendQueue(QUEUE_BASEFLOW_SETTINGS_VALUE, dataToSend);
            }
        }

        private const uint VM_DISPLAY_DIMMING_ENABLED = 0x0FC0;

        public void SendDisplayDimmingEnabled(Boolean enabled)
        {
            m_dataToSendDictionary.Remove(VM_DISPLAY_DIMMING_ENABLED);
            if (enabled != DeviceDisplayDimmingEnabled)
            {
                AddDataToSendQueue(VM_DISPLAY_DIMMING_ENABLED, enabled);
            }
        }

        private const uint VM_DISPLAY_DIMMING_TIMEOUT = 0x0FC1;

        /// <summary>
        /// Compares with DeviceDisplayDimmingTimeout, which has a public setter. If other code has
        /// set it to the requested value, nothing is queued even if the device still holds
        /// something else.
        /// </summary>
        public void SendDisplayDimmingTimeout(UInt32 timeout)
        {
            m_dataToSendDictionary.Remove(VM_DISPLAY_DIMMING_TIMEOUT);
            if (timeout != DeviceDisplayDimmingTimeout)
            {
                AddDataToSendQueue(VM_DISPLAY_DIMMING_TIMEOUT, timeout);
            }
        }

        private const uint VM_DISPLAY_OFF_ENABLED = 0x0FCC;

        public void SendDisplayOffEnabled(Boolean enabled)
        {
            m_dataToSendDictionary.Remove(VM_DISPLAY_OFF_ENABLED);
            if (enabled != DeviceDisplayOffEnabled)
            {
                AddDataToSendQueue(VM_DISPLAY_OFF_ENABLED, enabled);
            }
        }

        private const uint VM_DISPLAY_OFF_TIMEOUT = 0x0FCD;

        public void SendDisplayOffTimeout(UInt32 timeout)
        {
            m_dataToSendDictionary.Remove(VM_DISPLAY_OFF_TIMEOUT);
            if (timeout != DeviceDisplayOffTimeout)
            {
                AddDataToSendQueue(VM_DISPLAY_OFF_TIMEOUT, timeout);
            }
        }

        /// <summary>
        /// Written in lowercase hex, this is the same number as 0x0BC0, and its switch case in
        /// Serialize matches it as such.
        /// </summary>
        private const uint VM_RS232_PROTOCOL = 0x0bc0;
        public void SendRS232Protocol(RS232ProtocolEnum rs232Protocol)
        {
            m_dataToSendDictionary.Remove(VM_RS232_PROTOCOL);
            if (rs232Protocol != DeviceRS232Protocol)
            {
                AddDataToSendQueue(VM_RS232_PROTOCOL, rs232Protocol);
            }
        }

        private const uint VM_MASS_STORAGE_ENABLED = 0x0FCE;
        public void SendMassStorageEnabled(bool enabled)
        {
            m_dataToSendDictionary.Remove(VM_MASS_STORAGE_ENABLED);
            if (enabled != DeviceMassStorageEnabled)
            {
                AddDataToSendQueue(VM_MASS_STORAGE_ENABLED, enabled);
            }
        }

        private const uint VM_RESPIRATORY_PRESSURE_SOURCE = 0x0FCF;
        public void SendRespiratoryPressureSource(RespiratoryPressureSourceEnum respiratoryPressureSource)
        {
            m_dataToSendDictionary.Remove(VM_RESPIRATORY_PRESSURE_SOURCE);
            if (respiratoryPressureSource != DeviceRespiratoryPressureSource)
            {
                AddDataToSendQueue(VM_RESPIRATORY_PRESSURE_SOURCE, respiratoryPressureSource);
            }
        }
        #endregion

        #region Remoting Service Serialization

        /// <summary>
        /// Takes exactly one pending entry per call and writes its setting key, then its value. It
        /// returns true when something was written and false when the queue was empty or the key
        /// had no case.
        /// </summary>
        protected override bool Serialize(Serializer serializer)
        {
            KeyValuePair<uint, object> latestDataToSend;
            try
            {
                // First() throws on an empty dictionary, and the catch turns that into false. The
                // entry is removed before anything is written, so it leaves the queue whether or
                // not the switch below handles it.
                latestDataToSend = m_dataToSendDictionary.First();
                m_dataToSendDictionary.Remove(latestDataToSend.Key);
            }
            catch (Exception)
            {
                return false;
            }
            // A queue key may carry a detail type in its upper half; the device gets the setting key.
            uint valueModelId = latestDataToSend.Key & 0xFFFF;
            Object value = latestDataToSend.Value; 

            // The uint setting key goes first so the receiver knows how to read the value that
            // follows.
            serializer.Push(valueModelId);
            switch(valueModelId)
            {
                case VM_SCALE_X_AXIS:
                    // A (byte) cast keeps only the low eight bits of the enum's value. The enum
                    // values have to fit in 0–255 to arrive unchanged.
                    byte val1 = (byte)(XAxisScaleEnum)value;
                    serializer.Push(val1);
                    break;
                case VM_ANALOG_OUT1_VALUEMODEL_ID:
                case VM_ANALOG_OUT2_VALUEMODEL_ID:
                    // Both analog outputs share this case and write the id as a full uint, unlike
                    // the byte-sized enums.
                    var val2 = (uint)(AnalogOutValueModelIdEnum)value;
                    serializer.Push(val2);
                    break;
                case VM_OWNER_DETAILS:
                    List<object> datalist = (List<Object>)value;
                    // The detail byte comes from the list built in SendOwnerName or
                    // SendOwnerCompany. The value model id alone cannot tell name from company
                    // after masking.
                    byte detailType = (byte)datalist[0];
                    char[] stringToSeralize = ((String)datalist[1]).ToCharArray();
                    serializer.Push(detailType);
                    // Always writes exactly 20 bytes. For example, "Ann" gives 'A', 'n', 'n'
                    // followed by 17 zero bytes, and a 25-character string keeps only its first 20
                    // characters.
                    for (int i = 0; i < 20; ++i)
                    {
                        if (i < stringToSeralize.Length)
                        {
                            // Casting a char to byte keeps its low eight bits. 'é' (U+00E9)
                            // becomes 0xE9, while '€' (U+20AC) becomes 0xAC.
                            serializer.Push((byte)stringToSeralize[i]);
                        }
                        else
                        {
                            serializer.Push((byte)0x00);
                        }
                    }
                    break;
                case VM_ETHERNET_IP_MODE:
                    var datalistIt = (List<object>)value;
                    var ipAddr = (string)datalistIt[1];
                    var ipMask = (string)datalistIt[2];
                    serializer.Push((byte)(EthernetIpModeEnum)datalistIt[0]);

                    var ipAddrVal = BitConverter.ToUInt32(IPAddress.Parse(ipAddr).GetAddressBytes(), 0);
                    serializer.Push(ipAddrVal);

                    var ipMaskVal = BitConverter.ToUInt32(IPAddress.Parse(ipMask).GetAddressBytes(), 0);
                    serializer.Push(ipMaskVal);
                    break;
                case VM_SCREEN_ROTATION_LOCKED:
                    var rotationLocked = (Boolean)value;
                    serializer.Push(rotationLocked);
                    break;
                case VM_PRESSURE_COMPENSATION_TYPE:
                    byte val2_1 = (byte)(SensorPressureCompensationTypeEnum) value;
                    serializer.Push(val2_1);
                    break;
                case VM_FILTER_TYPE:
                    byte val3 = (byte)(FilterTypeEnum) value;
                    serializer.Push(val3);
                    break;
                case VM_TRIGGER_MODE:
                    byte val4 = (byte)(TriggerModeEnum) value;
                    serializer.Push(val4);
                    break;
                case VM_GAS_TYPE:
                    byte val5 = (byte)(GasTypeEnum)value;
                    serializer.Push(val5);
                    break;
                case VM_VOLUME_STANDARD:
                    byte val6 = (byte)(VolumeStandardEnum)value;
                    serializer.Push(val6);
                    break;
                case VM_GAS_TYPE_OXYGENCONCENTRATION:
                    var val7 = (float)(value);
                    serializer.Push(val7);
                    break;
                case VM_HUMIDITY:
                    var humidity = (float)(value);
                    serializer.Push(humidity);
                    break;
                case VM_BASEFLOW_SETTINGS:
                    List<object> baseFlowdataList = (List<Object>)value;
                    
                    // The type byte is written before the value, so the reader knows whether a
                    // bool or a float follows.
                    byte type = (byte)baseFlowdataList[0];
                    serializer.Push(type);

                    // Only type 0x00 is read as the enabled flag. Any other type byte is treated
                    // as the float value.
                    if (type == BASEFLOW_SETTINGS_ENABLED)
                    {
                        var baseFlowEnabled = (Boolean)baseFlowdataList[1];
                        serializer.Push(baseFlowEnabled);
                    }
                    else
                    {
                        var baseFlowValue = (float)baseFlowdataList[1];
                        serializer.Push(baseFlowValue);
                    }
                    break;
                case VM_DISPLAY_DIMMING_ENABLED:
                    var displayDimmingEnabled = (Boolean)value;
                    serializer.Push(displayDimmingEnabled);
                    break;
                case VM_DISPLAY_DIMMING_TIMEOUT:
                    var displayDimmingTimeout = (UInt32)value;
                    serializer.Push(displayDimmingTimeout);
                    break;
                case VM_DISPLAY_OFF_ENABLED:
                    var displayOffEnabled = (Boolean)value;
                    serializer.Push(displayOffEnabled);
                    break;
                case VM_DISPLAY_OFF_TIMEOUT:
                    var displayOffTimeout = (UInt32)value;
                    serializer.Push(displayOffTimeout);
                    break;
                case VM_RS232_PROTOCOL:
                    byte rs232Protocol = (byte)(RS232ProtocolEnum)value;
                    serializer.Push(rs232Protocol);
                    break;
                case VM_MASS_STORAGE_ENABLED:
                    var massStorageEnabled = (bool)value;
                    serializer.Push(massStorageEnabled);
                    break;
                case VM_RESPIRATORY_PRESSURE_SOURCE:
                    byte respiratoryPressureSource = (byte)(RespiratoryPressureSourceEnum)value;
                    serializer.Push(respiratoryPressureSource);
                    break;
                // Reached only for a key that no case covers. The entry was already removed above,
                // so it is not retried.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads every setting in one fixed order, and each Pop must match the type and position
        /// the device wrote. Adding, removing or reordering a read shifts every field after it.
        /// </summary>
        protected override void Deserialize(Serializer serializer)
        {
            byte readByte;

            serializer.Pop(out readByte);
            DeviceScaleXAxis = (XAxisScaleEnum)readByte;

            uint readUint;

            serializer.Pop(out readUint);
            DeviceAnalogOut1ValueModelId = (AnalogOutValueModelIdEnum)readUint;

            serializer.Pop(out readUint);
            DeviceAnalogOut2ValueModelId = (AnalogOutValueModelIdEnum)readUint;

            StringBuilder builder = new StringBuilder();

            // Reads exactly 20 bytes whatever their content. A zero byte is skipped wherever it
            // sits, so the characters after an embedded zero still join the string.
            for (int j = 20; j > 0; j--)
            {
                serializer.Pop(out readByte);
                if (readByte != 0x00)
                {
                    builder.Append((char)readByte);
                }
            }
            DeviceOwnerName = builder.ToString();

            builder = new StringBuilder();
            for (int j = 20; j > 0; j--)
            {
                serializer.Pop(out readByte);
                if (readByte != 0x00)
                {
                    builder.Append((char)readByte);
                }
            }
            DeviceCompanyName = builder.ToString();

            serializer.Pop(out readByte);
            // The mode is kept in a local and assigned only after the address and mask are read.
            EthernetIpModeEnum ipMode = (EthernetIpModeEnum)readByte;

            serializer.Pop(out readUint);
            DeviceEthernetIpAddr = new IPAddress(BitConverter.GetBytes(readUint)).ToString();

            serializer.Pop(out readUint);
            DeviceEthernetIpMask = new IPAddress(BitConverter.GetBytes(readUint)).ToString();
            // The mode comes after the address and mask, because the model's mode setter sends
            // the model's address and mask with it.
            DeviceEthernetIpMode = ipMode;

            bool readBool;
            serializer.Pop(out readBool);
            DeviceScreenRotationLocked = readBool;

            serializer.Pop(out readByte);
            DevicePressureCompensationType = (SensorPressureCompensationTypeEnum)readByte;

            serializer.Pop(out readByte);
            DeviceFilterType = (FilterTypeEnum)readByte;

            serializer.Pop(out readByte);
            DeviceTriggerMode = (TriggerModeEnum)readByte;

            serializer.Pop(out readByte);
            DeviceGasType = (GasTypeEnum)readByte;

            serializer.Pop(out readByte);
            DeviceVolumeStandard = (VolumeStandardEnum)readByte;

            float readFloat;
            serializer.Pop(out readFloat);
            DeviceGasTypeOxygenConcentration = readFloat;

            serializer.Pop(out readFloat);
            DeviceHumidity = readFloat;

            serializer.Pop(out readBool);
            DeviceBaseFlowEnabled = readBool;

            serializer.Pop(out readFloat);
            DeviceBaseFlowValue = readFloat;

            serializer.Pop(out readBool);
            DeviceOxygenOptionEnabled = readBool;

            serializer.Pop(out readBool);
            DeviceMonitoringOptionEnabled = readBool;

            serializer.Pop(out readBool);
            DeviceDisplayDimmingEnabled = readBool;

            serializer.Pop(out readUint);
            // Assigns through the public setter, so any value that other code wrote there is
            // replaced by the device's value on each read.
            DeviceDisplayDimmingTimeout = readUint;

            serializer.Pop(out readBool);
            DeviceTSI4000ProtocolOptionEnabled = readBool;

            serializer.Pop(out readByte);
            DeviceRS232Protocol = (RS232ProtocolEnum)readByte;

            serializer.Pop(out readBool);
            DeviceFlowLabOptionEnabled = readBool;

            serializer.Pop(out readBool);
            DeviceDisplayOffEnabled = readBool;

            serializer.Pop(out readUint);
            DeviceDisplayOffTimeout = readUint;

            serializer.Pop(out readBool);
            DeviceMassStorageEnabled = readBool;

            serializer.Pop(out readByte);
            // The last field read. A new setting appended to the frame would need its Pop added
            // after this one.
            DeviceRespiratoryPressureSource = (RespiratoryPressureSourceEnum)readByte;
        }

        /// <summary>
        /// UnicodeEncoding with its default constructor encodes UTF-16 little-endian without a
        /// byte-order mark, so "AB" becomes 41 00 42 00. It is not used by the owner-details path,
        /// which writes one byte per character.
        /// </summary>
        private Byte[] StringToByteArray(String str)
        {
            UnicodeEncoding encoding = new UnicodeEncoding();
            return encoding.GetBytes(str);
        }
        #endregion

        #region Private Fields

        private PropertyChangedSmartDispatcher m_dispatcher;

        /// <summary>
        /// Drives OnTimerSendData. It runs at 2000 ms while the queue is empty or has just been
        /// emptied, and at 500 ms while entries remain.
        /// </summary>
        private DispatcherTimer m_sendTimer;

        /// <summary>
        /// Holds one pending value per key. A later edit replaces an earlier one that has not been
        /// sent yet, so only the newest value goes out. Owner name and company, and base-flow
        /// enabled and value, share one setting key on the device but have queue keys of their
        /// own, so both halves queued before a send both go out.
        /// </summary>
        private void AddDataToSendQueue(uint vmToSend, object dataToSend)
        {
            // Each Send* method removes its own key just before calling here, so for those callers
            // the key is absent and the Add branch runs.
            if (m_dataToSendDictionary.ContainsKey(vmToSend))
            {
                m_dataToSendDictionary[vmToSend] = dataToSend;
            }
            else
            {
                m_dataToSendDictionary.Add(vmToSend, dataToSend);
            }
        }

        private const int TIMEOUT_MS_BEFORE_SENDING_DATA_FAST = 500;
        private const int TIMEOUT_MS_BEFORE_SENDING_DATA = 2000;
        /// <summary>
        /// Each tick with pending entries makes one Send call with this object's id. If entries
        /// still remain when Send returns, the next tick comes after 500 ms. For example, three
        /// queued edits go out at about 2 s, 2.5 s and 3 s if each Send takes one entry. Once the
        /// queue is empty the interval goes back to 2000 ms.
        /// </summary>
        private void OnTimerSendData(object sender, EventArgs e)
        {
            if (m_dataToSendDictionary.Count > 0)
            {
                ApplicationModel.Instance.RemotingService.Send(UniqueId);
                if (m_dataToSendDictionary.Count == 0)
                {
                    m_sendTimer.Interval = TimeSpan.FromMilliseconds(TIMEOUT_MS_BEFORE_SENDING_DATA);
                }
                else
                {
                    m_sendTimer.Interval = TimeSpan.FromMilliseconds(TIMEOUT_MS_BEFORE_SENDING_DATA_FAST);
                }
            }
            else
            {
                m_sendTimer.Interval = TimeSpan.FromMilliseconds(TIMEOUT_MS_BEFORE_SENDING_DATA);
            }
        }

        /// <summary>
        /// These fields hold the values last read from the device. Each Send* method compares
        /// against them through the Device* properties, so they decide which edits get queued.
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

        private float m_gasTypeOxygenConcentrationPercent;

        private float m_humidityPercent;

        private bool m_baseFlowEnabled;

        private float m_baseFlowValue;

        private bool m_oxygenOptionEnabled;

        private bool m_monitoringOptionEnabled;

        private bool m_displayDimmingEnabled;

        private uint m_displayDimmingTimeout;

        private bool m_displayOffEnabled;

        private uint m_displayOffTimeout;

        private bool m_tsi4000ProtocolOptionEnabled;

        private RS232ProtocolEnum m_rs232Protocol;

        private bool m_flowLabOptionEnabled;

        private bool m_massStorageEnabled;

        private RespiratoryPressureSourceEnum m_respiratoryPressureSource;

        /// <summary>
        /// Keys are queue keys, which are setting ids with an optional detail type in the upper 16
        /// bits. Values are either a boxed single value or a List&lt;object&gt; whose layout the
        /// matching switch case in Serialize expects.
        /// </summary>
        private Dictionary<uint, object> m_dataToSendDictionary;
        #endregion
    }
}
