/*
 * Overrides two group 1 setters. Command 24 sends the caller's bytes as the payload unchanged, and
 * command 6 sends a 9-byte date and time. Both return true once the reply is unpacked without an
 * exception, without reading its contents.
 */
using System;
using RENVATEC.Aurora.Core.Entity;

namespace RENVATEC.Aurora.Core.Protocol.v1_3
{
    internal class Group1ImplV1_3 : v1_2.Group1ImplV1_2
    {
        

        /// <summary>  
        /// 前面板LCD功能设置 1.3
        /// </summary>
        internal override bool SetLCDFUNC(Conn con, byte[] datas, out int ErrorValue)
        {
            ErrorValue = 0;

            var req = Cmd.PackData(1,24, datas);
            var resp = Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GroupID.DeviceFunction, Cmd_Device_Attribute.SetLCDFUNC)));

            return true;
        }

        /// <summary>  
        /// 系统日期时间设置 1.3
        /// </summary>
        internal override bool SetSystemTime(Conn con, DateTime cur_datetime, bool IsDate = false)
        {
            // Payload: year (2 bytes), month, day, hour, minute, second, millisecond (2 bytes).
            // When IsDate is true, the hour, minute and second bytes are sent as 0xFF while the
            // millisecond field is still filled.
            byte[] data = new byte[9];
            byte[] m_year = ByteUtil.IntTo2Bytes(cur_datetime.Year, true);
            data[0] = m_year[0];
            data[1] = m_year[1];

            data[2] = (byte)cur_datetime.Month;
            data[3] = (byte)cur_datetime.Day;

            if (IsDate)
            {
                data[4] = 0xFF;
                data[5] = 0xFF;
                data[6] = 0xFF;
            }
            else
            {
                data[4] = (byte)cur_datetime.Hour;
                data[5] = (byte)cur_datetime.Minute;
                data[6] = (byte)cur_datetime.Second;
            }

            byte[] ms = ByteUtil.IntTo2Bytes(cur_datetime.Millisecond, true);
            data[7] = ms[0];
            data[8] = ms[1];

            var req = Cmd.PackData(1, 6, data);
            var resp = Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GroupID.DeviceFunction, Cmd_Device_Attribute.SetSystemTime)));

            return true;
        }

    }
}
