/*
 * Static state shared across the process: loaded language dictionaries, the current user and
 * device, a per-device info cache keyed by IP, and per-device alarm lists. Every member is static,
 * so a value set anywhere is seen by all readers until it is replaced.
 */
using System.Collections.Generic;
using System.Windows;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.Aurora.DAL.DataModel;

namespace RENVATEC.AuroraV5.Common
{
    public class PublicSet
    {
        public PublicSet() { }

        public static List<ResourceDictionary> Langs { get; set; } = new List<ResourceDictionary>();


        #region 账户和已经登录的装置
        /// <summary>
        /// 当前使用软件的账户
        /// </summary>
        public static UserInfo cur_user { get; set; }

        /// <summary>
        /// 当前所使用的装置
        /// </summary>
        public static BoxInfo cur_device { get; set; }

        /// <summary>
        /// 已登录装置的缓存信息
        /// </summary>
        public static Dictionary<string, SysBoxInfoCache> Dic_SysBoxCache { get; set; } = new Dictionary<string, SysBoxInfoCache>();
        /// <summary>
        /// 获取装置的信息缓存
        /// </summary>
        public static SysBoxInfoCache GetBoxInfoCache(string ip)
        {
            // A null or empty IP and an IP with no cache entry both give null instead of throwing.
            // Keys match only as stored, under the dictionary's default ordinal, case-sensitive
            // string comparison, so callers that dereference the result must first store the
            // entry.
            if (string.IsNullOrEmpty(ip))
            {
                return null;
            }
            if (Dic_SysBoxCache.ContainsKey(ip))
            {
                return Dic_SysBoxCache[ip];
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 告警信息

        /// <summary>
        /// 当前系统已登录装置的告警信息
        /// </summary>
        public static Dictionary<string, List<PushAlarmInfo>> Dic_CurSysBox_AlarmInfo { get; set; } = new Dictionary<string, List<PushAlarmInfo>>();
        #endregion
    }

}
