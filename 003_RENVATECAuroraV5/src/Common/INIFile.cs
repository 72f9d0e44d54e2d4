/*
 * Reads single values from an INI file. Every call scans the whole file line by line, with no
 * caching. IniReadValue remembers the most recent section header, skips lines outside the
 * requested section, and returns the value of the first matching key. A missing path, a missing
 * file or a read error gives an empty string, the same as a missing key.
 */
using System;
using System.IO;
using System.Text;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// INI 文件读写（纯托管实现）。
    /// Section and key names are matched without regard to case, as GetPrivateProfileString does;
    /// ';' and '#' start comment lines; values are trimmed and may be enclosed in double quotes.
    /// </summary>
    public class INIFile
    {
        private readonly string path;

        public INIFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// 读取 INI 文件中的值，文件、节或键不存在时返回空字符串。
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return string.Empty;

            string[] lines;
            try
            {
                // The whole file is read on every call. I/O and access errors are treated like a
                // missing key rather than thrown.
                lines = File.ReadAllLines(path, Encoding.Default);
            }
            catch (IOException)
            {
                return string.Empty;
            }
            catch (UnauthorizedAccessException)
            {
                return string.Empty;
            }

            string current = null;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                    continue;
                if (line[0] == '[')
                {
                    int end = line.IndexOf(']');
                    // A header without a closing bracket, such as "[Main", clears the current
                    // section, so the keys after it are ignored until the next valid header.
                    current = end > 0 ? line.Substring(1, end - 1).Trim() : null;
                    continue;
                }
                if (current == null || !string.Equals(current, Section, StringComparison.OrdinalIgnoreCase))
                    continue;
                int eq = line.IndexOf('=');
                // A line with no '=' or starting with '=' has no key name and is skipped.
                if (eq <= 0)
                    continue;
                string name = line.Substring(0, eq).Trim();
                if (!string.Equals(name, Key, StringComparison.OrdinalIgnoreCase))
                    continue;
                string value = line.Substring(eq + 1).Trim();
                // Example: a stored value of "a b" (with the quotes) is returned as a b, while a
                // lone " is kept, because both ends must be quotes.
                if (value.Length >= 2 && value[0] == '"' && value[value.Length - 1] == '"')
                    value = value.Substring(1, value.Length - 2);
                // The first match wins; later duplicates of the key in the same section are never
                // reached.
                return value;
            }
            return string.Empty;
        }
    }
}
