using System.Collections.Generic;

namespace RENVATEC.Aurora.Core.Entity
{
    /// <summary>
    /// 模板信息（3/0x02、3/0x04）
    /// </summary>
    public class Templete : EntityBase<Templete>
    {
        public byte CanvasID { get; set; }
        /// <summary>
        /// 模板号：0-15 自定义，16 起为预设，255 为当前工作模板
        /// </summary>
        public byte TempleteID { get; set; }
        public string TempleteName { get; set; }
        /// <summary>
        /// 见 TempleteTypes
        /// </summary>
        public byte TempleteType { get; set; }
        /// <summary>
        /// 保存时的屏行数
        /// </summary>
        public byte SaveScreenRow { get; set; }
        /// <summary>
        /// 保存时的屏列数
        /// </summary>
        public byte SaveScreenClounm { get; set; }
        /// <summary>
        /// 保存时的画布宽
        /// </summary>
        public int SaveValidHActivePixels { get; set; }
        /// <summary>
        /// 保存时的画布高
        /// </summary>
        public int SaveValidVActivePixels { get; set; }
        /// <summary>
        /// 快照
        /// </summary>
        public byte[] ImgBytes { get; set; }
    }

    /// <summary>
    /// 模板种类
    /// </summary>
    public enum TempleteTypes : byte
    {
        /// <summary>
        /// 预设
        /// </summary>
        Preinstall = 0,
        /// <summary>
        /// 自定义
        /// </summary>
        Custom = 1,
    }

    /// <summary>
    /// 模板种类常量（与 Templete.TempleteType 比较）
    /// </summary>
    public static class TempleteType
    {
        /// <summary>
        /// 随画布保存的模板（自定义）
        /// </summary>
        public const byte Canvas = (byte)TempleteTypes.Custom;
        /// <summary>
        /// 自定义模板
        /// </summary>
        public const byte Customize = (byte)TempleteTypes.Custom;
    }

    /// <summary>
    /// 切换模板时的一包数据（3/0x08）
    /// </summary>
    public class DataInfo
    {
        public int total_package_count { get; set; }
        public byte[] cur_datas { get; set; }
    }
}
