/*
 * Overrides the multi-packet firmware upgrade sequence, all sent as group 3, command 30, with the
 * first payload byte selecting the phase. Phase 0 starts with a 2-byte packet count, phase 1 sends
 * one numbered packet, and phase 2 stops. Start and packet calls check the reply and return false
 * on a mismatch; stop returns the reply's second byte through cur_temp_id.
 */
using RENVATEC.Aurora.Core.Entity;
using System;
using System.Net.Sockets;

namespace RENVATEC.Aurora.Core.Protocol.v1_4
{
    internal class Group3ImplV1_4 : v1_3.Group3ImplV1_3
    {
        /// <summary>  
        /// 升级(固件更新)连续多包包头数据指令 v1.4
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        internal override bool UpdateMoreWindowsStart(Conn con, byte PackageCount, out int ErrorValue)
        {
            ErrorValue = 0;

            // PackageCount is a byte, so at most 255 packets can be announced even though two
            // bytes are sent.
            byte[] pc = ByteUtil.IntTo2Bytes(PackageCount, true);

            byte[] req = Cmd.PackData(3, 30, new byte[] { 0, pc[0], pc[1] });
            byte[] resp = Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GroupID.UpgradeFunction, Cmd_Upgrade_Attribute.UpdateMoreWindowsStart)));
            // Start succeeds only when the reply's first byte is 0.
            if (resp[0] == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>  
        /// 升级(固件更新)连续多包数据指令 v1.4
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        internal override bool UpdateMoreWindowsContinue(Conn con, int cur_PackageNo, int cur_PackageLen, byte[] cur_datas)
        {
            // Payload is phase 0x01, a 2-byte packet number, a 2-byte length, then the data; for
            // example, 512 data bytes give a 517-byte payload. cur_PackageLen is sent as given and
            // not compared with cur_datas.Length.
            byte[] package_datas = new byte[5 + cur_datas.Length];

            byte[] bPackageNo = ByteUtil.IntTo2Bytes(cur_PackageNo, true);
            byte[] bPackageLen = ByteUtil.IntTo2Bytes(cur_PackageLen, true);

            package_datas[0] = 0x01;
            package_datas[1] = bPackageNo[0];
            package_datas[2] = bPackageNo[1];
            package_datas[3] = bPackageLen[0];
            package_datas[4] = bPackageLen[1];

            Array.Copy(cur_datas, 0,package_datas, 5, cur_datas.Length);

            byte[] req = Cmd.PackData(3, 30, package_datas);
            byte[] resp = Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GroupID.UpgradeFunction, Cmd_Upgrade_Attribute.UpdateMoreWindows)));
            int resp_PackageNo = ByteUtil.Bytes2ToInt(new byte[] { resp[1], resp[2] }, true);
            // A packet counts as accepted only when the reply has status 0x01 and echoes this
            // packet's number in bytes 1 and 2.
            if (resp[0] == 0x01 && (resp_PackageNo == cur_PackageNo))
            {
                return true;
            }
            return false;
        }

        /// <summary>  
        /// 升级(固件更新)连续多包停止指令 v1.4
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        internal override bool UpdateMoreWindowsStop(Conn con,out byte cur_temp_id)
        {
            byte[] req = Cmd.PackData(3, 30, new byte[] { 0x02 });
            byte[] resp = Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GroupID.UpgradeFunction, Cmd_Upgrade_Attribute.UpdateMoreWindows)));
            cur_temp_id = resp[1];
            return true;
        }
    }
}
