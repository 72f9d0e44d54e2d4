using RENVATEC.Aurora.Core.Entity;
using System;
using System.Collections.Generic;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 本地文件读写：辅助线设置、设备备份/导入文件、模板导入导出文件、预设模板、语言字典。
    /// </summary>
    public static class XmlRWUtil
    {
        #region 辅助线设置

        /// <summary>
        /// 读取画布辅助线数量（水平，垂直）
        /// </summary>
        public static (int, int) ReadXml()
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 保存画布辅助线数量（水平，垂直）
        /// </summary>
        public static void WriteXml(string hlinage, string vlinage)
        {
            throw new NotImplementedException("TODO: fill");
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
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 读取图片文件
        /// </summary>
        public static byte[] GetImageToBytes(string fileName)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 保存预设模板预览图（Resources\presetTemp）
        /// </summary>
        public static void SaveBytesToImage(string fileName, byte[] imgBytes)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 删除文件（存在时）
        /// </summary>
        public static void DelectFile(string path)
        {
            throw new NotImplementedException("TODO: fill");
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
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 删除设备的语言字典
        /// </summary>
        public static void DelectLanguageDic(string boxIp)
        {
            throw new NotImplementedException("TODO: fill");
        }

        #endregion
    }
}
