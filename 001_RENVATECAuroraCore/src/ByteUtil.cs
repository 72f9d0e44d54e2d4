/*
 * Static byte helpers for building and checking binary frames: integer/byte-array conversion in
 * either byte order, UTF-8 text that strips padding, hex formatting, an XOR checksum and a
 * Modbus-style CRC-16. GetCRCDatas and IsCrcOK form a round trip: one appends the two CRC bytes,
 * low byte first, and the other recomputes them over everything before the last two bytes and
 * compares. In every converter, lowByteFirst true means the least significant byte sits at index
 * 0.
 */
using System;
using System.Text;

namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// byte操作相关的一些辅助类
    /// </summary>
    public class ByteUtil
    {
        /// <summary>
        /// Compares element by element; arrays of different lengths are unequal at once, and a null
        /// argument throws when its Length is read.
        /// </summary>
        public static bool Equals(byte[] bs1, byte[] bs2)
        {
            if (bs1.Length != bs2.Length) return false;
            for (int i = 0; i < bs1.Length; i++)
            {
                if (bs1[i] != bs2[i]) return false;
            }
            return true;
        }

        /// <summary>
        /// 取低n位数据
        /// </summary>
        /// <param name="num">8</param>
        /// <param name="count">4</param>
        /// <returns></returns>
        public static int GetLowBit(int num, int count)
        {
            // Mask of count low one-bits, e.g. num 0x2B, count 4: mask 0xF, result 0xB. C# uses
            // only the low five bits of a shift count, so a count of 32 wraps to a mask of 0.
            int i = (1 << count) - 1;
            return num & i;
        }

        /// <summary>
        /// int 转换为 4个byte的数组
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="lowByteFirst">低位在前</param>
        /// <returns></returns>
        public static byte[] IntTo4Bytes(int value, bool lowByteFirst)
        {
            byte[] src = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                if (lowByteFirst)
                {
                    // Step i stores byte (3-i) of value at index 3-i, so 0x12345678 becomes
                    // {0x78,0x56,0x34,0x12}.
                    src[3 - i] = (byte)(value >> (24 - i * 8));
                }
                else
                {
                    // The same shifts put the most significant byte first: {0x12,0x34,0x56,0x78}.
                    src[i] = (byte)((value >> (24 - i * 8)));
                }
            }
            return src;
        }
        /// <summary>
        /// 4个byte的数组转换为int
        /// </summary>
        /// <param name="bs"></param>
        /// <param name="lowByteFirst">低位在前</param>
        /// <returns></returns>
        public static int Bytes4ToInt(byte[] bs, bool lowByteFirst)
        {
            int filter = 0xff;
            int temp = 0;
            int res = 0;

            // Shifts in one byte per step, most significant first; with lowByteFirst the array is
            // read from index 3 down to 0. Only four elements are read, and a top byte of 0x80 or
            // more gives a negative int, e.g. four 0xFF bytes give -1.
            for (int i = 0; i < 4; i++)
            {
                res = res << 8;
                if (lowByteFirst)
                {
                    temp = bs[3 - i] & filter;
                }
                else
                {
                    temp = bs[i] & filter;
                }
                res = res | temp;
            }
            return res;
        }
        /// <summary>
        /// 把中的低位的16bit传数据,截取出来
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="lowByteFirst">低位在前</param>
        /// <returns></returns>
        public static byte[] IntTo2Bytes(int value, bool lowByteFirst)
        {
            // The low 16 bits are elements 0–1 of the little-endian form and 2–3 of the big-endian
            // form, so 0x1234 gives {0x34,0x12} or {0x12,0x34}. Higher bits are dropped: 0x12345
            // gives the same bytes as 0x2345.
            byte[] src = IntTo4Bytes(value, lowByteFirst);
            byte[] bs = new byte[2];
            if (lowByteFirst)
            {
                bs[0] = src[0];
                bs[1] = src[1];
            }
            else
            {
                bs[0] = src[2];
                bs[1] = src[3];
            }
            return bs;
        }
        /// <summary>
        /// 2个byte的数组转换为int
        /// </summary>
        /// <param name="bs"></param>
        /// <param name="lowByteFirst">低位在前</param>
        /// <returns></returns>
        public static int Bytes2ToInt(byte[] bs, bool lowByteFirst)
        {
            // A high byte of 0xFF is sign-extended through four bytes: big-endian {0xFF,0x38}
            // becomes 0xFFFFFF38, which is -200.
            if (lowByteFirst)
            {
                if (bs[1] == 0xff)
                {
                    return Bytes4ToInt(new byte[] { bs[0], 0xff, 0xff, 0xff }, lowByteFirst);
                }
            }
            else
            {
                if (bs[0] == 0xff)
                {
                    return Bytes4ToInt(new byte[] { 0xff, 0xff, 0xff, bs[1] }, lowByteFirst);
                }
            }
            int filter = 0xff;
            int temp = 0;
            int res = 0;
            // Any other high byte is combined unsigned, so big-endian {0x80,0x00} gives 32768;
            // results lie in 0..0xFEFF or -256..-1.
            for (int i = 0; i < 2; i++)
            {
                res = res << 8;
                if (lowByteFirst)
                {
                    temp = bs[1 - i] & filter;
                }
                else
                {
                    temp = bs[i] & filter;
                }
                res = res | temp;
            }
            return res;
        }
        /// <summary>
        /// 字符串转换成byte数组
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static byte[] UTF8_StringToBytes(string str)
        {
            if (str == null)
            {
                return null;
            }
            else
            {
                return System.Text.Encoding.UTF8.GetBytes(str);
            }
        }

        /// <summary>
        /// byte数组转换成字符串
        /// </summary>
        /// <param name="bs"></param>
        /// <returns></returns>
        public static string UTF8_BytesToString(byte[] bs)
        {
            if (bs == null)
            {
                return null;
            }
            else if (bs.Length == 0)
            {
                return "";
            }
            else
            {
                // Fixed-size fields arrive padded, so trailing zero bytes, then trailing spaces,
                // then surrounding whitespace are removed: "AB" plus a space and two zero bytes
                // decodes to "AB".
                return System.Text.Encoding.UTF8.GetString(bs).TrimEnd('\0').TrimEnd(' ').Trim();
            }
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits, with split between bytes but not after the
        /// last: {0x0A,0xFF} with "-" gives "0A-FF".
        /// </summary>
        public static string Join(byte[] bs,string split)
        {
            StringBuilder xmlStr = new StringBuilder();
            for (int i = 0; i < bs.Length; i++)
            {
                xmlStr.Append(String.Format("{0:X2}", bs[i]));
                if (i != bs.Length - 1)
                {
                    xmlStr.Append(split);
                }
            }
            return xmlStr.ToString();
        }
        
        /// <summary>
        /// 获取指定byte数组段异或值
        /// </summary>
        /// <param name="AryData">待校验数组段</param>
        /// <param name="start">起始位置</param>
        /// <param name="end">中止位置</param>
        /// <returns></returns>
        public static byte GetXOR(byte[] AryData, int start, int end)
        {
            // The range is inclusive at both ends and must lie inside the array, with end at least
            // 1; any other range returns 0.
            if (AryData.Length == 0 || start < 0 || start >= AryData.Length || end <= 0 || end >= AryData.Length || start > end)
            {
                return 0x00;
            }
            // e.g. {0x01,0x02,0x04}, start 0, end 2: 0x01^0x02^0x04 = 0x07.
            byte xorResult = AryData[start];
            for (int i = start + 1; i <= end; i++)
            {
                xorResult = (byte)(xorResult ^ AryData[i]);
            }
            return xorResult;
        }

        public static byte[] String2bytes4(String str, int fromBase, bool lowFirst)
        {
            byte[] data = new byte[4];
            // Convert.ToInt32 accepts only bases 2, 8, 10 and 16; "FF" in base 16 with lowFirst
            // gives {0xFF,0,0,0}.
            int r = Convert.ToInt32(str,fromBase);
            data = IntTo4Bytes(r, lowFirst);
            return data;
        }

        /// <summary>
        /// 把byte数据转换为2位16进制数
        /// </summary>
        /// <param name="dat"></param>
        /// <returns></returns>
        public static string Byte2HexStr(byte dat)
        {         
            return dat.ToString("X2");
        }

        /// <summary>
        /// 验证CRC16是否正确
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static bool IsCrcOK(byte[] datas)
        {
            // The last two bytes hold the stored CRC, low byte first. The input must have at least
            // two bytes.
            int length = datas.Length - 2;
            byte[] Newdata = new byte[length];
            Array.Copy(datas,0,Newdata,0, length);
            byte[] b = GetModbusCrc16(Newdata);
            if (b[0] == datas[length] && b[1] == datas[length + 1])
                return true;
            else
                return false;
        }
        /// <summary>
        /// 添加Crc
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public static byte[] GetCRCDatas(byte[] datas)
        {            
            int length = datas.Length;
            // Returns a new array: the input followed by the CRC low byte, then the high byte.
            byte[] crc = GetModbusCrc16(datas);
            byte[] RData = new byte[length + 2];
            Array.Copy(datas, RData, length);
            Array.Copy(crc, 0, RData, length, 2);
            return RData;
        }

        /// <summary>
        /// CRC16校验
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        private static byte[] GetModbusCrc16(byte[] bytes)
        {
            // Starts at 0xFFFF, held as two bytes. Each input byte is XORed into the low half;
            // then, eight times, the 16-bit value shifts right (bit 0 of the high half carried
            // into bit 7 of the low half). When the bit shifted out is 1, the value is XORed with
            // 0xA001. Empty input yields 0xFFFF.
            byte CRC16Hi = 0xFF;
            byte CRC16Lo = 0xFF;
            const byte CRC16Lsb = 0xA0; //A001
            const byte CRC16Msb = 0x01;
            for (int i = 0; i < bytes.Length; i++)
            {
                CRC16Lo ^= bytes[i];
                for (int j = 0; j < 8; j++)
                {
                    byte hi = CRC16Hi;
                    byte lo = CRC16Lo;
                    CRC16Hi >>= 1;
                    CRC16Lo >>= 1;
                    if ((hi & 0x1) == 0x1)
                    {
                        CRC16Lo |= 0x80;
                    }
                    if ((lo & 0x1) == 0x1)
                    {
                        CRC16Hi ^= CRC16Lsb;
                        CRC16Lo ^= CRC16Msb;
                    }
                }
            }
            return new byte[2] { CRC16Lo, CRC16Hi };
        }
    }
}
