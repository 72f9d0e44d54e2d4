// Stand-in for the real video-wall box, written from the SDK's calls (RENVATEC.Aurora.Core), not
// from the real device.
//
// Group 3 (layout) of the stand-in. Contract with the rest of the stand-in (Device, Group1Handler):
//  * Device routes every command frame with gid 3 to Handle(cid, payload), under the device lock,
//    so calls never overlap with each other nor with group 1 and 2. Handle returns the reply:
//    Reply.Ok(payload) for status 0, Reply.Fail(status) for an error (Reply.UnknownCommand for a
//    cid the stand-in does not know, Reply.BadRequest for a malformed payload), or null to send
//    nothing. Exceptions from a short payload (IndexOutOfRange, Argument, Format) become BadRequest.
//  * push(cid, payload), given to the constructor, sends a 3/cid frame with status 0 to every
//    connected client; e.g. the UMD push 3/0x20:
//    [win_id][is_id][umd_switch][N][source name UTF-8][M][window name UTF-8].
//  * version() gives the protocol version the device reports, as (major << 8) | minor (0x0104 for
//    "1.4"); it can change while the device runs.
//  * SourceName(isid), set by Device, gives the group 2 name of an input source (null if none).
//  * ExportLayout() gives the is_layout part of the 1/0x50 config export: every template of canvas
//    0 as Aurora1600_4K (Canvas1 Id 0, one Template per template); ImportLayout(layout) restores
//    it on 1/0x51 import (the templates of each canvas in it are replaced); Reset() returns group 3
//    to its start state on 1/0xF0 factory reset.
//  * Group 3 state lives only here (and in Group3State.cs), never in the other handlers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using RENVATEC.Aurora.Core.Entity;

namespace AuroraDevice
{
    /// <summary>
    /// Group 3 (layout): templates, the working template (255) with its windows and clocks,
    /// snapshots, template export/import, default template, batch window update (from 1.4).
    /// Request and reply layouts are those of the table at the top of the Core's Group3Impl.
    /// </summary>
    public sealed class Group3Handler
    {
        private readonly Func<int> version;
        private readonly Action<byte, byte[]> push;
        private readonly Dictionary<byte, CanvasLayout> canvases = new Dictionary<byte, CanvasLayout>();
        /// <summary>Uploads in progress by cid (0x09, 0x0B, 0x1E, 0x51).</summary>
        private readonly Dictionary<byte, Upload> uploads = new Dictionary<byte, Upload>();
        private byte[] exportBlob = Array.Empty<byte>();

        public Group3Handler(Func<int> version, Action<byte, byte[]> push)
        {
            this.version = version;
            this.push = push;
        }

        /// <summary>Name of an input source for the UMD push; "Source{n}" when this is unset or gives null.</summary>
        public Func<int, string> SourceName { get; set; }

        /// <summary>The layout of a canvas (made on first use).</summary>
        public CanvasLayout Canvas(byte id) => canvases.TryGetValue(id, out CanvasLayout c) ? c : canvases[id] = new CanvasLayout();

        public Reply Handle(byte cid, byte[] payload)
        {
            try
            {
                return Dispatch(cid, payload);
            }
            catch (Exception e) when (e is InvalidOperationException || e is InvalidDataException)
            {
                // An XML document or zip archive that cannot be read.
                return Reply.Fail(Reply.BadRequest);
            }
        }

        public Aurora1600_4K ExportLayout() => Xml.File(0, Canvas(0).Templates.Values);

        public void ImportLayout(Aurora1600_4K layout)
        {
            foreach (Canvas1 cv in layout?.Conf?.Canvases ?? new List<Canvas1>())
            {
                CanvasLayout c = Canvas((byte)cv.Id);
                c.Templates.Clear();
                AddTemplates(c, cv);
                foreach (byte id in c.Snapshots.Keys.Where(id => !c.Templates.ContainsKey(id)).ToList()) c.Snapshots.Remove(id);
                if (!c.Templates.ContainsKey(c.Current)) c.Current = 255;
            }
        }

        public void Reset()
        {
            canvases.Clear();
            uploads.Clear();
            exportBlob = Array.Empty<byte>();
        }

        private static Reply Bad => Reply.Fail(Reply.BadRequest);

        private Reply Dispatch(byte cid, byte[] p)
        {
            ElementKind kind;
            bool element = ElementKind.ByGroup.TryGetValue(cid >> 4, out kind) && ((cid & 0x0F) >= 1 && (cid & 0x0F) <= 3 || kind.Sets.ContainsKey(cid));
            if (!element && !(cid >= 0x01 && cid <= 0x0B || cid == 0x1E || cid == 0x50 || cid == 0x51)) return Reply.Fail(Reply.UnknownCommand);
            // The canvas id comes first, after the kind byte in 0x0A and 0x0B; 0x09, 0x1E and 0x51 take it from the XML.
            CanvasLayout c = cid == 0x09 || cid == 0x1E || cid == 0x50 || cid == 0x51 ? null : Canvas(p[cid == 0x0A || cid == 0x0B ? 1 : 0]);
            SavedTemplate t;
            int i;
            switch (cid)
            {
                case 0x01:
                    c.Templates.Clear(); c.Snapshots.Clear(); c.Current = 255;
                    return Reply.Ok();
                case 0x02:
                    return List(c.Templates.Values.Select(x => Wire.Cat(new[] { p[0], (byte)x.Body.Id }, Wire.Name(x.Body.Name ?? ""),
                                                                         new[] { x.Type, x.Row, x.Column }, Wire.U16(x.Width), Wire.U16(x.Height))));
                case 0x03:
                    List<byte> ids = Ids(p, 1) ?? c.Templates.Keys.ToList();
                    if (ids.Any(id => !c.Templates.ContainsKey(id))) return Bad;
                    ids.ForEach(id => { c.Templates.Remove(id); c.Snapshots.Remove(id); });
                    if (!c.Templates.ContainsKey(c.Current)) c.Current = 255;
                    return Reply.Ok(c.Current);
                case 0x04:
                    // TEMPLETE: the working template's elements are saved under its id and name.
                    i = 2;
                    string name = Wire.Name(p, ref i);
                    if (p[1] == 255 || i + 7 != p.Length) return Bad;
                    Template body = Xml.Copy(c.Working, p[1]);
                    body.Name = name;
                    c.Templates[p[1]] = new SavedTemplate { Type = p[i], Row = p[i + 1], Column = p[i + 2], Width = Wire.U16(p, i + 3), Height = Wire.U16(p, i + 5), Body = body };
                    c.Current = p[1];
                    return Reply.Ok(p[1]);
                case 0x05:
                    i = 2;
                    if (!c.Templates.TryGetValue(p[1], out t)) return Bad;
                    t.Body.Name = Wire.Name(p, ref i);
                    return Reply.Ok();
                case 0x06:
                    c.Working = new Template { Id = 255, Name = "" };
                    c.Current = 255;
                    return Reply.Ok();
                case 0x07:
                    return Reply.Ok(c.Current);
                case 0x08:
                    // [canvas][temp][package_num] -> [total u16][no u16][len u16][data]; the first packet loads it.
                    if (!c.Templates.TryGetValue(p[1], out t)) return Bad;
                    byte[] xml = Xml.Write(Xml.File(p[0], new[] { t }));
                    if (p[2] >= Wire.Packets(xml)) return Bad;
                    if (p[2] == 0)
                    {
                        c.Working = Xml.Copy(t.Body, 255);
                        c.Current = p[1];
                    }
                    byte[] part = Wire.Packet(xml, p[2]);
                    return Reply.Ok(Wire.Cat(Wire.U16(Wire.Packets(xml)), Wire.U16(p[2]), Wire.U16(part.Length), part));
                case 0x09:
                    return Receive(cid, p, 1, data =>
                    {
                        Template d = Xml.OneTemplate(data, out Canvas1 cv);
                        CanvasLayout dc = Canvas((byte)cv.Id);
                        dc.Working = Xml.Copy(d, 255);
                        dc.Current = 255;
                        return dc.Current;
                    });
                case 0x0A:
                    // Start [0][canvas][temp] -> [canvas][temp][file name][count u16]; Continue [1][canvas][temp][no u16]; End [2][canvas][temp].
                    c.Snapshots.TryGetValue(p[2], out Snapshot s);
                    s = s ?? new Snapshot();
                    switch (p[0])
                    {
                        case 0: return Reply.Ok(Wire.Cat(new[] { p[1], p[2] }, Wire.Name(s.FileName), Wire.U16(Wire.Packets(s.Data))));
                        case 1:
                            part = Wire.Packet(s.Data, Wire.U16(p, 3));
                            return Reply.Ok(Wire.Cat(new[] { p[1], p[2], p[3], p[4] }, Wire.U16(part.Length), part));
                        case 2: return Reply.Ok(p[1], p[2]);
                        default: return Bad;
                    }
                case 0x0B:
                    return Receive(cid, p, 3, data =>
                    {
                        i = 3;
                        c.Snapshots[p[2]] = new Snapshot { FileName = Wire.Name(uploads[cid].Head, ref i), Data = data };
                        return c.Current;
                    });
                case 0x1E:
                    // Batch window update (from 1.4): a zip holding Aurora1600_4K.xml, whose windows replace the working template's.
                    if (version() < 0x0104) return Reply.Fail(Reply.UnknownCommand);
                    return Receive(cid, p, 1, data =>
                    {
                        Template d = Xml.OneTemplate(Unzip(data, "Aurora1600_4K.xml"), out Canvas1 cv);
                        CanvasLayout dc = Canvas((byte)cv.Id);
                        dc.Working.Windows = Xml.Copy(d, 255).Windows;
                        return dc.Current;
                    });
                case 0x50:
                    // Start [0][canvas][count][ids] -> [count u16]; Continue [1][no u16] -> [no u16][len u16][data]; End [2].
                    switch (p[0])
                    {
                        case 0:
                            c = Canvas(p[1]);
                            ids = Ids(p, 2) ?? c.Templates.Keys.ToList();
                            if (ids.Any(id => !c.Templates.ContainsKey(id))) return Bad;
                            exportBlob = Xml.Write(Xml.File(p[1], ids.Select(id => c.Templates[id])));
                            return Reply.Ok(Wire.U16(Wire.Packets(exportBlob)));
                        case 1:
                            part = Wire.Packet(exportBlob, Wire.U16(p, 1));
                            return Reply.Ok(Wire.Cat(new[] { p[1], p[2] }, Wire.U16(part.Length), part));
                        case 2: return Reply.Ok();
                        default: return Bad;
                    }
                case 0x51:
                    // The blob is Aurora1600_4K XML; its templates are added, or replace those with the same id.
                    return Receive(cid, p, 1, data =>
                    {
                        List<Canvas1> cvs = Xml.Read<Aurora1600_4K>(data)?.Conf?.Canvases ?? throw new InvalidOperationException("no canvas");
                        cvs.ForEach(cv => AddTemplates(Canvas((byte)cv.Id), cv));
                        return 0;
                    });
            }
            return Element(c, kind, cid, p);
        }

        /// <summary>
        /// Windows (0x11-0x1D) and clocks (0x21-0x28, 0x31-0x37, 0x41-0x46): x1 get [canvas][temp][count][ids],
        /// x2 delete [canvas][id], x3 save [canvas] record, then the set calls [canvas][id] fields; all but
        /// get work on the working template.
        /// </summary>
        private Reply Element(CanvasLayout c, ElementKind kind, byte cid, byte[] p)
        {
            IList list = kind.List(c.Working);
            object e = null;
            int i = 1;
            switch (cid & 0x0F)
            {
                case 1:
                    SavedTemplate t = null;
                    if (p[1] != 255 && !c.Templates.TryGetValue(p[1], out t)) return Bad;
                    List<object> all = kind.List(t == null ? c.Working : t.Body).Cast<object>().ToList();
                    List<byte> ids = Ids(p, 2);
                    if (ids != null && ids.Any(id => !all.Any(x => ElementKind.Id(x) == id))) return Bad;
                    IEnumerable<object> chosen = ids == null ? all : ids.Select(id => all.First(x => ElementKind.Id(x) == id));
                    return List(chosen.Select(x => ElementKind.Write(x, kind.Record, p[1])));
                case 2:
                    e = Find(list, p[1]);
                    if (e == null) return Bad;
                    list.Remove(e);
                    return Reply.Ok();
                case 3:
                    e = Activator.CreateInstance(kind.Type);
                    ElementKind.Read(e, kind.Record, p, ref i);
                    if (i != p.Length) return Bad;
                    object old = Find(list, (byte)ElementKind.Id(e));
                    if (old != null) list[list.IndexOf(old)] = e;
                    else list.Add(e);
                    return Reply.Ok();
            }
            e = Find(list, p[1]);
            if (e == null) return Bad;
            i = 2;
            ElementKind.Read(e, kind.Sets[cid], p, ref i);
            if (i != p.Length) return Bad;
            if (e is Window1 w && cid == 0x14)
            {
                // A source change is reported with the UMD push.
                string source = SourceName?.Invoke(w.SoueceId) ?? "Source" + w.SoueceId;
                push(0x20, Wire.Cat(new[] { (byte)w.Id, (byte)w.SoueceId, (byte)w.Umd }, Wire.Name(source), Wire.Name(w.Name ?? "")));
            }
            return Reply.Ok();
        }

        private static object Find(IList list, byte id) => list.Cast<object>().FirstOrDefault(x => ElementKind.Id(x) == id);

        /// <summary>[count][ids...] at i; null for count 0 (all).</summary>
        private static List<byte> Ids(byte[] p, int i)
        {
            if (p.Length < i + 1 + p[i]) throw new ArgumentException("short id list");
            return p[i] == 0 ? null : p.Skip(i + 1).Take(p[i]).ToList();
        }

        /// <summary>List reply: [count][0] records.</summary>
        private static Reply List(IEnumerable<byte[]> records)
        {
            byte[][] r = records.ToArray();
            return Reply.Ok(Wire.Cat(new[] { (byte)r.Length, (byte)0 }, Wire.Cat(r)));
        }

        /// <summary>
        /// Templates of an XML canvas added to c, replacing those with the same id (one outside 0-254
        /// is skipped); the canvas size becomes their saved size.
        /// </summary>
        private static void AddTemplates(CanvasLayout c, Canvas1 cv)
        {
            foreach (Template x in (cv.Templates ?? new List<Template>()).Where(x => x.Id >= 0 && x.Id <= 254))
            {
                c.Templates.TryGetValue((byte)x.Id, out SavedTemplate old);
                c.Templates[(byte)x.Id] = new SavedTemplate
                {
                    Type = old?.Type ?? (byte)TempleteTypes.Custom, Row = old?.Row ?? 0, Column = old?.Column ?? 0,
                    Width = cv.Width, Height = cv.Height, Body = Xml.Copy(x, x.Id),
                };
            }
        }

        private static byte[] Unzip(byte[] zip, string file)
        {
            using (var archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
            {
                ZipArchiveEntry e = archive.Entries.FirstOrDefault(x => x.FullName.Replace('\\', '/').Split('/').Last() == file)
                                    ?? throw new InvalidDataException("no " + file + " in the archive");
                var ms = new MemoryStream();
                using (Stream s = e.Open()) s.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Multi-packet upload, the kind byte first: Start [0]...[count u16] -> [0]; Continue with
        /// [no u16][len u16][data] at `at` -> its first 3 bytes; End -> itself and done's byte
        /// (the current template), done getting the whole data.
        /// </summary>
        private Reply Receive(byte cid, byte[] p, int at, Func<byte[], byte> done)
        {
            uploads.TryGetValue(cid, out Upload u);
            switch (p[0])
            {
                case 0:
                    uploads[cid] = new Upload { Head = p, Count = Wire.U16(p, p.Length - 2) };
                    return Reply.Ok(0);
                case 1:
                    if (u == null || Wire.U16(p, at) != u.Next) return Bad;
                    u.Data.AddRange(p.Skip(at + 4).Take(Wire.U16(p, at + 2)));
                    u.Next++;
                    return Reply.Ok(p.Take(3).ToArray());
                case 2:
                    if (u == null || u.Next != u.Count) return Bad;
                    byte cur = done(u.Data.ToArray());
                    uploads.Remove(cid);
                    return Reply.Ok(Wire.Cat(p, new[] { cur }));
                default: return Bad;
            }
        }

        private sealed class Upload
        {
            public byte[] Head;
            public int Count;
            public int Next;
            public List<byte> Data = new List<byte>();
        }
    }
}
