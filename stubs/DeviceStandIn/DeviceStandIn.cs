// A stand-in for the measuring device, for running and testing the configurator on this machine;
// not the device's firmware. It plays the device side of the TCP link as ../shared/device-protocol.md
// describes it: one 1024-byte frame of five blocks every 100 ms, and [int32 id][payload] messages read
// back from the client and applied to the state held here in memory.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Welvirel.Base.Remoting.Interfaces;

namespace Bradetix.Stubs
{
    public class DeviceStandIn : IDisposable
    {
        #region nested types

        /// <summary>
        /// The DeviceConfiguration block (id 5), field by field in frame order. Ip and Mask hold the
        /// uint as it travels, so their octets are the client's machine order.
        /// </summary>
        public class ConfigValues
        {
            public byte XScale = 1;
            public uint AnalogOut1 = 6002, AnalogOut2 = 6004;
            public string Owner = "", Company = "";
            public byte IpMode;
            public uint Ip = BitConverter.ToUInt32(new byte[] { 192, 168, 1, 10 }, 0);
            public uint Mask = BitConverter.ToUInt32(new byte[] { 255, 255, 255, 0 }, 0);
            public bool RotationLocked;
            public byte PressureCompensation, Filter = 1, TriggerMode, GasType, VolumeStandard;
            public float O2 = 21.0f, Humidity;
            public bool BaseFlowEnabled;
            public float BaseFlow;
            public bool OxygenOption, MonitoringOption, DimmingEnabled = true;
            public uint DimmingTimeout = 60;
            public bool Tsi4000Option;
            public byte Rs232Protocol;
            public bool FlowLabOption, DisplayOffEnabled;
            public uint DisplayOffTimeout = 300;
            public bool MassStorage;
            public byte RespiratoryPressureSource;

            internal void Write(Serializer s)
            {
                s.Push(XScale); s.Push(AnalogOut1); s.Push(AnalogOut2);
                PushText(s, Owner); PushText(s, Company);
                s.Push(IpMode); s.Push(Ip); s.Push(Mask); s.Push(RotationLocked);
                s.Push(PressureCompensation); s.Push(Filter); s.Push(TriggerMode); s.Push(GasType); s.Push(VolumeStandard);
                s.Push(O2); s.Push(Humidity); s.Push(BaseFlowEnabled); s.Push(BaseFlow);
                s.Push(OxygenOption); s.Push(MonitoringOption); s.Push(DimmingEnabled); s.Push(DimmingTimeout);
                s.Push(Tsi4000Option); s.Push(Rs232Protocol); s.Push(FlowLabOption);
                s.Push(DisplayOffEnabled); s.Push(DisplayOffTimeout); s.Push(MassStorage); s.Push(RespiratoryPressureSource);
            }

            /// <summary>Payload length after the key; for the base flow key only its type byte.</summary>
            internal static int PayloadLength(uint key)
            {
                switch (key)
                {
                    case 0x0FB1: case 0x0FB6: case 0x0FB9: case 0x0FB8: case 0x0FB0: case 0x0FAA: case 0x0FAB:
                    case 0x0FB3: case 0x0FC0: case 0x0FCC: case 0x0BC0: case 0x0FCE: case 0x0FCF:
                        return 1;
                    case 0x0FB4: case 0x0FB5: case 0x0FAC: case 0x1778: case 0x0FC1: case 0x0FCD:
                        return 4;
                    case 0x0FA9: return 21;
                    case 0x0BC7: return 9;
                    default: return -1;
                }
            }

            internal void Apply(uint key, Serializer s)
            {
                switch (key)
                {
                    case 0x0FB1: s.Pop(out XScale); break;
                    case 0x0FB4: s.Pop(out AnalogOut1); break;
                    case 0x0FB5: s.Pop(out AnalogOut2); break;
                    case 0x0FA9:
                        byte type;
                        s.Pop(out type);
                        if (type == 0) Company = PopText(s); else Owner = PopText(s);
                        break;
                    case 0x0BC7: s.Pop(out IpMode); s.Pop(out Ip); s.Pop(out Mask); break;
                    case 0x0FB6: s.Pop(out RotationLocked); break;
                    case 0x0FB9: s.Pop(out PressureCompensation); break;
                    case 0x0FB8: s.Pop(out Filter); break;
                    case 0x0FB0: s.Pop(out TriggerMode); break;
                    case 0x0FAA: s.Pop(out GasType); break;
                    case 0x0FAB: s.Pop(out VolumeStandard); break;
                    case 0x0FAC: s.Pop(out O2); break;
                    case 0x1778: s.Pop(out Humidity); break;
                    case 0x0FB3:
                        byte which;
                        s.Pop(out which);
                        if (which == 0) s.Pop(out BaseFlowEnabled); else s.Pop(out BaseFlow);
                        break;
                    case 0x0FC0: s.Pop(out DimmingEnabled); break;
                    case 0x0FC1: s.Pop(out DimmingTimeout); break;
                    case 0x0FCC: s.Pop(out DisplayOffEnabled); break;
                    case 0x0FCD: s.Pop(out DisplayOffTimeout); break;
                    case 0x0BC0: s.Pop(out Rs232Protocol); break;
                    case 0x0FCE: s.Pop(out MassStorage); break;
                    case 0x0FCF: s.Pop(out RespiratoryPressureSource); break;
                }
            }

            private static void PushText(Serializer s, string text)
            {
                for (int i = 0; i < 20; i++) s.Push(i < text.Length ? (byte)text[i] : (byte)0);
            }

            private static string PopText(Serializer s)
            {
                // Zero bytes are skipped, as the client does when it reads the block.
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                byte b;
                for (int i = 0; i < 20; i++) { s.Pop(out b); if (b != 0) sb.Append((char)b); }
                return sb.ToString();
            }
        }

        /// <summary>One (VMId, UnitId) slot of the ScreenConfiguration block (id 3).</summary>
        public struct ScreenPair
        {
            public uint VmId, UnitId;
            public ScreenPair(uint vmId, uint unitId) { VmId = vmId; UnitId = unitId; }
        }

        /// <summary>One 17-byte trigger block of the TriggerConfiguration block (id 4).</summary>
        public class TriggerBlock
        {
            public byte Source, StartSignal, StartEdge;
            public float StartLevel;
            public ushort StartDelay;
            public byte EndSignal, EndEdge;
            public float EndLevel;
            public ushort EndDelay;

            public TriggerBlock(byte signal, float startLevel, float endLevel, ushort delay)
            {
                StartSignal = EndSignal = signal;
                StartEdge = 0; EndEdge = 1;
                StartLevel = startLevel; EndLevel = endLevel;
                StartDelay = EndDelay = delay;
            }

            internal void Write(Serializer s)
            {
                s.Push(Source); s.Push(StartSignal); s.Push(StartEdge); s.Push(StartLevel); s.Push(StartDelay);
                s.Push(EndSignal); s.Push(EndEdge); s.Push(EndLevel); s.Push(EndDelay);
            }

            internal void Read(Serializer s)
            {
                s.Pop(out Source); s.Pop(out StartSignal); s.Pop(out StartEdge); s.Pop(out StartLevel); s.Pop(out StartDelay);
                s.Pop(out EndSignal); s.Pop(out EndEdge); s.Pop(out EndLevel); s.Pop(out EndDelay);
            }
        }

        #endregion

        #region fields

        private const int FRAME_SIZE = 1024;
        private const int FRAME_INTERVAL_MS = 100;

        /// <summary>Where each ScreenIdEnum value starts in the 31 slots, and how many pairs it has.</summary>
        private static readonly int[] s_screenStart = { 0, 1, 2, 4, 6, 7, 9, 13, 19, 25 };
        private static readonly int[] s_screenCount = { 1, 1, 2, 2, 1, 2, 4, 6, 6, 6 };

        // Breathing curve: 15 breaths/min, 1.6 s inspiration, 2.4 s expiration, sampled at 40 Hz.
        private const double CYCLE_S = 4.0, TI_S = 1.6, TE_S = 2.4, SAMPLE_HZ = 40.0;
        private const double TIDAL_ML = 764.0, PEAK_INSP_LPM = 45.0, PEEP_MBAR = 5.0, RESISTANCE = 6.0; // mbar per l/s

        private readonly IPAddress m_address;
        private readonly int m_port;
        private readonly object m_lock = new object();
        private TcpListener m_listener;
        private Thread m_acceptThread;
        private volatile TcpClient m_client;
        private volatile bool m_running;
        private volatile bool m_paused;
        private volatile bool m_splitFrames;
        private long m_sample;

        #endregion

        #region public members

        public DeviceStandIn(IPAddress address = null, int port = 4530, uint deviceType = 1)
        {
            m_address = address ?? IPAddress.Loopback;
            m_port = port;
            DeviceType = deviceType;
            Configuration = new ConfigValues();
            Screens = new ScreenPair[] {
                new ScreenPair(6002, 10), new ScreenPair(6004, 0),
                new ScreenPair(6004, 0), new ScreenPair(6002, 10),
                new ScreenPair(6002, 10), new ScreenPair(6006, 19),
                new ScreenPair(6002, 10),
                new ScreenPair(6022, 0), new ScreenPair(6024, 0),
                new ScreenPair(6017, 22), new ScreenPair(6016, 31), new ScreenPair(6014, 24), new ScreenPair(6015, 24),
                new ScreenPair(6018, 19), new ScreenPair(6019, 19), new ScreenPair(6020, 10),
                new ScreenPair(6021, 10), new ScreenPair(6026, 10), new ScreenPair(6027, 10),
                new ScreenPair(6004, 0), new ScreenPair(6010, 1), new ScreenPair(6003, 0),
                new ScreenPair(6011, 0), new ScreenPair(6023, 0), new ScreenPair(6028, 0),
                new ScreenPair(6009, 15), new ScreenPair(6008, 18), new ScreenPair(6007, 18),
                new ScreenPair(6006, 19), new ScreenPair(6025, 18), new ScreenPair(6029, 25) };
            // Adult, pediatric, high-frequency; levels and delays inside TriggerPoint's ranges.
            Triggers = new TriggerBlock[] {
                new TriggerBlock(0, 3.0f, -3.0f, 20),
                new TriggerBlock(0, 1.0f, -1.0f, 20),
                new TriggerBlock(1, 2.0f, 1.0f, 10) };
        }

        /// <summary>The device type reported in DeviceParameters (1 Telvarel_H4 … 4 Telvarel_H3).</summary>
        public uint DeviceType { get; private set; }
        /// <summary>Receives one line per client connect, disconnect, command and protocol error; null is silent.</summary>
        public TextWriter Log { get; set; }
        public ConfigValues Configuration { get; private set; }
        /// <summary>The 31 slots in frame order: Graphic1, Graphic2, Graphic3 ×2, Graphic4 ×2, Numeric1, 2 ×2, 3 ×4, 4–6 ×6.</summary>
        public ScreenPair[] Screens { get; private set; }
        /// <summary>Adult, pediatric, high-frequency.</summary>
        public TriggerBlock[] Triggers { get; private set; }
        public bool ClientConnected { get { return m_client != null; } }
        /// <summary>While true, no frames are written (the connection stays open).</summary>
        public bool Paused { get { return m_paused; } set { m_paused = value; } }
        /// <summary>While true, each frame goes out in two writes 20 ms apart, as TCP may deliver it in pieces.</summary>
        public bool SplitFrames { get { return m_splitFrames; } set { m_splitFrames = value; } }
        /// <summary>The last option command (1 Oxygen, 2 Monitoring, 3 TSI4000, 4 FlowLab) and its code; 0 before any.</summary>
        public ushort LastCommand { get; private set; }
        public short LastCommandCode { get; private set; }
        /// <summary>True once a command was refused. The stand-in refuses every code, so no option turns on.</summary>
        public bool LastCommandRefused { get; private set; }

        public void Start()
        {
            m_listener = new TcpListener(m_address, m_port);
            m_listener.Start();
            m_running = true;
            m_acceptThread = new Thread(AcceptLoop);
            m_acceptThread.IsBackground = true;
            m_acceptThread.Start();
        }

        public void Stop()
        {
            if (!m_running) return;
            m_running = false;
            m_listener.Stop();
            TcpClient client = m_client;
            if (client != null) client.Close();
            m_acceptThread.Join();
        }

        public void Dispose()
        {
            Stop();
        }

        #endregion

        #region link

        private void AcceptLoop()
        {
            while (m_running)
            {
                TcpClient client;
                try { client = m_listener.AcceptTcpClient(); }
                catch (SocketException) { break; }
                catch (ObjectDisposedException) { break; }
                string peer = client.Client.RemoteEndPoint.ToString();
                Print("client connected from " + peer);
                client.NoDelay = true;
                m_client = client;
                NetworkStream stream = client.GetStream();
                Thread reader = new Thread(() => ReadLoop(stream));
                reader.IsBackground = true;
                reader.Start();
                try
                {
                    // One Write of one whole frame every 100 ms (two with SplitFrames), paced against a clock.
                    System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
                    long next = 0;
                    while (m_running && reader.IsAlive)
                    {
                        if (!m_paused && m_splitFrames)
                        {
                            byte[] frame = BuildFrame();
                            stream.Write(frame, 0, 300);
                            Thread.Sleep(20);
                            stream.Write(frame, 300, FRAME_SIZE - 300);
                        }
                        else if (!m_paused) stream.Write(BuildFrame(), 0, FRAME_SIZE);
                        next += FRAME_INTERVAL_MS;
                        long wait = next - clock.ElapsedMilliseconds;
                        if (wait > 0) Thread.Sleep((int)wait);
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                client.Close();
                m_client = null;
                Print("client disconnected: " + peer);
            }
        }

        private void ReadLoop(NetworkStream stream)
        {
            try
            {
                while (true)
                {
                    int id;
                    new Serializer(Read(stream, 4)).Pop(out id);
                    Serializer s;
                    switch (id)
                    {
                        case 5:
                            uint key;
                            new Serializer(Read(stream, 4)).Pop(out key);
                            int length = ConfigValues.PayloadLength(key);
                            if (length < 0) throw new InvalidDataException(string.Format("unknown configuration key 0x{0:X4}", key));
                            byte[] payload = Read(stream, length);
                            if (key == 0x0FB3)
                            {
                                // The type byte says what follows: 0 a bool, otherwise a float.
                                byte[] value = Read(stream, payload[0] == 0 ? 1 : 4);
                                Array.Resize(ref payload, 1 + value.Length);
                                value.CopyTo(payload, 1);
                            }
                            lock (m_lock) Configuration.Apply(key, new Serializer(payload));
                            break;
                        case 3:
                            byte screen = Read(stream, 1)[0];
                            if (screen >= s_screenStart.Length) throw new InvalidDataException("unknown screen id " + screen);
                            s = new Serializer(Read(stream, 8 * s_screenCount[screen]));
                            lock (m_lock)
                                for (int i = 0; i < s_screenCount[screen]; i++)
                                {
                                    s.Pop(out Screens[s_screenStart[screen] + i].VmId);
                                    s.Pop(out Screens[s_screenStart[screen] + i].UnitId);
                                }
                            break;
                        case 4:
                            s = new Serializer(Read(stream, 18));
                            byte which;
                            s.Pop(out which);
                            if (which > 2) throw new InvalidDataException("unknown trigger block " + which);
                            lock (m_lock) Triggers[which].Read(s);
                            break;
                        case 7:
                            s = new Serializer(Read(stream, 4));
                            ushort command;
                            short code;
                            s.Pop(out command);
                            s.Pop(out code);
                            LastCommand = command;
                            LastCommandCode = code;
                            LastCommandRefused = true;
                            Print(string.Format("option command {0} code {1}: refused", command, code));
                            break;
                        default:
                            throw new InvalidDataException("unknown object id " + id);
                    }
                }
            }
            catch (InvalidDataException e)
            {
                // The stream has no framing, so nothing after an unknown message can be parsed.
                Print("client sent " + e.Message + "; closing the connection");
            }
            catch (Exception) { }
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] data = new byte[count];
            for (int got = 0; got < count; )
            {
                int n = stream.Read(data, got, count - got);
                if (n == 0) throw new EndOfStreamException();
                got += n;
            }
            return data;
        }

        private void Print(string line)
        {
            TextWriter log = Log;
            if (log != null) log.WriteLine(line);
        }

        #endregion

        #region frame

        private byte[] BuildFrame()
        {
            byte[] frame = new byte[FRAME_SIZE];
            lock (m_lock)
            {
                Serializer s = new Serializer();
                s.Push(2);
                s.Push((byte)3);
                s.Push(2u); s.Push(1u); s.Push(7u);
                foreach (char c in "SI004530") s.Push((byte)c);
                s.Push(DeviceType);
                s.Push(new byte[] { 0x02, 0x00, 0x00, 0x00, 0x45, 0x30 });
                DateTime due = DateTime.Today.AddYears(1);
                s.Push((uint)(due.Day << 24 | due.Month << 16 | due.Year));
                s.Push(87.5f);
                s.Push(false);
                Put(frame, 0, s);

                s = new Serializer();
                s.Push(3);
                foreach (ScreenPair pair in Screens) { s.Push(pair.VmId); s.Push(pair.UnitId); }
                Put(frame, 100, s);

                s = new Serializer();
                s.Push(4);
                foreach (TriggerBlock trigger in Triggers) trigger.Write(s);
                Put(frame, 400, s);

                s = new Serializer();
                s.Push(5);
                Configuration.Write(s);
                Put(frame, 500, s);

                s = new Serializer();
                s.Push(6);
                WriteLiveData(s);
                Put(frame, 650, s);
            }
            return frame;
        }

        private static void Put(byte[] frame, int offset, Serializer s)
        {
            byte[] block = s.DumpData();
            Array.Copy(block, 0, frame, offset, block.Length);
        }

        /// <summary>
        /// Four samples per channel at 40 Hz, then the values of the last whole breath. Tidal volume
        /// and compliance vary from breath to breath, so the statistics move.
        /// </summary>
        private void WriteLiveData(Serializer s)
        {
            float[] flow = new float[4], pressure = new float[4];
            double t = 0, volume = 0;
            for (int k = 0; k < 4; k++)
            {
                t = (m_sample + k) / SAMPLE_HZ;
                double f;
                Breath(t, out f, out volume);
                flow[k] = (float)f;
                pressure[k] = (float)Pressure(t, f, volume);
            }
            m_sample += 4;

            foreach (float f in flow) s.Push(f);
            foreach (float f in flow) s.Push(f * 1.02f);
            foreach (float f in flow) s.Push(0.0015f * f * Math.Abs(f));
            foreach (float p in pressure) s.Push(p);
            foreach (float p in pressure) s.Push(p + 0.2f);

            long last = (long)Math.Floor(t / CYCLE_S) - 1;
            double vti = TIDAL_ML * Amplitude(last), vte = 0.97 * vti, c = Compliance(last);
            double peak = PEEP_MBAR;
            for (int i = 0; i <= 64; i++)
            {
                double ti = last * CYCLE_S + TI_S * i / 64.0, f, v;
                Breath(ti, out f, out v);
                peak = Math.Max(peak, Pressure(ti, f, v));
            }
            double rate = 60.0 / CYCLE_S;

            s.Push((float)(1013.2 + 0.4 * Math.Sin(t / 90.0)));    // PAmb
            s.Push((float)(24.0 + 0.3 * Math.Sin(t / 60.0)));      // Temp
            s.Push((float)(35.0 + 2.0 * Math.Sin(t / 45.0)));      // Humid
            s.Push((float)(Configuration.O2 + 0.1 * Math.Sin(t / 20.0))); // O2
            s.Push((float)volume);
            s.Push((float)TI_S);
            s.Push((float)TE_S);
            s.Push((float)(-TE_S / TI_S));                         // I:E 1:1.5
            s.Push((float)rate);
            s.Push((float)vti);
            s.Push((float)vte);
            s.Push((float)(vti * rate / 1000.0));                  // Vi l/min
            s.Push((float)(vte * rate / 1000.0));                  // Ve l/min
            s.Push((float)peak);
            s.Push((float)(PEEP_MBAR + vti / (2.0 * c)));          // PMean
            s.Push((float)PEEP_MBAR);
            s.Push((float)(100.0 * TI_S / CYCLE_S));               // Ti/Tcyc %
            s.Push((float)(PEAK_INSP_LPM * Amplitude(last)));      // PFInsp
            s.Push((float)(-vti * Math.PI / (2.0 * TE_S) * 60.0 / 1000.0)); // PFExp
            s.Push((float)(PEEP_MBAR + vti / c));                  // PPlateau
            s.Push((float)c);                                      // Cstat
            s.Push((float)peak);                                   // IPAP
        }

        private static double Amplitude(long breath)
        {
            return 1.0 + 0.10 * Math.Sin(0.7 * breath) + 0.05 * Math.Sin(2.3 * breath);
        }

        private static double Compliance(long breath)
        {
            return 50.0 + 4.0 * Math.Sin(0.45 * breath);
        }

        /// <summary>Flow (l/min) and volume (ml) at time t: a half-sine in, a longer half-sine out.</summary>
        private static void Breath(double t, out double flow, out double volume)
        {
            long breath = (long)Math.Floor(t / CYCLE_S);
            double tau = t - breath * CYCLE_S, vt = TIDAL_ML * Amplitude(breath);
            if (tau < TI_S)
            {
                flow = PEAK_INSP_LPM * Amplitude(breath) * Math.Sin(Math.PI * tau / TI_S);
                volume = vt * (1.0 - Math.Cos(Math.PI * tau / TI_S)) / 2.0;
            }
            else
            {
                double x = Math.PI * (tau - TI_S) / TE_S;
                flow = -vt * Math.PI / (2.0 * TE_S) * 60.0 / 1000.0 * Math.Sin(x);
                volume = vt * (1.0 + Math.Cos(x)) / 2.0;
            }
        }

        /// <summary>Airway pressure (mbar): PEEP plus elastic and resistive parts.</summary>
        private static double Pressure(double t, double flow, double volume)
        {
            return PEEP_MBAR + volume / Compliance((long)Math.Floor(t / CYCLE_S)) + RESISTANCE * flow / 60.0;
        }

        #endregion
    }
}
