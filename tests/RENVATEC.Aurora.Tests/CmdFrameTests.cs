using System;
using System.Linq;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Protocol;
using RENVATEC.Aurora.Core.Structs;
using Xunit;

namespace RENVATEC.Aurora.Tests
{
    /// <summary>
    /// Frame rules of the TCP protocol (Cmd.PackData / UpackDatas) and of the upgrade frame.
    /// </summary>
    public class CmdFrameTests
    {
        // Modbus CRC16 (poly 0xA001, init 0xFFFF), low byte first, computed independently of ByteUtil.
        internal static byte[] Crc(byte[] data)
        {
            ushort crc = 0xFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                    crc = (crc & 1) != 0 ? (ushort)((crc >> 1) ^ 0xA001) : (ushort)(crc >> 1);
            }
            // 0x4B37 goes out as 37 4B.
            return new[] { (byte)crc, (byte)(crc >> 8) };
        }

        internal static byte[] Reply(byte gid, byte cid, byte stHi, byte stLo, byte[] payload)
        {
            // The length field is the payload plus two: a 3-byte payload gives 5, as in
            // PackData_WritesHeaderLengthPayloadAndCrc.
            int len = payload.Length + 2;
            // Header: EB A6, gid, cid, the two status bytes, then the length as four bytes, low
            // byte first.
            byte[] head = { 0xEB, 0xA6, gid, cid, stHi, stLo, (byte)len, (byte)(len >> 8), (byte)(len >> 16), (byte)(len >> 24) };
            byte[] body = head.Concat(payload).ToArray();
            // The CRC covers the header and the payload, and is appended after both.
            return body.Concat(Crc(body)).ToArray();
        }

        [Fact]
        public void PackData_WritesHeaderLengthPayloadAndCrc()
        {
            byte[] frame = Cmd.PackData(3, 0x11, new byte[] { 1, 2, 3 });
            byte[] body = { 0xEB, 0xA6, 3, 0x11, 5, 0, 0, 0, 1, 2, 3 };
            Assert.Equal(body.Concat(Crc(body)), frame);
            // Tests the helper itself, so a wrong expected CRC cannot pass unnoticed.
            Assert.Equal(new byte[] { 0x37, 0x4B }, Crc(System.Text.Encoding.ASCII.GetBytes("123456789")));
        }

        [Fact]
        public void UpackDatas_ReturnsPayloadOfAnOkReply()
        {
            Assert.Equal(new byte[] { 9, 8, 7 }, Cmd.UpackDatas(Reply(1, 2, 0, 0, new byte[] { 9, 8, 7 })));
            // Status 01 00 with no payload gives an empty array, not an error. Status 00 05 in the
            // theory below throws ServerError.
            Assert.Empty(Cmd.UpackDatas(Reply(1, 2, 0x01, 0, new byte[0])));
        }

        [Theory]
        [InlineData("head", ErrorType.RecvDataError)]
        [InlineData("length", ErrorType.RecvDataError)]
        [InlineData("crc", ErrorType.RecvDataError)]
        [InlineData("status", ErrorType.ServerError)]
        [InlineData("empty", ErrorType.RecvDataError)]
        public void UpackDatas_RejectsBrokenFrames(string fault, ErrorType expected)
        {
            byte[] frame = Reply(1, 2, 0, fault == "status" ? (byte)0x05 : (byte)0, new byte[] { 1, 2, 3, 4 });
            switch (fault)
            {
                case "head": frame[1] = 0xA5; break;
                // One byte short: the frame no longer matches its length field.
                case "length": frame = frame.Take(frame.Length - 1).ToArray(); break;
                case "crc": frame[^1] ^= 0xFF; break;
                case "empty": frame = new byte[0]; break;
            }
            var ex = Assert.Throws<SDKException>(() => Cmd.UpackDatas(frame));
            Assert.Equal(expected, ex.errorType);
        }

        [Fact]
        public void UpgradePackData_WritesTheUpgradeFrame()
        {
            byte[] frame = Cmd.UpgradePackData(UpgradeOpreateType.WriteBlock, UpgradeTargetType.Firmware, new byte[] { 0xAA, 0xBB });
            // 14 bytes checked below, plus one XOR byte.
            Assert.Equal(15, frame.Length);
            // Byte 4 counts bytes 5 to 13 (0x21 through the payload), nine here. It leaves out the
            // XOR byte.
            Assert.Equal(new byte[] { 0xEB, 0xA5, 0x00, 0x00, 9, 0x21, (byte)UpgradeTargetType.Firmware, 0x00, 0xFF, 0x00, 0xFF, (byte)UpgradeOpreateType.WriteBlock, 0xAA, 0xBB }, frame.Take(14));
            byte xor = 0;
            // The XOR runs over the same span the length byte counts.
            for (int i = 5; i < 14; i++) xor ^= frame[i];
            Assert.Equal(xor, frame[14]);
        }

        [Theory]
        [InlineData("ok")]
        [InlineData("head")]
        [InlineData("length")]
        [InlineData("xor")]
        [InlineData("operation")]
        public void UpgradeUpPackData_ChecksTheReply(string fault)
        {
            // A packed request frame is parsed as the reply, so "ok" needs no separate reply
            // builder.
            byte[] frame = Cmd.UpgradePackData(UpgradeOpreateType.Prepare, UpgradeTargetType.Firmware, new byte[] { 0x80 });
            switch (fault)
            {
                case "head": frame[0] = 0xEC; break;
                case "length": frame[4]++; break;
                case "xor": frame[^1] ^= 0x01; break;
                // Byte 5 changes from 0x21 to 0x22 and the XOR is corrected to match. Only the
                // operation check can fail.
                case "operation": frame[5] = 0x22; frame[^1] ^= 0x21 ^ 0x22; break;
            }
            if (fault == "ok")
                Assert.Equal(new byte[] { 0x80 }, Cmd.UpgradeUpPackData(frame));
            else
                Assert.Equal(ErrorType.RecvDataError, Assert.Throws<SDKException>(() => Cmd.UpgradeUpPackData(frame)).errorType);
        }
    }
}
