/*
 * Holds one device's cached state in public mutable members: box details, the input source and
 * template pools, the current template, system settings, offline window and clock lists, and one
 * default element per type. Other code fills and reads these members directly. SetBeenEdited
 * records an edit only once PreEdition is true, and SetDefault stores an object in the default
 * slot that matches its runtime type.
 */
using System;
using System.Collections.Generic;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 设备Cache信息类
    /// </summary>
    public class SysBoxInfoCache
    {
        #region 信号源相关变量
        /// <summary>
        /// 设备明细信息
        /// </summary>
        public Aurora.Core.Entity.BoxInfo boxInfo;
        /// <summary>
        /// 设备信号源池信息
        /// </summary>
        public List<Aurora.Core.Entity.InputSource> ISources = new List<Aurora.Core.Entity.InputSource>();

        #endregion

        #region 模板信息
        /// <summary>
        /// 模板池信息
        /// </summary>
        public List<Aurora.Core.Entity.Templete> Templetes = new List<Aurora.Core.Entity.Templete>();
        /// <summary>
        /// 当前模板（255：没有已保存的当前模板，与设备的应答相同）
        /// </summary>
        public Aurora.Core.Entity.Templete CurTemplete = new Aurora.Core.Entity.Templete() { TempleteID = 255 };
        /// <summary>
        /// 模板加锁标志
        /// </summary>
        public bool TempleteLock { get; set; }
        /// <summary>
        /// 是否已编辑
        /// </summary>
        public bool PreEdition { get; set; }
        /// <summary>
        /// 是否 已经编辑
        /// </summary>
        public bool BeenEdited { get; set; }
        /// <summary>
        /// 模板信息已发生变化；实时更新到硬件盒子中
        /// </summary>
        public bool TemplateInfoChanhed { get; set; }

        /// <summary>
        /// 设置编辑状态
        /// </summary>
        /// <param name="been"></param>
        public void SetBeenEdited(bool been)
        {
            // PreEdition gates the flag: while it is false, the call is ignored and BeenEdited
            // keeps its last value, so PreEdition must be set first.
            if (this.PreEdition)
            {
                this.BeenEdited = been;
            }
        }
        #endregion

        #region 系统设置信息
        /// <summary>
        /// Created empty along with the cache, so readers get a non-null SystemConfig before any
        /// settings are filled in.
        /// </summary>
        public Aurora.Core.Entity.SystemConfig SysConfig = new Aurora.Core.Entity.SystemConfig();
        #endregion

        #region 在线元素集合

        /// <summary>
        /// 离线情况下 视窗集合
        /// </summary>
        public List<Aurora.Core.Entity.ISWindow> Off_AllIsWins { get; set; } = new List<Aurora.Core.Entity.ISWindow>();
        /// <summary>
        /// 离线状态下模拟钟信息
        /// </summary>
        public List<Aurora.Core.Entity.AnaLogClock> off_AllAnalogClocks { get; set; } = new List<Aurora.Core.Entity.AnaLogClock>();
        /// <summary>
        /// 离线状态下 数字钟信息
        /// </summary>
        public List<Aurora.Core.Entity.DigtalClock> off_AllDigtalClocks { get; set; } = new List<Aurora.Core.Entity.DigtalClock>();
        /// <summary>
        /// 离线状态下 倒计时信息
        /// </summary>
        public List<Aurora.Core.Entity.CountdownClock> off_CoundDownCKocks { get; set; } = new List<Aurora.Core.Entity.CountdownClock>();
        #endregion;

        /// <summary>
        /// The four default_ fields start null and change only through SetDefault or direct
        /// assignment, so readers must handle null.
        /// </summary>
        public Aurora.Core.Entity.ISWindow default_ISWindow;

        public Aurora.Core.Entity.AnaLogClock default_AnaLogClock;

        public Aurora.Core.Entity.DigtalClock default_DigtalClock;

        public Aurora.Core.Entity.CountdownClock default_CountdownClock;

        /// <summary>
        /// 设置模板默认参数信息
        /// </summary>
        /// <param name="obj"></param>
        public void SetDefault(Object obj)
        {
            // Each type test runs on its own with no early return. An object matching several of
            // these types fills every matching slot, while null or an unrelated type changes
            // nothing and keeps the earlier defaults.
            var isw = obj as Aurora.Core.Entity.ISWindow;
            if (isw != null)
            {
                this.default_ISWindow = isw;
            }
            var ana = obj as Aurora.Core.Entity.AnaLogClock;
            if (ana != null)
            {
                this.default_AnaLogClock = ana;
            }
            var dig = obj as Aurora.Core.Entity.DigtalClock;
            if (dig != null)
            {
                this.default_DigtalClock = dig;
            }
            var cou = obj as Aurora.Core.Entity.CountdownClock;
            if (cou != null)
            {
                this.default_CountdownClock = cou;
            }

        }
    }
}
