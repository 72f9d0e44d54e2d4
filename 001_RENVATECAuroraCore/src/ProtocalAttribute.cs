/*
 * Attribute that marks a class or method with a version, a description and a group byte and
 * command byte; the shorter constructors leave the bytes at zero and the description null.
 */
using System;

namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// Each target may carry at most one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]
    class ProtocalAttribute : VersionAttribute
    {
        public Byte GroupID { get; set; }
        public Byte CmdID { get; set; }
        public ProtocalAttribute(string version, Byte groupid, Byte cmdid, string desc) : base(version, desc)
        {
            GroupID = groupid;
            CmdID = cmdid;
        }
        public ProtocalAttribute(string version, Byte groupid, Byte cmdid) : this(version, groupid, cmdid, null) { }
        public ProtocalAttribute(string version) : this(version, default, default, null) { }
        public ProtocalAttribute() : this(null, default, default, null) { }

    }
}
