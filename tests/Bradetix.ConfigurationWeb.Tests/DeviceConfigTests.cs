/*
 * Checks how edits to the general configuration model become entries queued for the device, and
 * how a configuration report from the device fills the model. Each test builds its own Rig and
 * either edits the model's properties or feeds it a report built with Block and PushText. It then
 * takes what was sent with Drain, WaitForSent or Sent and compares it with messages written as hex
 * text through Hex. Where several entries go out, the list is sorted, so the checks do not depend
 * on the order of the keys.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bradetix.ConfigurationWeb.Model;
using Bradetix.ProfileEditor.Resources;
using Xunit;
using static Bradetix.ConfigurationWeb.Tests.Rig;

namespace Bradetix.ConfigurationWeb.Tests
{
    public class DeviceConfigTests
    {
        [Fact]
        public void AnOwnerNameEditIsQueuedAndSentByTheSendTimer()
        {
            Rig rig = new Rig();

            On(() => rig.General.OwnerName = "Max Mustermann");

            Assert.Equal(new[] { Hex("00000005 00000FA9 01", "Max Mustermann", 20) }, rig.WaitForSent(1));
        }

        [Fact]
        public void ANonAsciiOwnerNameIsRejectedAndNothingIsQueued()
        {
            Rig rig = new Rig();

            Assert.Throws<ValidationException>(() => On(() => rig.General.OwnerName = "Müller"));

            // The rejected value is not stored; the owner name keeps its previous value.
            Assert.Equal("", rig.General.OwnerName);
            Assert.Empty(rig.Drain());
        }

        [Fact]
        public void QueuedEditsGoOutOnePerSendWithTheLatestValuePerKey()
        {
            Rig rig = new Rig();
            DeviceGeneralConfigModel general = rig.General;

            On(() =>
            {
                // Two edits of one key before a send give a single gas type entry, so only the
                // later value goes out.
                general.GasType = GasTypeEnum.N2;
                general.GasType = GasTypeEnum.CO2;
                // Address and mask go out only with the mode, their octets reversed.
                general.EthernetIpAddr = "192.168.1.10";
                general.EthernetIpMask = "255.255.255.0";
                general.EthernetIpMode = EthernetIpModeEnum.Config;
                rig.Link.RemotingService.Send(rig.Link.DeviceGeneralConfigRemoteObject.UniqueId);
            });
            // A single send happened; Drain then yields the entries it carried as separate hex
            // strings.
            Assert.Single(rig.Sent);

            List<string> sent = rig.Drain();
            sent.Sort();
            Assert.Equal(new[] { Hex("00000005 00000BC7 01 0A01A8C0 00FFFFFF"), Hex("00000005 00000FAA 09") }, sent);
        }

        [Fact]
        public void AnEditSetBackToTheDeviceValueBeforeTheSendIsNotSent()
        {
            Rig rig = new Rig();

            On(() =>
            {
                rig.General.GasType = GasTypeEnum.N2;
                // Air is taken here as the model's starting gas type, so the edit and its undo
                // must leave nothing queued, neither the N2 edit nor an Air entry.
                rig.General.GasType = GasTypeEnum.Air;
            });

            Assert.Empty(rig.Drain());
        }

        [Fact]
        public void BothHalvesOfASettingKeyEditedBeforeOneSendAreSent()
        {
            Rig rig = new Rig();

            On(() =>
            {
                rig.General.OwnerName = "Max Mustermann";
                rig.General.CompanyName = "Lab";
                rig.General.BaseFlowEnabled = true;
                rig.General.BaseFlowValue = 2.5f;
            });

            List<string> sent = rig.Drain();
            sent.Sort();
            Assert.Equal(new[] { Hex("00000005 00000FA9 00", "Lab", 20), Hex("00000005 00000FA9 01", "Max Mustermann", 20),
                Hex("00000005 00000FB3 00 01"), Hex("00000005 00000FB3 01 40200000") }, sent);
        }

        [Fact]
        public void ADeviceConfigReportFillsTheModelAndIsNotSentBack()
        {
            Rig rig = new Rig();

            rig.Feed(Block(5, 98, s =>
            {
                s.Push((byte)3);                        // x scale 8 s
                s.Push(6007u);                          // analog out 1 O2
                s.Push(6010u);                          // analog out 2 P High
                PushText(s, "Owner", 20);
                PushText(s, "Company", 20);
                s.Push((byte)1);                        // IP mode Config
                s.Push(0x0A01A8C0u);                    // 192.168.1.10
                s.Push(0x00FFFFFFu);                    // 255.255.255.0
                s.Push(true);                           // rotation locked
                s.Push((byte)1);                        // pressure compensation pHigh
                s.Push((byte)2);                        // filter Medium
                s.Push((byte)1);                        // trigger mode Pediatric
                s.Push((byte)5);                        // gas Heliox
                s.Push((byte)2);                        // volume standard BTPS
                s.Push(21.5f);                          // O2 %
                s.Push(40f);                            // humidity %
                s.Push(true);                           // base flow enabled
                s.Push(2.5f);                           // base flow
                s.Push(true);                           // oxygen option
                s.Push(false);                          // monitoring option
                s.Push(true);                           // dimming
                s.Push(60u);                            // dimming timeout
                s.Push(true);                           // TSI4000 option
                s.Push((byte)1);                        // RS232 TSI4000
                s.Push(false);                          // FlowLab option
                s.Push(true);                           // display off
                s.Push(300u);                           // display off timeout
                s.Push(true);                           // mass storage
                s.Push((byte)1);                        // respiratory pressure PDiff
            }));

            DeviceGeneralConfigModel g = rig.General;
            Assert.Equal((XAxisScaleEnum.Time_8Sec, AnalogOutValueModelIdEnum.AnalogOut_Oxygen, AnalogOutValueModelIdEnum.AnalogOut_HighPressure, "Owner", "Company"),
                         (g.ScaleXAxis, g.AnalogOut1ValueModelId, g.AnalogOut2ValueModelId, g.OwnerName, g.CompanyName));
            Assert.Equal((EthernetIpModeEnum.Config, "192.168.1.10", "255.255.255.0"), (g.EthernetIpMode, g.EthernetIpAddr, g.EthernetIpMask));
            Assert.Equal((true, SensorPressureCompensationTypeEnum.pHigh, FilterTypeEnum.Medium, TriggerModeEnum.Pediatric, GasTypeEnum.Heliox, VolumeStandardEnum.VolumeStandard_BTPS),
                         (g.ScreenRotationLocked, g.PressureCompensationType, g.FilterType, g.TriggerMode, g.GasType, g.VolumeStandard));
            Assert.Equal((21.5f, 40f, true, 2.5f), (g.GasTypeOxygenConcentration, g.Humidity, g.BaseFlowEnabled, g.BaseFlowValue));
            // Only the enabled options are listed, oxygen then TSI4000, joined by a comma and a
            // space; monitoring and FlowLab were false in the report.
            Assert.Equal(Strings.Options_Oxygen + ", " + Strings.Options_TSI4000Protocol, g.ActiveOptions);
            Assert.Equal((true, DisplayScreensaverTimeoutEnum.TIMEOUT_60, RS232ProtocolEnum.TSI4000Protocol, true, DisplayScreensaverTimeoutEnum.TIMEOUT_300, true, RespiratoryPressureSourceEnum.PressureDiff),
                         (g.DisplayDimmingEnabled, g.DisplayDimmingTimeout, g.RS232Protocol, g.DisplayOffEnabled, g.DisplayOffTimeout, g.MassStorageEnabled, g.RespiratoryPressureSource));
            // The report passes through the setters, and none of its values may go back: above all
            // no Ethernet entry with the model's address before the report (0.0.0.0).
            Assert.Empty(rig.Drain());
        }
    }
}
