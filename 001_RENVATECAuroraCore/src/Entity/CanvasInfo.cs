using System.Collections.Generic;
using System.ComponentModel;

namespace RENVATEC.Aurora.Core.Entity
{
    /// <summary>
    /// 输出画布（1/0x12、1/0x13）
    /// </summary>
    public class CanvasInfo : EntityBase<CanvasInfo>
    {
        public byte CanvasID { get; set; }
        public string CanvasName { get; set; }
        public int CanvasWidth { get; set; }
        public int CanvasHeight { get; set; }
        public int ScreenCount { get; set; }
        public byte ScreenRow { get; set; }
        public byte ScreenClounm { get; set; }
        public List<ScreenInfo> ScreenInfos { get; set; } = new List<ScreenInfo>();

        /// <summary>
        /// 画布实际像素尺寸
        /// </summary>
        public System.Drawing.Size GetRealSize()
        {
            return new System.Drawing.Size(CanvasWidth, CanvasHeight);
        }
    }

    /// <summary>
    /// 一路输出屏
    /// </summary>
    public class ScreenInfo
    {
        public byte CanvasID { get; set; }
        public byte ScreenID { get; set; }
        public OutputMode OutputMode { get; set; }
        public Resolution OutputResolution { get; set; }
    }

    /// <summary>
    /// 输出模式
    /// </summary>
    public enum OutputMode : byte
    {
        HD = 1,
        FOUR_K = 2,
    }

    /// <summary>
    /// 高清输出方式
    /// </summary>
    public enum HDOutPut
    {
        SINGLE_LINK = 0,
        DUAL_LINK = 1,
    }

    /// <summary>
    /// 超高清输出方式
    /// </summary>
    public enum UHDOutPut
    {
        V1 = 0,
        V4 = 1,
    }

    /// <summary>
    /// 画布列数
    /// </summary>
    public enum ScreenClounm
    {
        traffic_1080 = 2,
    }

    /// <summary>
    /// 输出分辨率
    /// </summary>
    public class Resolution
    {
        public int ID { get; set; }
        public int HActivePixels { get; set; }
        public int VActivePixels { get; set; }
        public int RefreshRate { get; set; }

        /// <summary>
        /// 支持的输出分辨率
        /// </summary>
        public static List<Resolution> Defines { get; } = new List<Resolution>
        {
            new Resolution { ID = 0, HActivePixels = 1920, VActivePixels = 1080, RefreshRate = 25 },
            new Resolution { ID = 1, HActivePixels = 1920, VActivePixels = 1080, RefreshRate = 30 },
            new Resolution { ID = 2, HActivePixels = 1920, VActivePixels = 1080, RefreshRate = 50 },
            new Resolution { ID = 3, HActivePixels = 1920, VActivePixels = 1080, RefreshRate = 60 },
            new Resolution { ID = 4, HActivePixels = 3840, VActivePixels = 2160, RefreshRate = 25 },
            new Resolution { ID = 5, HActivePixels = 3840, VActivePixels = 2160, RefreshRate = 30 },
            new Resolution { ID = 6, HActivePixels = 3840, VActivePixels = 2160, RefreshRate = 50 },
            new Resolution { ID = 7, HActivePixels = 3840, VActivePixels = 2160, RefreshRate = 60 },
        };

        /// <summary>
        /// 如 "1920x1080"（画布的 StrRelution 按 宽x高 读取）
        /// </summary>
        public override string ToString()
        {
            return HActivePixels + "x" + VActivePixels;
        }
    }

    /// <summary>
    /// 音频输出设置（1/0x14、1/0x15）
    /// </summary>
    public class AudioOutSetting : EntityBase<AudioOutSetting>
    {
        public byte volume { get; set; }
        public AudioChannel audioChannel { get; set; } = new AudioChannel();
        public SourceGroup sourceGroup { get; set; }
    }

    /// <summary>
    /// 音频通道对
    /// </summary>
    public class AudioChannel
    {
        public bool CH1_2 { get; set; }
        public bool CH3_4 { get; set; }
    }

    /// <summary>
    /// 音频源组（16 组，每组两对通道）
    /// </summary>
    public enum SourceGroup : byte
    {
        [Description("自动")]
        Auto = 0,
        [Description("SDI Out 1")]
        SDIOut1 = 1,
        [Description("SDI Out 2")]
        SDIOut2 = 2,
        [Description("Fiber Out 1")]
        FiberOut1 = 3,
        [Description("Fiber Out 2")]
        FiberOut2 = 4,
        [Description("模拟音频 1")]
        Analog1 = 5,
        [Description("模拟音频 2")]
        Analog2 = 6,
        [Description("模拟音频 3")]
        Analog3 = 7,
        [Description("模拟音频 4")]
        Analog4 = 8,
        [Description("模拟音频 5")]
        Analog5 = 9,
        [Description("模拟音频 6")]
        Analog6 = 10,
        [Description("模拟音频 7")]
        Analog7 = 11,
        [Description("模拟音频 8")]
        Analog8 = 12,
        [Description("模拟音频 9")]
        Analog9 = 13,
        [Description("模拟音频 10")]
        Analog10 = 14,
        [Description("模拟音频 11")]
        Analog11 = 15,
    }
}
