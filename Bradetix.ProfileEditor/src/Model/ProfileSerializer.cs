namespace Bradetix.ProfileEditor.Model
{
    using System;
    using System.IO;
    /// <summary>
    /// Serializes the DeviceModel object into a flat-file representation.
    /// </summary>
    public class ProfileSerializer
    {
        private DeviceModel m_deviceModel;

        /// <summary>
        /// Must match the reader's separator. Values such as CompanyName or OwnerName must not
        /// contain '=', because a line with more than one separator is not read back as a pair.
        /// </summary>
        private const string KEY_VALUE_SEPARATOR = "=";

        /// <summary>
        /// Creates a new instance of the ProfileSerializer class
        /// </summary>
        /// <param name="deviceModel">The target deviceModel that will be serialized.</param>
        public ProfileSerializer(DeviceModel deviceModel)
        {
            m_deviceModel = deviceModel;
        }


        /// <summary>
        /// This method serializes the given deviceModel into the stream in the flat-file format.
        /// </summary>
        /// <param name="stream">target stream.</param>
        public void SerializeConfig(Stream stream)
        {
            // The description goes first as a comment line. The reader looks keys up anywhere in
            // the file, so the order of the remaining lines does not affect loading.
            SerializeDescription(stream);
            SerializeGeneralConfig(stream);
            SerializeScreenConfig(stream);
            SerializeTriggerConfig(stream);
        }


        /// <summary>
        /// This method serializes the profile description into the stream in the flat-file format.
        /// </summary>
        /// <param name="stream">target stream.</param>
        private void SerializeDescription(Stream stream)
        {
            // A null description writes "// " alone, which reads back as an empty description.
            // Text containing "// " reads back as only the part after its last occurrence. A line
            // break inside the text splits it over several lines.
            WriteLine(stream, ProfileKeyIdentifieres.COMMET_PREFIX + m_deviceModel.ProfileDescription); 
        }


        /// <summary>
        /// This method serializes the general configurations into the stream in the flat-file format.
        /// </summary>
        /// <param name="stream">target stream.</param>
        private void SerializeGeneralConfig(Stream stream)
        {
            // Analog output value model id
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_ANALOG_OUT1, ((int)m_deviceModel.DeviceGeneralConfig.AnalogOut1ValueModelId).ToString());
            // Enums are written as their integer value, which the reader's Enum.Parse accepts as
            // numeric text.
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_ANALOG_OUT2, ((int)m_deviceModel.DeviceGeneralConfig.AnalogOut2ValueModelId).ToString());

            // Interface parameter
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_ETHERNET_MODE, ((int)m_deviceModel.DeviceGeneralConfig.EthernetIpMode).ToString());
            // Written in SafeParser's long-number form, which LongStringToIpAddress reads back.
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_ETHERNET_IP_ADDRESS, (SafeParser.IpAddressToLongString(m_deviceModel.DeviceGeneralConfig.EthernetIpAddr)).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_ETHERNET_SUBNET_MASK, (SafeParser.IpAddressToLongString(m_deviceModel.DeviceGeneralConfig.EthernetIpMask)).ToString());

            // Sensor parameter
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_TRIGGER_MODE, ((int)m_deviceModel.DeviceGeneralConfig.TriggerMode).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_GAS_TYPE, ((int)m_deviceModel.DeviceGeneralConfig.GasType).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_VOLUME_STANDARD, ((int)m_deviceModel.DeviceGeneralConfig.VolumeStandard).ToString());
            // Humidity, base flow and O2 concentration use plain Single.ToString, while trigger
            // levels go through SafeParser.ToString.
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_HUMIDITY, m_deviceModel.DeviceGeneralConfig.Humidity.ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_FILTER, ((int)m_deviceModel.DeviceGeneralConfig.FilterType).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_BASE_FLOW_VALUE, m_deviceModel.DeviceGeneralConfig.BaseFlowValue.ToString());
            // Booleans are written as 0 or 1.
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_BASE_FLOW_ENABLED, Convert.ToInt16(m_deviceModel.DeviceGeneralConfig.BaseFlowEnabled).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_OXYGEN_CONCENTRATION, m_deviceModel.DeviceGeneralConfig.GasTypeOxygenConcentration.ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_SENSOR_PRESSURE_COMPENSATION, ((int)m_deviceModel.DeviceGeneralConfig.PressureCompensationType).ToString());

            // Screen dimming and off parameter
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_DISPLAY_DIMMING_ENABLED, Convert.ToInt16(m_deviceModel.DeviceGeneralConfig.DisplayDimmingEnabled).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_DISPLAY_DIMMING_TIMEOUT, ((int)m_deviceModel.DeviceGeneralConfig.DisplayDimmingTimeout).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_DISPLAY_TURN_OFF_ENABLED, Convert.ToInt16(m_deviceModel.DeviceGeneralConfig.DisplayOffEnabled).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_DISPLAY_TURN_OFF_TIMEOUT, ((int)m_deviceModel.DeviceGeneralConfig.DisplayOffTimeout).ToString());
            
            // Misc parameter
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_RS232_PROTOCOL, ((int)m_deviceModel.DeviceGeneralConfig.RS232Protocol).ToString());
            // A null name writes "CompanyName=", which reads back as an empty string rather than
            // leaving the model unchanged.
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_COMPANY_NAME, m_deviceModel.DeviceGeneralConfig.CompanyName);
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_OWNER_NAME, m_deviceModel.DeviceGeneralConfig.OwnerName);
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_LOCK_SCREEN_ROTATION, Convert.ToInt16(m_deviceModel.DeviceGeneralConfig.ScreenRotationLocked).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_USB_MASS_STORAGE_ENABLED, Convert.ToInt16(m_deviceModel.DeviceGeneralConfig.MassStorageEnabled).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_X_AXIS_SCALE, ((int)m_deviceModel.DeviceGeneralConfig.ScaleXAxis).ToString());
            WriteKeyValue(stream, ProfileKeyIdentifieres.KEY_RESPIRATORY_PRESSURE_SOURCE, ((int)m_deviceModel.DeviceGeneralConfig.RespiratoryPressureSource).ToString());
        }


        #region Screen serialization

        /// <summary>
        /// This method iterates over all different screen configurations and serializes them each individually.
        /// </summary>
        /// <param name="stream">target stream.</param>
        private void SerializeScreenConfig(Stream stream)
        {
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Curve_1, m_deviceModel.DeviceScreenConfig.ScreenConfigCurve1);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Curve_2, m_deviceModel.DeviceScreenConfig.ScreenConfigCurve2);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Curve_3, m_deviceModel.DeviceScreenConfig.ScreenConfigCurve3);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Curve_4, m_deviceModel.DeviceScreenConfig.ScreenConfigCurve4);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Value_1, m_deviceModel.DeviceScreenConfig.ScreenConfigValue1);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Value_2, m_deviceModel.DeviceScreenConfig.ScreenConfigValue2);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Value_3, m_deviceModel.DeviceScreenConfig.ScreenConfigValue3);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Value_4, m_deviceModel.DeviceScreenConfig.ScreenConfigValue4);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Value_5, m_deviceModel.DeviceScreenConfig.ScreenConfigValue5);
            SerializeScreenConfigItem(stream, (int)ScreenIdEnum.Value_6, m_deviceModel.DeviceScreenConfig.ScreenConfigValue6);
        }

        /// <summary>
        /// This method serializes the a specific screen configuration into the stream in the flat-file format.
        /// </summary>
        /// <param name="stream">target stream</param>
        /// <param name="screenId">the screen to serialize ( @see ScreenIdEnum )</param>
        /// <param name="config">screen configuration.</param>
        private void SerializeScreenConfigItem(Stream stream, int screenId, ScreenConfig config)
        { 
            // Writes exactly CountValues fields, two lines each with Value before Unit, e.g.
            // "Screen.2.Field.0.Value=<VMId>".
            for( int i = 0; i < config.CountValues; i++)
            {
                string part = ProfileKeyIdentifieres.SCREEN_CONTENT_SCREEN_TAG + ProfileKeyIdentifieres.SCREEN_CONTENT_SEPARATOR + screenId + 
                              ProfileKeyIdentifieres.SCREEN_CONTENT_SEPARATOR;
                
                string subPart = ProfileKeyIdentifieres.SCREEN_CONTENT_FIELD_TAG + ProfileKeyIdentifieres.SCREEN_CONTENT_SEPARATOR+ 
                                 i + ProfileKeyIdentifieres.SCREEN_CONTENT_SEPARATOR;
                
                // The value is written as its VMId, which Value.FromVMIdToValueId maps back on
                // read.
                string v =  ProfileKeyIdentifieres.SCREEN_CONTENT_VALUE_TAG + KEY_VALUE_SEPARATOR + config.FieldValues[i].VMId ;

                // The unit is written as the integer of its UnitId. The reader converts that text
                // back with Unit.FromUnitStringToUnitId.
                string u =  ProfileKeyIdentifieres.SCREEN_CONTENT_UNIT_TAG + KEY_VALUE_SEPARATOR + (int)config.FieldUnits[i].UnitId ;

                WriteLine( stream, part + subPart + v );

                WriteLine( stream, part + subPart + u );
            }
        }

        #endregion

        #region Trigger serialization

        /// <summary>
        /// This method iterates over all three available trigger sets and serializes them each individually.
        /// </summary>
        /// <param name="stream"></param>
        private void SerializeTriggerConfig(Stream stream)
        {
            SerializeTriggerConfig( stream, (int)TriggerModeEnum.Adult, m_deviceModel.DeviceTriggerConfig.TriggerConfigAdult );           
            SerializeTriggerConfig( stream, (int)TriggerModeEnum.Pediatric, m_deviceModel.DeviceTriggerConfig.TriggerConfigPediatric );
            SerializeTriggerConfig( stream, (int)TriggerModeEnum.HighFreq, m_deviceModel.DeviceTriggerConfig.TriggerConfigHighFrequency );
        }

        /// <summary>
        /// This method serializes the a specific trigger configuration into the stream in the flat-file format.
        /// </summary>
        /// <param name="stream">target stream.</param>
        /// <param name="triggerId">the trigger to serialize ( @see TriggerModeEnum )</param>
        /// <param name="config">trigger configuration.</param>
        private void SerializeTriggerConfig(Stream stream, int triggerId, TriggerConfig config)
        {
            // Writes nine lines per mode: Source, then Signal, Level, Edge and Delay under
            // "Start." and again under "End.", e.g. "TriggerMode.<id>.Start.Delay=<n>".
            string part = ProfileKeyIdentifieres.TRIGGER_CONTENT_TRIGGER_TAG +  ProfileKeyIdentifieres.TRIGGER_CONTENT_SEPARATOR +
                          triggerId + ProfileKeyIdentifieres.TRIGGER_CONTENT_SEPARATOR;

            string startPart =  ProfileKeyIdentifieres.TRIGGER_CONTENT_START_TAG + ProfileKeyIdentifieres.TRIGGER_CONTENT_SEPARATOR;

            string endPart = ProfileKeyIdentifieres.TRIGGER_CONTENT_END_TAG + ProfileKeyIdentifieres.TRIGGER_CONTENT_SEPARATOR;

            string source = ProfileKeyIdentifieres.TRIGGER_CONTENT_SOURCE_TAG + KEY_VALUE_SEPARATOR + (int)config.TriggerSource;

            WriteLine( stream, part + source );

            string signal = ProfileKeyIdentifieres.TRIGGER_CONTENT_SIGNAL_TAG + KEY_VALUE_SEPARATOR + (int)config.StartTrigger.TriggerSignal;

            WriteLine( stream, part + startPart + signal );

            // Levels are formatted with SafeParser.ToString and parsed back with
            // SafeParser.ToFloat.
            string level = ProfileKeyIdentifieres.TRIGGER_CONTENT_LEVEL_TAG + KEY_VALUE_SEPARATOR + SafeParser.ToString( config.StartTrigger.TriggerLevel );

            WriteLine( stream, part + startPart + level );

            string edge = ProfileKeyIdentifieres.TRIGGER_CONTENT_EDGE_TAG + KEY_VALUE_SEPARATOR + (int)config.StartTrigger.TriggerEdge;

            WriteLine( stream, part + startPart + edge );

            string delay = ProfileKeyIdentifieres.TRIGGER_CONTENT_DELAY_TAG + KEY_VALUE_SEPARATOR + config.StartTrigger.TriggerDelay;

            WriteLine( stream, part + startPart + delay );



            string signale = ProfileKeyIdentifieres.TRIGGER_CONTENT_SIGNAL_TAG + KEY_VALUE_SEPARATOR + (int)config.EndTrigger.TriggerSignal;

            WriteLine( stream, part + endPart + signale);

            string levele = ProfileKeyIdentifieres.TRIGGER_CONTENT_LEVEL_TAG + KEY_VALUE_SEPARATOR + SafeParser.ToString( config.EndTrigger.TriggerLevel );

            WriteLine( stream, part + endPart + levele );

            string edgee = ProfileKeyIdentifieres.TRIGGER_CONTENT_EDGE_TAG + KEY_VALUE_SEPARATOR + (int)config.EndTrigger.TriggerEdge;

            WriteLine( stream, part + endPart + edgee );

            string delaye = ProfileKeyIdentifieres.TRIGGER_CONTENT_DELAY_TAG + KEY_VALUE_SEPARATOR + config.EndTrigger.TriggerDelay;

            WriteLine(stream, part + endPart + delaye );
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// This method writes a key value pair to the serialized.
        /// </summary>
        /// <param name="stream">target stream.</param>
        /// <param name="key">key constant.</param>
        /// <param name="value">target value.</param>
        private void WriteKeyValue(Stream stream, string key, string value)
        {
            // A null value leaves nothing after the separator.
            WriteLine( stream, key + KEY_VALUE_SEPARATOR + value );
        }


        /// <summary>
        /// This method writes the given string as a byte sequenze into the specified stream.
        /// </summary>
        /// <param name="stream">target stream.</param>
        /// <param name="s">string to write.</param>
        private void WriteLine(Stream stream, string s)
        {
            // The line is written as UTF-8, which the reader expects, and every line ends in
            // CRLF, which ReadLine splits on when reading. Nothing is flushed or closed here.
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(s + "\r\n"))
            {
                stream.WriteByte(b);
            }
        }

        #endregion
    }
}
