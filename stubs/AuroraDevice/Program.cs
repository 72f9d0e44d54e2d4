// Stand-in for the real video-wall box, written from the SDK's calls (RENVATEC.Aurora.Core), not
// from the real device. Console host:
//   dotnet run --project stubs/AuroraDevice -- [--ip 127.0.0.1] [--port 2000]
//     [--discovery-port 19875] [--upgrade-port 9876] [--protocol 1.4] [--name Aurora-1600]
// Runs until Ctrl+C.
using System;
using System.Threading;

namespace AuroraDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var o = new DeviceOptions();
            if (args.Length % 2 != 0)
            {
                Console.Error.WriteLine("options: --ip --port --discovery-port --upgrade-port --protocol --name, each with a value");
                return 2;
            }
            for (int i = 0; i < args.Length; i += 2)
            {
                string v = args[i + 1];
                switch (args[i])
                {
                    case "--ip": o.Ip = v; break;
                    case "--port": o.Port = int.Parse(v); break;
                    case "--discovery-port": o.DiscoveryPort = int.Parse(v); break;
                    case "--upgrade-port": o.UpgradePort = int.Parse(v); break;
                    case "--protocol": o.ProtocolVersion = v; break;
                    case "--name": o.Name = v; break;
                    default:
                        Console.Error.WriteLine("unknown option " + args[i]);
                        return 2;
                }
            }
            using (var quit = new ManualResetEventSlim())
            using (var device = new Device(o).Start())
            {
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
                Console.WriteLine("Ctrl+C stops the stand-in.");
                quit.Wait();
            }
            return 0;
        }
    }
}
