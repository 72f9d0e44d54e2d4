using RENVATEC.Aurora.Core.Entity;
using System.Collections.Generic;

namespace RENVATEC.Aurora.Core.Protocol
{
    /// <summary>
    /// ［按键］功能接口
    /// </summary>
    [Version("1.0")]
    internal abstract class Group2
    {
        /// <summary>
        /// 获取某个源端配置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x1)]
        internal abstract List<InputSource> GetSourceConfig(Conn con, byte[] source_ids);

        /// <summary>
        /// 设置某个源端配置信息
        /// </summary>
        [Protocal("1.0", CmdID = 0x2)]
        internal abstract bool SetSourceConfig(Conn con, InputSource source);

        /// <summary>
        /// 获取第一报警单元
        /// </summary>
        [Protocal("1.0", CmdID = 0x21)]
        internal abstract bool GetFristAlarmState(Conn con);

        /// <summary>
        /// 获取源端HDCP解码板状态信息
        /// </summary>
        [Protocal("1.1", CmdID = 0x3)]
        internal abstract bool GetAudio_HPD(Conn con, out int ErrorValue);
    }
}
