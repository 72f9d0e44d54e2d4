/*
 * Stored user record: a user name and its password, keyed by id.
 */
namespace RENVATEC.Aurora.DAL.DataModel
{
    /// <summary>
    /// 用户信息
    /// </summary>
    public class UserInfo : SQLiteEntityBase
    {
        public string UserName { get; set; }

        public string UserPwd { get; set; }
    }
}
