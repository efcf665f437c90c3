/*
 * Drives the screen and trigger config models through a Rig. Device reports go in as raw blocks,
 * and edits are made on the dispatcher thread as the views make them. The rig's Sent list then
 * shows, as hex, what would go to the device. A report fills the models and sends nothing back,
 * while an edit or a reset sends one message per changed screen or trigger mode. Each test makes
 * its own Rig, so no link or sent list carries over between tests.
 */
using System.Collections.Generic;
using System.Linq;
using Bradetix.ConfigurationWeb.Model;
using Bradetix.ProfileEditor;
using Bradetix.ProfileEditor.Model;
using Xunit;
using static Bradetix.ConfigurationWeb.Tests.Rig;

namespace Bradetix.ConfigurationWeb.Tests
{
    public class ScreenAndTriggerTests
    {
        /// <summary>
        /// The block is the object id 3, then 31 slots of a VM id and a unit id, four bytes each,
        /// so 4 + 31 × 8 = 252 bytes, which Block asserts. Both arrays need at least 31 entries.
        /// </summary>
        private static byte[] ScreenReport(uint[] vmIds, uint[] unitIds)
        {
            return Block(3, 252, s =>
            {
                for (int slot = 0; slot < 31; slot++)
                {
                    s.Push(vmIds[slot]);
                    s.Push(unitIds[slot]);
                }
            });
        }

        // Every field of every mode off its default; the start level tells the modes apart.
        private static byte[] TriggerReport()
        {
            // Each mode takes 17 bytes: 9 for the source, signal, edge, level and delay of the
            // start point, and 8 for the signal, edge, level and delay of the end point. With the
            // id that makes 4 + 3 × 17 = 55 bytes. The report carries no mode index, so position
            // alone decides the mode.
            return Block(4, 55, s =>
            {
                for (int mode = 0; mode < 3; mode++)
                {
                    s.Push((byte)1); s.Push((byte)1); s.Push((byte)1); s.Push(10f + mode); s.Push((ushort)80);   // External; Pressure, Falling
                    s.Push((byte)0); s.Push((byte)0); s.Push(-2f); s.Push((ushort)30);                          // Flow, Rising
                }
            });
        }

        [Fact]
        public void AScreenReportFillsEveryScreenInSlotOrderAndIsNotSentBack()
        {
            Rig rig = new Rig();
            // The VM ids of ValueId 0 to 29 as the device knows them (../shared/device-protocol.md), then one the client does not know.
            uint[] vmIds = { 6002, 6003, 6004, 6006, 6007, 6009, 6008, 6010, 6011, 6014, 6015, 6016, 6017, 6018, 6019, 6020,
                             6021, 6022, 6023, 6024, 6025, 6026, 6027, 6028, 6029, 6042, 6030, 6031, 6032, 6033, 9999 };

            rig.Feed(ScreenReport(vmIds, Enumerable.Range(0, 31).Select(i => (uint)i).ToArray()));

            DeviceScreenConfigModel m = rig.Screen;
            ScreenConfig[] slotOrder = { m.ScreenConfigCurve1, m.ScreenConfigCurve2, m.ScreenConfigCurve3, m.ScreenConfigCurve4, m.ScreenConfigValue1,
                                         m.ScreenConfigValue2, m.ScreenConfigValue3, m.ScreenConfigValue4, m.ScreenConfigValue5, m.ScreenConfigValue6 };
            List<(ValueId, UnitId)> expected = Enumerable.Range(0, 31).Select(i => ((ValueId)i, (UnitId)i)).ToList();
            // The 31st slot carries a VM id outside the table, so its value reads back as
            // values_invalid while its unit id 30 is still kept.
            expected[30] = (ValueId.values_invalid, (UnitId)30);
            // Flattening the ten screens in slot order and pairing each field with its unit must
            // give slot i the ValueId i and UnitId i. That proves the slots are dealt out screen
            // by screen and field by field in this order.
            Assert.Equal(expected, slotOrder.SelectMany(screen => screen.FieldValues.Zip(screen.FieldUnits, (v, u) => (v.ValueId, u.UnitId))));
            // A report only updates the models; nothing is echoed to the device.
            Assert.Empty(rig.Sent);
        }

        [Fact]
        public void AChangedScreenFieldSendsTheWholeScreen()
        {
            Rig rig = new Rig();
            rig.Feed(ScreenReport(Enumerable.Repeat(6002u, 31).ToArray(), Enumerable.Repeat(10u, 31).ToArray()));   // Flow in l/min everywhere

            On(() =>
            {
                rig.Screen.ScreenConfigCurve1.UpdateField(0, ValueId.VM_PressureDiff, UnitId.units_Pressure_cmH2O);
                rig.Screen.ScreenConfigValue4.UpdateField(5, ValueId.VM_Compliance, UnitId.units_Compliance_mlPercmH2O);
            });

            // Each field goes out as its device VM id and unit id: 0x1772 is 6002 and 0x0A is 10,
            // the flow slot as reported.
            string flow = " 00001772 0000000A";
            // One message goes out per edited screen, in edit order: the id 3, the screen's
            // slot-order index (00 for Curve1, 07 for Value4), then all of its fields. Curve1
            // holds one field, now 0x1773 (6003) with unit 3. Value4 holds six: five untouched
            // flow fields, then field 5 as 0x178D (6029) with unit 0x1B (27).
            Assert.Equal(new[] { Hex("00000003 00 00001773 00000003"),
                                 Hex("00000003 07" + string.Concat(Enumerable.Repeat(flow, 5)) + " 0000178D 0000001B") }, rig.Sent);
        }

        [Fact]
        public void TwoUnitsWithOneIdAreOneKey()
        {
            // The set's lookup goes through Equals and GetHashCode, so two Unit instances made
            // from one UnitId must agree on both.
            HashSet<Unit> units = new HashSet<Unit> { new Unit(UnitId.units_Pressure_cmH2O) };

            Assert.True(units.Contains(new Unit(UnitId.units_Pressure_cmH2O)));
        }

        [Fact]
        public void TheCompensatedFlowPressureIsOfferedInMbar()
        {
            Value pressDiffFlow = new Value(ValueId.VM_PressDiffFlow);

            // Assert.Single also requires that mbar is the only unit offered, in both lists.
            Assert.Equal(UnitId.units_Pressure_mbar, Assert.Single(pressDiffFlow.ValidUnits).UnitId);
            Assert.Equal(UnitId.units_Pressure_mbar, Assert.Single(pressDiffFlow.ValidUnitsH3).UnitId);
        }

        [Fact]
        public void ATriggerReportIsAssignedIntoTheHeldConfigsAndNotSentBack()
        {
            Rig rig = new Rig();
            DeviceTriggerConfigModel model = rig.Trigger;
            TriggerConfig[] held = { model.TriggerConfigAdult, model.TriggerConfigPediatric, model.TriggerConfigHighFrequency };
            List<string> raised = new List<string>();
            model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            rig.Feed(TriggerReport());

            // The report is copied into the three TriggerConfig objects the model already holds,
            // so anything bound to them keeps the same instances.
            Assert.Equal(held, new[] { model.TriggerConfigAdult, model.TriggerConfigPediatric, model.TriggerConfigHighFrequency }, ReferenceEqualityComparer.Instance);
            Assert.Equal(new[] { 10f, 11f, 12f }, held.Select(config => config.StartTrigger.TriggerLevel));
            TriggerPoint start = held[1].StartTrigger, end = held[1].EndTrigger;
            Assert.Equal((TriggerSourceEnum.External, TriggerSignalEnum.Pressure, TriggerEdgeEnum.Falling, (ushort)80),
                         (held[1].TriggerSource, start.TriggerSignal, start.TriggerEdge, start.TriggerDelay));
            Assert.Equal((TriggerSignalEnum.Flow, -2f, TriggerEdgeEnum.Rising, (ushort)30), (end.TriggerSignal, end.TriggerLevel, end.TriggerEdge, end.TriggerDelay));
            // Each mode raises exactly one PropertyChanged with its own name, in mode order.
            Assert.Equal(new[] { "TriggerConfigAdult", "TriggerConfigPediatric", "TriggerConfigHighFrequency" }, raised);
            Assert.Empty(rig.Sent);
        }

        [Fact]
        public void AViewAssigningBackTheConfigItChangedSendsIt()
        {
            Rig rig = new Rig();
            rig.Feed(TriggerReport());

            On(() =>
            {
                TriggerConfig adult = rig.Trigger.TriggerConfigAdult;
                adult.StartTrigger.TriggerLevel = 5f;
                rig.Trigger.TriggerConfigAdult = adult;
                // Unchanged from the report: nothing to send.
                rig.Trigger.TriggerConfigPediatric = rig.Trigger.TriggerConfigPediatric;
            });

            // Only the adult mode goes out, with the id 4, then mode index 00, then the report's
            // fields. The start level is now 40A00000, which is 5.0 as a big-endian IEEE float,
            // 0x50 is the delay 80, and C0000000 is the end level -2.
            Assert.Equal(new[] { Hex("00000004 00 01 01 01 40A00000 0050 00 00 C0000000 001E") }, rig.Sent);
        }

        [Fact]
        public void ResetToDefaultSendsEveryMode()
        {
            Rig rig = new Rig();
            rig.Feed(TriggerReport());

            On(() => rig.Trigger.ResetToDefault());

            // The reset sends all three modes, indexed 00 to 02, each carrying the values the
            // reset sets, since each differs from the report.
            Assert.Equal(new[] { Hex("00000004 00 00 00 00 40400000 003C 00 01 C0400000 003C"),
                                 Hex("00000004 01 00 00 00 3F800000 003C 00 01 BF800000 003C"),
                                 Hex("00000004 02 00 00 00 40400000 000A 00 01 C0400000 000A") }, rig.Sent);
        }
    }
}
