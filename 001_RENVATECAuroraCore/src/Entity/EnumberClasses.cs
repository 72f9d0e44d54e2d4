namespace RENVATEC.Aurora.Core.Entity.EnumberClasses
{
    /// <summary>
    /// 设备状态（与 BoxInfo.BoxState 比较）
    /// </summary>
    public enum EnumBoxState : byte
    {
        离线 = Entity.BoxState.Offline,
        已入网 = Entity.BoxState.Connecting,
        在线 = Entity.BoxState.Connected,
    }

    /// <summary>
    /// 数字时钟显示方式
    /// </summary>
    public enum EnumDigtalClockShowType : byte
    {
        YMD_HMS = 0,
        YMD = 1,
    }

    /// <summary>
    /// 模拟时钟显示方式
    /// </summary>
    public enum EnumAnalogClockShowType : byte
    {
        Dial = 0,
    }

    /// <summary>
    /// 屏编号
    /// </summary>
    public enum ScreenNumber : byte
    {
        A = 0,
        B = 1,
    }
}
