/*
 * Computes every application path once, in a static constructor that runs on first access to any
 * member. Cache paths sit under the user's ApplicationData folder; the rest sit under the
 * application base directory and end in a backslash, so callers such as MyLog and TimeoutMap
 * append file names directly. Only the base, culture, config, log and cache temp directories are
 * created. If creation fails, every access throws TypeInitializationException for the rest of the
 * process.
 */
using System;
using System.IO;

namespace RENVATEC.Aurora.Core
{
    /// <summary>
    /// 定义系统目录相关常量
    /// </summary>
    public class StaticFileConfig
    {
        public static string CompanyName ;
        public static string CompanyShortName;
        public static string ProductName;
        public static string ProductShortName;

        public static string SystemCachePath;
        public static string SystemCacheDataPath;


        public static string SystemCacheTempPath;

        public static string SystemApplicationResource;

        /// <summary>
        /// 系统基础路径
        /// </summary>
        public static string SystemBasePath;

        public static string SystemCulturePath;

        public static string SystemSkinPath;

        public static string SystemConfigPath;

        public static string SystemLibsPath;

        /// <summary>
        /// 日志的路径
        /// </summary>
        public static string SystemLogPath;

        /// <summary>
        /// 字体的路径
        /// </summary>
        public static string SystemTTFPath;

        /// <summary>
        /// SDK的路径
        /// </summary>
        public static string SystemSDKPath;


        static StaticFileConfig()
        {
             CompanyName = "RENVATEC";
     CompanyShortName = "RENVATEC";
     ProductName = "Aurora4K-1600";
      ProductShortName = "Aurora";

            SystemCachePath = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),CompanyShortName),ProductShortName);
            SystemCacheDataPath = Path.Combine(SystemCachePath,"Data\\");
            SystemCacheTempPath = Path.Combine(SystemCachePath, "Temp\\");

       SystemApplicationResource = "pack://application:,,,"; 
            // The application's install folder, not the working directory.
            SystemBasePath = AppDomain.CurrentDomain.BaseDirectory;

          SystemCulturePath = Path.Combine(SystemBasePath ,"Langs\\");
            SystemSkinPath = Path.Combine(SystemBasePath, "Skin\\");
            SystemConfigPath = Path.Combine(SystemBasePath, "Config\\");
            SystemLibsPath = Path.Combine(SystemBasePath, "Libs\\");
            // The fields are writable, and MyLog reads this one on every write, so reassigning it
            // redirects later log files.
            SystemLogPath = Path.Combine(SystemBasePath, "log\\");        
            SystemTTFPath = Path.Combine(SystemBasePath, "Resources\\TTF\\");
            SystemSDKPath = Path.Combine(SystemBasePath, "SDK\\");
            CreateNotExistDirectory(SystemBasePath);

            CreateNotExistDirectory(SystemCulturePath);
            CreateNotExistDirectory(SystemConfigPath);
            CreateNotExistDirectory(SystemLogPath);
            CreateNotExistDirectory(SystemCacheTempPath);
        }

        /// <summary>
        /// CreateDirectory also builds any missing parent folders.
        /// </summary>
        public static void CreateNotExistDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }
    }


}
