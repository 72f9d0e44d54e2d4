namespace RENVATEC.Aurora.Core.Protocol
{
    /// <summary>
    /// 协议组号，超时键 "gid-0xCC" 也用它
    /// </summary>
    internal class GroupID
    {
        /// <summary>
        /// 设备功能（系统设置）
        /// </summary>
        internal const int DeviceFunction = 0x01;
        /// <summary>
        /// 输入源设置
        /// </summary>
        internal const int InputSourceSetting = 0x02;
        /// <summary>
        /// 布局（含批量窗口更新）
        /// </summary>
        internal const int UpgradeFunction = 0x03;

        /// <summary>
        /// GroupID wraps a single byte and converts implicitly wherever a byte group number is
        /// expected.
        /// </summary>
        private readonly byte value;

        internal GroupID(byte value)
        {
            this.value = value;
        }

        /// <summary>
        /// Reading g.value on a null GroupID throws NullReferenceException.
        /// </summary>
        public static implicit operator byte(GroupID g)
        {
            return g.value;
        }
    }

    /// <summary>
    /// 输入源设置命令号
    /// </summary>
    internal static class Cmd_InputSource_Attribute
    {
        /// <summary>
        /// Command numbers only mean something within their group. For example, 0x02 is
        /// SetSourceConfig in group 0x02 but GetTempletesInfo in group 0x03.
        /// </summary>
        internal const int GetSourceConfig = 0x01;
        internal const int SetSourceConfig = 0x02;
        internal const int GetAudio_HPD = 0x03;
    }

    /// <summary>
    /// 设备功能命令号
    /// </summary>
    internal static class Cmd_Device_Attribute
    {
        internal const int SetSystemTime = 0x06;
        internal const int SetLCDFUNC = 0x18;
    }

    /// <summary>
    /// 批量窗口更新命令号
    /// </summary>
    internal static class Cmd_Upgrade_Attribute
    {
        internal const int UpdateMoreWindowsStart = 0x1E;
        internal const int UpdateMoreWindows = 0x1E;
    }

    /// <summary>
    /// 多包传输的阶段（首字节）：获取语言词典/字库
    /// </summary>
    internal enum GetLangDicDataKind : byte
    {
        /// <summary>
        /// The phase is the first payload byte of each package. All four phase enums use the same
        /// values: 0, 1 and 2.
        /// </summary>
        Start = 0x00,
        Continue = 0x01,
        End = 0x02,
    }

    /// <summary>
    /// 多包传输的阶段（首字节）：保存语言词典/字库
    /// </summary>
    internal enum SetLangDicDataKind : byte
    {
        Start = 0x00,
        Continue = 0x01,
        End = 0x02,
    }

    /// <summary>
    /// 多包传输的阶段（首字节）：导出系统配置
    /// </summary>
    internal enum ExportDataKind : byte
    {
        Start = 0x00,
        Continue = 0x01,
        End = 0x02,
    }

    /// <summary>
    /// 多包传输的阶段（首字节）：导入系统配置
    /// </summary>
    internal enum ImportDataKind : byte
    {
        Start = 0x00,
        Continue = 0x01,
        End = 0x02,
    }
}
