/*
 * Overrides the group 2, command 3 query. It sends no payload and returns true only when the first
 * byte of the unpacked reply is 0x01, and it sets ErrorValue to 0 before anything else.
 */
namespace RENVATEC.Aurora.Core.Protocol.v1_1
{
    internal class Group2ImplV1_1 :v1.Group2Impl
    {
          /// <summary>
        /// AUDIO HPD检测 v1.1
        /// </summary>
        /// <returns></returns>
        internal override bool GetAudio_HPD(Conn con, out int ErrorValue)
        {
            ErrorValue = 0;
            byte[] req = Cmd.PackData( 2, 3, null);
            byte[] resp = Cmd.UpackDatas(con.SendAndReceive(req, TimeoutMap.GetTimeout(GroupID.InputSourceSetting, Cmd_InputSource_Attribute.GetAudio_HPD)));
            if (resp[0] != 0x01)
            {
               return false;
            }

            return true;
        }
    }
}
