/*
 * Process-wide language setting: a culture name, zh-CN until a caller replaces it.
 */
namespace RENVATEC.Aurora.Core
{
    public class ConfigHelper
    {
        public static string Lang { get; set;} = "zh-CN";
    }


}
