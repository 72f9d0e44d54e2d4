/*
 * Checks IPv4 settings given as text: the address format, whether a subnet mask has contiguous one
 * bits, and whether an address and a gateway fall in the same subnet. CheckNetWork parses its
 * input without checking it, so the input should pass CheckIP and CheckMask first.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 数据效验工具类
    /// </summary>
    public class ValidateUtil
    {
        /// <summary>
        /// 检查指定的ip是否合法
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool CheckIP(string ip)
        {
            var regex = @"^((2[0-4]\d|25[0-5]|[01]?\d\d?)\.){3}(2[0-4]\d|25[0-5]|[01]?\d\d?)$";
            return Regex.IsMatch(ip, regex);
        }

        /// <summary>
        /// 检查子网掩码是否合法
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        public static bool CheckMask(string mask)
        {
            var maskArr = mask.Split('.');
            if (maskArr.Length != 4)
                return false;
            var flag = false;
            for (var i = 0; i < maskArr.Length; i++)
            {
                int tmp;
                if (!int.TryParse(maskArr[i], out tmp))
                    return false;
                if (tmp < 0 || tmp > 255)
                    return false;
                if (flag)
                {
                    if (tmp != 0)
                        return false;
                    continue;
                }
                for (var j = 7; j >= 0; j--)
                {
                    var num = tmp >> j & 1;
                    if (num == 0)
                    {
                        flag = true;
                        continue;
                    }
                    if (flag)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检查指定的IP，子网掩码和网关是否位于同一个网络
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="mask"></param>
        /// <param name="gateway"></param>
        /// <returns></returns>
        public static bool CheckNetWork(string ip, string mask, string gateway)
        {
            var infos = ip.Split('.');
            var masks = mask.Split('.');
            var gates = gateway.Split('.');
            var netInfo = new List<int>();
            var netGate = new List<int>();
            for (var i = 0; i < infos.Length; i++)
            {
                netInfo.Add(int.Parse(infos[i]) & int.Parse(masks[i]));
                netGate.Add(int.Parse(gates[i]) & int.Parse(masks[i]));
            }
            return String.Join(".", netInfo.ToArray()) == String.Join(".", netGate.ToArray()) ? true : false;
        }
    }
}
