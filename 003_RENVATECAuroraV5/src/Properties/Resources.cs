using System.Globalization;

namespace RENVATEC.AuroraV5.Properties
{
    /// <summary>
    /// 程序界面的当前语言（区域性）。
    /// Set at login from the saved language (en-US, zh-CN, ko-kr); read as Culture.Name to pick
    /// enum descriptions. Until it is set, the UI culture of the thread is returned.
    /// </summary>
    internal static class Resources
    {
        private static CultureInfo resourceCulture;

        internal static CultureInfo Culture
        {
            get { return resourceCulture ?? CultureInfo.CurrentUICulture; }
            set { resourceCulture = value; }
        }
    }
}
