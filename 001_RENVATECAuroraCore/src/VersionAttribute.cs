/*
 * Attribute that tags a class or method with the protocol version where it first appears. The
 * version text is parsed into a System.Version, and an optional description is kept alongside it.
 */
using System;

namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// 协议版本特性：标记类或方法从哪个协议版本开始存在
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    class VersionAttribute : Attribute
    {
        /// <summary>
        /// 版本号，未给出时为 null
        /// </summary>
        public System.Version Version { get; }

        /// <summary>
        /// 描述
        /// </summary>
        public string Desc { get; }

        public VersionAttribute(string version) : this(version, null) { }

        public VersionAttribute(string version, string desc)
        {
            // A null version stays null. Any other text is parsed by System.Version, so text such
            // as "1" or "a.b" throws from the attribute constructor.
            Version = version == null ? null : new System.Version(version);
            Desc = desc;
        }
    }
}
