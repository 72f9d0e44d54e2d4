/*
 * Looks up a public method by name through reflection and returns the Version from its
 * VersionAttribute; an overloaded name throws AmbiguousMatchException.
 */
namespace RENVATEC.Aurora.Core
{
    public class VersionHelper
    {



        /// <summary>
        /// 获取方法的版本号
        /// </summary>
        /// <param name="type"></param>
        /// <param name="methodName"></param>
        public static System.Version GetMethodVersion(System.Type type, string methodName)
        {
            var method = type.GetMethod(methodName);
            var attribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute(method, typeof(RENVATEC.Aurora.Core.VersionAttribute));
            return ((VersionAttribute)attribute).Version;
        }
    }

}
