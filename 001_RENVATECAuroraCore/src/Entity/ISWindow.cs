namespace RENVATEC.Aurora.Core.Entity
{
    /// <summary>
    /// 模板上的一个视窗
    /// </summary>
    public class ISWindow : EntityBase<ISWindow>
    {
        /// <summary>
        /// WinID, TempleteID and ISID are the first three bytes of the WINDOW record, in that
        /// order.
        /// </summary>
        public byte WinID { get; set; }
        /// <summary>
        /// 所属模板，255 为当前工作模板
        /// </summary>
        public byte TempleteID { get; set; }
        /// <summary>
        /// 信号源
        /// </summary>
        public byte ISID { get; set; }
        public string WinName { get; set; }
        /// <summary>
        /// 显示比例，见 DisplayMode
        /// </summary>
        public byte DisplayMode { get; set; }
        public int Layer { get; set; }
        /// <summary>
        /// Layer and the four geometry values are ints but are packed as u16, which limits them to
        /// 0-65535.
        /// </summary>
        public int WinLeft { get; set; }
        public int WinTop { get; set; }
        public int WinWidth { get; set; }
        public int WinHeight { get; set; }
        public byte OsdMode { get; set; }
        public byte AudioSwitch { get; set; }
        public byte BorderSwitch { get; set; }
        /// <summary>
        /// The relation and alarm objects start non-null after construction. If one is set to null
        /// anyway, it is still packed as a zero byte.
        /// </summary>
        public BorderRelation BorderRelation { get; set; } = new BorderRelation();
        public byte LeftTally { get; set; }
        public byte RightTally { get; set; }
        public byte UmdSwith { get; set; }
        public UmdRelation UmdRelation { get; set; } = new UmdRelation();
        public WinAlarmSwithState AlarmSwitch { get; set; } = new WinAlarmSwithState();
        /// <summary>
        /// 自适应
        /// </summary>
        public byte SelfAdaption { get; set; }
        /// <summary>
        /// 刻度线开关
        /// </summary>
        public byte ScalePlateSwitch { get; set; }
    }

    /// <summary>
    /// 视窗显示比例
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>
        /// 4:3
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 16:9
        /// </summary>
        Wide = 1,
    }

    /// <summary>
    /// 边框颜色联动
    /// </summary>
    public class BorderRelation : EntityBase<BorderRelation>
    {
        /// <summary>
        /// These are packed into one byte: bit0 LeftTallyState, bit1 RightTallyState, bit2
        /// AlarmState. Higher bits are ignored when the byte is read back.
        /// </summary>
        public bool LeftTallyState { get; set; }
        public bool RightTallyState { get; set; }
        public bool AlarmState { get; set; }
    }

    /// <summary>
    /// UMD 颜色联动
    /// </summary>
    public class UmdRelation : EntityBase<UmdRelation>
    {
        public bool LeftTallyState { get; set; }
        public bool RightTallyState { get; set; }
        public bool AlarmState { get; set; }
    }

    /// <summary>
    /// 视窗告警开关
    /// </summary>
    public class WinAlarmSwithState : EntityBase<WinAlarmSwithState>
    {
        /// <summary>
        /// These are packed into the alarm byte: bit0 VideoMissAlarm, bit1 AudioMissAlarm, bit2
        /// VideoBlackAlarm.
        /// </summary>
        public bool VideoMissAlarm { get; set; }
        public bool AudioMissAlarm { get; set; }
        public bool VideoBlackAlarm { get; set; }
    }
}
