using System.ComponentModel;

namespace RENVATEC.Aurora.Core.Entity
{
    /// <summary>
    /// 输入源配置（2/0x01、2/0x02）
    /// </summary>
    public class InputSource : EntityBase<InputSource>
    {
        public byte ISID { get; set; }
        public string ISName { get; set; }
        public SourceGroup SourceGroupa { get; set; }
        /// <summary>
        /// The sub-objects are created together with the source, so they are non-null until
        /// something assigns null to them.
        /// </summary>
        public AudioChannel Audiochannel { get; set; } = new AudioChannel();
        public UMDType uMDType { get; set; }
        public int UMDID { get; set; }
        /// <summary>
        /// 告警开关
        /// </summary>
        public ISAlarmSwitchState ISAlarmSwitchState { get; set; } = new ISAlarmSwitchState();
        /// <summary>
        /// 当前告警状态（推送）
        /// </summary>
        public ISAlarmState ISAlarmState { get; set; } = new ISAlarmState();
        public byte Blackthreshold { get; set; }
        public byte SD169 { get; set; }
        public byte Blackthreshold2 { get; set; }
    }

    /// <summary>
    /// 输入源告警开关
    /// </summary>
    public class ISAlarmSwitchState
    {
        public bool VideoMissAlarm { get; set; }
        public bool AudioMissAlarm { get; set; }
        public bool VideoBlackAlarm { get; set; }
    }

    /// <summary>
    /// 输入源告警状态
    /// </summary>
    public class ISAlarmState
    {
        public bool VideoMissAlarm { get; set; }
        public bool AudioMissAlarm { get; set; }
        public bool VideoBlackAlarm { get; set; }
    }

    /// <summary>
    /// UMD 类型
    /// </summary>
    public enum UMDType : byte
    {
        /// <summary>
        /// The enum is stored as one byte. Description holds only the display label, not the stored
        /// value.
        /// </summary>
        [Description("None")]
        None = 0,
        [Description("TSL UMD")]
        UMD2 = 1,
    }

    /// <summary>
    /// 输入源告警推送（2/0x21）
    /// </summary>
    public class PushAlarmInfo
    {
        /// <summary>
        /// ISID says which input source the pushed alarm state belongs to.
        /// </summary>
        public byte ISID { get; set; }
        public ISAlarmState PushAlarmState { get; set; } = new ISAlarmState();
    }

    /// <summary>
    /// 机内温度推送（1/0x20），单位 0.1℃
    /// </summary>
    public class PushBoxTemperature
    {
        /// <summary>
        /// Values are in 0.1 °C units, as the summary says. For example, 253 means 25.3 °C and 0
        /// means 0.0 °C.
        /// </summary>
        public int BoxT { get; set; }
        public int BoxP0 { get; set; }
        public int BoxP1 { get; set; }
    }

    /// <summary>
    /// 风扇状态推送（1/0x21），0 为正常
    /// </summary>
    public class PushFanInfo
    {
        public int FanID { get; set; }
        /// <summary>
        /// Per the summary, 0 is normal. A fan with FansState 0 is healthy, and any other value is
        /// not.
        /// </summary>
        public int FansState { get; set; }
    }

    /// <summary>
    /// 静态 UMD 推送（3/0x20）
    /// </summary>
    public class PushStaticUMDInfo
    {
        public byte umd_win_id { get; set; }
        public byte umd_is_id { get; set; }
        public byte umd_switch { get; set; }
        public string umd_sourceName { get; set; }
        public string umd_winName { get; set; }
    }
}
