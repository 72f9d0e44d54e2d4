/*
 * Finds this machine's IPv4 addresses and network adapters. Both address lists come from resolving
 * the machine's own host name through DNS and keeping only IPv4 entries, so they hold what the
 * resolver returns. GetIPv4NetworkInterfaces instead walks the adapter list directly.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// 获取本机IP、网口
    /// </summary>
    public class NetUtil
    {
        /// <summary>
        /// 获取本机IPv4列表
        /// </summary>
        /// <returns></returns>
        public static List<IPAddress> GetLocalIPv4List()
        {
            List<IPAddress> ips = new List<IPAddress>();
            String hostName = Dns.GetHostName();
            IPHostEntry localhost = Dns.GetHostEntry(hostName);
            foreach (IPAddress ipaddress in localhost.AddressList)
            {
                if (ipaddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    ips.Add(ipaddress);
                }
            }
            return ips;
        }

        /// <summary>
        /// 获取本机IPv4地址列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLocalIPv4Addresses()
        {
            List<String> ips = new List<string>();
            String hostName = Dns.GetHostName();
            IPHostEntry localhost = Dns.GetHostEntry(hostName);
            foreach (IPAddress ipaddress in localhost.AddressList)
            {
                if (ipaddress.AddressFamily == AddressFamily.InterNetwork)
                {
                    // The same filter as GetLocalIPv4List, but each address is stored as
                    // dotted-decimal text.
                    ips.Add(ipaddress.ToString());
                }
            }
            return ips;
        }

        /// <summary>
        /// 是不是本机IP
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static bool IsLocalIPv4Address(String ip)
        {
            // Exact string match, so text with leading zeros or spaces never matches; each call
            // does a fresh DNS lookup.
            return (GetLocalIPv4Addresses().Contains(ip));
        }

        /// <summary>
        /// 获取所有可用的IPV4网口
        /// </summary>
        /// <returns></returns>
        public static List<NetworkInterface> GetIPv4NetworkInterfaces()
        {
            List<NetworkInterface> properties = new List<NetworkInterface>();

            NetworkInterface[] networks = NetworkInterface.GetAllNetworkInterfaces();
            foreach(NetworkInterface n in networks)
            {
                // Keeps only Ethernet and Wi-Fi adapters. OperationalStatus is not checked.
                if (n .NetworkInterfaceType== NetworkInterfaceType.Ethernet || n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211)
                {
                    IPInterfaceProperties p = n.GetIPProperties();
                    foreach(UnicastIPAddressInformation u in p.UnicastAddresses)
                    {
                        if (u.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            properties.Add(n);
                            // Stops at the first IPv4 unicast address, so each adapter is added at
                            // most once.
                            break;
                        }
                    }
                }
            }
            return properties;
        }



    }
}
