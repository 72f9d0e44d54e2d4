// Stand-in (replacement) for the maker's RENVATEC.HDControl library, written from its callers.
using System.Globalization;

namespace RENVATEC.HDControl.Tools
{
    /// <summary>Library settings; currently only the language of the library's own texts.</summary>
    public class ConfigHelper
    {
        private CultureInfo _culture = CultureInfo.GetCultureInfo("en-US");

        private ConfigHelper()
        {
        }

        public static ConfigHelper Instance { get; } = new ConfigHelper();

        /// <summary>Sets the language of the library's texts ("en-US", "zh-CN", "ko-kr", ...). Unknown names are ignored.</summary>
        public void SetLang(string lang)
        {
            if (string.IsNullOrWhiteSpace(lang))
                return;
            try
            {
                _culture = CultureInfo.GetCultureInfo(lang);
            }
            catch (CultureNotFoundException)
            {
            }
        }

        /// <summary>True when the library texts should be Chinese.</summary>
        internal bool IsChinese => _culture.TwoLetterISOLanguageName == "zh";
    }
}
