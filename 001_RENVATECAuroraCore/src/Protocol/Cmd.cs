/*
 * Builds and parses the two binary frame formats used on the network. PackData and UpackDatas
 * handle the command frame: two fixed header bytes, group and command ids, a 4-byte little-endian
 * length, the payload and a trailing CRC-16 from ByteUtil. UpgradePackData and UpgradeUpPackData
 * handle an upgrade frame with its own header, a 2-byte big-endian length and a one-byte XOR
 * checksum. Parsers check header, length and checksum in order and report each failure as
 * SDKException.
 */
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Structs;
using System;


namespace RENVATEC.Aurora.Core.Protocol
{
    internal static class Cmd
    {
        private static readonly byte HEAD1 = 0xEB;
        private static readonly byte HEAD2 = 0xA6;

        internal static readonly int Port = 2000;


        internal static readonly String Multi_IP = "234.235.234.237";
        internal static readonly int Multi_Port = 9875;
        internal static readonly int Multi_TimeOut = 5000;
        internal static readonly String Multi_IP_CallBack = "234.235.234.235";
        internal static readonly int Multi_Port_CallBack = 9587;  //多播回调端口
        internal static readonly int Upgrade_Port = 9876; //升级端口
               
        /// <summary>
        /// 网络传输数据封装
        /// </summary>
        /// <param name="Datas"></param>
        /// <returns></returns>
        internal static Byte[] PackData(byte gid, byte cid, Byte[] Datas = null)
        {
            // A null payload is sent as an empty one.
            int dataLen = Datas == null ? 0 : Datas.Length;
            Byte[] data = new byte[8 + dataLen];
            data[0] = HEAD1;
            data[1] = HEAD2;
            data[2] = gid;
            data[3] = cid;
            // The length counts the payload plus the two CRC bytes appended below: 6 payload bytes
            // give length 8 and a 16-byte frame.
            Buffer.BlockCopy(ByteUtil.IntTo4Bytes(dataLen + 2, true), 0, data, 4, 4);
            if (Datas != null)
            {
                Buffer.BlockCopy(Datas, 0, data, 8, dataLen);
            }
            return ByteUtil.GetCRCDatas(data);
        }

        /// <summary>
        /// 网络传输数据解析
        /// </summary>
        /// <param name="resp"></param>
        /// <returns></returns>
        /// <exception cref="SDKException"></exception>
        internal static Byte[] UpackDatas(Byte[] resp)
        {
            // Responses differ from requests: bytes 4–5 hold a result code, bytes 6–9 the length,
            // and the payload starts at offset 10.
            if (resp.Length == 0)
            {
                throw new SDKException(ErrorType.RecvDataError, "recv null");
            }
            if (resp[0] != HEAD1 || resp[1] != HEAD2)
            {
                throw new SDKException(ErrorType.RecvDataError, "recv head error");
            }
             byte gid = resp[2];
            byte cid = resp[3];
            Byte[] dataLenBytes = new byte[4];
            Buffer.BlockCopy(resp, 6, dataLenBytes, 0, 4);
            int dataLen = ByteUtil.Bytes4ToInt(dataLenBytes,true);
            // The total size must be length + 10, so a 16-byte response must carry 6.
            if (dataLen != resp.Length - 10)
            {               
                 throw new SDKException(ErrorType.RecvDataError, String.Format("gid:{0}->cmd:{1} recv data length error", gid, cid.ToString("X2")));
            }
            if (!ByteUtil.IsCrcOK(resp))
            {
                throw new SDKException(ErrorType.RecvDataError, String.Format("gid:{0}->cmd:{1} recv data crc error", gid, cid.ToString("X2")));
            }

            // Only byte 5 decides success. The reported code is both bytes, high byte first, as at
            // least two hex digits: bytes 0x00,0x03 give "03".
            int resultCode = ByteUtil.Bytes2ToInt(new byte[] { resp[4], resp[5] }, false);
            if (resp[5] != 0x00)
            {
                throw new SDKException(ErrorType.ServerError, resultCode.ToString("X2"), "");
            }

            // Leaves out the two CRC bytes at the end.
            Byte[] datas = new byte[dataLen - 2];
            Buffer.BlockCopy(resp, 10, datas, 0, dataLen - 2);
            return datas;
          
        }

        /// <summary>
        /// 升级网络传输封包
        /// </summary>
        /// <param name="o_type"></param>
        /// <param name="t_type"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        internal static Byte[] UpgradePackData(UpgradeOpreateType o_type, UpgradeTargetType t_type, Byte[] data )
        {             
            // Layout: header at 0–1, zero at 2, big-endian length at 3–4, fixed byte at 5, target
            // at 6–7, fixed bytes at 8–10, operation type at 11, data from 12, XOR last. The frame
            // is 12 bytes plus the data plus 1.
            byte _headLen = 12;
            byte _targetData1 = (byte)t_type;     
            // Null data is treated as empty, giving a 13-byte frame.
            if (data == null) { data = new byte[] { }; }            
            int _dataLen = data.Length;  
            byte _targetData2 = 0x00;    
            byte _targetData4 = (byte)o_type;

            byte[] sendBytes = new byte[_headLen + _dataLen + 1];
            sendBytes[0] = 0xEB;
            sendBytes[1] = 0xA5;
            sendBytes[2] = 0x00;

            // Counts byte 5 through the last data byte, not the XOR: 7 + n, so 100 data bytes give
            // 107 in a 113-byte frame.
            var len = ByteUtil.IntTo2Bytes(7 + _dataLen, false);
            sendBytes[3] = len[0];
            sendBytes[4] = len[1];

            sendBytes[5] = 0x21;
            // For Firmware and FT, byte 6 is the target type and byte 7 is zero; any other target
            // leaves both zero.
            if (t_type == UpgradeTargetType.Firmware)
            {
                sendBytes[6] = _targetData1;
                sendBytes[7] = _targetData2;
            }
            else if (t_type == UpgradeTargetType.FT)
            {
                sendBytes[6] = _targetData1;
                sendBytes[7] = _targetData2;
            }

            sendBytes[8] = 0xFF;
            sendBytes[9] = 0x00;
            sendBytes[10] = 0xFF;
            sendBytes[11] = _targetData4;

            System.Array.Copy(data, 0, sendBytes, _headLen, _dataLen);
            // The XOR covers byte 5 through the last data byte, the same range UpgradeUpPackData
            // checks.
            sendBytes[sendBytes.Length - 1] = ByteUtil.GetXOR(sendBytes, 5, sendBytes.Length - 2);
            return sendBytes;
        }

        /// <summary>
        /// 升级网络传输解包
        /// </summary>
        /// <param name="resp"></param>
        /// <returns></returns>
        /// <exception cref="SDKException"></exception>
        internal static Byte[] UpgradeUpPackData(Byte[] resp)
        {
            if (resp == null)
            {
                throw new SDKException(ErrorType.RecvDataError, "recv null");
            }
            if (0xEB != resp[0] || 0xA5 != resp[1])
            {
                throw new SDKException(ErrorType.RecvDataError, "recv head error");
            }
            // The length must equal total size minus 6, matching the 7 + n rule in
            // UpgradePackData.
            var dataLen = ByteUtil.Bytes2ToInt(new byte[] { resp[3], resp[4] }, false);
            if (dataLen != resp.Length - 6)
            {
                throw new SDKException(ErrorType.RecvDataError, "recv len error");
            }
            if (ByteUtil.GetXOR(resp, 5, resp.Length - 2) != resp[resp.Length - 1])
            {
                throw new SDKException(ErrorType.RecvDataError, "recv xor error");
            }
            // Of the fixed bytes, only the one at offset 5 is checked; byte 2 and bytes 6–11 are
            // not.
            if (resp[5] != 0x21)
            {
                throw new SDKException(ErrorType.RecvDataError, "recv operation error");
            }

            // The data lies between the 12 header bytes and the XOR byte: length - 13 bytes.
            byte[] data = new byte[resp.Length - 13];
            Array.Copy(resp, 12, data, 0, data.Length);
            return data;
        }

    }
}
