// A short tour of the Aurora SDK: search, connect, read and set the box name, list the templates,
// disconnect. Against the device stand-in:
//   dotnet run --project stubs/AuroraDevice -- --ip 127.0.0.1
//   dotnet run --project examples/SdkExample -- 127.0.0.1:19875
// The argument is the discovery target (default 127.0.0.1:19875). It is set as
// AURORA_DISCOVERY_TARGET unless that variable is already set, so the search never goes to the
// multicast group.
using System;
using System.Collections.Generic;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;

namespace SdkExample
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("AURORA_DISCOVERY_TARGET")))
            {
                Environment.SetEnvironmentVariable("AURORA_DISCOVERY_TARGET", args.Length > 0 ? args[0] : "127.0.0.1:19875");
            }
            Console.WriteLine("Searching " + Environment.GetEnvironmentVariable("AURORA_DISCOVERY_TARGET") + " (5 s)...");
            ReMsgInfo r = AuroraSDK.SearchDevice();
            var boxes = r.Data as List<BoxInfo>;
            if (!r.Sign || boxes == null || boxes.Count == 0)
            {
                Console.WriteLine("No device found. " + r.ErrorMsg);
                return 1;
            }
            BoxInfo found = boxes[0];
            Console.WriteLine($"Found {found.BoxName} at {found.BoxIP}");

            r = AuroraSDK.Aurora_Initiate(found.BoxIP, found.BoxPort);
            if (!r.Sign)
            {
                Console.WriteLine("Connect failed: " + r.ErrorMsg);
                return 1;
            }
            string key = (string)r.Data;
            try
            {
                var info = (BoxInfo)AuroraSDK.GetBoxInfo(key).Data;
                Console.WriteLine($"Box: {info.BoxName}, {info.BoxType}, protocol {info.ProtocalVersion}, IP {info.BoxIP}/{info.BoxMask} gw {info.BoxGateway}");
                Console.WriteLine($"     firmware {info.FirmwareVersion}, FPGA {info.FPGAVersion}, kernel {info.KernelVersion}, Qt {info.QtVersion}");

                string name = info.BoxName + " (renamed)";
                r = AuroraSDK.SetBoxName(key, name);
                Console.WriteLine(r.Sign ? "Name set." : "Set name failed: " + r.ErrorMsg);
                Console.WriteLine("Name read back: " + ((BoxInfo)AuroraSDK.GetBoxInfo(key).Data).BoxName);

                r = AuroraSDK.GetTempletes(key, 0);
                if (r.Sign)
                {
                    foreach (Templete t in (List<Templete>)r.Data)
                    {
                        Console.WriteLine($"Template {t.TempleteID}: {t.TempleteName}");
                    }
                }
                else
                {
                    Console.WriteLine("Templates: error: " + r.ErrorMsg);
                }
            }
            finally
            {
                AuroraSDK.Aurora_CleanUp(key);
            }
            return 0;
        }
    }
}
