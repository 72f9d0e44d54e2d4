/*
 * Pairs an EnumberEntity with a Visibility value, so each bound list item can be shown or hidden.
 */
using System.Windows;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// ComboBox的ItemSource的绑定类的定义
    /// </summary>
    public class LanguageBindObj
    {
        public Visibility visibility { get; set; }
        public EnumberEntity enumberEntity { get; set; }
    }
}
