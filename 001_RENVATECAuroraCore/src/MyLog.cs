/*
 * Appends timestamped lines to daily text files under the log directory from StaticFileConfig, one
 * file per log type and level. The public Logger_ methods choose a level and pass to one of two
 * WriteLog overloads, for messages or for exceptions. Both take a shared lock, pick the directory,
 * create it when missing and append one line. A failed write is swallowed and not reported to the
 * caller.
 */
using System;
using System.Runtime.InteropServices;
using RENVATEC.Aurora.Core;

using System.IO;
using System.Timers;

namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// 日志
    /// </summary>
    public class MyLog
    {
        /// <summary>
        /// Shared by both overloads and kept across calls. It is assigned only on Windows, so on
        /// other systems it stays empty and every write returns early.
        /// </summary>
        private static string LogPath = string.Empty;
        /// <summary>
        /// Keeps one call's LogPath choice and file append from interleaving with another call.
        /// </summary>
        private static object lockObj = new object();

        private static readonly string DateFormat = "yyyy-MM-dd HH:mm:ss";

        private static void WriteLog(Exception ex, Level lev ,LogType type)
        {
            lock (lockObj)
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    switch (type)
                    {
                        case LogType.PCClient:
                            LogPath = StaticFileConfig.SystemLogPath;
                            break;
                        case LogType.SDK:
                            // SDK entries go to an SDK subfolder; a LogType not listed here keeps
                            // whatever LogPath the previous call set.
                            LogPath = StaticFileConfig.SystemLogPath + "SDK\\";
                            break;
                        default:
                            break;
                    }
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {

                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {

                }
                try
                {
                    if (LogPath == string.Empty)
                    {
                        return;
                    }
                    if (!Directory.Exists(LogPath))
                    {
                        Directory.CreateDirectory(LogPath);
                    }
                    // The name is the date as yyyyMMdd, then the type, "LOG-" and the level, e.g.
                    // yyyyMMddSDKLOG-ERROR.txt. The file opens in append mode, so each day starts
                    // a new file.
                    StreamWriter sw = new StreamWriter(LogPath + DateTime.Now.Date.ToString("yyyyMMdd").Trim() + type.ToString() +"LOG-"+lev.ToString()+ ".txt", true);
                    // Line layout: timestamp, [level], source, failing method and stack trace
                    // separated by commas, then a bar and the message.
                    sw.WriteLine(DateTime.Now.ToString(DateFormat) + String.Format(" [{0}] {1},{2},{3}|{4}", lev, ex.Source, ex.TargetSite.ToString(), ex.StackTrace, ex.Message));
                    sw.Close();
                }
                catch (Exception)
                {

                }
            }
        }

        private static void WriteLog(String msg,Level lev,LogType type)
        {
            lock (lockObj)
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    switch (type)
                    {
                        case LogType.PCClient:
                            LogPath = StaticFileConfig.SystemLogPath;
                            break;
                        case LogType.SDK:
                            LogPath = StaticFileConfig.SystemLogPath + "SDK\\";
                            break;
                        default:
                            break;
                    }
                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
                {

                }
                else if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {

                }

                try
                {
                    if (LogPath == string.Empty)
                    {
                        return;
                    }
                    if (!Directory.Exists(LogPath))
                    {
                        Directory.CreateDirectory(LogPath);
                    }
                    StreamWriter sw = new StreamWriter(LogPath + DateTime.Now.Date.ToString("yyyyMMdd").Trim() + type.ToString() + "LOG-" + lev.ToString() + ".txt", true);
                    sw.WriteLine(DateTime.Now.ToString(DateFormat) + String.Format(" [{0}] ",lev) + msg);
                    sw.Close();
                }
                catch (Exception)
                {

                }
            }
        }


        /// <summary>
        /// Debug messages are discarded for every type.
        /// </summary>
        public static void Logger_Debug(String msg, LogType type)
        {
        }

        public static void Logger_Info(String msg, LogType type)
        {
            WriteLog(msg,Level.INFO, type);
        }

        public static void Logger_Warn(String msg, LogType type)
        {
            WriteLog(msg,Level.WARN, type);
        }

        /// <summary>
        /// Without a type, errors go to the PCClient log.
        /// </summary>
        public static void Logger_Error(Exception ex, LogType type = LogType.PCClient)
        {
            WriteLog(ex,Level.ERROR, type);
        }

        public static void Logger_Error(String msg, LogType type = LogType.PCClient)
        {
            WriteLog(msg,Level.ERROR, type);
        }

        public static void Logger_Fatal(String msg, LogType type)
        {
            WriteLog(msg,Level.FATAL, type);
        }
    }
}
