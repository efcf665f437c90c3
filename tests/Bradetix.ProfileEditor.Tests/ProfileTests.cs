/*
 * Checks the profile file of DeviceModel: Fresh.Save writes one model's settings and Fresh.Load
 * reads them into another. DeviceModel.Instance belongs to one thread, so a test gets a second
 * model by calling Fresh.Model from inside Fresh.Run. The two models are compared through
 * Snapshot, which turns every saved setting into invariant text in a fixed order. Other tests load
 * hand-written text to show that a load touches only the settings it names and that non-ASCII text
 * is refused before it is stored. The last test checks the protocol list and the texts that follow
 * from two settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using Bradetix.ProfileEditor.Model;
using Xunit;

namespace Bradetix.ProfileEditor.Tests
{
    public class ProfileTests
    {
        [Fact]
        public void SaveThenLoadRestoresEveryGroup()
        {
            Fresh.Run(() =>
            {
                // This is the model of the Fresh.Run thread. Fresh.Model runs on yet another
                // thread and so returns a different model to load into.
                DeviceModel saved = DeviceModel.Instance;
                DeviceModel loaded = Fresh.Model();
                // Taken before anything is set, so the last assert can show that every entry left
                // its default.
                List<string> defaults = Snapshot(loaded);
                SetNonDefaults(saved);

                // Saving to bytes and loading them back is the path a profile takes from one model
                // to the other.
                Fresh.Load(loaded, Fresh.Save(saved));

                List<string> expected = Snapshot(saved);
                Assert.Equal(expected, Snapshot(loaded));
                // Zipping pairs each saved entry with its default. A setting still at its default
                // would pass the round trip even if the file never carried it.
                Assert.All(expected.Zip(defaults), pair => Assert.NotEqual(pair.Second, pair.First));
            });
        }

        [Fact]
        public void LoadKeepsWhatTheFileLacks()
        {
            Fresh.Run(() =>
            {
                DeviceModel model = DeviceModel.Instance;
                model.DeviceGeneralConfig.EthernetIpAddr = "10.1.2.3";
                model.DeviceGeneralConfig.EthernetIpMask = "255.0.0.0";

                // The "// " line carries the description and GasType=5 picks Heliox. The Ethernet
                // settings are not in the text, so the values set above must survive the load.
                Fresh.Load(model, "// Bench\r\nGasType=5\r\n");

                Assert.Equal("Bench", model.ProfileDescription);
                Assert.Equal(GasTypeEnum.Heliox, model.DeviceGeneralConfig.GasType);
                Assert.Equal("10.1.2.3", model.DeviceGeneralConfig.EthernetIpAddr);
                Assert.Equal("255.0.0.0", model.DeviceGeneralConfig.EthernetIpMask);
            });
        }

        [Fact]
        public void ACompanyNameWithAnEqualsSignLosesOnlyItselfOnLoad()
        {
            // The editor accepts '=' in the name; its line is not read back, but the lines after it must be.
            Fresh.Run(() =>
            {
                DeviceModel saved = DeviceModel.Instance;
                saved.DeviceGeneralConfig.CompanyName = "R=D Lab";
                saved.DeviceGeneralConfig.ScaleXAxis = XAxisScaleEnum.Time_8Sec;
                saved.DeviceTriggerConfig.TriggerConfigAdult.StartTrigger.TriggerDelay = 100;
                // Made on another thread after the settings above, so its company name is still
                // the default empty text.
                DeviceModel loaded = Fresh.Model();

                Fresh.Load(loaded, Fresh.Save(saved));

                // The loaded name is the fresh model's empty default, not a cut-off part of "R=D
                // Lab".
                Assert.Equal("", loaded.DeviceGeneralConfig.CompanyName);
                Assert.Equal(XAxisScaleEnum.Time_8Sec, loaded.DeviceGeneralConfig.ScaleXAxis);
                Assert.Equal(100, loaded.DeviceTriggerConfig.TriggerConfigAdult.StartTrigger.TriggerDelay);
            });
        }

        [Fact]
        public void TextBeyondAsciiIsRejectedAndTheOldTextKept()
        {
            Fresh.Run(() =>
            {
                DeviceModel model = DeviceModel.Instance;
                model.ProfileDescription = "Old";

                // The setter throws ValidationException before storing, so the old text stays.
                Assert.Throws<ValidationException>(() => model.ProfileDescription = "Größe");
                // A load runs the same check: a description line with non-ASCII text makes the
                // load throw.
                Assert.Throws<ValidationException>(() => Fresh.Load(model, "// Größe\r\n"));
                Assert.Throws<ValidationException>(() => model.DeviceGeneralConfig.OwnerName = "Café");
                // The degree sign is allowed in the description only.
                Assert.Throws<ValidationException>(() => model.DeviceGeneralConfig.CompanyName = "37 °C");

                // Every refused value left the previous one in place: "Old" and the empty
                // defaults.
                Assert.Equal("Old", model.ProfileDescription);
                Assert.Equal("", model.DeviceGeneralConfig.OwnerName);
                Assert.Equal("", model.DeviceGeneralConfig.CompanyName);
            });
        }

        [Fact]
        public void ChoicesAndTextsFollowTheSettings()
        {
            Fresh.Run(() =>
            {
                DeviceGeneralConfigModel config = DeviceModel.Instance.DeviceGeneralConfig;
                // These two settings choose the texts read below: true gives "Locked" and false
                // gives "Disabled".
                config.ScreenRotationLocked = true;
                config.MassStorageEnabled = false;

                // The device type is always Telvarel_H4, which offers no protocol version 2.
                Assert.Equal(new[] { RS232ProtocolEnum.WelvirelProtocolV1, RS232ProtocolEnum.TSI4000Protocol, RS232ProtocolEnum.PrimaProtocol }, config.RS232ProtocolList);
                // With nothing changed, the chosen protocol is version 1, a member of the offered
                // list.
                Assert.Equal(RS232ProtocolEnum.WelvirelProtocolV1, config.RS232Protocol);
                Assert.Equal("Locked", config.ScreenRotationLockedText);
                Assert.Equal("Disabled", config.MassStorageEnabledText);
            });
        }

        /// <summary>
        /// The address's last octet of 128 or more and the degree sign in the description are
        /// slips 1 and 3 that the lead mended; each broke this round trip.
        /// </summary>
        private static void SetNonDefaults(DeviceModel model)
        {
            // Every setting Snapshot reads is set to a value off its default, so each entry of the
            // round trip can be told apart from its default.
            DeviceGeneralConfigModel g = model.DeviceGeneralConfig;
            model.ProfileDescription = "Bench 2 at 37 °C";
            g.AnalogOut1ValueModelId = AnalogOutValueModelIdEnum.AnalogOut_Oxygen;
            g.AnalogOut2ValueModelId = AnalogOutValueModelIdEnum.AnalogOut_HighPressure;
            g.EthernetIpMode = EthernetIpModeEnum.Config;
            g.EthernetIpAddr = "192.168.1.200";
            g.EthernetIpMask = "255.255.255.128";
            g.TriggerMode = TriggerModeEnum.Pediatric;
            g.GasType = GasTypeEnum.Heliox;
            g.VolumeStandard = VolumeStandardEnum.VolumeStandard_BTPS;
            g.Humidity = 12.5f;
            g.FilterType = FilterTypeEnum.Low;
            g.BaseFlowValue = 2.5f;
            g.BaseFlowEnabled = true;
            g.GasTypeOxygenConcentration = 21.5f;
            g.PressureCompensationType = SensorPressureCompensationTypeEnum.pChannel;
            g.DisplayDimmingEnabled = false;
            g.DisplayDimmingTimeout = DisplayScreensaverTimeoutEnum.TIMEOUT_30;
            g.DisplayOffEnabled = false;
            g.DisplayOffTimeout = DisplayScreensaverTimeoutEnum.TIMEOUT_1800;
            g.RS232Protocol = RS232ProtocolEnum.PrimaProtocol;
            g.CompanyName = "Acme Labs";
            g.OwnerName = "J. Doe";
            g.ScreenRotationLocked = true;
            g.MassStorageEnabled = false;
            g.ScaleXAxis = XAxisScaleEnum.Time_8Sec;
            g.RespiratoryPressureSource = RespiratoryPressureSourceEnum.PressureDiff;

            // One of the ten pressure units on each of the ten screens, so a screen read into
            // another shows.
            List<ScreenConfig> screens = Screens(model);
            // CountValues - 1 is each screen's last field, and the ten screens get UnitId 0 to 9
            // in the list's order.
            for (int i = 0; i < screens.Count; i++)
                screens[i].UpdateField(screens[i].CountValues - 1, ValueId.VM_PeakPressure, (UnitId)i);

            // n counts the modes in the order Triggers returns them. Adult, pediatric and high
            // frequency get start levels 10.5, 11.5 and 12.5, end levels -20.25, -21.25 and
            // -22.25, and delays 100 to 102 and 11 to 13, so a mode read into another would show.
            int n = 0;
            foreach (TriggerConfig trigger in Triggers(model))
            {
                trigger.TriggerSource = TriggerSourceEnum.External;
                trigger.StartTrigger.TriggerSignal = TriggerSignalEnum.Pressure;
                trigger.StartTrigger.TriggerLevel = 10.5f + n;
                trigger.StartTrigger.TriggerEdge = TriggerEdgeEnum.Falling;
                trigger.StartTrigger.TriggerDelay = (ushort)(100 + n);
                trigger.EndTrigger.TriggerSignal = TriggerSignalEnum.Pressure;
                trigger.EndTrigger.TriggerLevel = -20.25f - n;
                trigger.EndTrigger.TriggerEdge = TriggerEdgeEnum.Rising;
                trigger.EndTrigger.TriggerDelay = (ushort)(11 + n);
                n++;
            }
        }

        /// <summary>
        /// Every saved setting as text: the general ones one by one, then one entry per screen and
        /// per trigger mode.
        /// </summary>
        private static List<string> Snapshot(DeviceModel model)
        {
            DeviceGeneralConfigModel g = model.DeviceGeneralConfig;
            object[] general = { model.ProfileDescription, g.AnalogOut1ValueModelId, g.AnalogOut2ValueModelId, g.EthernetIpMode,
                g.EthernetIpAddr, g.EthernetIpMask, g.TriggerMode, g.GasType, g.VolumeStandard, g.Humidity, g.FilterType,
                g.BaseFlowValue, g.BaseFlowEnabled, g.GasTypeOxygenConcentration, g.PressureCompensationType,
                g.DisplayDimmingEnabled, g.DisplayDimmingTimeout, g.DisplayOffEnabled, g.DisplayOffTimeout, g.RS232Protocol,
                g.CompanyName, g.OwnerName, g.ScreenRotationLocked, g.MassStorageEnabled, g.ScaleXAxis, g.RespiratoryPressureSource };
            // Converting with the invariant culture makes a float such as 12.5 read the same on
            // any thread, so two snapshots compare as plain text.
            List<string> snapshot = general.Select(o => Convert.ToString(o, CultureInfo.InvariantCulture)).ToList();
            foreach (ScreenConfig screen in Screens(model))
                snapshot.Add(string.Join(" ", screen.FieldValues.Select((v, i) => v.ValueId + "/" + screen.FieldUnits[i].UnitId)));
            foreach (TriggerConfig trigger in Triggers(model))
                snapshot.Add(trigger.TriggerSource + " " + Point(trigger.StartTrigger) + " " + Point(trigger.EndTrigger));
            return snapshot;
        }

        private static string Point(TriggerPoint p)
        {
            // The invariant format keeps a level such as -20.25 as written.
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3}", p.TriggerSignal, p.TriggerLevel, p.TriggerEdge, p.TriggerDelay);
        }

        private static List<ScreenConfig> Screens(DeviceModel model)
        {
            DeviceScreenConfigModel s = model.DeviceScreenConfig;
            // The screens in slot order, curves 1 to 4 then values 1 to 6. SetNonDefaults and
            // Snapshot both depend on this order.
            return new List<ScreenConfig> { s.ScreenConfigCurve1, s.ScreenConfigCurve2, s.ScreenConfigCurve3, s.ScreenConfigCurve4,
                s.ScreenConfigValue1, s.ScreenConfigValue2, s.ScreenConfigValue3, s.ScreenConfigValue4, s.ScreenConfigValue5, s.ScreenConfigValue6 };
        }

        private static List<TriggerConfig> Triggers(DeviceModel model)
        {
            DeviceTriggerConfigModel t = model.DeviceTriggerConfig;
            // Adult, pediatric, high frequency: this order decides which n each mode gets in
            // SetNonDefaults.
            return new List<TriggerConfig> { t.TriggerConfigAdult, t.TriggerConfigPediatric, t.TriggerConfigHighFrequency };
        }
    }
}
