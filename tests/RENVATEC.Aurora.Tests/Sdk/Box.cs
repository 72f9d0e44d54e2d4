using System;
using System.Diagnostics;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using AuroraDevice;
using RENVATEC.Aurora.Core;
using Xunit;

namespace RENVATEC.Aurora.Tests.Sdk
{
    /// <summary>
    /// AuroraSDK is static (Dic_Coon, events), and SearchDevice binds UDP port 9875: the SDK tests
    /// run one at a time, apart from every other test.
    /// </summary>
    [CollectionDefinition("Sdk", DisableParallelization = true)]
    public class SdkCollection
    {
    }

    /// <summary>
    /// A device stand-in on a loopback address of its own (command port 2000, upgrade port 9876,
    /// discovery port 19875), and the SDK key connected to it.
    /// </summary>
    internal sealed class Box : IDisposable
    {
        private static int lastHost = 9;

        public Box(string protocol = "1.4", bool connect = true, string name = "Aurora-1600")
        {
            Ip = NextIp();
            Device = new Device(new DeviceOptions { Ip = Ip, ProtocolVersion = protocol, Name = name, Log = _ => { } }).Start();
            if (connect)
            {
                Key = (string)Ok(AuroraSDK.Aurora_Initiate(Ip, 2000));
            }
        }

        public string Ip { get; }
        public Device Device { get; }
        public string Key { get; }

        /// <summary>A loopback address no stand-in uses.</summary>
        public static string NextIp() => "127.0.0." + Interlocked.Increment(ref lastHost);

        /// <summary>Asserts the call succeeded and gives its Data.</summary>
        public static object Ok(ReMsgInfo r)
        {
            Assert.True(r.Sign, r.ErrorMsg);
            return r.Data;
        }

        /// <summary>Compares two entities field by field.</summary>
        public static void Same(object expected, object actual) => Assert.Equal(JsonSerializer.Serialize(expected), JsonSerializer.Serialize(actual));

        public static void WaitUntil(Func<bool> done, int ms = 5000)
        {
            var clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.ElapsedMilliseconds < ms, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>Runs the request and waits for the first push of type T from this box (Evt_ReceivePushData).</summary>
        public T Push<T>(Func<ReMsgInfo> request)
        {
            var got = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            AuroraSDK.DelReceiveData handler = (ex, info, ip) =>
            {
                if (ex != null) got.TrySetException(ex);
                else if (ip == Ip && info is T t) got.TrySetResult(t);
            };
            AuroraSDK.Evt_ReceivePushData += handler;
            try
            {
                Ok(request());
                Assert.True(got.Task.Wait(5000), "no push of " + typeof(T).Name);
                return got.Task.Result;
            }
            finally
            {
                AuroraSDK.Evt_ReceivePushData -= handler;
            }
        }

        /// <summary>Drops the link and waits for Evt_SocketReConInfo to report a reconnect to ip; gives the attempt count.</summary>
        public int Reconnect(string ip)
        {
            var done = new TaskCompletionSource<int>(TaskCreationOptions.RunContinuationsAsynchronously);
            AuroraSDK.DelSocketReConInfo handler = (count, at, sign) =>
            {
                if (at == ip && sign) done.TrySetResult(count);
            };
            AuroraSDK.Evt_SocketReConInfo += handler;
            try
            {
                Device.DropLinks();
                Assert.True(done.Task.Wait(8000), "no reconnect");
                return done.Task.Result;
            }
            finally
            {
                AuroraSDK.Evt_SocketReConInfo -= handler;
            }
        }

        public void Dispose()
        {
            if (Key != null)
            {
                AuroraSDK.Aurora_CleanUp(Key);
            }
            Device.Stop();
        }
    }
}
