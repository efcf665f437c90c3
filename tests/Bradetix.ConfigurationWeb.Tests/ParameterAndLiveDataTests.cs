/*
 * Feeds hand-built device reports to a Rig and checks what the parameter model and the measurement
 * model show. ParameterReport builds a parameter block in which only the calibration stamp and
 * battery level vary, so each feed overwrites the same fields. LiveRig feeds one live data block
 * of twenty ascending samples followed by s_liveValues, so each expected text can be traced back
 * to a pushed number, both in the default live units and after unit changes.
 */
using System;
using System.Globalization;
using System.Linq;
using Bradetix.ConfigurationWeb.Model;
using Bradetix.ProfileEditor.Model;
using Xunit;
using static Bradetix.ConfigurationWeb.Tests.Rig;

namespace Bradetix.ConfigurationWeb.Tests
{
    public class ParameterAndLiveDataTests
    {
        private static byte[] ParameterReport(uint calibrationStamp, float battery)
        {
            return Block(2, 44, s =>
            {
                s.Push((byte)3);                        // hardware revision
                s.Push(2u); s.Push(1u); s.Push(7u);     // software version
                PushText(s, "SN123456", 8);
                s.Push(3u);                             // device type
                foreach (byte b in new byte[] { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E })
                    s.Push(b);
                s.Push(calibrationStamp);
                s.Push(battery);
                s.Push(true);                           // charging
            });
        }

        // Flow, RawDpFlow, PDiff, PChannel and PHigh four samples each (1 to 20), then one value each.
        private static readonly float[] s_liveValues = { 990, 37, 45, 21, 500, 1.25f, 2.5f, -2, 12, 480, 470, 6, 5.5f, 21, 8, 5, 33, 40, 35, 18, 50, 22 };

        /// <summary>
        /// Each live test starts from its own rig with this single report fed in.
        /// </summary>
        private static Rig LiveRig()
        {
            Rig rig = new Rig();
            rig.Feed(Block(6, 172, s =>
            {
                // Four samples per channel, so each of the first five measurements shows its last
                // sample (4, 8, 12, 16, 20), and Flow's minimum is 1.
                for (int i = 1; i <= 20; i++)
                    s.Push((float)i);
                foreach (float value in s_liveValues)
                    s.Push(value);
            }));
            return rig;
        }

        [Fact]
        public void AParameterReportFillsTheParameterModel()
        {
            Rig rig = new Rig();
            DeviceParameterModel p = rig.Parameter;

            // The stamp packs 15 in the high byte, month 6 in bits 16 to 23 and year 2027 in the
            // low 16 bits, which the model shows as June 2027.
            rig.Feed(ParameterReport(15u << 24 | 6u << 16 | 2027u, 87.5f));

            Assert.Equal(("3", "2.1.007", "SN123456", RalmedexDeviceTypeEnum.Telvarel_H5, "00-1A-2B-3C-4D-5E"),
                         (p.HardwareRevision, p.SoftwareVersion, p.SerialNumber, p.DeviceType, p.EthernetMacAddress));
            Assert.Equal(("June 2027", 87.5f, true), (p.NextCalibrationDate, p.BatteryCapacityPercent, p.BatteryIsCharging));

            // A zero stamp keeps the date; an invalid one shows the current month.
            rig.Feed(ParameterReport(0u, 80f));
            Assert.Equal(("June 2027", 80f), (p.NextCalibrationDate, p.BatteryCapacityPercent));
            // Month 13 is out of range, which makes this stamp the invalid case.
            rig.Feed(ParameterReport(1u << 24 | 13u << 16 | 2027u, 80f));
            Assert.Equal(DateTime.Now.ToString("MMMM yyyy", CultureInfo.InvariantCulture), p.NextCalibrationDate);
        }

        [Fact]
        public void ALiveDataReportFillsEveryMeasurementInItsLiveUnit()
        {
            DeviceMeasurementDataModel m = LiveRig().Measurement;

            // Listed in the order the report carries their values: the first five take their last
            // sample, and the rest take s_liveValues in turn. So Ipap gets 22, and the I:E value
            // of -2 is expected as 1:2.0.
            MeasurementData[] order = { m.Flow, m.RawDpFlow, m.PressureDiff, m.PressureChannel, m.PressureHigh, m.PressureAmbient, m.Temperature,
                                        m.Humidity, m.OxygenConcentration, m.Volume, m.Ti, m.Te, m.ItoE, m.Rate, m.Vti, m.Vte, m.Vi, m.Ve,
                                        m.PPeak, m.PMean, m.Peep, m.TitoTcyc, m.PFInsp, m.PFExp, m.PPlateau, m.Compliance, m.Ipap };
            // O2 shows only with the oxygen option, which no report has enabled.
            Assert.Equal(new[] { "4.0", "8.0", "12.00", "16.00", "20", "990", "37.0", "45.0", "--", "500.0", "1.25", "2.50", "1:2.0", "12.0",
                                 "480", "470", "6.000", "5.500", "21.0", "8.0", "5.0", "33.0", "40.0", "35.0", "18.0", "50.0", "22.0" },
                         order.Select(data => data.Value));
            // Temperature comes once in the report, yet its logging buffer is expected to hold 37
            // four times, as many as the samples per channel.
            Assert.Equal(("1.0", 4), (m.Flow.Min, m.Temperature.LoggingBuffer.Count(v => v == 37)));
        }

        [Fact]
        public void AUnitChangeShowsTheLiveValueConverted()
        {
            DeviceMeasurementDataModel m = LiveRig().Measurement;

            On(() =>
            {
                m.Temperature.Unit = new Unit(UnitId.units_Temperature_F);
                m.PPeak.Unit = new Unit(UnitId.units_Pressure_cmH2O);
                m.Flow.Unit = new Unit(UnitId.units_Flow_lPerS);
                m.Volume.Unit = new Unit(UnitId.units_Volume_l);
                m.Rate.Unit = new Unit(UnitId.units_Breathrate_Hz);
                m.Compliance.Unit = new Unit(UnitId.units_Compliance_mlPercmH2O);
            });
            // Traced from the live values: temperature 37 becomes 98.6 (37 × 9/5 + 32), volume 500
            // becomes 0.5000 (÷ 1000), and rate 12 becomes 0.20 (÷ 60).
            Assert.Equal(new[] { "98.6", "21.4", "0.067", "0.5000", "0.20", "49.0" },
                         new[] { m.Temperature, m.PPeak, m.Flow, m.Volume, m.Rate, m.Compliance }.Select(data => data.Value));

            // Every unit a value offers converts its live value.
            foreach (MeasurementData data in m.AllChartValuesList)
                foreach (Unit unit in data.Name.ValidUnits)
                {
                    // Each unit is set in its own call and only a NaN text fails, and the loop
                    // leaves each measurement in the last unit it offers.
                    On(() => data.Unit = unit);
                    Assert.False(data.Value == "NaN", data.Name + " in " + unit);
                }
        }
    }
}
