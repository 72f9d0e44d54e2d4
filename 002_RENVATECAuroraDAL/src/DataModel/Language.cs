namespace RENVATEC.Aurora.DAL.DataModel
{
    /// <summary>
    /// 操作界面语言选项
    /// </summary>
    public class Language : SQLiteEntityBase
    {
        /// <summary>
        /// 语言文件所在集控箱，集控IP地址 
        /// </summary>
        public string LangBoxIP { get; set; }
        /// <summary>
        /// 语言文件名称
        /// </summary>
        public string LangName { get; set; }
        /// <summary>
        /// 系统语言文件标识符，0.中文 1.英文
        /// </summary>
        public int LangKind { get; set; }

    }
}
