/*
 * Tests the profile editor's screen and trigger models: change events and equality of screen
 * fields, the units offered per value, trigger levels held in the range of the chosen signal,
 * resetting every trigger mode, and loading a settings file. In that file each line is mended,
 * skipped or rejected. Most tests build their own model objects, but the load test works on
 * DeviceModel.Instance inside Fresh.Run.
 */
using System;
using System.Collections.Generic;
using Bradetix.ProfileEditor.Model;
using Xunit;

namespace Bradetix.ProfileEditor.Tests
{
    public class ScreenAndTriggerTests
    {
        [Fact]
        public void AScreenFieldChangeIsRaisedOnceAndOnlyWhenItDiffers()
        {
            ScreenConfig screen = new DeviceScreenConfigModel().ScreenConfigCurve3;
            List<string> raised = new List<string>();
            screen.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // The first call changes field 1, so each of the three property names is expected
            // once; the identical second call must add nothing.
            screen.UpdateField(1, ValueId.VM_Volume, UnitId.units_Volume_l);
            screen.UpdateField(1, ValueId.VM_Volume, UnitId.units_Volume_l);
            // Both fields already hold these values and units, so the whole-screen update is
            // expected to report no change and raise no event.
            bool updated = screen.UpdateAllFields(new List<ValueId> { ValueId.VM_PressureFlowChannel, ValueId.VM_Volume },
                                                  new List<UnitId> { UnitId.units_Pressure_mbar, UnitId.units_Volume_l });

            Assert.False(updated);
            Assert.Equal(new[] { ScreenConfig.PROPERTY_FIELD_VALUE, ScreenConfig.PROPERTY_FIELD_UNIT, ScreenConfig.PROPERTY_FIELD_VALUE_AND_UNIT }, raised);
            Assert.Equal("Volume [l]", screen.FieldValues[1] + " [" + screen.FieldUnits[1] + "]");
        }

        [Fact]
        public void AUnitIsFoundInAHashSetByItsId()
        {
            HashSet<Unit> units = new HashSet<Unit> { new Unit(UnitId.units_Volume_l) };

            // A separate Unit with the same id must be found, so Unit's equality and hash must go
            // by its id and not by reference.
            Assert.Contains(new Unit(UnitId.units_Volume_l), units);
        }

        [Fact]
        public void TheCompensatedFlowPressureIsOfferedInMbar()
        {
            Assert.Equal(UnitId.units_Pressure_mbar, Assert.Single(new Value(ValueId.VM_PressDiffFlow).ValidUnits).UnitId);
        }

        [Fact]
        public void TheTriggerLevelRangeFollowsTheSignal()
        {
            TriggerPoint start = new DeviceTriggerConfigModel().TriggerConfigAdult.StartTrigger;
            // 200 is accepted under the trigger's current signal; switching to Pressure pulls it
            // down to 150, and -50 below is the lower pressure limit the test expects.
            start.TriggerLevel = 200f;

            start.TriggerSignal = TriggerSignalEnum.Pressure;
            Assert.Equal(150f, start.TriggerLevel);

            // Out of range: the nearest limit is kept and the editor is told why.
            ArgumentException error = Assert.Throws<ArgumentException>(() => start.TriggerLevel = -60f);
            Assert.Equal(-50f, start.TriggerLevel);
            Assert.Contains("mbar", error.Message);
        }

        [Fact]
        public void ResetToDefaultRestoresEveryModeInPlace()
        {
            DeviceTriggerConfigModel model = new DeviceTriggerConfigModel();
            TriggerConfig highFrequency = model.TriggerConfigHighFrequency;
            highFrequency.TriggerSource = TriggerSourceEnum.External;
            highFrequency.EndTrigger.TriggerSignal = TriggerSignalEnum.Pressure;
            highFrequency.EndTrigger.TriggerDelay = 120;
            model.TriggerConfigPediatric.StartTrigger.TriggerLevel = 100f;
            List<string> raised = new List<string>();
            model.PropertyChanged += (s, e) => raised.Add(e.PropertyName);

            // The reset must change the existing TriggerConfig objects and not replace them, so
            // references held elsewhere stay valid; one change event per mode is expected, in the
            // order adult, pediatric, high frequency.
            model.ResetToDefault();

            Assert.Same(highFrequency, model.TriggerConfigHighFrequency);
            Assert.Equal(TriggerSourceEnum.Internal, highFrequency.TriggerSource);
            TriggerPoint end = highFrequency.EndTrigger;
            Assert.Equal((TriggerSignalEnum.Flow, -3f, TriggerEdgeEnum.Falling, (ushort)10), (end.TriggerSignal, end.TriggerLevel, end.TriggerEdge, end.TriggerDelay));
            Assert.Equal(1f, model.TriggerConfigPediatric.StartTrigger.TriggerLevel);
            Assert.Equal(new[] { "TriggerConfigAdult", "TriggerConfigPediatric", "TriggerConfigHighFrequency" }, raised);
        }

        [Fact]
        public void LoadMendsAForeignUnitSkipsAnUnknownValueAndStopsAtAnOutOfRangeTrigger()
        {
            Fresh.Run(() =>
            {
                DeviceModel model = DeviceModel.Instance;
                string file = "Screen.4.Field.0.Value=6003\r\nScreen.4.Field.0.Unit=10\r\n" +   // P Diff. in l/min
                              "Screen.0.Field.0.Value=1234\r\nScreen.0.Field.0.Unit=0\r\n" +    // no such value
                              "TriggerMode.0.Start.Delay=5\r\n";                                // below 10 ms

                // The delay of 5 makes Load throw, yet the screen lines before it are expected to
                // have been applied, as the asserts below check.
                Assert.Throws<ArgumentException>(() => Fresh.Load(model, file));

                ScreenConfig value1 = model.DeviceScreenConfig.ScreenConfigValue1;
                // Screen 4 keeps its value, but its unit, which does not belong to it, is replaced
                // by mbar.
                Assert.Equal((ValueId.VM_PressureDiff, UnitId.units_Pressure_mbar), (value1.FieldValues[0].ValueId, value1.FieldUnits[0].UnitId));
                ScreenConfig curve1 = model.DeviceScreenConfig.ScreenConfigCurve1;
                // The unknown value 1234 is skipped, so screen 0 keeps its flow in l/min.
                Assert.Equal((ValueId.VM_Flow, UnitId.units_Flow_lPerMin), (curve1.FieldValues[0].ValueId, curve1.FieldUnits[0].UnitId));
                // The rejected delay leaves the adult start trigger at 10.
                Assert.Equal(10, model.DeviceTriggerConfig.TriggerConfigAdult.StartTrigger.TriggerDelay);
            });
        }
    }
}
