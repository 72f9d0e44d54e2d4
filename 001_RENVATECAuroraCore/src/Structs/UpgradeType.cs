/*
 * Two byte-backed enums whose values go straight into upgrade frames: one names the upgrade step,
 * the other names what is being upgraded.
 */
namespace RENVATEC.Aurora.Core.Structs
{
    /// <summary>
    /// 升级操作类型（升级帧第 11 字节）
    /// </summary>
    public enum UpgradeOpreateType : byte
    {
        Prepare = 0x01,
        Erase = 0x02,
        WriteBlock = 0x03,
        WriteContinue = 0x04,
        End = 0x05,
    }

    /// <summary>
    /// 升级目标类型（升级帧第 6 字节）
    /// </summary>
    public enum UpgradeTargetType : byte
    {
        Firmware = 0x01,
        FT = 0x02,
    }
}
