using System;

namespace RENVATEC.Aurora.DAL.DataModel
{
    /// <summary>
    /// 记住密码的历史用户登录信息
    /// </summary>
    public class RemUserInfo : SQLiteEntityBase
    {
        /// <summary>
        /// 记住密码的用户名
        /// </summary>
        public string RemUserName { get; set; }
        /// <summary>
        /// 记住密码的用户登录时间
        /// </summary>
        public DateTime LoginTime { get; set; }
        /// <summary>
        /// 记住密码的用户登录验证码有效期
        /// </summary>
        public int LoginValidity { get; set; }
        /// <summary>
        /// 是否选择记住密码标志位，用于区分是否需要自动登录
        /// </summary>
        public int IsRember { get; set; }
    }
}
