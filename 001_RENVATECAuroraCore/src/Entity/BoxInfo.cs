namespace RENVATEC.Aurora.Core.Entity
{
    /// <summary>
    /// 设备信息（搜索与 1/0x02 返回）
    /// </summary>
    public class BoxInfo : EntityBase<BoxInfo>
    {
        /// <summary>
        /// 设备型号
        /// </summary>
        public BoxType BoxType { get; set; }
        public string BoxName { get; set; }
        /// <summary>
        /// 协议版本 "主.次"，决定所用的协议实现
        /// </summary>
        public string ProtocalVersion { get; set; }
        public string BoxIP { get; set; }
        public string BoxMask { get; set; }
        public string BoxGateway { get; set; }
        public string FirmwareVersion { get; set; }
        public string FPGAVersion { get; set; }
        public string KernelVersion { get; set; }
        public string QtVersion { get; set; }
        /// <summary>
        /// 界面显示的固件版本
        /// </summary>
        public string ShowFirmwareVersion { get; set; }
        /// <summary>
        /// 设备端口
        /// </summary>
        public int BoxPort { get; set; } = 2000;
        /// <summary>
        /// Aurora_Initiate 返回的连接 Key；未连接时为空字符串（Aurora_CleanUp 把 null 当作“断开全部连接”）
        /// </summary>
        public string ConKey { get; set; } = string.Empty;
        /// <summary>
        /// 连接状态，取值见 BoxState
        /// </summary>
        public byte BoxState { get; set; }
        /// <summary>
        /// 设备列表中的顺序
        /// </summary>
        public int BoxOrderIndex { get; set; }
    }

    /// <summary>
    /// 设备型号
    /// </summary>
    public enum BoxType : byte
    {
        /// <summary>
        /// 未知（手动添加、尚未连接的设备）
        /// </summary>
        Unknown = 0x00,
        AURORA16001U = 0x10,
    }

    /// <summary>
    /// 设备连接状态：0 离线，1 在线，2 连接失败（等待重连）；其余名称是同一值的别名
    /// </summary>
    public enum BoxState : byte
    {
        Offline = 0,
        Connected = 1,
        Connecting = 2,
        ONLINE = Connected,
        Verify = Connected,
        Windows = Connected,
        Touch = Offline,
        SoftWindows = Connecting,
    }

    /// <summary>
    /// 连接状态常量（与 BoxInfo.BoxState 比较）
    /// </summary>
    public static class CMD
    {
        public const byte CONENCTED = (byte)Entity.BoxState.Connected;
    }

    /// <summary>
    /// 设备状态常量（与 BoxInfo.BoxState 比较）
    /// </summary>
    public static class DeviceState
    {
        public const byte Online = (byte)Entity.BoxState.Connected;
    }
}
