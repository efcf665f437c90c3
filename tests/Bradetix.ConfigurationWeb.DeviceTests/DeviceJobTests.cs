using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Browser;
using Bradetix.ConfigurationWeb.Model;
using Bradetix.ConfigurationWeb.Remoting;
using Bradetix.ProfileEditor;
using Bradetix.ProfileEditor.Model;
using Bradetix.Stubs;
using Xunit;

// The model and its link live on the one dispatcher thread of the process, so nothing runs side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bradetix.ConfigurationWeb.DeviceTests
{
    /// <summary>
    /// The device stand-in on 127.0.0.1:4530 and the configurator joined to it as the Silverlight host
    /// does: the page address, then DeviceModel.Instance and the link started on the dispatcher.
    /// </summary>
    public sealed class DeviceLink : IDisposable
    {
        public readonly DeviceStandIn Device = new DeviceStandIn(IPAddress.Loopback, 4530, 1);
        public readonly DeviceModel Model;
        // Both lists are written and read on the dispatcher only.
        public readonly List<string> States = new List<string>();
        /// <summary>
        /// Gets one entry, the state machine's average delay at that moment, for each
        /// ConnectionQualityChanged event; the tests count its entries as ticks of device reports.
        /// </summary>
        public readonly List<double> Delays = new List<double>();
        /// <summary>
        /// Taken once the first Connected is seen; the settings test measures the configuration
        /// send timer's 2 s tick from this moment.
        /// </summary>
        public readonly DateTime ConnectedAt;

        public DeviceLink()
        {
            // IP mode Config with the stand-in's address, so a connect that sent 0.0.0.0 would show.
            Device.Configuration.IpMode = 1;
            Device.Start();
            HtmlPage.Document.DocumentUri = new Uri("http://127.0.0.1/");
            // Creating the singleton, subscribing and starting the state machine run as one action
            // on the dispatcher, so both handlers are attached before StartConnectionStateMachine
            // is called, and every event it raises on that thread is logged.
            Model = On(() =>
            {
                DeviceModel model = DeviceModel.Instance;
                // The connection state is appended on each PropertyChanged of the model, whatever
                // the property, so the list holds repeats; AssertInOrder therefore matches
                // expected states as a subsequence.
                model.PropertyChanged += (s, e) => States.Add(model.DeviceConnectionState);
                model.ConnectionStateMachine.ConnectionQualityChanged += (s, q) => Delays.Add(model.ConnectionStateMachine.AverageDelayMs);
                model.ConnectionStateMachine.StartConnectionStateMachine();
                return model;
            });
            // Each poll is itself a dispatcher round trip, and the first connect may take up to 15
            // s.
            Until(() => On(() => Model.DeviceConnectionState) == "Connected", 15, "the first connect");
            ConnectedAt = DateTime.UtcNow;
        }

        public void Dispose()
        {
            Device.Stop();
        }

        /// <summary>
        /// Queues read on the dispatcher and blocks the calling thread until read has run,
        /// returning its result or rethrowing its exception unwrapped through GetResult. If the
        /// action has not finished within 5 s, a TimeoutException is thrown instead. It must not be
        /// called on the dispatcher thread itself: that thread would be blocked in the wait, the
        /// queued action could never run, and the call would always time out.
        /// </summary>
        public static T On<T>(Func<T> read)
        {
            // RunContinuationsAsynchronously keeps continuations of the task from running inline
            // on the dispatcher thread when SetResult or SetException is called there.
            TaskCompletionSource<T> done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                try { done.SetResult(read()); }
                catch (Exception e) { done.SetException(e); }
            });
            // Once the wait succeeds the task has completed, so GetResult below returns at once or
            // rethrows.
            if (!((IAsyncResult)done.Task).AsyncWaitHandle.WaitOne(5000))
                throw new TimeoutException("the dispatcher did not answer");
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Checks the condition before the first sleep, so a condition that is already true returns
        /// at once. Otherwise it sleeps 100 ms between checks and throws only when a check fails
        /// after the deadline, so the last check can come about 100 ms late. An exception from
        /// condition, such as On's timeout, passes straight out.
        /// </summary>
        public static void Until(Func<bool> condition, int seconds, string what)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.UtcNow > end)
                    throw new TimeoutException("waited " + seconds + " s for " + what);
                Thread.Sleep(100);
            }
        }
    }

    public class DeviceJobTests : IClassFixture<DeviceLink>, IDisposable
    {
        private const string CONNECTING = "Trying to connect to 127.0.0.1:4530";

        private readonly DeviceLink m_link;
        private readonly DeviceStandIn m_device;
        private readonly DeviceModel m_model;
        /// <summary>
        /// Number of logged states when xUnit made this test's instance; Dispose checks only the
        /// states logged after it.
        /// </summary>
        private readonly int m_statesBefore;
        /// <summary>
        /// Set only by the link-loss test, so its own Dispose skips the Disconnected check.
        /// </summary>
        private bool m_linkMayDrop;

        public DeviceJobTests(DeviceLink link)
        {
            m_link = link;
            m_device = link.Device;
            m_model = link.Model;
            m_statesBefore = On(() => m_link.States.Count);
            // The count was taken before this wait, so a drop while waiting also fails the test in
            // Dispose.
            Until(() => On(() => m_model.DeviceConnectionState) == "Connected", 20, "Connected");
        }

        public void Dispose()
        {
            // Every job but the link-lost one runs on a link that stays up from before the test to its end.
            if (!m_linkMayDrop)
                Assert.DoesNotContain("Disconnected", On(() => m_link.States.Skip(m_statesBefore).ToList()));
        }

        [Fact]
        public void TheLinkReachesConnectedAndShowsItsState()
        {
            // Reads the whole log from the fixture's start, so the first connect's three states
            // must be in it in this order, possibly with other states between them.
            AssertInOrder(On(() => m_link.States.ToList()), CONNECTING, "Synchronizing..", "Connected");
            Assert.Equal("127.0.0.1:4530", On(() => m_model.ConnectionStateMachine.ConnectionHost));
            Assert.Equal(ConnectionStateMachine.ConnectionQualityEnum.Good, On(() => m_model.ConnectionStateMachine.ConnectionQuality));
        }

        [Fact]
        public void TheDeviceParametersAndSettingsArriveAndConnectingOverwritesNone()
        {
            DeviceParameterModel parameters = m_model.DeviceParameter;
            // Only the serial number is awaited; the other parameter and setting values are then
            // read without waiting, each set in one dispatcher call, so a mismatch shows the whole
            // set.
            Until(() => On(() => parameters.SerialNumber) == "SI004530", 10, "the serial number");
            // The calibration entry is compared with today plus one year, formatted as month and
            // year in the current culture.
            Assert.Equal(
                new object[] { "3", "2.1.007", RalmedexDeviceTypeEnum.Telvarel_H4, "02-00-00-00-45-30", DateTime.Today.AddYears(1).ToString("MMMM yyyy"), 87.5f, false },
                On(() => new object[] { parameters.HardwareRevision, parameters.SoftwareVersion, parameters.DeviceType, parameters.EthernetMacAddress, parameters.NextCalibrationDate, parameters.BatteryCapacityPercent, parameters.BatteryIsCharging }));

            DeviceGeneralConfigModel config = m_model.DeviceGeneralConfig;
            Assert.Equal(
                new object[] { EthernetIpModeEnum.Config, "192.168.1.10", "255.255.255.0", 21.0f },
                On(() => new object[] { config.EthernetIpMode, config.EthernetIpAddr, config.EthernetIpMask, config.GasTypeOxygenConcentration }));

            // Past the configuration send timer's 2 s tick: the device still holds its own address.
            TimeSpan wait = m_link.ConnectedAt.AddSeconds(3) - DateTime.UtcNow;
            // Sleeps only for whatever is left of the 3 s after the first connect: 1.2 s after
            // connect it sleeps 1.8 s, and in a later test it does not sleep at all.
            if (wait > TimeSpan.Zero) Thread.Sleep(wait);
            // The expected address and mask are those of a newly made ConfigValues, and the
            // expected mode 1 is the one the fixture set, so a configuration entry sent by the
            // model would make these differ.
            DeviceStandIn.ConfigValues sent = new DeviceStandIn.ConfigValues();
            Assert.Equal(new[] { 1u, sent.Ip, sent.Mask }, new[] { (uint)m_device.Configuration.IpMode, m_device.Configuration.Ip, m_device.Configuration.Mask });
        }

        [Fact]
        public void AGeneralSettingIsSavedAndComesBack()
        {
            DeviceGeneralConfigModel config = m_model.DeviceGeneralConfig;
            Assert.Equal(0, m_device.Configuration.GasType);
            // Taken before the edit, so the order check below sees only the states that follow the
            // save.
            int seen = On(() => m_link.States.Count);

            On(() => config.GasType = GasTypeEnum.N2);

            Until(() => m_device.Configuration.GasType == (byte)GasTypeEnum.N2, 10, "the gas type on the device");
            Until(() => On(() => m_model.ConnectionStateMachine.DeviceGeneralConfigRemoteObject.DeviceGasType) == GasTypeEnum.N2, 5, "the gas type reported back");
            Assert.Equal(GasTypeEnum.N2, On(() => config.GasType));
            Until(() => On(() => m_model.DeviceConnectionState) == "Connected", 5, "Connected after saving");
            AssertInOrder(On(() => m_link.States.Skip(seen).ToList()), "Saving..", "Connected");
        }

        [Fact]
        public void AScreenAndATriggerSettingReachTheDevice()
        {
            On(() =>
            {
                // As the settings control and the trigger view do: change the shown config, then assign it.
                m_model.DeviceScreenConfig.ScreenConfigCurve1.UpdateField(0, ValueId.VM_PressureDiff, UnitId.units_Pressure_cmH2O);
                TriggerConfig adult = m_model.DeviceTriggerConfig.TriggerConfigAdult;
                adult.StartTrigger.TriggerLevel = 5.0f;
                m_model.DeviceTriggerConfig.TriggerConfigAdult = adult;
                // The value is unused; it is returned only because On takes a Func.
                return 0;
            });

            Until(() => m_device.Screens[0].VmId == 6003 && m_device.Screens[0].UnitId == 3, 5, "curve 1 on the device");
            Until(() => m_device.Triggers[0].StartLevel == 5.0f, 5, "the adult start level on the device");
            // The untouched adult fields are checked as well, so a send that changed more than the
            // start level would fail here.
            Assert.Equal((-3.0f, (ushort)20), (m_device.Triggers[0].EndLevel, m_device.Triggers[0].StartDelay));
        }

        [Fact]
        public void LiveStatisticsMoveAndReset()
        {
            MeasurementData flow = m_model.DeviceMeasurementData.Flow;
            // Min differing from Max needs at least two different flow samples since the last
            // reset.
            Until(() => On(() => flow.Value != "--" && flow.Min != flow.Max), 10, "flow statistics");
            string value = On(() => flow.Value);
            Until(() => On(() => flow.Value) != value, 5, "a new flow value");

            // The reset and the reads run in one dispatcher call, so no device report can be
            // handled between them, and the texts are the model's empty-statistics values.
            Assert.Equal(new[] { "--", "--", "--", "--", "0 seconds" }, On(() =>
            {
                m_model.DeviceMeasurementData.ResetStatistics();
                return new[] { flow.Value, flow.Min, flow.Max, flow.Average, flow.StatisticsDuration };
            }));
            Until(() => On(() => flow.Value) != "--", 5, "flow statistics after the reset");
        }

        [Fact]
        public void TheNumericsExportHoldsTheLiveValues()
        {
            DeviceMeasurementDataModel data = m_model.DeviceMeasurementData;
            Until(() => On(() => data.Vti.Value) != "--", 10, "a tidal volume");

            // The class is internal; the numerics view calls it from the same assembly.
            Type exporter = typeof(DeviceModel).Assembly.GetType("Bradetix.ProfileEditor.Model.MonitoringDataExport", true);
            string[] export = On(() =>
            {
                string csv = exporter.GetMethod("ExportMonitoringDataToCSV").Invoke(null, null).ToString();
                // The export and the rows are built in the same dispatcher call from the same live
                // values, so each row must appear in the CSV exactly as built.
                return new[] { csv, Row(data.Flow), Row(data.Vti), Row(data.Peep) };
            });

            Assert.Contains("Sensor H4 Testreport", export[0]);
            Assert.Contains(";Serial Number;SI004530", export[0]);
            Assert.Contains(export[1], export[0]);
            Assert.Contains(export[2], export[0]);
            Assert.Contains(export[3], export[0]);
            Assert.StartsWith("PEEP;mbar;5.0;5.0;5.0;5.0", export[3]);
        }

        [Fact]
        public void AnOptionCodeIsSentAndRefused()
        {
            DeviceGeneralConfigModel config = m_model.DeviceGeneralConfig;
            On(() => { m_model.DeviceCommand.ActiveMonitoringOption(1234); return 0; });

            Until(() => m_device.LastCommand == 2 && m_device.LastCommandCode == 1234 && m_device.LastCommandRefused, 5, "the command on the device");
            // A second of device reports later, no option has turned on.
            int ticks = On(() => m_link.Delays.Count);
            // At the 100 ms frame interval stated in the link-loss test, ten more Delays entries
            // stand for a second of reports.
            Until(() => On(() => m_link.Delays.Count) >= ticks + 10, 5, "a second of reports");
            Assert.Equal(new[] { false, false, false, false },
                On(() => new[] { config.OxygenOptionEnabled, config.MonitoringOptionEnabled, config.TSI4000ProtocolOptionEnabled, config.FlowLabOptionEnabled }));
        }

        [Fact]
        public void TheLinkIsLostAndRegainedWhenTheDeviceStopsAndResumes()
        {
            // Set first, so Dispose skips its check even when this test fails partway.
            m_linkMayDrop = true;
            int seen = On(() => m_link.States.Count);
            DateTime paused = DateTime.UtcNow;
            m_device.Paused = true;
            try
            {
                Until(() => On(() => m_link.States.Skip(seen).Contains("Disconnected")), 5, "Disconnected");
                // Keeps the pause for at least 4 s from its start, however soon the drop was seen:
                // a drop seen after 1.5 s leaves 2.5 s more of sleep.
                TimeSpan rest = paused.AddSeconds(4) - DateTime.UtcNow;
                if (rest > TimeSpan.Zero) Thread.Sleep(rest);
            }
            finally
            {
                m_device.Paused = false;
            }

            int ticks = 0;
            // ticks is read in the same dispatcher call that sees Connected, so it counts the
            // delays logged up to that moment, and the check below takes the ten that follow.
            Until(() => On(() => { ticks = m_link.Delays.Count; return m_model.DeviceConnectionState == "Connected"; }), 20, "Connected again");
            AssertInOrder(On(() => m_link.States.Skip(seen).ToList()), "Disconnected", CONNECTING, "Synchronizing..", "Connected");

            // The first second of the new link: frames come every 100 ms, so no delay near a second. (After
            // the first connect the frames queued while the code is compiled push out any early sample.)
            Until(() => On(() => m_link.Delays.Count) >= ticks + 10, 10, "ten quality ticks");
            Assert.All(On(() => m_link.Delays.Skip(ticks).Take(10).ToList()), delay => Assert.InRange(delay, 0.0, 1000.0));
        }

        [Fact]
        public void LiveValuesKeepComingWhenEachFrameArrivesInTwoPieces()
        {
            MeasurementData flow = m_model.DeviceMeasurementData.Flow;
            Until(() => On(() => flow.Value) != "--", 10, "a flow value");
            m_device.SplitFrames = true;
            try
            {
                // A few split frames first, so the value read below is one of theirs.
                Thread.Sleep(300);
                string value = On(() => flow.Value);
                Until(() => On(() => flow.Value) != value, 5, "a new flow value from split frames");
            }
            finally
            {
                m_device.SplitFrames = false;
            }
        }

        [Fact]
        public void ASocketClosedWithAReceivePendingStaysReset()
        {
            // The stand-in serves the model's link, so this connection waits in its backlog and
            // no frame reaches it: its first receive stays pending.
            SocketConnection socket = new SocketConnection(null);
            socket.ConnectAsync();
            Until(() => socket.SocketState == SocketConnection.SocketConnectionStateEnum.Idle, 5, "the connect");
            // The state changes reach the handler on the dispatcher.
            List<SocketConnection.SocketConnectionStateEnum> states = new List<SocketConnection.SocketConnectionStateEnum>();
            // Attached only after the connect, so just the changes from the close onward are
            // recorded.
            socket.SocketStateChanged += (s, state) => states.Add(state);

            socket.CloseSocket();

            // Gives any late state change time to be queued and run on the dispatcher before the
            // list is read there.
            Thread.Sleep(500);
            // Exactly one change, to Initialized, and NotConnected as the last error, so the
            // pending receive ending at the close does not move the state or the error again.
            Assert.Equal(new[] { SocketConnection.SocketConnectionStateEnum.Initialized }, On(() => states.ToList()));
            Assert.Equal((SocketConnection.SocketConnectionStateEnum.Initialized, SocketError.NotConnected), (socket.SocketState, socket.LastSocketError));
        }

        /// <summary>
        /// Builds name, unit, value, min, max and average joined by semicolons, the form each
        /// measurement row is expected to take in the export.
        /// </summary>
        private static string Row(MeasurementData data)
        {
            return string.Join(";", data.Name, data.Unit, data.Value, data.Min, data.Max, data.Average);
        }

        /// <summary>
        /// Checks that expected occurs in states as a subsequence, with any other states, repeats
        /// included, allowed between or around them. Each state advances i only if it equals the
        /// next expected one. For example, with states Connecting, Connecting, Saving.., Connected
        /// and expected Connecting, Connected, i reaches 2 and the check passes.
        /// </summary>
        private static void AssertInOrder(List<string> states, params string[] expected)
        {
            int i = 0;
            foreach (string state in states)
                if (i < expected.Length && state == expected[i]) i++;
            Assert.True(i == expected.Length, "expected in order: " + string.Join(" → ", expected) + "; got: " + string.Join(" → ", states));
        }

        private static T On<T>(Func<T> read)
        {
            return DeviceLink.On(read);
        }

        private static void Until(Func<bool> condition, int seconds, string what)
        {
            DeviceLink.Until(condition, seconds, what);
        }
    }
}
