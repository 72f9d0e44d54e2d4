// Stand-in for the real video-wall box, written from the SDK's calls (RENVATEC.Aurora.Core), not
// from the real device. It keeps the device's state in memory: what a set call writes, the matching
// get call returns.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace AuroraDevice
{
    /// <summary>
    /// Start-up settings of the stand-in. The box info fields are also the state a factory reset
    /// returns to.
    /// </summary>
    public sealed class DeviceOptions
    {
        public string Ip { get; set; } = "127.0.0.1";
        public int Port { get; set; } = 2000;
        public int DiscoveryPort { get; set; } = 19875;
        public int UpgradePort { get; set; } = 9876;
        /// <summary>"major.minor" as the box reports it (1/0x02); picks the SDK's group implementation.</summary>
        public string ProtocolVersion { get; set; } = "1.4";
        public string Name { get; set; } = "Aurora-1600";
        /// <summary>Reported network; null IP means the address the stand-in listens on.</summary>
        public string BoxIp { get; set; }
        public string Mask { get; set; } = "255.0.0.0";
        public string Gateway { get; set; } = "127.0.0.254";
        public string Firmware { get; set; } = "2.1.10";
        public string Fpga { get; set; } = "3.4";
        public string Kernel { get; set; } = "4.19.0.71";
        public string Qt { get; set; } = "5.12.8";
        /// <summary>Where the stand-in reports what it does (firmware size and checksum, links).</summary>
        public Action<string> Log { get; set; } = Console.WriteLine;
    }

    /// <summary>
    /// The stand-in device: a TCP command link, UDP discovery and a TCP upgrade link, all on
    /// Options.Ip. Group 1 and 2 state lives in Group1Handler and Group2Handler, group 3 in
    /// Group3Handler; all frames are handled under one lock.
    /// </summary>
    public sealed class Device : IDisposable
    {
        private readonly object gate = new object();
        private readonly List<TcpClient> links = new List<TcpClient>();
        private readonly List<TcpClient> upgrades = new List<TcpClient>();
        private readonly List<Thread> threads = new List<Thread>();
        private TcpListener cmdListener, upgradeListener;
        private UdpClient discovery;
        private volatile bool stopped;
        private string version;

        public Device(DeviceOptions options = null)
        {
            Options = options ?? new DeviceOptions();
            ProtocolVersion = Options.ProtocolVersion;
            Group3 = new Group3Handler(() => Version, (cid, payload) => Push(3, cid, payload));
            Group2 = new Group2Handler(this);
            Group1 = new Group1Handler(this);
            Group3.SourceName = id => Group2.Sources.TryGetValue((byte)id, out Group2Handler.Source s) ? s.Name : null;
        }

        public DeviceOptions Options { get; }
        public Group1Handler Group1 { get; }
        public Group2Handler Group2 { get; }
        public Group3Handler Group3 { get; }

        /// <summary>
        /// The version the box reports; may change while running (as after a firmware update),
        /// and the stand-in then answers as a box of that version.
        /// </summary>
        public string ProtocolVersion
        {
            get { return version; }
            set { var p = value.Split('.'); Version = (int.Parse(p[0]) << 8) | int.Parse(p[1]); version = value; }
        }

        /// <summary>ProtocolVersion as (major &lt;&lt; 8) | minor, e.g. 0x0104 for "1.4".</summary>
        public int Version { get; private set; }

        /// <summary>The last image a whole upgrade (Prepare to End) wrote, padding included.</summary>
        public byte[] FirmwareImage { get; private set; }

        /// <summary>
        /// When set, each reply frame goes out in three writes 50 ms apart (after 4 bytes
        /// and at the middle), as a network may cut a frame across the SDK's reads.
        /// </summary>
        public bool SplitFrames { get; set; }

        /// <summary>When set, the next command-link reply is not sent (a reply lost on the way).</summary>
        public bool DropNextReply { get; set; }

        /// <summary>Command links now open.</summary>
        public int LinkCount { get { lock (links) return links.Count; } }

        /// <summary>Starts listening; only a loopback address is accepted.</summary>
        public Device Start()
        {
            IPAddress ip = IPAddress.Parse(Options.Ip);
            if (!IPAddress.IsLoopback(ip)) throw new ArgumentException("the stand-in listens on loopback addresses only: " + Options.Ip);
            try
            {
                cmdListener = new TcpListener(ip, Options.Port);
                cmdListener.Start();
                upgradeListener = new TcpListener(ip, Options.UpgradePort);
                upgradeListener.Start();
                discovery = new UdpClient(new IPEndPoint(ip, Options.DiscoveryPort));
            }
            catch (SocketException)
            {
                // A port already taken: release what was opened.
                Stop();
                throw;
            }
            Run(() => AcceptLoop(cmdListener, CommandLink));
            Run(() => AcceptLoop(upgradeListener, UpgradeLink));
            Run(DiscoveryLoop);
            Options.Log($"Aurora stand-in {Options.Ip}: command tcp {Options.Port}, discovery udp {Options.DiscoveryPort}, upgrade tcp {Options.UpgradePort}, protocol {ProtocolVersion}");
            return this;
        }

        /// <summary>Closes the open command links (the box dropping off the network); listening goes on.</summary>
        public void DropLinks()
        {
            TcpClient[] all;
            lock (links) { all = links.ToArray(); links.Clear(); }
            foreach (var c in all)
            {
                try { c.Client.Shutdown(SocketShutdown.Both); } catch (SocketException) { }
                c.Close();
            }
        }

        /// <summary>Stops listening and closes every link.</summary>
        public void Stop()
        {
            if (stopped) return;
            stopped = true;
            cmdListener?.Stop();
            upgradeListener?.Stop();
            discovery?.Close();
            DropLinks();
            lock (upgrades) upgrades.ForEach(c => c.Close());
            foreach (var t in threads) t.Join(2000);
        }

        public void Dispose() => Stop();

        /// <summary>Sends an unsolicited frame (status 0) to every open command link.</summary>
        public void Push(byte gid, byte cid, byte[] payload)
        {
            byte[] frame = Frame.Pack(gid, cid, 0, payload);
            TcpClient[] all;
            lock (links) all = links.ToArray();
            foreach (var c in all) Send(c, frame);
        }

        /// <summary>Answers one command frame; null sends nothing.</summary>
        public Reply Handle(byte gid, byte cid, byte[] payload)
        {
            lock (gate)
            {
                try
                {
                    switch (gid)
                    {
                        case 1: return Group1.Handle(cid, payload);
                        case 2: return Group2.Handle(cid, payload);
                        case 3: return Group3.Handle(cid, payload);
                        default: return Reply.Fail(Reply.UnknownCommand);
                    }
                }
                catch (Exception e) when (e is IndexOutOfRangeException || e is ArgumentException || e is FormatException)
                {
                    // A short or malformed payload.
                    return Reply.Fail(Reply.BadRequest);
                }
            }
        }

        internal bool AtLeast(int major, int minor) => Version >= ((major << 8) | minor);

        private void Run(ThreadStart body)
        {
            var t = new Thread(body) { IsBackground = true, Name = "AuroraDevice " + Options.Ip };
            t.Start();
            threads.Add(t);
        }

        private void AcceptLoop(TcpListener listener, Action<TcpClient> serve)
        {
            while (!stopped)
            {
                TcpClient c;
                try { c = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                var t = new Thread(() => serve(c)) { IsBackground = true };
                t.Start();
            }
        }

        private void CommandLink(TcpClient c)
        {
            lock (links) links.Add(c);
            var buf = new List<byte>();
            byte[] chunk = new byte[65536];
            try
            {
                var s = c.GetStream();
                int n;
                while (!stopped && (n = s.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buf.AddRange(new ArraySegment<byte>(chunk, 0, n));
                    while (Frame.TryTakeRequest(buf, out byte gid, out byte cid, out byte[] payload))
                    {
                        Reply r = Handle(gid, cid, payload);
                        if (r != null && DropNextReply) DropNextReply = false;
                        else if (r != null) Send(c, Frame.Pack(gid, cid, r.Status, r.Payload), SplitFrames);
                    }
                }
            }
            catch (Exception) { }
            lock (links) links.Remove(c);
            c.Close();
        }

        private static void Send(TcpClient c, byte[] frame, bool split = false)
        {
            // One write per frame unless split, so the SDK reads each frame whole.
            lock (c)
            {
                try
                {
                    if (!split)
                    {
                        c.GetStream().Write(frame, 0, frame.Length);
                        return;
                    }
                    c.NoDelay = true;
                    int mid = Math.Max(5, frame.Length / 2);
                    foreach (var (from, to) in new[] { (0, 4), (4, mid), (mid, frame.Length) })
                    {
                        c.GetStream().Write(frame, from, to - from);
                        Thread.Sleep(50);
                    }
                }
                catch (Exception) { }
            }
        }

        private void DiscoveryLoop()
        {
            var buf = new List<byte>();
            while (!stopped)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    buf.Clear();
                    buf.AddRange(discovery.Receive(ref from));
                    if (Frame.TryTakeRequest(buf, out byte gid, out byte cid, out _) && gid == 1 && cid == 1)
                    {
                        byte[] info;
                        lock (gate) info = Group1.BoxInfo();
                        byte[] reply = Frame.Pack(1, 1, 0, info);
                        discovery.Send(reply, reply.Length, from);
                    }
                }
                catch (Exception) { if (stopped) return; }
            }
        }

        /// <summary>
        /// Prepare, Erase, WriteBlock, WriteContinue..., End; each answered 0x80, or 0x81 out of
        /// order. End keeps the image and logs its size and checksum.
        /// </summary>
        private void UpgradeLink(TcpClient c)
        {
            lock (upgrades) upgrades.Add(c);
            var buf = new List<byte>();
            var image = new List<byte>();
            int step = 0; // 1 prepared, 2 erased, 3 writing
            byte[] chunk = new byte[65536];
            try
            {
                var s = c.GetStream();
                int n;
                while (!stopped && (n = s.Read(chunk, 0, chunk.Length)) > 0)
                {
                    buf.AddRange(new ArraySegment<byte>(chunk, 0, n));
                    while (Frame.TryTakeUpgrade(buf, out byte target, out byte op, out byte[] data))
                    {
                        bool ok = true;
                        switch (op)
                        {
                            case 0x01: step = 1; image.Clear(); break;
                            case 0x02: ok = step == 1; step = ok ? 2 : step; break;
                            case 0x03: ok = step == 2; if (ok) { step = 3; image.AddRange(data); } break;
                            case 0x04: ok = step == 3; if (ok) image.AddRange(data); break;
                            case 0x05:
                                ok = step == 3;
                                if (ok)
                                {
                                    FirmwareImage = image.ToArray();
                                    step = 0;
                                    uint sum = 0;
                                    foreach (byte b in FirmwareImage) sum += b;
                                    Options.Log($"firmware image received: {FirmwareImage.Length} bytes, checksum (byte sum) 0x{sum:X8}");
                                }
                                break;
                            default: ok = false; break;
                        }
                        byte[] reply = Frame.PackUpgrade(target, op, new[] { ok ? (byte)0x80 : (byte)0x81 });
                        Send(c, reply, SplitFrames);
                    }
                }
            }
            catch (Exception) { }
            lock (upgrades) upgrades.Remove(c);
            c.Close();
        }
    }
}
