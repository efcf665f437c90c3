using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Windows;
using Bradetix.ConfigurationWeb.Model;
using Bradetix.ConfigurationWeb.Remoting;
using Bradetix.ProfileEditor.Model;
using Welvirel.Base.Remoting.Interfaces;
using Xunit;

// Every rig shares the one dispatcher and the send path it holds, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Bradetix.ConfigurationWeb.Tests
{
    /// <summary>
    /// The configurator's models joined to a new ConnectionStateMachine on the dispatcher thread, as
    /// DeviceModel.CreateModels joins them. DeviceModel.Instance is one per thread and there is one
    /// dispatcher, so each test gets its own link this way; the link is never started. The rig is
    /// the service's data sender, in place of the socket, and records what would go to the device.
    /// </summary>
    internal sealed class Rig : DataSenderIfc
    {
        private readonly List<byte[]> m_sent = new List<byte[]>();

        public ConnectionStateMachine Link;
        public DeviceParameterModel Parameter;
        public DeviceGeneralConfigModel General;
        public DeviceScreenConfigModel Screen;
        public DeviceTriggerConfigModel Trigger;
        public DeviceMeasurementDataModel Measurement;

        static Rig()
        {
            // The models format numbers and dates with the culture of the thread they run on.
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        }

        public Rig()
        {
            On(() =>
            {
                // The live-data model reads DeviceModel.Instance; made first, it does not take over
                // the send path from this link later.
                DeviceModel shared = DeviceModel.Instance;
                Link = new ConnectionStateMachine();
                Link.RemotingService.DataSender = this;
                Parameter = new DeviceParameterModel(Link.DeviceParamRemoteObject);
                General = new DeviceGeneralConfigModel(Link.DeviceGeneralConfigRemoteObject);
                Screen = new DeviceScreenConfigModel(Link.DeviceScreenConfigRemoteObject);
                Trigger = new DeviceTriggerConfigModel(Link.DeviceTriggerConfigRemoteObject);
                Measurement = new DeviceMeasurementDataModel(Link.DeviceLiveDataRemoteObject);
            });
        }

        public void SendData(byte[] sendData)
        {
            lock (m_sent)
                m_sent.Add(sendData);
        }

        /// <summary>
        /// What went to the device so far, one hex string per message.
        /// </summary>
        public List<string> Sent
        {
            get
            {
                lock (m_sent)
                    return m_sent.Select(Convert.ToHexString).ToList();
            }
        }

        /// <summary>
        /// Runs the action on the dispatcher thread, as the views do, and rethrows what it threw.
        /// </summary>
        public static void On(Action action)
        {
            ExceptionDispatchInfo error = null;
            ManualResetEventSlim done = new ManualResetEventSlim();
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                try { action(); }
                catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                done.Set();
            });
            Assert.True(done.Wait(5000), "the dispatcher did not run the action");
            error?.Throw();
        }

        /// <summary>
        /// Hands one device block to the remoting service from this thread, as the socket's receive
        /// does, then lets the dispatcher run the notifications it posted.
        /// </summary>
        public void Feed(byte[] block)
        {
            Link.RemotingService.OnDataReceived(block);
            On(() => { });
        }

        /// <summary>
        /// Does the send timer's job until the device config queue is empty: one Send per tick.
        /// </summary>
        public List<string> Drain()
        {
            On(() =>
            {
                int count;
                do
                {
                    count = m_sent.Count;
                    Link.RemotingService.Send(Link.DeviceGeneralConfigRemoteObject.UniqueId);
                } while (m_sent.Count > count);
            });
            return Sent;
        }

        /// <summary>
        /// Waits, a few seconds at most, for the send timer to have sent this many messages.
        /// </summary>
        public List<string> WaitForSent(int count)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (Sent.Count < count && watch.ElapsedMilliseconds < 3000)
                Thread.Sleep(10);
            return Sent;
        }

        /// <summary>
        /// A device block as SocketConnection cuts it from the frame: the object id, then the fields.
        /// </summary>
        public static byte[] Block(int id, int size, Action<Serializer> fields)
        {
            List<byte> bytes = new List<byte>();
            Serializer serializer = new Serializer(bytes);
            serializer.Push(id);
            fields(serializer);
            Assert.Equal(size, bytes.Count);
            return bytes.ToArray();
        }

        public static void PushText(Serializer serializer, string text, int size)
        {
            foreach (byte b in Encoding.ASCII.GetBytes(text.PadRight(size, '\0')))
                serializer.Push(b);
        }

        /// <summary>
        /// Hex of a message written with spaces between its fields; text fields are zero-padded.
        /// </summary>
        public static string Hex(string spaced, string text = null, int size = 0)
        {
            string hex = spaced.Replace(" ", "");
            return text == null ? hex : hex + Convert.ToHexString(Encoding.ASCII.GetBytes(text.PadRight(size, '\0')));
        }
    }
}
