using System;
using System.IO;
using System.Net;

namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// 搜索目标设置：SearchDevice 的查询默认发往组播组 Cmd.Multi_IP:Multi_Port，
    /// 设置后改发到指定地址（如本机上的设备替身）。
    /// </summary>
    internal static class DiscoveryConf
    {
        /// <summary>
        /// Beside timeout.conf; a line "target=127.0.0.1:19875" sets the target, other lines are
        /// skipped, and a later target line overrides an earlier one.
        /// </summary>
        private static readonly string ConfPath = Path.Combine(StaticFileConfig.SystemConfigPath, "discovery.conf");

        /// <summary>
        /// The environment variable, when set, wins over the file.
        /// </summary>
        private const string EnvName = "AURORA_DISCOVERY_TARGET";

        /// <summary>
        /// Read on every search, so a change applies to the next one. Returns null when neither
        /// the variable nor the file sets a target; a malformed value throws. The port must differ
        /// from Cmd.Multi_Port, which SearchDevice binds locally.
        /// </summary>
        public static IPEndPoint GetTarget()
        {
            string value = Environment.GetEnvironmentVariable(EnvName);
            if (string.IsNullOrEmpty(value) && File.Exists(ConfPath))
            {
                foreach (string line in File.ReadAllLines(ConfPath))
                {
                    if (line.StartsWith("target="))
                    {
                        value = line.Substring("target=".Length).Trim();
                    }
                }
            }
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            int index = value.LastIndexOf(':');
            return new IPEndPoint(IPAddress.Parse(value.Substring(0, index)), int.Parse(value.Substring(index + 1)));
        }
    }
}
