// Stand-in (replacement) for the maker's RENVATEC.HDControl library, written from its callers.
using System.Windows;

namespace RENVATEC.HDControl.Tools
{
    /// <summary>Looks up strings in the application's (language) resource dictionaries.</summary>
    public static class ResourceHelper
    {
        /// <summary>Returns the string resource under <paramref name="key"/>, or the key itself when none exists.</summary>
        public static string GetString(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            return Application.Current?.TryFindResource(key) as string ?? key;
        }
    }
}
