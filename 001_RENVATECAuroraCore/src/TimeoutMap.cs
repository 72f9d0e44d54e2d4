/*
 * Holds timeout values per command, read from timeout.conf in the config directory on first use.
 * Each line is key=value. GetTimeout builds a key from group id, command id and an optional extra
 * number. If that key is absent, it falls back to a "default" entry, then to the caller's Default,
 * then to DefaultTimeOut.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using RENVATEC.Aurora.Core;

namespace RENVATEC.Aurora.Core
{
    internal static class TimeoutMap
    {
        private static readonly string ConfPath = StaticFileConfig.SystemConfigPath + "\\timeout.conf";
        private static readonly string ConfPathDebug = StaticFileConfig.SystemConfigPath + "\\timeoutDebug.conf";
        private static Dictionary<string, int> Values = new Dictionary<string, int>();

        public static int DefaultTimeOut = 10000;

        static TimeoutMap()
        {
           loadTimeoutConf();
        } 

        public static void loadTimeoutConf()
        {
            Values.Clear();
            // Clearing first makes a reload replace earlier values; a missing file leaves the map
            // empty.
            if (!System.IO.File.Exists(ConfPath)) return;
            using (FileStream fs = new FileStream(ConfPath, FileMode.Open))
            {
                LoadTimeoutConf(fs);
            }
        }

        public static void LoadTimeoutConf(Stream stream)
        {
            try
            {
                // Disposing the reader also closes the stream. A line with no '=' or a non-numeric
                // value throws, and the catch ends the load there, keeping the lines read so far.
                using (StreamReader sr = new StreamReader(stream, Encoding.UTF8))
                {
                    string line;
                    while (((line = sr.ReadLine()) != null))
                    {
                        if (line.Length >= 3 && !line.StartsWith("#") && !line.StartsWith("//"))
                        {
                            //1000-0x00=1234
                            var index = line.IndexOf('=');
                            // The key is not trimmed, so a space before '=' becomes part of it and
                            // GetTimeout's keys will not match.
                            var key = line.Substring(0, index);
                            var value = Int32.Parse(line.Substring(index + 1));
                            if (Values.ContainsKey(key))
                                Values[key] = value;
                            else
                                Values.Add(key, value);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.SDK);
            }
        }

        public static int GetTimeout(int gid, int cid,  int ps =-1,int Default =-1)
        {
            int value = DefaultTimeOut;
            // gid in decimal, cid as two uppercase hex digits: gid 16, cid 10, ps 3 gives
            // "16-0x0A-3". A ps of -1 omits the suffix.
            string key = gid.ToString() + "-0x" + cid.ToString("X2");
            if(ps != -1)
                 key = key +"-"+  ps.ToString();
            if (!Values.TryGetValue(key, out value))
            {
                //默认配置
                if (!Values.TryGetValue("default", out value))
                {
                // 无默认配置
                    if (Default != -1) {
                        value = Default; } else {
                        value = DefaultTimeOut; }
                }
            }
            return value;
         }

    

    }


}
