// Stand-in for the real video-wall box, written from the SDK's calls (RENVATEC.Aurora.Core), not
// from the real device. Framing is the stand-in's own code: it does not reference the Core.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace AuroraDevice
{
    /// <summary>
    /// What a command handler answers: a status (0 = OK, sent as st_hi st_lo) and a payload.
    /// </summary>
    public sealed class Reply
    {
        /// <summary>Status for a gid/cid the stand-in does not know (or not at its protocol version).</summary>
        public const ushort UnknownCommand = 0x01;
        /// <summary>Status for a request whose payload is malformed or names something absent.</summary>
        public const ushort BadRequest = 0x02;

        public ushort Status { get; private set; }
        public byte[] Payload { get; private set; } = Array.Empty<byte>();

        public static Reply Ok(params byte[] payload) => new Reply { Payload = payload ?? Array.Empty<byte>() };
        public static Reply Fail(ushort status) => new Reply { Status = status };
    }

    /// <summary>
    /// Frames of the command link (head EB A6, CRC16) and of the upgrade link (head EB A5, XOR).
    /// </summary>
    public static class Frame
    {
        /// <summary>Modbus CRC16: poly 0xA001, init 0xFFFF; sent low byte first.</summary>
        public static ushort Crc16(IList<byte> d, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= d[i];
                for (int j = 0; j < 8; j++)
                {
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
                }
            }
            return crc;
        }

        /// <summary>Box to PC: EB A6 gid cid st_hi st_lo len[4 LE] payload crc[2]; len = payload + 2.</summary>
        public static byte[] Pack(byte gid, byte cid, ushort status, byte[] payload)
        {
            byte[] f = new byte[12 + payload.Length];
            f[0] = 0xEB; f[1] = 0xA6; f[2] = gid; f[3] = cid;
            f[4] = (byte)(status >> 8); f[5] = (byte)status;
            BitConverter.GetBytes(payload.Length + 2).CopyTo(f, 6);
            payload.CopyTo(f, 10);
            ushort crc = Crc16(f, f.Length - 2);
            f[f.Length - 2] = (byte)crc; f[f.Length - 1] = (byte)(crc >> 8);
            return f;
        }

        /// <summary>
        /// Takes the first whole PC-to-box frame (EB A6 gid cid len[4 LE] payload crc[2]) off the
        /// front of buf. Returns false while more bytes are needed. Bytes before a head, and a frame
        /// with a bad length or CRC, are dropped.
        /// </summary>
        public static bool TryTakeRequest(List<byte> buf, out byte gid, out byte cid, out byte[] payload)
        {
            gid = cid = 0; payload = null;
            while (true)
            {
                int head = FindHead(buf, 0xA6);
                if (head < 0 || buf.Count < 8) return false;
                int len = BitConverter.ToInt32(new[] { buf[4], buf[5], buf[6], buf[7] }, 0);
                if (len < 2 || len > 1 << 20) { buf.RemoveAt(0); continue; }
                if (buf.Count < 8 + len) return false;
                ushort crc = Crc16(buf, 6 + len);
                bool ok = buf[6 + len] == (byte)crc && buf[7 + len] == (byte)(crc >> 8);
                if (ok)
                {
                    gid = buf[2]; cid = buf[3];
                    payload = buf.GetRange(8, len - 2).ToArray();
                }
                buf.RemoveRange(0, ok ? 8 + len : 1);
                if (ok) return true;
            }
        }

        /// <summary>
        /// Upgrade frame, both directions: EB A5 00 len[2 BE] 21 target 00 FF 00 FF op data xor;
        /// len = 7 + data, xor = XOR of bytes 5 to the one before it.
        /// </summary>
        public static byte[] PackUpgrade(byte target, byte op, byte[] data)
        {
            byte[] f = new byte[13 + data.Length];
            f[0] = 0xEB; f[1] = 0xA5; f[2] = 0x00;
            f[3] = (byte)((7 + data.Length) >> 8); f[4] = (byte)(7 + data.Length);
            f[5] = 0x21; f[6] = target; f[7] = 0x00; f[8] = 0xFF; f[9] = 0x00; f[10] = 0xFF; f[11] = op;
            data.CopyTo(f, 12);
            for (int i = 5; i < f.Length - 1; i++) f[f.Length - 1] ^= f[i];
            return f;
        }

        /// <summary>Takes the first whole upgrade frame off buf, as TryTakeRequest does.</summary>
        public static bool TryTakeUpgrade(List<byte> buf, out byte target, out byte op, out byte[] data)
        {
            target = op = 0; data = null;
            while (true)
            {
                int head = FindHead(buf, 0xA5);
                if (head < 0 || buf.Count < 5) return false;
                int len = (buf[3] << 8) | buf[4];
                if (len < 7) { buf.RemoveAt(0); continue; }
                if (buf.Count < 6 + len) return false;
                byte x = 0;
                for (int i = 5; i < 5 + len; i++) x ^= buf[i];
                bool ok = x == buf[5 + len] && buf[5] == 0x21;
                if (ok)
                {
                    target = buf[6]; op = buf[11];
                    data = buf.GetRange(12, len - 7).ToArray();
                }
                buf.RemoveRange(0, ok ? 6 + len : 1);
                if (ok) return true;
            }
        }

        /// <summary>Drops bytes until buf starts with EB head2 (or holds only a lone EB); -1 if empty.</summary>
        private static int FindHead(List<byte> buf, byte head2)
        {
            while (buf.Count > 0 && !(buf[0] == 0xEB && (buf.Count == 1 || buf[1] == head2)))
            {
                buf.RemoveAt(0);
            }
            return buf.Count > 0 ? 0 : -1;
        }
    }

    /// <summary>
    /// Payload fields as the SDK writes and reads them: u16 little-endian, names as [N][UTF-8].
    /// </summary>
    internal static class Wire
    {
        public static int U16(byte[] p, int i) => p[i] | (p[i + 1] << 8);
        public static byte[] U16(int v) => new[] { (byte)v, (byte)(v >> 8) };
        public static byte[] Cat(params byte[][] parts) => parts.SelectMany(x => x).ToArray();
        public static byte[] Name(string s) { byte[] b = Encoding.UTF8.GetBytes(s); return Cat(new[] { (byte)b.Length }, b); }
        public static string Name(byte[] p, ref int i) { int n = p[i]; string s = Encoding.UTF8.GetString(p, i + 1, n); i += 1 + n; return s; }
        public static byte[] Ip(string s) { byte[] b = s.Split('.').Select(byte.Parse).ToArray(); return b.Length == 4 ? b : throw new FormatException(s); }
        public static string Ip(byte[] p, int i) => string.Join(".", p.Skip(i).Take(4));
        /// <summary>Multi-packet transfers cut data into 1024-byte packets.</summary>
        public static int Packets(byte[] data) => (data.Length + 1023) / 1024;
        public static byte[] Packet(byte[] data, int no) => data.Skip(no * 1024).Take(1024).ToArray();
    }
}
