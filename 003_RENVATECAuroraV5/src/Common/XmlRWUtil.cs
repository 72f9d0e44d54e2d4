using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 本地文件读写：辅助线设置、设备备份/导入文件、模板导入导出文件、预设模板、语言字典。
    /// </summary>
    public static class XmlRWUtil
    {
        /// <summary>
        /// 辅助线设置文件（Config\CanvasLines.xml：root/Hlinage、root/Vlinage）
        /// </summary>
        private static string CanvasLinesFile
        {
            get { return Path.Combine(StaticFileConfig.SystemConfigPath, "CanvasLines.xml"); }
        }

        /// <summary>
        /// 预设模板目录（Resources\presetTemp）
        /// </summary>
        private static string PresetTempPath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "presetTemp"); }
        }

        /// <summary>
        /// 辅助线数量的默认值（1 = 不分割，无辅助线）；数量用作除数，不能小于 1
        /// </summary>
        private const int DefaultLinage = 1;

        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp" };

        private static int ParseLinage(string value)
        {
            int n;
            return int.TryParse(value, out n) && n >= 1 ? n : DefaultLinage;
        }

        /// <summary>
        /// 设备语言字典文件名前缀：{ip}-2-
        /// </summary>
        private static string LanguageDicPrefix(string boxIp)
        {
            return boxIp + "-2-";
        }

        #region 辅助线设置

        /// <summary>
        /// 读取画布辅助线数量（水平，垂直）
        /// </summary>
        public static (int, int) ReadXml()
        {
            int hlinage = DefaultLinage;
            int vlinage = DefaultLinage;
            try
            {
                if (File.Exists(CanvasLinesFile))
                {
                    XElement root = XElement.Load(CanvasLinesFile);
                    hlinage = ParseLinage((string)root.Element("Hlinage"));
                    vlinage = ParseLinage((string)root.Element("Vlinage"));
                }
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
            }
            return (hlinage, vlinage);
        }

        /// <summary>
        /// 保存画布辅助线数量（水平，垂直）
        /// </summary>
        public static void WriteXml(string hlinage, string vlinage)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(CanvasLinesFile));
                new XElement("root",
                    new XElement("Hlinage", ParseLinage(hlinage)),
                    new XElement("Vlinage", ParseLinage(vlinage))).Save(CanvasLinesFile);
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
            }
        }

        #endregion

        #region 设备备份/导入

        /// <summary>
        /// 备份文件中包含的内容（信源配置，模板，系统设置）
        /// </summary>
        public static (bool, bool, bool) GetImportSupportType(string path)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 在线设备导入：由备份文件生成下发给设备的数据（AuroraSDK.ImportSystemConfigService）
        /// </summary>
        public static byte[] SysBoxImportOnline(bool inputset, bool tempset, bool sysset, string path)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 离线设备导入：把备份文件读入设备的本地缓存
        /// </summary>
        public static void SysBoxImportOffline(bool inputset, bool tempset, bool sysset, string boxIp, string path)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 离线设备备份：把设备的本地缓存导出到文件
        /// </summary>
        public static bool SysBoxInfoExport(bool inputset, bool tempset, bool sysset, string boxIp, string path)
        {
            throw new NotImplementedException("TODO: fill");
        }

        #endregion

        #region 模板导入/导出

        /// <summary>
        /// 读取模板导出文件
        /// </summary>
        public static SysBoxInfoCache TemplatesImport(string path)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 由模板导出文件生成导入数据（key：文件中的模板ID，value：设备上的模板ID）
        /// </summary>
        public static byte[] TemplatesImport(Dictionary<int, int> leftToRightTemps, string path)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 离线设备：把缓存中的模板导出到文件
        /// </summary>
        public static bool TemplatesExport(byte[] templeteIds, string boxIp, string path)
        {
            throw new NotImplementedException("TODO: fill");
        }

        #endregion

        #region 预设模板

        /// <summary>
        /// 把设备缓存中的模板转换为预设模板文件对象
        /// </summary>
        public static Aurora1600_4K GetSerializeObjecttemps(byte[] templeteIds, string boxIp)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 把预设模板文件对象转换为设备缓存（Templetes 及其元素）
        /// </summary>
        public static SysBoxInfoCache GetDeviceSerializeTemps(Aurora1600_4K aurora1600_4K)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 预设模板的下发数据（AuroraSDK.ApplyDefaultTemplete）
        /// </summary>
        public static byte[] GetPresetTempDatas(string boxIp, byte presetId)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 缓存模板的下发数据
        /// </summary>
        public static byte[] GetTempDatas(SysBoxInfoCache sysBoxInfo, int templeteId)
        {
            throw new NotImplementedException("TODO: fill");
        }

        #endregion

        #region 文件/图片

        /// <summary>
        /// 目录中的图片文件名
        /// </summary>
        public static List<string> GetFilesImaged(string path)
        {
            var files = new List<string>();
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
                return files;
            foreach (string file in Directory.GetFiles(path))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ImageExtensions.Contains(ext))
                    files.Add(Path.GetFileName(file));
            }
            files.Sort(StringComparer.OrdinalIgnoreCase);
            return files;
        }

        /// <summary>
        /// 读取图片文件
        /// </summary>
        public static byte[] GetImageToBytes(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return null;
            return File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// 保存预设模板预览图（Resources\presetTemp）
        /// </summary>
        public static void SaveBytesToImage(string fileName, byte[] imgBytes)
        {
            if (string.IsNullOrEmpty(fileName) || imgBytes == null)
                return;
            Directory.CreateDirectory(PresetTempPath);
            File.WriteAllBytes(Path.Combine(PresetTempPath, fileName), imgBytes);
        }

        /// <summary>
        /// 删除文件（存在时）
        /// </summary>
        public static void DelectFile(string path)
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
                File.Delete(path);
        }

        #endregion

        #region 语言字典

        /// <summary>
        /// 语言字典文件中的字典名称
        /// </summary>
        public static string GetLanguageDic(string path)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 保存设备的语言字典（{ip}-2-{dicName}，SystemCulturePath）
        /// </summary>
        public static void SaveLanguageDic(byte[] datas, string dicName, string boxIp)
        {
            if (datas == null || string.IsNullOrEmpty(dicName) || string.IsNullOrEmpty(boxIp))
                return;
            // 每台设备只保留一个自定义语言字典
            DelectLanguageDic(boxIp);
            Directory.CreateDirectory(StaticFileConfig.SystemCulturePath);
            File.WriteAllBytes(Path.Combine(StaticFileConfig.SystemCulturePath, LanguageDicPrefix(boxIp) + dicName), datas);
        }

        /// <summary>
        /// 删除设备的语言字典
        /// </summary>
        public static void DelectLanguageDic(string boxIp)
        {
            if (string.IsNullOrEmpty(boxIp) || !Directory.Exists(StaticFileConfig.SystemCulturePath))
                return;
            foreach (string file in Directory.GetFiles(StaticFileConfig.SystemCulturePath, LanguageDicPrefix(boxIp) + "*"))
            {
                try
                {
                    File.Delete(file);
                }
                catch (Exception ex)
                {
                    MyLog.Logger_Error(ex, LogType.PCClient);
                }
            }
        }

        #endregion
    }
}
