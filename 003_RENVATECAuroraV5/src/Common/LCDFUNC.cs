/*
 * Data holder for one function key: its name, tooltip text, integer key code and two boolean state
 * flags.
 */
namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 用于LCD功能按键组
    /// </summary>
    public class LCDFUNC
    {
        public string FunName { get; set; }
        public string FunDespTip { get; set; }
        public bool IsNormalPress { get; set; }//此参数标识目前该按键是否是正常方式按下的，包含2种情况：1）未按住按键；2）按住按键未进入按键状态。
        public int Key { get; set; }
        public bool CurState { get; set; }
    }
}
