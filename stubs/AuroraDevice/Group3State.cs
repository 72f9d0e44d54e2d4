// Stand-in for the real video-wall box, written from the SDK's calls (RENVATEC.Aurora.Core), not
// from the real device. Group 3 state (templates, working template, snapshots), the record layouts
// of the table in the Core's Group3Impl, and the XML files (Aurora1600_4K, DeviceBackup), which use
// the Core's entity classes so that they are exactly what XmlSerializer makes of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RENVATEC.Aurora.Core.Entity;

namespace AuroraDevice
{
    /// <summary>The templates, working template and snapshots of one canvas.</summary>
    public sealed class CanvasLayout
    {
        /// <summary>Saved templates by id (0 to 254).</summary>
        public SortedDictionary<byte, SavedTemplate> Templates { get; } = new SortedDictionary<byte, SavedTemplate>();
        /// <summary>Template 255: what the wall shows; the element calls change it.</summary>
        public Template Working { get; set; } = new Template { Id = 255, Name = "" };
        /// <summary>Template last saved or switched to; 255 for none.</summary>
        public byte Current { get; set; } = 255;
        /// <summary>Snapshots by template id.</summary>
        public Dictionary<byte, Snapshot> Snapshots { get; } = new Dictionary<byte, Snapshot>();
    }

    /// <summary>A saved template: the fields of the TEMPLETE record the XML lacks, and the template itself.</summary>
    public sealed class SavedTemplate
    {
        public byte Type { get; set; } = (byte)TempleteTypes.Custom;
        public byte Row { get; set; }
        public byte Column { get; set; }
        /// <summary>Canvas size when saved.</summary>
        public int Width { get; set; }
        public int Height { get; set; }
        /// <summary>Id, name and elements.</summary>
        public Template Body { get; set; }
    }

    public sealed class Snapshot
    {
        public string FileName { get; set; } = "";
        public byte[] Data { get; set; } = Array.Empty<byte>();
    }

    /// <summary>
    /// One kind of template element: its list in a Template, its record and its set calls, by
    /// field spec: "Prop" a byte, "Prop:u" a u16, "Prop:n" a name, "_" the template id.
    /// </summary>
    internal sealed class ElementKind
    {
        private const string Head = "Id _ Left:u Top:u Width:u Height:u Layer:u Name:n DisplayName";
        private const string Size = "Left:u Top:u Width:u Height:u", Named = "Name:n DisplayName", Bias = "BiasHour BiasMinute BiasSecond";

        public Type Type { get; private set; }
        public string Record { get; private set; }
        public Func<Template, IList> List { get; private set; }
        /// <summary>Set calls by cid: the fields after [canvas][id].</summary>
        public Dictionary<byte, string> Sets { get; private set; }

        /// <summary>By cid >> 4: 1 windows (0x11-0x1D), 2 analog, 3 digital, 4 countdown clocks.</summary>
        public static readonly Dictionary<int, ElementKind> ByGroup = new Dictionary<int, ElementKind>
        {
            [1] = new ElementKind
            {
                Type = typeof(Window1), List = t => t.Windows,
                Record = "Id _ SoueceId Name:n DisplayMode Layer:u Left:u Top:u Width:u Height:u OsdMode AudioMeter Border BorderRelation LeftTally RightTally Umd UmdRelation Alarm FitMode Marker",
                Sets = new Dictionary<byte, string>
                {
                    [0x14] = "SoueceId", [0x15] = "DisplayMode " + Size, [0x16] = "Name:n", [0x17] = "OsdMode", [0x18] = "Border BorderRelation",
                    [0x19] = "LeftTally RightTally Umd UmdRelation", [0x1A] = "Alarm", [0x1B] = "AudioMeter", [0x1C] = "FitMode", [0x1D] = "Marker",
                },
            },
            [2] = new ElementKind
            {
                Type = typeof(AnalogClock1), List = t => t.AnalogClocks, Record = Head + " Style Mode " + Bias,
                Sets = new Dictionary<byte, string> { [0x24] = Size, [0x25] = Named, [0x26] = "Style", [0x27] = "Mode", [0x28] = Bias },
            },
            [3] = new ElementKind
            {
                Type = typeof(DigitalClock1), List = t => t.DigitalClocks, Record = Head + " Mode " + Bias,
                Sets = new Dictionary<byte, string> { [0x34] = Size, [0x35] = Named, [0x36] = "Mode", [0x37] = Bias },
            },
            [4] = new ElementKind
            {
                Type = typeof(CountdownClock1), List = t => t.CountdownClocks, Record = Head + " Year:u Month Day Hour Minute Second",
                Sets = new Dictionary<byte, string> { [0x44] = Size, [0x45] = Named, [0x46] = "Year:u Month Day Hour Minute Second" },
            },
        };

        public static int Id(object element) => (int)element.GetType().GetProperty("Id").GetValue(element);

        /// <summary>The fields of spec in wire order; "_" is written as tempId.</summary>
        public static byte[] Write(object o, string spec, byte tempId)
        {
            var b = new List<byte>();
            foreach (string f in spec.Split(' '))
            {
                string[] p = f.Split(':');
                object v = f == "_" ? tempId : o.GetType().GetProperty(p[0]).GetValue(o);
                if (p.Length == 1) b.Add((byte)Convert.ToInt32(v));
                else b.AddRange(p[1] == "u" ? Wire.U16((int)v) : Wire.Name((string)v ?? ""));
            }
            return b.ToArray();
        }

        /// <summary>Reads the fields of spec from p at i into o; "_" is skipped.</summary>
        public static void Read(object o, string spec, byte[] p, ref int i)
        {
            foreach (string f in spec.Split(' '))
            {
                string[] n = f.Split(':');
                object v;
                if (n.Length == 1) v = (int)p[i++];
                else if (n[1] == "u") { v = Wire.U16(p, i); i += 2; }
                else v = Wire.Name(p, ref i);
                if (f != "_") o.GetType().GetProperty(n[0]).SetValue(o, v);
            }
        }
    }

    /// <summary>XML as the Core's XmlHelper writes it: XmlSerializer, no namespaces, UTF-8.</summary>
    internal static class Xml
    {
        public static byte[] Write<T>(T o)
        {
            var ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            var ms = new MemoryStream();
            new XmlSerializer(typeof(T)).Serialize(ms, o, ns);
            return ms.ToArray();
        }

        /// <summary>Throws InvalidOperationException for a document that is not a T.</summary>
        public static T Read<T>(byte[] xml) => (T)new XmlSerializer(typeof(T)).Deserialize(new MemoryStream(xml));

        /// <summary>A deep copy of t with another id.</summary>
        public static Template Copy(Template t, int id)
        {
            Template c = Read<Template>(Write(t));
            c.Id = id;
            return c;
        }

        /// <summary>One canvas holding the templates; its size is the first template's saved size.</summary>
        public static Aurora1600_4K File(byte canvas, IEnumerable<SavedTemplate> templates)
        {
            List<SavedTemplate> ts = templates.ToList();
            var c = new Canvas1 { Id = canvas, Width = ts.FirstOrDefault()?.Width ?? 0, Height = ts.FirstOrDefault()?.Height ?? 0, Templates = ts.Select(t => t.Body).ToList() };
            return new Aurora1600_4K { Conf = new LayoutConf1 { Canvases = { c } } };
        }

        /// <summary>The first template of the first canvas of an Aurora1600_4K document, and that canvas.</summary>
        public static Template OneTemplate(byte[] xml, out Canvas1 canvas)
        {
            canvas = Read<Aurora1600_4K>(xml)?.Conf?.Canvases?.FirstOrDefault();
            return canvas?.Templates?.FirstOrDefault() ?? throw new InvalidOperationException("no template in the document");
        }
    }
}
