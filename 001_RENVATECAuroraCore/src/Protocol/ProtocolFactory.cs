/*
 * Creates connections and picks the per-protocol-version implementations of the three command
 * groups, caching one object per group. ProtocalInfo keeps this state per instance and maps "1.0"
 * through "1.4", falling back to the 1.4 implementations for any other string. The static
 * ProtocolFactory keeps one shared state and maps only "1.1" to newer code, using the 1.0
 * implementations otherwise. In both, changing ProtocalVersion empties the cache, so a group
 * object fetched earlier keeps the old version's behaviour until it is fetched again. Each also
 * holds a MainConn that ResetConn releases and clears.
 */
using RENVATEC.Aurora.Core.Protocol.v1;
using RENVATEC.Aurora.Core.Protocol.v1_1;
using RENVATEC.Aurora.Core.Protocol.v1_2;
using RENVATEC.Aurora.Core.Protocol.v1_3;
using RENVATEC.Aurora.Core.Protocol.v1_4;
using System.Collections.Generic;
using System.Net.Sockets;


namespace RENVATEC.Aurora.Core.Protocol
{
    /// <summary>
    /// Instance counterpart of ProtocolFactory. Each object has its own version, group cache and
    /// MainConn, so several can coexist with different versions.
    /// </summary>
    internal class ProtocalInfo
    {
        /// <summary>
        /// Cache keyed by "Group1", "Group2" and "Group3", holding at most one implementation per
        /// group for the current version.
        /// </summary>
        Dictionary<string, object> groupTemp = new Dictionary<string, object>();
        Conn _MainConn;
        /// <summary>
        /// Starts at "1.0", so groups fetched before any version is set are the 1.0
        /// implementations.
        /// </summary>
        string version = "1.0";

        internal bool PushSign = false;
        internal bool PushSocketErrorSign = false;

        /// <summary>
        /// Builds a new Conn on every call and does not store it in MainConn. Any ProtocolType
        /// other than Tcp or Udp returns null.
        /// </summary>
        internal Conn GetConn(ProtocolType type)
        {
            switch (type)
            {
                case ProtocolType.Tcp: return new TcpConn();
                case ProtocolType.Udp: return new UdpConn();

                default:
                    break;
            }
            return null;
        }
        internal Conn MainConn
        {
            get
            {
                return _MainConn;
            }
            set
            {
                _MainConn = value;
            }
        }

        /// <summary>
        /// Closes, then disposes, then clears MainConn so later null checks see no connection.
        /// Nothing happens when it is already null.
        /// </summary>
        internal void ResetConn()
        {
            if (MainConn != null)
            {
                MainConn.Close();
                MainConn.Dispose();
                MainConn = null;
            }
        }

        /// <summary>
        /// 获取已经支持的通讯协议版本
        /// </summary>
        public string[] SupportedProtocol { get { return new string[] { "1.0" }; } }
        /// <summary>
        /// 设置或者获取当前设备协议
        /// </summary>
        public string ProtocalVersion
        {
            get
            {
                return this.version;
            }
            set
            {
                // Assigning the current version keeps the cache. Any other value clears it, so the
                // next GetGroupN call builds a fresh object for the new version.
                if (version == value) return;
                version = value;
                groupTemp.Clear();
            }
        }

        /// <summary>
        /// 获取“系统设置”API接口
        /// </summary>
        /// <returns></returns>
        public Group1 GetGroup1()
        {
            // A cache hit returns the existing instance, so repeated calls for the same version
            // share one object.
            if (groupTemp.ContainsKey("Group1"))
            {
                return (Group1)groupTemp["Group1"];
            }

            object g = null;
            // Version strings must match exactly. For example, "1.3" yields Group1ImplV1_3, while
            // "1.5" or "v1.3" takes the default branch and gets Group1ImplV1_4.
            switch (ProtocalVersion)
            {
                case "1.4":
                    g = new Group1ImplV1_4();
                    groupTemp.Add("Group1", g);
                    break;
                case "1.3":
                    g = new Group1ImplV1_3();
                    groupTemp.Add("Group1", g);
                    break;
                case "1.2":
                    g = new Group1ImplV1_2();
                    groupTemp.Add("Group1", g);
                    break;
                case "1.1":
                    g = new Group1ImplV1_1();
                    groupTemp.Add("Group1", g);
                    break;
                case "1.0":
                    g = new Group1Impl();
                    groupTemp.Add("Group1", g);
                    break;
                default: //如果没有匹配，使用默认模式
                    g = new Group1ImplV1_4();
                    groupTemp.Add("Group1", g);
                    break;
            }

            return (Group1)g;
        }
        /// <summary>
        /// 获取“硬件按键”API接口
        /// </summary>
        /// <returns></returns>
        public Group2 GetGroup2()
        {
            if (groupTemp.ContainsKey("Group2"))
            {
                return (Group2)groupTemp["Group2"];
            }

            object g = null;
            // Group 2 follows the same version mapping as GetGroup1, including the 1.4 fallback.
            switch (ProtocalVersion)
            {
                case "1.4":
                    g = new Group2ImplV1_4();
                    groupTemp.Add("Group2", g);
                    break;
                case "1.3":
                    g = new Group2ImplV1_3();
                    groupTemp.Add("Group2", g);
                    break;
                case "1.2":
                    g = new Group2ImplV1_2();
                    groupTemp.Add("Group2", g);
                    break;
                case "1.1":
                    g = new Group2ImplV1_1();
                    groupTemp.Add("Group2", g);
                    break;
                case "1.0":
                    g = new Group2Impl();
                    groupTemp.Add("Group2", g);
                    break;
                default: //如果没有匹配，使用默认模式
                    g = new Group2ImplV1_4();
                    groupTemp.Add("Group2", g);
                    break;
            }

            return (Group2)g;
        }
        /// <summary>
        /// 获取“布局”API接口
        /// </summary>
        /// <returns></returns>
        public Group3 GetGroup3()
        {
            if (groupTemp.ContainsKey("Group3"))
            {
                return (Group3)groupTemp["Group3"];
            }

            object g = null;
            // Group 3 follows the same mapping, so all three groups agree on a version until
            // ProtocalVersion changes.
            switch (ProtocalVersion)
            {
                case "1.4":
                    g = new Group3ImplV1_4();
                    groupTemp.Add("Group3", g);
                    break;
                case "1.3":
                    g = new Group3ImplV1_3();
                    groupTemp.Add("Group3", g);
                    break;
                case "1.2":
                    g = new Group3ImplV1_2();
                    groupTemp.Add("Group3", g);
                    break;
                case "1.1":
                    g = new Group3ImplV1_1();
                    groupTemp.Add("Group3", g);
                    break;
                case "1.0":
                    g = new Group3Impl();
                    groupTemp.Add("Group3", g);
                    break;
                default: //如果没有匹配，使用默认模式
                    g = new Group3ImplV1_4();
                    groupTemp.Add("Group3", g);
                    break;
            }


            return (Group3)g;
        }
    }




    /// <summary>
    /// Static form of ProtocalInfo. Its version, group cache and MainConn are shared by every
    /// caller.
    /// </summary>
    internal static class ProtocolFactory
    {
        /// <summary>
        /// Same as ProtocalInfo.GetConn: a new connection per call, or null for an unsupported
        /// ProtocolType.
        /// </summary>
        internal static Conn GetConn(ProtocolType type)
        {
            switch (type)
            {
                case ProtocolType.Tcp: return new TcpConn();
                case ProtocolType.Udp: return new UdpConn();

                default:
                    break;
            }
            return null;
        }
        internal static Conn MainConn
        {
            get;
            set;
        }
        internal static bool InitSign
        {
            get;
            set;
        } = false;
        /// <summary>
        /// Unlike ProtocalInfo.ResetConn, this disposes MainConn without a separate Close call
        /// before clearing it.
        /// </summary>
        static internal void ResetConn()
        {
            if (MainConn != null)
            {
                MainConn.Dispose();
                MainConn = null;
            }
        }

        /// <summary>
        /// One cache for all callers, emptied only when ProtocalVersion changes.
        /// </summary>
        static Dictionary<string, object> groupTemp = new Dictionary<string, object>();
        private static string version = "1.0";

        /// <summary>
        /// 获取已经支持的通讯协议版本
        /// </summary>
        public static string[] SupportedProtocol { get { return new string[] { "1.0" }; } }
        /// <summary>
        /// 设置或者获取当前设备协议
        /// </summary>
        public static string ProtocalVersion
        {
            get
            {
                return version;
            }
            set
            {
                // An unchanged version keeps the shared cache. A new one clears it for every
                // caller at once.
                if (version == value) return;
                version = value;
                groupTemp.Clear();
            }
        }


        /// <summary>
        /// 获取系统设置
        /// </summary>
        /// <returns></returns>
        public static Group1 GetGroup1()
        {
            if (groupTemp.ContainsKey("Group1"))
            {
                return (Group1)groupTemp["Group1"];
            }

            object g = null;
            // Only "1.1" selects a newer implementation here. "1.0" and any other string,
            // including "1.4", yield Group1Impl.
            switch (ProtocalVersion)
            {
                case "1.1":
                    g = new Group1ImplV1_1();
                    groupTemp.Add("Group1", g);
                    break;
                case "1.0":
                    g = new Group1Impl();
                    groupTemp.Add("Group1", g);
                    break;

                default: //如果没有匹配，使用默认模式
                    g = new Group1Impl();
                    groupTemp.Add("Group1", g);
                    break;
            }

            return (Group1)g;
        }
        /// <summary>
        /// 获取按键功能
        /// </summary>
        /// <returns></returns>
        public static Group2 GetGroup2()
        {
            if (groupTemp.ContainsKey("Group2"))
            {
                return (Group2)groupTemp["Group2"];
            }

            object g = null;
            // Same mapping for group 2: "1.1" gives Group2ImplV1_1, and everything else gives
            // Group2Impl.
            switch (ProtocalVersion)
            {
                case "1.1":
                    g = new Group2ImplV1_1();
                    groupTemp.Add("Group2", g);
                    break;
                case "1.0":
                    g = new Group2Impl();
                    groupTemp.Add("Group2", g);
                    break;

                default: //如果没有匹配，使用默认模式
                    g = new Group2Impl();
                    groupTemp.Add("Group2", g);
                    break;
            }

            return (Group2)g;
        }
        /// <summary>
        /// 获取布局API
        /// </summary>
        /// <returns></returns>
        public static Group3 GetGroup3()
        {
            if (groupTemp.ContainsKey("Group3"))
            {
                return (Group3)groupTemp["Group3"];
            }

            object g = null;
            // Same mapping for group 3: "1.1" gives Group3ImplV1_1, and everything else gives
            // Group3Impl.
            switch (ProtocalVersion)
            {
                case "1.1":
                    g = new Group3ImplV1_1();
                    groupTemp.Add("Group3", g);
                    break;
                case "1.0":
                    g = new Group3Impl();
                    groupTemp.Add("Group3", g);
                    break;

                default: //如果没有匹配，使用默认模式
                    g = new Group3Impl();
                    groupTemp.Add("Group3", g);
                    break;
            }

            return (Group3)g;
        }
    }
}
