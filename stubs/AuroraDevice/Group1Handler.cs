// Stand-in for the real video-wall box, written from the SDK's calls (RENVATEC.Aurora.Core), not
// from the real device. Group 1 (system): box info, settings, clock, status pushes, language files,
// config export/import and factory reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using E = RENVATEC.Aurora.Core.Entity;

namespace AuroraDevice
{
    /// <summary>
    /// Group 1 state and commands. Calls come from Device.Handle, under the device lock.
    /// </summary>
    public sealed class Group1Handler
    {
        private readonly Device dev;
        /// <summary>Uploads in progress by cid (0x32 dictionary, 0x34 font).</summary>
        private readonly Dictionary<byte, Upload> uploads = new Dictionary<byte, Upload>();
        private byte[] exportBlob = Array.Empty<byte>();
        private List<byte> importBlob;

        internal Group1Handler(Device dev)
        {
            this.dev = dev;
            Reset();
        }

        public string Name { get; set; }
        public string Ip { get; set; }
        public string Mask { get; set; }
        public string Gateway { get; set; }
        public byte Language { get; set; }
        public byte DateFormat { get; set; }
        public byte AlarmRate { get; set; }
        /// <summary>[hd][uhd]</summary>
        public byte[] Wcg { get; set; }
        /// <summary>[b0: bit0 channel pair, bits 1-7 source group][volume]</summary>
        public byte[] Audio { get; set; }
        /// <summary>[proto][baud][parity][port u16]</summary>
        public byte[] Tsl { get; set; }
        /// <summary>The bytes of the last 1/0x18 (LCD function) set.</summary>
        public byte[] Lcd { get; set; }
        /// <summary>By canvas id (0, 0xFF): the 1/0x12 reply layout, as 1/0x13 writes it.</summary>
        public Dictionary<byte, byte[]> Canvases { get; } = new Dictionary<byte, byte[]>();
        /// <summary>Device clock minus this machine's clock; 1/0x06 moves it.</summary>
        public TimeSpan ClockOffset { get; set; }
        /// <summary>Custom language dictionaries and fonts by language id.</summary>
        public Dictionary<byte, LangFile> Dictionaries { get; } = new Dictionary<byte, LangFile>();
        public Dictionary<byte, LangFile> Fonts { get; } = new Dictionary<byte, LangFile>();

        /// <summary>Readings, not settings (a reset keeps them): tenths of a degree.</summary>
        public int Temperature { get; set; } = 452;
        public int Power0 { get; set; } = 401;
        public int Power1 { get; set; } = 389;
        /// <summary>State of fan i (ids 0..2, as the program shows them); 0 is normal.</summary>
        public byte[] FanStates { get; set; } = { 0, 0, 1 };

        public DateTime Now => DateTime.Now + ClockOffset;

        /// <summary>Back to the start state (factory reset for group 1).</summary>
        public void Reset()
        {
            var o = dev.Options;
            Name = o.Name; Ip = o.BoxIp ?? o.Ip; Mask = o.Mask; Gateway = o.Gateway;
            Language = 0; DateFormat = 0; AlarmRate = 5;
            Wcg = new byte[] { 0, 1 };
            Audio = new byte[] { 0, 80 };
            Tsl = new byte[] { 1, 4, 0, 0x40, 0x1F };
            Lcd = null;
            ClockOffset = TimeSpan.Zero;
            Canvases.Clear();
            foreach (byte id in new byte[] { 0, 0xFF })
            {
                // 3840x2160, 4 screens in 2x2, each HD at resolution 3.
                Canvases[id] = Wire.Cat(new[] { id }, Wire.U16(3840), Wire.U16(2160), new byte[] { 4, 2, 2, 3 },
                                        new byte[] { 0, 1, 3, 1, 1, 3, 2, 1, 3, 3, 1, 3 });
            }
            Dictionaries.Clear(); Fonts.Clear(); uploads.Clear();
        }

        /// <summary>The 1/0x02 reply, also the UDP discovery reply.</summary>
        public byte[] BoxInfo()
        {
            var o = dev.Options;
            int[] fw = Parts(o.Firmware), fpga = Parts(o.Fpga), k = Parts(o.Kernel), qt = Parts(o.Qt);
            string[] pv = dev.ProtocolVersion.Split('.');
            return Wire.Cat(new byte[] { 0x10 }, Wire.Name(Name), new[] { byte.Parse(pv[0]), byte.Parse(pv[1]) },
                            Wire.Ip(Ip), Wire.Ip(Mask), Wire.Ip(Gateway),
                            new[] { (byte)fw[0], (byte)fw[1] }, Wire.U16(fw[2]), Wire.U16(fpga[0]), Wire.U16(fpga[1]),
                            new[] { (byte)k[0], (byte)k[1], (byte)k[2] }, Wire.U16(k[3]),
                            new[] { (byte)qt[0], (byte)qt[1] }, Wire.U16(qt[2]));
        }

        internal Reply Handle(byte cid, byte[] p)
        {
            switch (cid)
            {
                case 0x02: return Reply.Ok(BoxInfo());
                case 0x03: return Reply.Ok(Language);
                case 0x04:
                    // English, Chinese, or a custom language that has a dictionary.
                    if (p[0] > 1 && !Dictionaries.ContainsKey(p[0])) return Reply.Fail(Reply.BadRequest);
                    Language = p[0]; return Reply.Ok();
                case 0x05: return Reply.Ok(Clock());
                case 0x06: SetClock(p); return Reply.Ok();
                case 0x07: return Reply.Ok(DateFormat);
                case 0x08:
                    if (p[0] > 2) return Reply.Fail(Reply.BadRequest);
                    DateFormat = p[0]; return Reply.Ok();
                case 0x09:
                    int i = 0; string name = Wire.Name(p, ref i);
                    if (i != p.Length) return Reply.Fail(Reply.BadRequest);
                    Name = name; return Reply.Ok();
                case 0x0A:
                    if (p.Length != 12) return Reply.Fail(Reply.BadRequest);
                    Ip = Wire.Ip(p, 0); Mask = Wire.Ip(p, 4); Gateway = Wire.Ip(p, 8); return Reply.Ok();
                case 0x0B: return Reply.Ok(AlarmRate);
                case 0x0C: AlarmRate = p[0]; return Reply.Ok();
                case 0x10: return Reply.Ok(Wcg);
                case 0x11: return Set(p, 2, v => Wcg = v);
                case 0x12: return Canvases.TryGetValue(p[0], out byte[] c) ? Reply.Ok(c) : Reply.Fail(Reply.BadRequest);
                case 0x13:
                    if (!Canvases.ContainsKey(p[0]) || p[8] != 3 || p.Length != 9 + 3 * p[5]) return Reply.Fail(Reply.BadRequest);
                    Canvases[p[0]] = p; return Reply.Ok();
                case 0x14: return Reply.Ok(Audio);
                case 0x15: return Set(p, 2, v => Audio = v);
                case 0x16: return Reply.Ok(Tsl);
                case 0x17: return Set(p, 5, v => Tsl = v);
                case 0x18:
                    if (!dev.AtLeast(1, 3)) return Reply.Fail(Reply.UnknownCommand);
                    Lcd = p; return Reply.Ok();
                case 0x20: return Reply.Ok(Wire.Cat(Wire.U16(Temperature), Wire.U16(Power0), Wire.U16(Power1)));
                case 0x21: return Reply.Ok(Wire.Cat(new[] { (byte)FanStates.Length, (byte)0 }, FanStates.SelectMany((s, n) => new[] { (byte)n, s }).ToArray()));
                case 0x30: return Reply.Ok((byte)Dictionaries.Count);
                case 0x31: return Download(Dictionaries, p);
                case 0x33: return Download(Fonts, p);
                case 0x32: case 0x34: return Save(cid, p);
                case 0x35:
                    Dictionaries.Remove(p[0]); Fonts.Remove(p[0]);
                    if (Language == p[0]) Language = 0;
                    return Reply.Ok();
                case 0x50: return Export(p);
                case 0x51: return Import(p);
                case 0xF0:
                    Reset(); dev.Group2.Reset(); dev.Group3.Reset();
                    return Reply.Ok();
                default: return Reply.Fail(Reply.UnknownCommand);
            }
        }

        private static Reply Set(byte[] p, int length, Action<byte[]> store)
        {
            if (p.Length != length) return Reply.Fail(Reply.BadRequest);
            store(p);
            return Reply.Ok();
        }

        private static int[] Parts(string v) => v.Split('.').Select(int.Parse).ToArray();

        /// <summary>The 1/0x05 push: year u16, month, day, hour, min, sec, [7] centiseconds; from 1.3 also ms u16.</summary>
        private byte[] Clock()
        {
            DateTime t = Now;
            byte[] head = Wire.Cat(Wire.U16(t.Year), new[] { (byte)t.Month, (byte)t.Day, (byte)t.Hour, (byte)t.Minute, (byte)t.Second, (byte)(t.Millisecond / 10) });
            return dev.AtLeast(1, 3) ? Wire.Cat(head, Wire.U16(t.Millisecond)) : head;
        }

        /// <summary>1/0x06: 7 bytes (FF FF FF as h:m:s keeps the time of day); from 1.3, 9 with ms u16.</summary>
        private void SetClock(byte[] p)
        {
            DateTime now = Now;
            bool dateOnly = p[4] == 0xFF && p[5] == 0xFF && p[6] == 0xFF;
            int ms = dev.AtLeast(1, 3) ? Wire.U16(p, 7) : 0;
            DateTime t = dateOnly
                ? new DateTime(Wire.U16(p, 0), p[2], p[3]) + now.TimeOfDay
                : new DateTime(Wire.U16(p, 0), p[2], p[3], p[4], p[5], p[6], ms);
            ClockOffset = t - DateTime.Now;
        }

        /// <summary>0x31/0x33: Start [0][id] -> [id][N][name][count u16]; Continue [1][id][no u16] -> [id][no u16][len u16][data]; End [2][id] -> [id].</summary>
        private static Reply Download(Dictionary<byte, LangFile> files, byte[] p)
        {
            if (!files.TryGetValue(p[1], out LangFile f)) return Reply.Fail(Reply.BadRequest);
            switch (p[0])
            {
                case 0: return Reply.Ok(Wire.Cat(new[] { p[1] }, Wire.Name(f.Name), Wire.U16(Wire.Packets(f.Data))));
                case 1:
                    byte[] part = Wire.Packet(f.Data, Wire.U16(p, 2));
                    return Reply.Ok(Wire.Cat(new[] { p[1], p[2], p[3] }, Wire.U16(part.Length), part));
                case 2: return Reply.Ok(p[1]);
                default: return Reply.Fail(Reply.BadRequest);
            }
        }

        /// <summary>
        /// 0x32/0x34: Start [0][id][count u16] (font: [0][id][N][file name][count u16]);
        /// Continue [1][id][no u16][len u16][data]; End [2][id]. Each answered [kind][id].
        /// </summary>
        private Reply Save(byte cid, byte[] p)
        {
            byte id = p[1];
            uploads.TryGetValue(cid, out Upload u);
            switch (p[0])
            {
                case 0:
                    int i = 2;
                    string name = cid == 0x34 ? Wire.Name(p, ref i) : "lang_" + id + ".xaml";
                    uploads[cid] = new Upload { Id = id, Name = name, Count = Wire.U16(p, i) };
                    break;
                case 1:
                    if (u == null || u.Id != id || Wire.U16(p, 2) != u.Next) return Reply.Fail(Reply.BadRequest);
                    u.Data.AddRange(p.Skip(6).Take(Wire.U16(p, 4)));
                    u.Next++;
                    break;
                case 2:
                    if (u == null || u.Id != id || u.Next != u.Count) return Reply.Fail(Reply.BadRequest);
                    (cid == 0x32 ? Dictionaries : Fonts)[id] = new LangFile { Name = u.Name, Data = u.Data.ToArray() };
                    uploads.Remove(cid);
                    break;
                default: return Reply.Fail(Reply.BadRequest);
            }
            return Reply.Ok(p[0], id);
        }

        /// <summary>
        /// 0x50: Start [0][is_sys][is_isset][is_layout] -> [count u16]; Continue [1][no u16] ->
        /// [no u16][len u16][data]; End [2]. The blob is a DeviceBackup XML document holding each
        /// part chosen (non-zero flag): System (group 1), InputSources (group 2), Layout (group 3).
        /// </summary>
        private Reply Export(byte[] p)
        {
            switch (p[0])
            {
                case 0:
                    var backup = new DeviceBackup
                    {
                        System = p[1] != 0 ? ExportSystem() : null,
                        InputSources = p[2] != 0 ? dev.Group2.Export() : null,
                        Layout = p[3] != 0 ? dev.Group3.ExportLayout() : null,
                    };
                    // A setting outside its Core enum (e.g. a raw TSL byte) cannot be written.
                    try { exportBlob = Xml.Write(backup); }
                    catch (InvalidOperationException) { return Reply.Fail(Reply.BadRequest); }
                    return Reply.Ok(Wire.U16(Wire.Packets(exportBlob)));
                case 1:
                    byte[] part = Wire.Packet(exportBlob, Wire.U16(p, 1));
                    return Reply.Ok(Wire.Cat(new[] { p[1], p[2] }, Wire.U16(part.Length), part));
                case 2: return Reply.Ok();
                default: return Reply.Fail(Reply.BadRequest);
            }
        }

        /// <summary>0x51: Start [0][count u16]; Continue [1][no u16][len u16][data] -> [1][no u16]; End [2] restores the parts the DeviceBackup holds.</summary>
        private Reply Import(byte[] p)
        {
            switch (p[0])
            {
                case 0: importBlob = new List<byte>(); return Reply.Ok();
                case 1:
                    if (importBlob == null) return Reply.Fail(Reply.BadRequest);
                    importBlob.AddRange(p.Skip(5).Take(Wire.U16(p, 3)));
                    return Reply.Ok(1, p[1], p[2]);
                case 2:
                    if (importBlob == null) return Reply.Fail(Reply.BadRequest);
                    DeviceBackup b;
                    try { b = Xml.Read<DeviceBackup>(importBlob.ToArray()); }
                    catch (InvalidOperationException) { return Reply.Fail(Reply.BadRequest); }
                    finally { importBlob = null; }
                    if (b.System != null) ImportSystem(b.System);
                    if (b.InputSources != null && b.InputSources.Count > 0) dev.Group2.Import(b.InputSources); // XmlSerializer gives an absent list as empty
                    if (b.Layout != null) dev.Group3.ImportLayout(b.Layout);
                    return Reply.Ok();
                default: return Reply.Fail(Reply.BadRequest);
            }
        }

        /// <summary>The system part: box info, language, date format, alarm rate, WCG, canvas 0, audio out, TSL.</summary>
        private E.SystemConfig ExportSystem()
        {
            var o = dev.Options;
            return new E.SystemConfig
            {
                box = new E.BoxInfo
                {
                    BoxType = E.BoxType.AURORA16001U, BoxName = Name, ProtocalVersion = dev.ProtocolVersion, BoxIP = Ip, BoxMask = Mask, BoxGateway = Gateway,
                    FirmwareVersion = o.Firmware, FPGAVersion = o.Fpga, KernelVersion = o.Kernel, QtVersion = o.Qt,
                },
                languageType = (E.LanguageType)Language,
                dateFormat = (E.DateFormat)DateFormat,
                AlarmGlitter = AlarmRate,
                wcg = new E.WCG { hd_wcgType = (E.WCGType)Wcg[0], uhd_wcgType = (E.WCGType)Wcg[1] },
                canvasInfo = Canvases.TryGetValue(0, out byte[] c) ? CanvasInfo(c) : null,
                audioOutSetting = new E.AudioOutSetting
                {
                    volume = Audio[1], sourceGroup = (E.SourceGroup)(Audio[0] >> 1),
                    audioChannel = new E.AudioChannel { CH1_2 = (Audio[0] & 1) == 0, CH3_4 = (Audio[0] & 1) == 1 },
                },
                tsl = new E.TSL { TSLProtocol = (E.TSLProtocolVesion)Tsl[0], comBaudRate = (E.ComBaudRate)Tsl[1], comParity = (E.ComParity)Tsl[2], Port = Wire.U16(Tsl, 3) },
            };
        }

        /// <summary>Restores the system part, all but the network settings (so the link stays up).</summary>
        private void ImportSystem(E.SystemConfig s)
        {
            if (s.box?.BoxName != null) Name = s.box.BoxName;
            byte lang = (byte)s.languageType;
            if (lang <= 1 || Dictionaries.ContainsKey(lang)) Language = lang;
            DateFormat = (byte)s.dateFormat;
            AlarmRate = s.AlarmGlitter;
            if (s.wcg != null) Wcg = new[] { (byte)s.wcg.hd_wcgType, (byte)s.wcg.uhd_wcgType };
            if (s.canvasInfo != null)
            {
                E.CanvasInfo ci = s.canvasInfo;
                Canvases[ci.CanvasID] = Wire.Cat(new[] { ci.CanvasID }, Wire.U16(ci.CanvasWidth), Wire.U16(ci.CanvasHeight),
                                                 new[] { (byte)ci.ScreenInfos.Count, ci.ScreenRow, ci.ScreenClounm, (byte)3 },
                                                 ci.ScreenInfos.SelectMany(x => new[] { x.ScreenID, (byte)x.OutputMode, (byte)(x.OutputResolution?.ID ?? 0) }).ToArray());
            }
            E.AudioOutSetting a = s.audioOutSetting;
            if (a != null) Audio = new[] { (byte)(((byte)a.sourceGroup << 1) + (a.audioChannel?.CH1_2 == false ? 1 : 0)), a.volume };
            if (s.tsl != null) Tsl = Wire.Cat(new[] { (byte)s.tsl.TSLProtocol, (byte)s.tsl.comBaudRate, (byte)s.tsl.comParity }, Wire.U16(s.tsl.Port));
        }

        /// <summary>A 1/0x12 reply as the SDK reads it.</summary>
        private static E.CanvasInfo CanvasInfo(byte[] c)
        {
            var ci = new E.CanvasInfo { CanvasID = c[0], CanvasWidth = Wire.U16(c, 1), CanvasHeight = Wire.U16(c, 3), ScreenCount = c[5], ScreenRow = c[6], ScreenClounm = c[7] };
            for (int i = 9; i + 2 < c.Length; i += 3)
            {
                ci.ScreenInfos.Add(new E.ScreenInfo
                {
                    CanvasID = c[0], ScreenID = c[i], OutputMode = (E.OutputMode)c[i + 1],
                    OutputResolution = E.Resolution.Defines.FirstOrDefault(r => r.ID == c[i + 2]) ?? new E.Resolution { ID = c[i + 2] },
                });
            }
            return ci;
        }

        private sealed class Upload
        {
            public byte Id;
            public string Name;
            public int Count;
            public int Next;
            public List<byte> Data = new List<byte>();
        }
    }

    /// <summary>A custom language dictionary or font file as uploaded.</summary>
    public sealed class LangFile
    {
        public string Name { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// The 1/0x50 export blob and 1/0x51 import blob (written raw to a .bac file by the program,
    /// which declares the same shape): XmlSerializer, no namespaces, UTF-8. A part not chosen is
    /// null and therefore absent.
    /// </summary>
    [XmlRoot("DeviceBackup")]
    public class DeviceBackup
    {
        /// <summary>is_sys: box (BoxName, BoxIP, BoxMask, BoxGateway, versions), languageType, dateFormat, AlarmGlitter, wcg, canvasInfo (canvas 0), audioOutSetting, tsl.</summary>
        public E.SystemConfig System { get; set; }
        /// <summary>is_isset: every input source.</summary>
        public List<E.InputSource> InputSources { get; set; }
        /// <summary>is_layout: every template (Canvas1 Id 0, one Template per template).</summary>
        public E.Aurora1600_4K Layout { get; set; }
    }
}
