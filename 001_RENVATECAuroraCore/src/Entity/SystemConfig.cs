using System;
using System.ComponentModel;

namespace RENVATEC.Aurora.Core.Entity
{
    /// <summary>
    /// 设备系统设置
    /// </summary>
    public class SystemConfig
    {
        public BoxInfo box { get; set; }
        public LanguageType languageType { get; set; }
        /// <summary>
        /// 自定义语言名称
        /// </summary>
        public string CustomLanguageName { get; set; }
        /// <summary>
        /// 是否支持多语言
        /// </summary>
        public bool MultiLang { get; set; }
        public DateFormat dateFormat { get; set; }
        /// <summary>
        /// 设备时间
        /// </summary>
        public DateTime BoxSysTime { get; set; }
        /// <summary>
        /// 设备时间与本机时间之差
        /// </summary>
        public double DifferentialTime { get; set; }
        /// <summary>
        /// 告警闪烁频率
        /// </summary>
        public byte AlarmGlitter { get; set; }
        // wcg, audioOutSetting and tsl have defaults: an offline device's settings (V5
        // InitOfflineBoxData) set only the language, alarm rate, box, time and canvas.
        public WCG wcg { get; set; } = new WCG();
        public CanvasInfo canvasInfo { get; set; }
        public AudioOutSetting audioOutSetting { get; set; } = new AudioOutSetting();
        public TSL tsl { get; set; } = new TSL();
        public bool Audio_HPD { get; set; }
    }

    /// <summary>
    /// 日期格式
    /// </summary>
    public enum DateFormat : byte
    {
        [Description("yyyy-MM-dd")]
        yyyyMMdd = 0,
        [Description("MM-dd-yyyy")]
        MMddyyyy = 1,
        [Description("dd-MM-yyyy")]
        ddMMyyyy = 2,
    }

    /// <summary>
    /// 设备系统语言
    /// </summary>
    public enum LanguageType : byte
    {
        ENGLISH = 0,
        CHINESE = 1,
        CUSTOM = 2,
    }

    /// <summary>
    /// 语言模块（删除自定义语言时的语言号）
    /// </summary>
    public enum LanguageModuleType : byte
    {
        SYSTEM = 2,
    }

    /// <summary>
    /// 宽色域
    /// </summary>
    public class WCG
    {
        public WCGType hd_wcgType { get; set; }
        public WCGType uhd_wcgType { get; set; }
    }

    /// <summary>
    /// 宽色域类型
    /// </summary>
    public enum WCGType : byte
    {
        [Description("BT.709")]
        TYPE_1 = 0,
        [Description("BT.2020")]
        TYPE_2 = 1,
    }

    /// <summary>
    /// TSL/UMD 设置
    /// </summary>
    public class TSL : EntityBase<TSL>
    {
        public TSLProtocolVesion TSLProtocol { get; set; }
        public ComBaudRate comBaudRate { get; set; }
        public ComParity comParity { get; set; }
        public int Port { get; set; }
    }

    /// <summary>
    /// TSL 协议
    /// </summary>
    public enum TSLProtocolVesion : byte
    {
        [Description("RS422")]
        RS422 = 0,
        [Description("TSL UMD V3.1")]
        UMD2 = 1,
        [Description("TSL UMD V5.0")]
        UMD5 = 2,
    }

    /// <summary>
    /// 串口波特率
    /// </summary>
    public enum ComBaudRate : byte
    {
        [Description("9600")]
        B9600 = 0,
        [Description("19200")]
        B19200 = 1,
        [Description("38400")]
        B38400 = 2,
        [Description("57600")]
        B57600 = 3,
        [Description("115200")]
        B115200 = 4,
    }

    /// <summary>
    /// 串口校验
    /// </summary>
    public enum ComParity : byte
    {
        [Description("None")]
        None = 0,
        [Description("Odd")]
        Odd = 1,
        [Description("Even")]
        Even = 2,
    }
}
