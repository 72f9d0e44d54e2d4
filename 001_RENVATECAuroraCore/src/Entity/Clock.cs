using System.Xml.Serialization;

namespace RENVATEC.Aurora.Core.Entity
{
    /// <summary>
    /// 时钟元素的公共部分
    /// </summary>
    [XmlInclude(typeof(AnaLogClock)), XmlInclude(typeof(DigtalClock)), XmlInclude(typeof(CountdownClock))]
    public class Clock : EntityBase<Clock>
    {
        /// <summary>
        /// ClockID is the first byte of every clock record, and TempleteID follows it. Both are
        /// read and written in this order by the clock head code.
        /// </summary>
        public byte ClockID { get; set; }
        /// <summary>
        /// 所属模板，255 为当前工作模板
        /// </summary>
        public byte TempleteID { get; set; }
        /// <summary>
        /// Position, size and Layer are ints here but travel as u16 on the wire. Only values from 0
        /// to 65535 can make a round trip to the device.
        /// </summary>
        public int ClockLeft { get; set; }
        public int ClockTop { get; set; }
        public int ClockWidth { get; set; }
        public int ClockHeight { get; set; }
        public int Layer { get; set; }
        public string ClockName { get; set; }
        /// <summary>
        /// 名称显示开关
        /// </summary>
        public byte ClockNameSwitch { get; set; }
    }

    /// <summary>
    /// 模拟时钟（3/0x21-0x28）
    /// </summary>
    public class AnaLogClock : Clock
    {
        public byte ClockStyle { get; set; }
        public byte ClockMode { get; set; }
        public byte Clock_OffsetHour { get; set; }
        public byte Clock_OffsetMinute { get; set; }
        public byte Clock_OffsetSecond { get; set; }
    }

    /// <summary>
    /// 数字时钟（3/0x31-0x37）
    /// </summary>
    public class DigtalClock : Clock
    {
        public byte ClockMode { get; set; }
        public byte Clock_OffsetHour { get; set; }
        public byte Clock_OffsetMinute { get; set; }
        public byte Clock_OffsetSecond { get; set; }
    }

    /// <summary>
    /// 倒计时（3/0x41-0x46）
    /// </summary>
    public class CountdownClock : Clock
    {
        /// <summary>
        /// The year is sent as u16. Month through second are cast to byte when saved, so only their
        /// low 8 bits reach the device.
        /// </summary>
        public int ClockYear { get; set; }
        public int ClockMonth { get; set; }
        public int ClockDay { get; set; }
        public int ClockHour { get; set; }
        public int ClockMinute { get; set; }
        public int ClockSecond { get; set; }
    }
}
