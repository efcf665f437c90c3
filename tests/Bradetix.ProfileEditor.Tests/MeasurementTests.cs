/*
 * Tests MeasurementData and DeviceMeasurementDataModel: statistics over added samples, trend
 * points, unit conversion of the shown value and the chart, the chart ring buffer and its
 * notifications, pausing, the two monitoring exports, and the enum label converter. Tests that
 * read formatted text or DeviceModel.Instance run their body through Fresh.Run, which gives a new
 * thread with the invariant culture and therefore its own DeviceModel. Most others build a
 * MeasurementData on the test thread and read raw buffer numbers. The counts assume 40 samples a
 * second, as the 41-slot chart for one second and the one-second duration of 40 samples show.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Bradetix.ProfileEditor.Model;
using Xunit;

namespace Bradetix.ProfileEditor.Tests
{
    public class MeasurementTests
    {
        [Fact]
        public void StatisticsAndTrendRunOverTheAddedSamples()
        {
            Fresh.Run(() =>
            {
                MeasurementData flow = new MeasurementData(new Value(ValueId.VM_Flow));
                // The device sends four samples at a time; a trend point averages twenty.
                flow.AddRange(new List<double> { 1, 2, 3, 6 });
                for (int i = 0; i < 9; i++)
                    flow.AddRange(new List<float> { 2, 2, 2, 2 });

                // There are 4 + 9 × 4 = 40 samples. Value is the last one, 2.0, with Min 1 and Max
                // 6. The mean is (1 + 2 + 3 + 6 + 36 × 2) / 40 = 84 / 40 = 2.1, and 40 samples
                // count as one second.
                Assert.Equal(new[] { "2.0", "1.0", "6.0", "2.1", "1 seconds" }, new[] { flow.Value, flow.Min, flow.Max, flow.Average, flow.StatisticsDuration });
                // The first trend point averages the first 20 samples, (12 + 16 × 2) / 20 = 2.2;
                // the second averages twenty twos, giving 2.0.
                Assert.Equal(new[] { 2.2, 2.0 }, flow.ChartTrendingIndicatorBuffer.Take(2));

                flow.ResetStatistics();
                // After the reset every statistic reads "--" and the duration starts again at zero
                // seconds.
                Assert.Equal(new[] { "--", "--", "--", "--", "0 seconds" }, new[] { flow.Value, flow.Min, flow.Max, flow.Average, flow.StatisticsDuration });
            });
        }

        [Fact]
        public void ATrendPointIsTheMeanOfEverySampleSinceTheLastPoint()
        {
            MeasurementData flow = new MeasurementData(new Value(ValueId.VM_Flow));
            // One 40-sample batch, as AddRange documents it.
            flow.AddRange(Enumerable.Repeat(2.0, 40).ToList());

            // A trend point is cut from inside a single large batch: the first twenty of the forty
            // twos already give a point of 2.0.
            Assert.Equal(2.0, flow.ChartTrendingIndicatorBuffer.First());
        }

        [Theory]
        [InlineData(ValueId.VM_PeakPressure, 10.0, UnitId.units_Pressure_cmH2O, "10.2")]
        [InlineData(ValueId.VM_Flow, 30.0, UnitId.units_Flow_lPerS, "0.500")]
        [InlineData(ValueId.VM_Temperature, 37.0, UnitId.units_Temperature_F, "98.6")]
        [InlineData(ValueId.VM_Volume, 500.0, UnitId.units_Volume_l, "0.5000")]
        [InlineData(ValueId.VM_BreathRate, 12.0, UnitId.units_Breathrate_Hz, "0.20")]
        [InlineData(ValueId.VM_Compliance, 50.0, UnitId.units_Compliance_mlPercmH2O, "49.0")]
        public void AUnitChangeConvertsTheValueAndTheChart(ValueId value, double sample, UnitId unit, string expected)
        {
            Fresh.Run(() =>
            {
                MeasurementData data = new MeasurementData(new Value(value));
                data.AddRange(new List<double> { sample });

                // Setting Unit converts what is already stored. The expected texts imply samples
                // in l/min, °C, ml and per minute: 30 / 60 = 0.500 l/s, 37 × 1.8 + 32 = 98.6 °F,
                // 500 ml = 0.5000 l, and 12 / 60 = 0.20 Hz. Each unit shows its own number of
                // decimals.
                data.Unit = new Unit(unit);

                Assert.Equal(expected, data.Value);
                // The chart value must equal the shown text parsed back, so 10 becomes exactly
                // 10.2 cmH2O in the chart as well, not the unrounded conversion.
                Assert.Equal(double.Parse(expected, CultureInfo.InvariantCulture), data.ChartLineSeriesBuffer.First());
            });
        }

        [Fact]
        public void TheChartBufferKeepsTheNewestAndRollsOver()
        {
            MeasurementData flow = new MeasurementData(new Value(ValueId.VM_Flow));
            flow.AddRange(Samples(0, 50));

            // One second gives 41 slots. The 50 samples 0 to 49 are cut to the newest 41, which
            // are 9 to 49, and the write position stands at the full size.
            flow.SetChartBufferSizeSeconds(1);
            RingBuffer chart = flow.ChartLineSeriesBuffer;
            Assert.Equal((41, 41), (chart.MaxSize, chart.BufferWritePosition));
            Assert.Equal(Samples(9, 41), chart);

            List<int> removed = new List<int>();
            chart.OldestElementRemovedEvent += (s, e) => removed.Add(e.ItemsRemoved);
            // Two more samples on a full buffer drop the two oldest in a single event and leave
            // the write position at 41, so the buffer now holds 11 to 51.
            flow.AddRange(Samples(50, 2));

            Assert.Equal(new[] { 2 }, removed);
            Assert.Equal(41, chart.BufferWritePosition);
            Assert.Equal(Samples(11, 41), chart);
        }

        [Fact]
        public void TheChartBufferTellsItsReaderOfNewSamplesAndAUnitChange()
        {
            MeasurementData flow = new MeasurementData(new Value(ValueId.VM_Flow));
            List<NotifyCollectionChangedAction> changes = new List<NotifyCollectionChangedAction>();
            flow.ChartLineSeriesBuffer.CollectionChanged += (s, e) => changes.Add(e.Action);

            flow.AddRange(new List<double> { 60, 120 });
            // A batch of two raises a single Reset rather than one Add per sample, so a reader
            // redraws once per AddRange.
            Assert.Equal(new[] { NotifyCollectionChangedAction.Reset }, changes);
            Assert.Equal(new[] { 60.0, 120.0 }, flow.ChartLineSeriesBuffer.Take(2));

            // A unit change converts the stored chart samples and raises a second notification: 60
            // and 120 l/min become 1.0 and 2.0 l/s.
            flow.Unit = new Unit(UnitId.units_Flow_lPerS);
            Assert.Equal(2, changes.Count);
            Assert.Equal(new[] { 1.0, 2.0 }, flow.ChartLineSeriesBuffer.Take(2));
        }

        [Fact]
        public void LoadIntoChartBufferCopiesTheLoggedSpanInTheShownUnit()
        {
            MeasurementData temperature = new MeasurementData(new Value(ValueId.VM_Temperature));
            temperature.AddRange(Enumerable.Repeat(20.0, 40).ToList());
            temperature.AddRange(Enumerable.Repeat(37.0, 40).ToList());
            temperature.Unit = new Unit(UnitId.units_Temperature_F);

            // At 40 samples a second, the span from 1 to 2 is the second batch, all 37 °C. It
            // arrives as 98.6 °F and fills 40 slots from the start of the chart.
            temperature.LoadIntoChartBuffer(1, 2);

            Assert.Equal(40, temperature.ChartLineSeriesBuffer.BufferWritePosition);
            Assert.Equal(Enumerable.Repeat(98.6, 40), temperature.ChartLineSeriesBuffer.Take(40));
            Assert.Equal(4, temperature.HorizontalTickInterval);
        }

        [Fact]
        public void PauseAndResetReachEveryValue()
        {
            Fresh.Run(() =>
            {
                DeviceMeasurementDataModel model = new DeviceMeasurementDataModel();
                model.Flow.AddRange(new List<double> { 5 });
                model.ItoE.AddRange(new List<double> { -2 });
                // ItoE is shown as a ratio, so a sample of -2 reads as "1:2.0".
                Assert.Equal("1:2.0", model.ItoE.Value);

                model.PauseBufferUpdates(true);
                model.Flow.AddRange(new List<double> { 7 });
                // Statistics go on; the chart stands and the log gets one second of gap.
                Assert.Equal("7.0", model.Flow.Max);
                Assert.Equal(1, model.Flow.ChartLineSeriesBuffer.BufferWritePosition);
                // The log stands at 41: the one sample logged before the pause, then 40 entries
                // for the second of gap.
                Assert.Equal(41, model.Flow.LoggingBuffer.BufferWritePosition);
                model.PauseBufferUpdates(false);
                // Resuming clears the chart, so its write position goes back to 0.
                Assert.Equal(0, model.Flow.ChartLineSeriesBuffer.BufferWritePosition);

                model.ResetStatistics();
                model.SetChartBufferSizeSeconds(2);
                Assert.Equal(new[] { "--", "--" }, new[] { model.Flow.Value, model.ItoE.Value });
                // Two seconds give 2 × 40 + 1 = 81 slots on every value the model charts.
                Assert.All(model.AllChartValuesList, data => Assert.Equal(81, data.ChartLineSeriesBuffer.MaxSize));
            });
        }

        [Theory]
        [InlineData("ExportMonitoringDataToCSV", "Flow;l/min;2.0;1.0;2.0;1.5")]
        [InlineData("ExportMonitoringDataToExcel", "<Cell><Data ss:Type=\"String\">l/min</Data></Cell>\r\n<Cell><Data ss:Type=\"Number\">2.0</Data></Cell>")]
        public void TheExportListsTheStatistics(string export, string flowRow)
        {
            // The export reads DeviceModel.Instance, so the samples go into this thread's new
            // model and the flow row shows only them.
            string text = Fresh.Run(() =>
            {
                DeviceModel.Instance.DeviceMeasurementData.Flow.AddRange(new List<double> { 1, 2 });
                // The class is internal; the configurator calls it from its own build of this file.
                Type exporter = typeof(DeviceModel).Assembly.GetType("Bradetix.ProfileEditor.Model.MonitoringDataExport", true);
                // Both exports are static and take no arguments, hence Invoke(null, null); the
                // result is read as text.
                return exporter.GetMethod(export).Invoke(null, null).ToString();
            });

            Assert.Contains("Sensor H4 Testreport", text);
            // The CSV flow row is the name, unit, last value, min, max and mean, so samples 1 and
            // 2 give 2.0, 1.0, 2.0 and 1.5.
            Assert.Contains(flowRow, text);
        }

        [Fact]
        public void TheExcelExportWritesNumbersWithAPointUnderADecimalCommaCulture()
        {
            string text = Fresh.Run(() =>
            {
                CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
                comma.NumberFormat.NumberDecimalSeparator = ",";
                comma.NumberFormat.NumberGroupSeparator = ".";
                // This replaces the invariant culture that Fresh.Run set, for this body only, with
                // a decimal comma and a point as the group separator.
                CultureInfo.CurrentCulture = comma;
                DeviceModel.Instance.DeviceMeasurementData.Flow.AddRange(new List<double> { 1, 2 });
                Type exporter = typeof(DeviceModel).Assembly.GetType("Bradetix.ProfileEditor.Model.MonitoringDataExport", true);
                return exporter.GetMethod("ExportMonitoringDataToExcel").Invoke(null, null).ToString();
            });

            // The number cell must still read 2.0 with a point, whatever the thread's culture.
            Assert.Contains("<Cell><Data ss:Type=\"String\">l/min</Data></Cell>\r\n<Cell><Data ss:Type=\"Number\">2.0</Data></Cell>", text);
        }

        [Fact]
        public void EnumLabelsComeFromTheStringsAndUnknownsAreBlank()
        {
            EnumConverter converter = new EnumConverter();
            // Converts to string with the invariant culture, the way a binding asks for a label.
            Func<object, object> label = v => converter.Convert(v, typeof(string), null, CultureInfo.InvariantCulture);

            Assert.Equal("Heliox", label(GasTypeEnum.Heliox));
            Assert.Equal("Pressure Flow Channel", label(TriggerSignalEnum.Pressure));
            Assert.Equal("5 minutes", label(DisplayScreensaverTimeoutEnum.TIMEOUT_300));
            Assert.Equal("Protocol version 1", label(RS232ProtocolEnum.WelvirelProtocolV1));
            Assert.Equal("", label(GasTypeEnum.Custom));
            // A member with no string, and null, both give an empty label rather than the member's
            // name.
            Assert.Equal("", label(null));
        }

        private static List<double> Samples(int first, int count)
        {
            // Returns count doubles counting up from first; for example, Samples(9, 41) is 9 to
            // 49.
            return Enumerable.Range(first, count).Select(i => (double)i).ToList();
        }
    }
}
