// A stand-in for the measuring device, for running and testing the configurator on this machine;
// not the device's firmware. Usage: DeviceStandIn [--device-type N] [--port N] [--address A]
using System;
using System.Net;
using System.Threading;

namespace Bradetix.Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            IPAddress address = IPAddress.Loopback;
            int port = 4530;
            uint deviceType = 1;
            for (int i = 0; i < args.Length; i += 2)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                if (args[i] == "--device-type" && value != null) deviceType = uint.Parse(value);
                else if (args[i] == "--port" && value != null) port = int.Parse(value);
                else if (args[i] == "--address" && value != null) address = IPAddress.Parse(value);
                else
                {
                    Console.Error.WriteLine("usage: DeviceStandIn [--device-type N] [--port N] [--address A]");
                    return 2;
                }
            }

            using (DeviceStandIn device = new DeviceStandIn(address, port, deviceType))
            {
                ManualResetEvent quit = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
                Thread stdin = new Thread(() => { while (Console.In.ReadLine() != null) { } quit.Set(); });
                stdin.IsBackground = true;

                device.Log = Console.Out;
                device.Start();
                Console.WriteLine("Device stand-in (device type {0}) listening on {1}:{2}", deviceType, address, port);
                stdin.Start();
                quit.WaitOne();
            }
            return 0;
        }
    }
}
