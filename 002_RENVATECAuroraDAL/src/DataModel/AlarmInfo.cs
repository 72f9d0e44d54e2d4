using System;

namespace RENVATEC.Aurora.DAL.DataModel
{
    /// <summary>
    /// 报警信息记录
    /// </summary>
    public class AlarmInfo : SQLiteEntityBase
    {
        /// <summary>
        /// 报警产生时间
        /// </summary>
        public DateTime AlarmTime { get; set; }
        /// <summary>
        /// 当前报警设备ID
        /// </summary>
        public int ISID { get; set; }
        /// <summary>
        /// 报警内容
        /// </summary>
        public string AlarmContent { get; set; }
        /// <summary>
        /// 报警类型
        /// </summary>
        public int AlarmType { get; set; }
        /// <summary>
        /// 当前报警设备IP地址
        /// </summary>
        public string DevIp { get; set; }
        /// <summary>
        /// 报警消除状态
        /// </summary>
        public int AlarmState { get; set; }
    }
}
