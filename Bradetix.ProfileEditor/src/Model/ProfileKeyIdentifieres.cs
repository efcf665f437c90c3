/*
 * Holds the key strings shared by ProfileSerializer, which writes each setting as a "key=value"
 * line, and ProfileDeserializer, which finds each key by exact, case-sensitive match. Both sides
 * must use the same constant, so changing a string here leaves older profiles unread for that
 * setting. The screen and trigger tags are joined with their separators into composite keys.
 */
namespace Bradetix.ProfileEditor.Model 
{
    /// <summary>
    /// Constants for all profile key values that are assignable in the configuration.
    /// </summary>
    public class ProfileKeyIdentifieres
    {
        #region Analog out value setting

        /// <summary>
        /// Written as the integer value of the enum, which Enum.Parse accepts when reading.
        /// </summary>
        public const string KEY_ANALOG_OUT1 = "AnalogOut1";
        public const string KEY_ANALOG_OUT2 = "AnalogOut2";
        
        #endregion
        #region Ethernet/TCP/IP values

        public const string KEY_ETHERNET_MODE = "Ethernet.Mode";
        /// <summary>
        /// Stored as the number from SafeParser.IpAddressToLongString and turned back into dotted
        /// text on reading.
        /// </summary>
        public const string KEY_ETHERNET_IP_ADDRESS = "Ethernet.IPAddress";
        public const string KEY_ETHERNET_SUBNET_MASK = "Ethernet.Subnet";
        
        #endregion

        #region Trigger(Sensor) values

        /// <summary>
        /// Matched only as a whole key, so it does not clash with composite keys that start with
        /// the same text.
        /// </summary>
        public const string KEY_TRIGGER_MODE = "TriggerMode";
        public const string KEY_GAS_TYPE = "GasType";
        public const string KEY_VOLUME_STANDARD = "VolumeStandard";
        public const string KEY_HUMIDITY = "Humidity";
        public const string KEY_FILTER = "Filter";
        public const string KEY_BASE_FLOW_VALUE = "Baseflow.Value";
        /// <summary>
        /// Written as 0 or 1 through Convert.ToInt16 and read with SafeParser.ToBoolean.
        /// </summary>
        public const string KEY_BASE_FLOW_ENABLED = "Baseflow.Enabled";
        public const string KEY_OXYGEN_CONCENTRATION = "O2Concentration";
        public const string KEY_SENSOR_PRESSURE_COMPENSATION = "SensorPressureCompensation";

        #endregion

        #region Short cut keys

        public const string KEY_DISPLAY_DIMMING_ENABLED = "DisplayDimmingEnabled";
        public const string KEY_DISPLAY_DIMMING_TIMEOUT = "DisplayDimmingTimeout";
        public const string KEY_DISPLAY_TURN_OFF_ENABLED = "DisplayTurnOffEnabled";
        public const string KEY_DISPLAY_TURN_OFF_TIMEOUT = "DisplayTurnOffTimeout";
        public const string KEY_RS232_PROTOCOL = "RS232Protocol";
        public const string KEY_COMPANY_NAME = "CompanyName";
        public const string KEY_OWNER_NAME = "OwnerName";
        public const string KEY_LOCK_SCREEN_ROTATION = "LockScreenRotation";
        public const string KEY_USB_MASS_STORAGE_ENABLED = "UsbMassStorageEnabled";
        public const string KEY_X_AXIS_SCALE = "XAxisScale";
        public const string KEY_RESPIRATORY_PRESSURE_SOURCE = "RespiratoryPressureSource";

        #endregion

        #region Screen content
        
        /// <summary>
        /// Forms keys such as Screen.3.Field.0.Value, for screen id 3 and field index 0.
        /// </summary>
        public const string SCREEN_CONTENT_SCREEN_TAG = "Screen";
        public const string SCREEN_CONTENT_FIELD_TAG = "Field";
        public const string SCREEN_CONTENT_UNIT_TAG = "Unit";
        public const string SCREEN_CONTENT_VALUE_TAG = "Value";
        public const string SCREEN_CONTENT_SEPARATOR = ".";
        #endregion

        #region Trigger content

        /// <summary>
        /// Forms keys such as TriggerMode.1.Start.Level, for trigger mode 1.
        /// </summary>
        public const string TRIGGER_CONTENT_TRIGGER_TAG = "TriggerMode";
        public const string TRIGGER_CONTENT_SOURCE_TAG = "Source";
        public const string TRIGGER_CONTENT_START_TAG = "Start";
        public const string TRIGGER_CONTENT_END_TAG = "End";
        public const string TRIGGER_CONTENT_SIGNAL_TAG = "Signal";
        public const string TRIGGER_CONTENT_LEVEL_TAG = "Level";
        public const string TRIGGER_CONTENT_EDGE_TAG = "Edge";
        public const string TRIGGER_CONTENT_DELAY_TAG = "Delay";
        public const string TRIGGER_CONTENT_SEPARATOR = ".";
        #endregion
        
        /// <summary>
        /// A line must start with this prefix, including the space, to count as a description line,
        /// which is stored under DESCRIPTION.
        /// </summary>
        public const string COMMET_PREFIX = "// ";
        public const string DESCRIPTION = "Description";
    }
}
