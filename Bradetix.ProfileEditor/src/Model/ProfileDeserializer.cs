namespace Bradetix.ProfileEditor.Model
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;

    /// <summary>
    /// Deserializes the flat-file configuration into a DeviceModel object.
    /// </summary>
    public class ProfileDeserializer
    {
        /// <summary>
        /// The model is filled in place. Properties are assigned only when their key is found and
        /// parsed, so anything missing from the profile keeps the value the model already held.
        /// </summary>
        private DeviceModel m_deviceModel;

        /// <summary>
        /// Must match the serializer's separator. Every occurrence splits the line, so a
        /// well-formed line holds exactly one '='.
        /// </summary>
        private const string KEY_VALUE_SEPARATOR = "=";

        /// <summary>
        /// Creates a new instance of the ProfileDeserializer class
        /// </summary>
        /// <param name="deviceModel">The target deviceModel that the configuration will be serialized into.</param>
        public ProfileDeserializer(DeviceModel deviceModel)
        {
            m_deviceModel = deviceModel;
        }

        /// <summary>
        /// Deserializes the given stream into the DeviceModel 
        /// </summary>
        /// <param name="stream">Stream that represents a device profile.</param>
        public void DeserializeConfig(Stream stream)
        {
            // The whole file is read into one list before any lookup. Each lookup scans it from
            // the start, so the first pair with a matching key wins. The StreamReader inside
            // DeserializeFile disposes the given stream, so the caller cannot reuse it afterwards.
            var tuples = DeserializeFile(stream);

            DeserializeGeneralConfig(tuples);
            DeserializeScreenConfig(tuples);
            DeserializeTriggerConfig(tuples);
        }

        /// <summary>
        /// Takes the deserialized file line tuples and applys them to the General configuration category.
        /// </summary>
        /// <param name="keyValue">KeyValuePair enumeration that contains the deserialized profile.</param>
        private void DeserializeGeneralConfig(List<KeyValuePair<string, string>> keyValue)
        {
            string tmp = null;

            // Strings are taken as they stand. A line such as "CompanyName=" yields "" and
            // overwrites the model; only an absent key leaves the property untouched.
            tmp = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_COMPANY_NAME);
            if (tmp != null)
            {
                m_deviceModel.DeviceGeneralConfig.CompanyName = tmp;
            }

            tmp = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_OWNER_NAME);
            if (tmp != null)
            {
                m_deviceModel.DeviceGeneralConfig.OwnerName = tmp;
            }

            // The description normally comes from the leading comment line, which DeserializeFile
            // stores under this key. A "Description=" config line is matched as well, whichever
            // appears first in the file.
            tmp = GetValueByKey(keyValue, ProfileKeyIdentifieres.DESCRIPTION);
            if (tmp != null)
            {
                m_deviceModel.ProfileDescription = tmp;
            }

            DeserializeGeneralConfigMisc(keyValue);
            DeserializeGeneralConfigInterface(keyValue);
            DeserializeGeneralConfigSensores(keyValue);
        }


        /// <summary>
        /// Takes the deserialized file line tuples and applys them to the sensore preferences of the general configuration category.
        /// </summary>
        /// <param name="keyValue">KeyValuePair enumeration that contains the deserialized profile.</param>
        private void DeserializeGeneralConfigSensores(List<KeyValuePair<string, string>> keyValue)
        {
            // The enum lookup returns null when the key is missing or Enum.Parse rejects the text.
            // In both cases the property keeps its previous value.
            Nullable<GasTypeEnum> tmpGt = GetValueByKey<GasTypeEnum> (keyValue, ProfileKeyIdentifieres.KEY_GAS_TYPE);
            if (tmpGt != null)
            {
                m_deviceModel.DeviceGeneralConfig.GasType = tmpGt.Value;
            }

            Nullable<VolumeStandardEnum> tmpVs = GetValueByKey<VolumeStandardEnum>(keyValue, ProfileKeyIdentifieres.KEY_VOLUME_STANDARD);
            if (tmpVs != null)
            {
                m_deviceModel.DeviceGeneralConfig.VolumeStandard = tmpVs.Value;
            }

            Nullable<Single> tmpHum = SafeParser.ToFloat(GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_HUMIDITY));
            if (tmpHum != null)
            {
                m_deviceModel.DeviceGeneralConfig.Humidity = tmpHum.Value;
            }

            Nullable<FilterTypeEnum> tmpFt = GetValueByKey<FilterTypeEnum>(keyValue, ProfileKeyIdentifieres.KEY_FILTER);
            if (tmpFt != null)
            {
                m_deviceModel.DeviceGeneralConfig.FilterType = tmpFt.Value;
            }

            Nullable<Single> tmpBfv = SafeParser.ToFloat(GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_BASE_FLOW_VALUE));
            if (tmpBfv != null)
            {
                m_deviceModel.DeviceGeneralConfig.BaseFlowValue = tmpBfv.Value;
            }

            // The serializer writes booleans as 0 or 1. The raw text reaches SafeParser.ToBoolean
            // only when the key exists.
            String tmpBfe = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_BASE_FLOW_ENABLED);
            if (tmpBfe != null)
            {
                m_deviceModel.DeviceGeneralConfig.BaseFlowEnabled = SafeParser.ToBoolean(tmpBfe);
            }

            Nullable<Single> tmpOc = SafeParser.ToFloat(GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_OXYGEN_CONCENTRATION));
            if (tmpOc != null)
            {
                m_deviceModel.DeviceGeneralConfig.GasTypeOxygenConcentration = tmpOc.Value;
            }

            Nullable<SensorPressureCompensationTypeEnum> tmpSp =
                GetValueByKey<SensorPressureCompensationTypeEnum>(keyValue, ProfileKeyIdentifieres.KEY_SENSOR_PRESSURE_COMPENSATION);
            if (tmpSp != null)
            {
                m_deviceModel.DeviceGeneralConfig.PressureCompensationType = tmpSp.Value;
            }

            Nullable<RespiratoryPressureSourceEnum> tmpRp =
                GetValueByKey<RespiratoryPressureSourceEnum>(keyValue, ProfileKeyIdentifieres.KEY_RESPIRATORY_PRESSURE_SOURCE);
            if (tmpRp != null)
            {
                m_deviceModel.DeviceGeneralConfig.RespiratoryPressureSource = tmpRp.Value;
            }
        }

        /// <summary>
        /// Takes the deserialized file line tuples and applys them to the misc preferences of the general configuration category.
        /// </summary>
        /// <param name="keyValue">KeyValuePair enumeration that contains the deserialized profile.</param>
        private void DeserializeGeneralConfigMisc(List<KeyValuePair<string, string>> keyValue)
        {
            String tmpDe = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_DISPLAY_DIMMING_ENABLED);
            if (tmpDe != null)
            {
                m_deviceModel.DeviceGeneralConfig.DisplayDimmingEnabled = SafeParser.ToBoolean(tmpDe);
            }

            Nullable<DisplayScreensaverTimeoutEnum> tmpDt =
                GetValueByKey<DisplayScreensaverTimeoutEnum>(keyValue, ProfileKeyIdentifieres.KEY_DISPLAY_DIMMING_TIMEOUT);
            if (tmpDt != null)
            {
                m_deviceModel.DeviceGeneralConfig.DisplayDimmingTimeout = tmpDt.Value;
            }


            String tmpOe = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_DISPLAY_TURN_OFF_ENABLED);
            if (tmpOe != null)
            {
                m_deviceModel.DeviceGeneralConfig.DisplayOffEnabled = SafeParser.ToBoolean(tmpOe);
            }

            Nullable<DisplayScreensaverTimeoutEnum> tmpOt =
                GetValueByKey<DisplayScreensaverTimeoutEnum>(keyValue, ProfileKeyIdentifieres.KEY_DISPLAY_TURN_OFF_TIMEOUT);
            if (tmpOt != null)
            {
                m_deviceModel.DeviceGeneralConfig.DisplayOffTimeout = tmpOt.Value;
            }

            String tmpSr = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_LOCK_SCREEN_ROTATION);
            if (tmpSr != null)
            {
                m_deviceModel.DeviceGeneralConfig.ScreenRotationLocked = SafeParser.ToBoolean(tmpSr);
            }

            String tmpMs = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_USB_MASS_STORAGE_ENABLED);
            if (tmpMs != null)
            {
                m_deviceModel.DeviceGeneralConfig.MassStorageEnabled = SafeParser.ToBoolean(tmpMs);
            }

            Nullable<XAxisScaleEnum> tmpXa = GetValueByKey<XAxisScaleEnum>(keyValue, ProfileKeyIdentifieres.KEY_X_AXIS_SCALE);
            if (tmpXa != null)
            {
                m_deviceModel.DeviceGeneralConfig.ScaleXAxis = tmpXa.Value;
            }

            Nullable<TriggerModeEnum> tmpTm = GetValueByKey<TriggerModeEnum>(keyValue, ProfileKeyIdentifieres.KEY_TRIGGER_MODE);
            if (tmpTm != null)
            {
                m_deviceModel.DeviceGeneralConfig.TriggerMode = tmpTm.Value;
            }
        }

        /// <summary>
        /// Takes the deserialized file line tuples and applys them to the interface preferences of the general configuration category.
        /// </summary>
        /// <param name="keyValue">KeyValuePair enumeration that contains the deserialized profile.</param>
        private void DeserializeGeneralConfigInterface(List<KeyValuePair<string, string>> keyValue)
        {
            Nullable<EthernetIpModeEnum> tmpEm = GetValueByKey<EthernetIpModeEnum>(keyValue, ProfileKeyIdentifieres.KEY_ETHERNET_MODE);
            if (tmpEm != null)
            {
                m_deviceModel.DeviceGeneralConfig.EthernetIpMode = tmpEm.Value;
            }

            // The file holds the address in SafeParser's long-number form, written by
            // IpAddressToLongString. Here it is turned back into the dotted text the model stores.
            string tmpIp = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_ETHERNET_IP_ADDRESS);
            if (tmpIp != null)
            {
                m_deviceModel.DeviceGeneralConfig.EthernetIpAddr = SafeParser.LongStringToIpAddress(tmpIp).ToString();
            }

            string tmpMa = GetValueByKey(keyValue, ProfileKeyIdentifieres.KEY_ETHERNET_SUBNET_MASK);
            if (tmpMa != null)
            {
                m_deviceModel.DeviceGeneralConfig.EthernetIpMask = SafeParser.LongStringToIpAddress(tmpMa).ToString();
            }

            Nullable<RS232ProtocolEnum> tmpRp = GetValueByKey<RS232ProtocolEnum>(keyValue, ProfileKeyIdentifieres.KEY_RS232_PROTOCOL);
            if (tmpRp != null)
            {
                m_deviceModel.DeviceGeneralConfig.RS232Protocol = tmpRp.Value;
            }

            Nullable<AnalogOutValueModelIdEnum> tmpA1 = GetValueByKey<AnalogOutValueModelIdEnum>(keyValue, ProfileKeyIdentifieres.KEY_ANALOG_OUT1);
            if (tmpA1 != null)
            {
                m_deviceModel.DeviceGeneralConfig.AnalogOut1ValueModelId = tmpA1.Value;
            }

            Nullable<AnalogOutValueModelIdEnum> tmpA2 = GetValueByKey<AnalogOutValueModelIdEnum>(keyValue, ProfileKeyIdentifieres.KEY_ANALOG_OUT2);
            if (tmpA2 != null)
            {
                m_deviceModel.DeviceGeneralConfig.AnalogOut2ValueModelId = tmpA2.Value;
            }
        }

        /// <summary>
        /// Takes the deserialized file line tuples and applys them to the screen configuration category.
        /// </summary>
        /// <param name="keyValue">KeyValuePair enumeration that contains the deserialized profile.</param>
        private void DeserializeScreenConfig(List<KeyValuePair<string, string>> keyValue)
        {
            // Each screen id becomes the "Screen.<id>." key prefix. The id is the integer value of
            // ScreenIdEnum, so renumbering that enum changes which keys older profiles are
            // read with.
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Curve_1, m_deviceModel.DeviceScreenConfig.ScreenConfigCurve1);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Curve_2, m_deviceModel.DeviceScreenConfig.ScreenConfigCurve2);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Curve_3, m_deviceModel.DeviceScreenConfig.ScreenConfigCurve3);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Curve_4, m_deviceModel.DeviceScreenConfig.ScreenConfigCurve4);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Value_1, m_deviceModel.DeviceScreenConfig.ScreenConfigValue1);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Value_2, m_deviceModel.DeviceScreenConfig.ScreenConfigValue2);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Value_3, m_deviceModel.DeviceScreenConfig.ScreenConfigValue3);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Value_4, m_deviceModel.DeviceScreenConfig.ScreenConfigValue4);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Value_5, m_deviceModel.DeviceScreenConfig.ScreenConfigValue5);
            DeserializeScreenConfigItem(keyValue, (int)ScreenIdEnum.Value_6, m_deviceModel.DeviceScreenConfig.ScreenConfigValue6);
        }

        #region Trigger Methods

        /// <summary>
        /// Takes the deserialized file line tuples and applys them to the trigger configuration category.
        /// </summary>
        /// <param name="keyValue">KeyValuePair enumeration that contains the deserialized profile.</param>
        public void DeserializeTriggerConfig(List<KeyValuePair<string, string>> keyValue)
        {
            // Each mode id becomes the "TriggerMode.<id>." key prefix, taken from the integer
            // value of TriggerModeEnum.
            DeserializeTriggerConfigItem(keyValue, (int)TriggerModeEnum.Adult, m_deviceModel.DeviceTriggerConfig.TriggerConfigAdult);
            DeserializeTriggerConfigItem(keyValue, (int)TriggerModeEnum.Pediatric, m_deviceModel.DeviceTriggerConfig.TriggerConfigPediatric);
            DeserializeTriggerConfigItem(keyValue, (int)TriggerModeEnum.HighFreq, m_deviceModel.DeviceTriggerConfig.TriggerConfigHighFrequency);
        }

        /// <summary>
        /// Deserializes a single trigger configuration item. <see cref="TriggerConfig"/>.
        /// </summary>
        /// <param name="keyValue">KeyValuePair enumeration that contains the deserialized profile.</param>
        /// <param name="triggerId">type of trigger, <see cref="TriggerModeEnum"/></param>
        /// <param name="config">target configuration item.</param>
        public void DeserializeTriggerConfigItem(List<KeyValuePair<string, string>> keyValue, int triggerId, TriggerConfig config)
        {
            // These keys must match the serializer exactly, e.g. "TriggerMode.<id>.Source" and
            // "TriggerMode.<id>.Start.Level". Source sits directly under the mode and has no Start
            // or End part.
            String part = ProfileKeyIdentifieres.TRIGGER_CONTENT_TRIGGER_TAG + ProfileKeyIdentifieres.TRIGGER_CONTENT_SEPARATOR +
                                  triggerId + ProfileKeyIdentifieres.TRIGGER_CONTENT_SEPARATOR;

            String startPart = ProfileKeyIdentifieres.TRIGGER_CONTENT_START_TAG + ProfileKeyIdentifieres.TRIGGER_CONTENT_SEPARATOR;

            String endPart = ProfileKeyIdentifieres.TRIGGER_CONTENT_END_TAG + ProfileKeyIdentifieres.TRIGGER_CONTENT_SEPARATOR;

            Nullable<TriggerSourceEnum> tmpTs = GetValueByKey< TriggerSourceEnum>(keyValue, part + ProfileKeyIdentifieres.TRIGGER_CONTENT_SOURCE_TAG);
            if (tmpTs != null)
            {
                config.TriggerSource = tmpTs.Value;
            }

            // Start and end triggers use the same four tags, Signal, Level, Edge and Delay, under
            // "Start." and "End." respectively.
            Nullable<TriggerSignalEnum> tmpSs = GetValueByKey<TriggerSignalEnum>(keyValue, part + startPart + ProfileKeyIdentifieres.TRIGGER_CONTENT_SIGNAL_TAG);
            if (tmpSs != null)
            {
                config.StartTrigger.TriggerSignal = tmpSs.Value;
            }

            Nullable<Single> tmpSl = SafeParser.ToFloat(GetValueByKey(keyValue, part + startPart + ProfileKeyIdentifieres.TRIGGER_CONTENT_LEVEL_TAG));
            if (tmpSl != null)
            {
                config.StartTrigger.TriggerLevel = tmpSl.Value;
            }

            Nullable<TriggerEdgeEnum> tmpSe = GetValueByKey<TriggerEdgeEnum>(keyValue, part + startPart + ProfileKeyIdentifieres.TRIGGER_CONTENT_EDGE_TAG);
            if (tmpSe != null)
            {
                config.StartTrigger.TriggerEdge = tmpSe.Value;
            }

            // Delay is read as an unsigned 16-bit number through SafeParser.ToUShort.
            Nullable<UInt16> tmpSd = SafeParser.ToUShort(GetValueByKey(keyValue, part + startPart + ProfileKeyIdentifieres.TRIGGER_CONTENT_DELAY_TAG));
            if (tmpSd != null)
            {
                config.StartTrigger.TriggerDelay = tmpSd.Value;
            }

            Nullable<TriggerSignalEnum> tmpES = GetValueByKey<TriggerSignalEnum>(keyValue, part + endPart + ProfileKeyIdentifieres.TRIGGER_CONTENT_SIGNAL_TAG);
            if (tmpES != null)
            {
                config.EndTrigger.TriggerSignal = tmpES.Value;
            }

            Nullable<Single> tmpEl = SafeParser.ToFloat(GetValueByKey(keyValue, part + endPart + ProfileKeyIdentifieres.TRIGGER_CONTENT_LEVEL_TAG));
            if (tmpEl != null)
            {
                config.EndTrigger.TriggerLevel = tmpEl.Value;
            }

            Nullable<TriggerEdgeEnum> tmpEE = GetValueByKey<TriggerEdgeEnum>(keyValue, part + endPart + ProfileKeyIdentifieres.TRIGGER_CONTENT_EDGE_TAG);
            if (tmpEE != null)
            {
                config.EndTrigger.TriggerEdge = tmpEE.Value;
            }


            Nullable<UInt16> tmpED = SafeParser.ToUShort(GetValueByKey(keyValue, part + endPart + ProfileKeyIdentifieres.TRIGGER_CONTENT_DELAY_TAG));
            if (tmpED != null)
            {
                config.EndTrigger.TriggerDelay = tmpED.Value;
            }

        }

        #endregion

        #region Screen Methods

        /// <summary>
        ///  Deserializes a single screen configuration item. <see cref="ScreenConfig"/>.
        /// </summary>
        /// <param name="keyValue">KeyValuePair enumeration that contains the deserialized profile.</param>
        /// <param name="screenId">type of screen, <see cref="ScreenIdEnum"/></param>
        /// <param name="config">target configuration item.</param>
        private void DeserializeScreenConfigItem(List<KeyValuePair<string, string>> keyValue, int screenId, ScreenConfig config)
        {
            // Only the first CountValues fields are read. File entries with a higher field index
            // are never looked up.
            for (int i = 0; i < config.CountValues; i++)
            {
                // For example, screen id 2 and field 0 give the keys "Screen.2.Field.0.Value" and
                // "Screen.2.Field.0.Unit".
                String part = ProfileKeyIdentifieres.SCREEN_CONTENT_SCREEN_TAG + ProfileKeyIdentifieres.SCREEN_CONTENT_SEPARATOR + screenId +
                              ProfileKeyIdentifieres.SCREEN_CONTENT_SEPARATOR;

                String subPart = ProfileKeyIdentifieres.SCREEN_CONTENT_FIELD_TAG + ProfileKeyIdentifieres.SCREEN_CONTENT_SEPARATOR +
                                 i + ProfileKeyIdentifieres.SCREEN_CONTENT_SEPARATOR;

                String vsubPart = ProfileKeyIdentifieres.SCREEN_CONTENT_VALUE_TAG;
                String usubPart = ProfileKeyIdentifieres.SCREEN_CONTENT_UNIT_TAG;

                String value_model_id_string = GetValueByKey(keyValue, part + subPart + vsubPart);
                String unit_id_string = GetValueByKey(keyValue, part + subPart + usubPart);
                uint tmp;
                // If the value text is missing or is not a uint, TryParse leaves tmp at 0, and
                // that 0 is what FromVMIdToValueId receives.
                uint.TryParse(value_model_id_string, out tmp);

                ValueId value_id = Value.FromVMIdToValueId(tmp);
                UnitId unit_id = Unit.FromUnitStringToUnitId(unit_id_string);

                // A unit that does not belong to the value is swapped for the value's first valid
                // unit rather than dropping the field.
                unit_id = CheckValidUnit(value_id, unit_id);


                // The field is updated only when both ids are valid. Otherwise it keeps its
                // current value and unit.
                if (value_id != ValueId.values_invalid && unit_id != UnitId.units_invalid)
                {
                    config.UpdateField(i, value_id, unit_id);
                }
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// This method checks if a assigned field's unit belongs to its valid unit list.
        /// </summary>
        /// <param name="valueId">target field.</param>
        /// <param name="unitId">current unit of target field.</param>
        /// <returns>Either the same unitId or first valid alternative</returns>
        private UnitId CheckValidUnit(ValueId valueId, UnitId unitId)
        {
            // Contains compares Unit instances, so this check depends on how Unit defines
            // equality.
            Value value = new Value(valueId);
            Unit unit = new Unit(unitId);

            if (value.ValidUnits.Contains(unit))
            {
                return unit.UnitId;
            }
            else
            {
                // An empty ValidUnits list makes First throw, and nothing here catches it.
                return value.ValidUnits.First().UnitId;
            }
        }

        /// <summary>
        /// This method splits a given stream of profile configuration into single lines (by a current linefeed).
        /// All white space lines will be ignored, comment lines become the profile description.
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        private List<KeyValuePair<string, string>> DeserializeFile(System.IO.Stream stream)
        {
            // Pairs keep file order. Because lookups take the first match, a duplicated key yields
            // its first value.
            List<KeyValuePair<string, string>> content = new List<KeyValuePair<string, string>>();

            using (StreamReader reader = new StreamReader(stream))
            {
                // Peek returns -1 at end of stream, which ends the loop.
                while (reader.Peek() >= 0)
                {
                    string line = reader.ReadLine();
                    // Empty and whitespace-only lines produce no pair.
                    if (!string.IsNullOrWhiteSpace(line))
                    {
                        // The prefix includes a trailing space and must open the line. "//x" or an
                        // indented comment is therefore parsed as a config line.
                        if (!line.StartsWith(ProfileKeyIdentifieres.COMMET_PREFIX))
                        {
                            content.Add(ParseConfigLine(line));
                        }
                        else
                        {
                            // Every comment line becomes a Description pair. When there are
                            // several, lookups only ever return the first.
                            content.Add(ParseCommentLine(line));
                        }
                    }
                }
            }

            return content;
        }

        /// <summary>
        /// This method takes a single comment line from the profile and transforms it in a KeyValuePair to describe the comment.
        /// </summary>
        /// <param name="line">target line.</param>
        /// <returns>transformed KeyValuePair</returns>
        private KeyValuePair<string, string> ParseCommentLine(string line)
        {

            // Only the text after the last "// " is kept. "// a // b" becomes "b", and "// " alone
            // becomes "".
            line = line.Split(new string[] { ProfileKeyIdentifieres.COMMET_PREFIX }, StringSplitOptions.None).Last();
            return new KeyValuePair<string, string>(ProfileKeyIdentifieres.DESCRIPTION, line);
        }

        /// <summary>
        /// This method takes a single config line from the profile and transforms it in a KeyValuePair to describe the setting value in the config.
        /// </summary>
        /// <param name="line">target line.</param>
        /// <returns>transformed KeyValuePair</returns>
        private KeyValuePair<string, string> ParseConfigLine(string line)
        {
            // "Key=a=b" splits into three parts and "Key" into one.
            string[] keyValueParts = line.Split(KEY_VALUE_SEPARATOR.ToCharArray());

            // Only lines with exactly one '=' give a real pair; any other line gives a default
            // pair whose key and value are null. "Key=" gives ("Key", ""). Nothing is trimmed, so
            // "Key = 1" has the key "Key ".
            if (keyValueParts.Count() == 2)
            {
                string key = keyValueParts[0];
                string value = keyValueParts[1];

                return new KeyValuePair<string, string>(key, value);
            }

            return new KeyValuePair<string, string>();
        }

        /// <summary>
        /// Searches the profile key value enumeration for a specific value. ( @see ProfileKeyIdentifieres )
        /// </summary>
        /// <param name="list">knumeration of key value pairs.</param>
        /// <param name="key">target identifried.</param>
        /// <returns>value string or null</returns>
        private string GetValueByKey(List<KeyValuePair<string, string>> list, string key)
        {
            try
            {
                // First throws when no pair matches, and the catch turns that into null. Key
                // comparison is ordinal and case-sensitive.
                KeyValuePair<string, string> kv = list.First(delegate(KeyValuePair<string, string> it)
                {
                    return key.Equals(it.Key);
                });

                return kv.Value;
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        ///  Same as the non-generic implementation expect that it tries to parse the string into a specific enum value.
        /// </summary>
        /// <typeparam name="T">type of enum. ( @see ProfileKeyIdentifieres )</typeparam>
        /// <param name="list">Target list of KeyValue Pairs</param>
        /// <param name="key">key string.</param>
        /// <returns>Nullable enum value or null</returns>
        private Nullable<T> GetValueByKey<T>(List<KeyValuePair<string, string>> list, string key) where T : struct, IConvertible
        {
            try
            {
                KeyValuePair<string, string> kv = list.First(delegate(KeyValuePair<string, string> it)
                {
                    return key.Equals(it.Key);
                });

                String s = kv.Value;
                Type enumType = typeof(T);

                // For a non-enum T nothing is parsed and the method returns null.
                if (enumType.IsEnum)
                {
                    // Enum.Parse ignores case and accepts member names as well as numeric text.
                    // The serializer writes the numeric form.
                    return (T)Enum.Parse(enumType, s, true);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        #endregion
    }
}
