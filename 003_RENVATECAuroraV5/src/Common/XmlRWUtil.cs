/*
 * Handles the client's local files: canvas guide-line counts, device backup files, template export
 * files, preset templates and device language dictionaries. Most entry points work on a per-device
 * SysBoxInfoCache fetched from PublicSet by box IP. BuildAurora turns its templates and their
 * elements into an Aurora1600_4K layout, and GetDeviceSerializeTemps turns a layout back into a
 * cache. The To* helpers map the fields of each window and clock. Template IDs below 16 are custom
 * templates and IDs from 16 up are presets, and the offline import keeps that split. Many methods
 * log failures and return null, false or an empty result instead of throwing.
 */
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;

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
            // The path is resolved on every access, so a later change to
            // StaticFileConfig.SystemConfigPath applies to later reads and writes.
            get { return Path.Combine(StaticFileConfig.SystemConfigPath, "CanvasLines.xml"); }
        }

        /// <summary>
        /// 预设模板目录（Resources\presetTemp）
        /// </summary>
        private static string PresetTempPath
        {
            // The path is relative to the application's base directory, not the current working
            // directory.
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources", "presetTemp"); }
        }

        /// <summary>
        /// 辅助线数量的默认值（1 = 不分割，无辅助线）；数量用作除数，不能小于 1
        /// </summary>
        private const int DefaultLinage = 1;

        /// <summary>
        /// 预设模板的起始ID（0-15 自定义模板，16 起为预设模板）
        /// </summary>
        private const byte PresetTempleteIdStart = 16;

        /// <summary>
        /// 语言字典中保存字典名称的字符串资源
        /// </summary>
        private const string LanguageNameKey = "LanguageName";

        /// <summary>
        /// GetFilesImaged compares these against lower-cased extensions, so every entry here must
        /// stay lower case.
        /// </summary>
        private static readonly string[] ImageExtensions = { ".jpg", ".jpeg", ".png", ".bmp" };

        private static int ParseLinage(string value)
        {
            int n;
            // Example: "4" gives 4, while "0", "-2", "abc" or null give DefaultLinage 1, so the
            // count is always usable as a divisor.
            return int.TryParse(value, out n) && n >= 1 ? n : DefaultLinage;
        }

        /// <summary>
        /// 设备语言字典文件名前缀：{ip}-2-
        /// </summary>
        private static string LanguageDicPrefix(string boxIp)
        {
            // Must match the file name format of App.CustomLangFileName, because App.AddLang looks
            // for files saved with this prefix.
            return boxIp + "-2-";
        }

        #region 辅助线设置

        /// <summary>
        /// 读取画布辅助线数量（水平，垂直）
        /// </summary>
        public static (int, int) ReadXml()
        {
            // Both counts start at 1 and stay there when the file is missing, unreadable, or holds
            // unusable values.
            int hlinage = DefaultLinage;
            int vlinage = DefaultLinage;
            try
            {
                if (File.Exists(CanvasLinesFile))
                {
                    XElement root = XElement.Load(CanvasLinesFile);
                    // A missing element casts to a null string, which ParseLinage turns into the
                    // default.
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
                // The Config directory is created first, so Save does not fail when it does not
                // exist yet.
                Directory.CreateDirectory(Path.GetDirectoryName(CanvasLinesFile));
                // The values pass through ParseLinage, so invalid input is stored as 1 and a later
                // ReadXml returns exactly what was written.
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
            // The tuple order is input sources, layout, system. A missing or unreadable file
            // reports all three as absent.
            DeviceBackup backup = ReadBackup(path);
            if (backup == null)
                return (false, false, false);
            return (backup.InputSources != null, backup.Layout != null, backup.System != null);
        }

        /// <summary>
        /// 在线设备导入：由备份文件生成下发给设备的数据（AuroraSDK.ImportSystemConfigService）
        /// </summary>
        public static byte[] SysBoxImportOnline(bool inputset, bool tempset, bool sysset, string path)
        {
            try
            {
                // Unselected sections are set to null only on this freshly read object; the backup
                // file on disk is not changed.
                DeviceBackup backup = ReadBackup(path);
                if (backup == null)
                    return null;
                // 只保留选中的部分，未选中的部分为 null，序列化时不出现
                if (!inputset)
                    backup.InputSources = null;
                if (!tempset)
                    backup.Layout = null;
                if (!sysset)
                    backup.System = null;
                // The result is serialized in memory for sending, not written back to any file.
                return XmlSerializeBytes(backup);
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
                return null;
            }
        }

        /// <summary>
        /// 离线设备导入：把备份文件读入设备的本地缓存
        /// </summary>
        public static void SysBoxImportOffline(bool inputset, bool tempset, bool sysset, string boxIp, string path)
        {
            try
            {
                // Edits the SysBoxInfoCache returned for boxIp in place; nothing here saves it
                // anywhere else.
                SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(boxIp);
                DeviceBackup backup = ReadBackup(path);
                // Without a cache for this device or a readable backup, the import does nothing
                // and logs nothing.
                if (cache == null || backup == null)
                    return;

                // 系统设置（不含网络参数与设备身份 box）
                if (sysset && backup.System != null)
                {
                    // A missing SystemConfig is first created around the cache's own boxInfo, and
                    // only then are the selected settings copied into it.
                    if (cache.SysConfig == null)
                        cache.SysConfig = new SystemConfig { box = cache.boxInfo };
                    SystemConfig sys = cache.SysConfig;
                    SystemConfig src = backup.System;
                    // 自定义语言的字典不在备份里：本设备没有自定义语言时保持原语言
                    if (src.languageType != LanguageType.CUSTOM || !string.IsNullOrEmpty(sys.CustomLanguageName))
                        sys.languageType = src.languageType;
                    // dateFormat and AlarmGlitter are copied as they are. wcg, canvasInfo,
                    // audioOutSetting and tsl replace the current values only when the backup has
                    // them.
                    sys.dateFormat = src.dateFormat;
                    sys.AlarmGlitter = src.AlarmGlitter;
                    if (src.wcg != null)
                        sys.wcg = src.wcg;
                    if (src.canvasInfo != null)
                        sys.canvasInfo = src.canvasInfo;
                    if (src.audioOutSetting != null)
                        sys.audioOutSetting = src.audioOutSetting;
                    if (src.tsl != null)
                        sys.tsl = src.tsl;
                }

                // 信源配置（保留当前的告警状态）
                if (inputset && backup.InputSources != null)
                {
                    // The backup's sources, sorted by ISID, replace the cached list entirely.
                    // Sources that exist only in the cache are dropped.
                    List<InputSource> sources = backup.InputSources.OrderBy(s => s.ISID).ToList();
                    if (cache.ISources != null)
                    {
                        foreach (InputSource source in sources)
                        {
                            // An alarm state is carried over only from a cached source with the
                            // same ISID. Other sources keep whatever alarm state the backup holds.
                            InputSource old = cache.ISources.Find(s => s.ISID == source.ISID);
                            if (old != null && old.ISAlarmState != null)
                                source.ISAlarmState = old.ISAlarmState;
                        }
                    }
                    cache.ISources = sources;
                }

                // 模板：替换全部自定义模板（ID 0-15）及其元素，预设模板保持不变
                if (tempset && backup.Layout != null)
                {
                    // GetDeviceSerializeTemps marks every converted template as Custom, whatever
                    // its ID.
                    SysBoxInfoCache temps = GetDeviceSerializeTemps(backup.Layout);
                    // Cached Preinstall templates are kept. All cached Custom templates are
                    // discarded, even those the backup does not contain.
                    List<Templete> templetes = cache.Templetes == null
                        ? new List<Templete>()
                        : cache.Templetes.Where(s => s.TempleteType == (byte)TempleteTypes.Preinstall).ToList();
                    // Backup templates with ID 16 or more are dropped, so an imported file never
                    // overwrites local presets.
                    templetes.AddRange(temps.Templetes.Where(s => s.TempleteID < PresetTempleteIdStart));
                    cache.Templetes = templetes.OrderBy(s => s.TempleteID).ToList();

                    // Elements are split by template ID, not by template type. Example: a cached
                    // window of template 3 is replaced by the backup's windows of template 3,
                    // while a window of template 20 stays.
                    cache.Off_AllIsWins = ReplaceCustomElements(cache.Off_AllIsWins, temps.Off_AllIsWins, s => s.TempleteID);
                    cache.off_AllAnalogClocks = ReplaceCustomElements(cache.off_AllAnalogClocks, temps.off_AllAnalogClocks, s => s.TempleteID);
                    cache.off_AllDigtalClocks = ReplaceCustomElements(cache.off_AllDigtalClocks, temps.off_AllDigtalClocks, s => s.TempleteID);
                    cache.off_CoundDownCKocks = ReplaceCustomElements(cache.off_CoundDownCKocks, temps.off_CoundDownCKocks, s => s.TempleteID);

                    // 当前模板指向新导入的同号模板，不存在时清空（与删除模板相同）
                    if (cache.CurTemplete != null && cache.CurTemplete.TempleteType == (byte)TempleteTypes.Custom && cache.CurTemplete.TempleteID < PresetTempleteIdStart)
                    {
                        // The Find lambda reads cache.CurTemplete before the assignment happens,
                        // so it searches for the old current ID. If the backup lacks that
                        // template, an empty Templete is assigned.
                        cache.CurTemplete = cache.Templetes.Find(s => s.TempleteID == cache.CurTemplete.TempleteID && s.TempleteType == (byte)TempleteTypes.Custom) ?? new Templete();
                    }
                }
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
            }
        }

        /// <summary>
        /// 离线设备备份：把设备的本地缓存导出到文件
        /// </summary>
        public static bool SysBoxInfoExport(bool inputset, bool tempset, bool sysset, string boxIp, string path)
        {
            try
            {
                SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(boxIp);
                // Returns false and writes nothing when the device has no cache or no path is
                // given.
                if (cache == null || string.IsNullOrEmpty(path))
                    return false;
                DeviceBackup backup = new DeviceBackup();
                if (sysset)
                {
                    // A device without a SystemConfig still exports a system section, built from
                    // default settings and the cache's boxInfo.
                    SystemConfig sys = cache.SysConfig ?? new SystemConfig();
                    // A new SystemConfig is filled field by field, so only these settings and a
                    // reduced box identity reach the file.
                    backup.System = new SystemConfig
                    {
                        box = CopyBoxIdentity(sys.box ?? cache.boxInfo),
                        languageType = sys.languageType,
                        dateFormat = sys.dateFormat,
                        AlarmGlitter = sys.AlarmGlitter,
                        wcg = sys.wcg,
                        canvasInfo = sys.canvasInfo,
                        audioOutSetting = sys.audioOutSetting,
                        tsl = sys.tsl,
                    };
                }
                if (inputset)
                {
                    // An empty list is written when the cache has none, so the section still
                    // appears and GetImportSupportType reports it as present.
                    backup.InputSources = cache.ISources ?? new List<InputSource>();
                }
                if (tempset)
                {
                    // 设备上的模板即自定义模板（预设模板只在本机）
                    byte[] ids = (cache.Templetes ?? new List<Templete>())
                        .Where(s => s.TempleteType == (byte)TempleteTypes.Custom)
                        .Select(s => s.TempleteID).Distinct().OrderBy(s => s).ToArray();
                    backup.Layout = BuildAurora(cache, ids);
                }
                return XmlHelper.XmlSerialize(backup, path);
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
                return false;
            }
        }

        private static DeviceBackup ReadBackup(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            try
            {
                // Loading into an XDocument first lets the root be checked afterwards for sections
                // that the deserialized object cannot tell apart.
                XDocument doc = XDocument.Load(path);
                DeviceBackup backup;
                using (var reader = doc.CreateReader())
                {
                    // A malformed file or wrong root throws here; the catch below logs it and
                    // returns null, as for a missing file.
                    backup = (DeviceBackup)new XmlSerializer(typeof(DeviceBackup)).Deserialize(reader);
                }
                // XmlSerializer 总是为 List 属性建一个空集合：文件中没有信源部分时置回 null
                if (doc.Root.Element("InputSources") == null)
                    backup.InputSources = null;
                return backup;
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
                return null;
            }
        }

        /// <summary>
        /// 备份中的设备信息：名称、网络参数与版本（不含连接 Key、连接状态、列表顺序）
        /// </summary>
        private static BoxInfo CopyBoxIdentity(BoxInfo box)
        {
            // A null box stays null, so the exported system section then has no device identity.
            if (box == null)
                return null;
            // A new BoxInfo is built from the listed fields only, so the cached BoxInfo object is
            // not placed in the backup.
            return new BoxInfo
            {
                // 手动添加的设备没有型号（0 不是 BoxType 的值，XmlSerializer 无法写出），按唯一的型号写
                BoxType = Enum.IsDefined(typeof(BoxType), box.BoxType) ? box.BoxType : BoxType.AURORA16001U,
                BoxName = box.BoxName,
                ProtocalVersion = box.ProtocalVersion,
                BoxIP = box.BoxIP,
                BoxMask = box.BoxMask,
                BoxGateway = box.BoxGateway,
                BoxPort = box.BoxPort,
                FirmwareVersion = box.FirmwareVersion,
                FPGAVersion = box.FPGAVersion,
                KernelVersion = box.KernelVersion,
                QtVersion = box.QtVersion,
                ShowFirmwareVersion = box.ShowFirmwareVersion,
            };
        }

        /// <summary>
        /// 去掉自定义模板（ID 0-15）的元素，加入导入的元素
        /// </summary>
        private static List<T> ReplaceCustomElements<T>(List<T> current, List<T> imported, Func<T, byte> templeteId)
        {
            // current may be null and then starts as an empty list. imported must not be null,
            // which holds for lists built by GetDeviceSerializeTemps.
            List<T> list = current == null ? new List<T>() : current.Where(s => templeteId(s) >= PresetTempleteIdStart).ToList();
            // Kept preset elements come first and imported custom ones after them; the list is not
            // sorted.
            list.AddRange(imported.Where(s => templeteId(s) < PresetTempleteIdStart));
            return list;
        }

        #endregion

        #region 模板导入/导出

        /// <summary>
        /// 读取模板导出文件
        /// </summary>
        public static SysBoxInfoCache TemplatesImport(string path)
        {
            Aurora1600_4K aurora = null;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
                aurora = XmlHelper.XmlDeSerialize<Aurora1600_4K>(path);
            // 文件无法读取时返回空的缓存（调用方直接遍历 Templetes）
            return GetDeviceSerializeTemps(aurora);
        }

        /// <summary>
        /// 由模板导出文件生成导入数据（key：设备上的模板ID，value：文件中的模板ID）
        /// </summary>
        public static byte[] TemplatesImport(Dictionary<int, int> leftToRightTemps, string path)
        {
            try
            {
                if (leftToRightTemps == null || string.IsNullOrEmpty(path) || !File.Exists(path))
                    return null;
                Aurora1600_4K file = XmlHelper.XmlDeSerialize<Aurora1600_4K>(path);
                if (file == null || file.Conf == null)
                    return null;

                // Only the first canvas's ID and size are taken. A file with no canvases falls
                // back to a default Canvas1.
                Canvas1 fileCanvas = file.Conf.Canvases.FirstOrDefault() ?? new Canvas1();
                Canvas1 canvas = new Canvas1 { Id = fileCanvas.Id, Width = fileCanvas.Width, Height = fileCanvas.Height };
                // Example: the entry {2: 5} takes template 5 from the file and sends it as
                // template 2. Entries whose file template is missing are skipped.
                foreach (var pair in leftToRightTemps)
                {
                    // Templates are searched across all canvases of the file, and the first one
                    // with a matching ID wins.
                    Template src = file.Conf.Canvases.SelectMany(c => c.Templates).FirstOrDefault(t => t.Id == pair.Value);
                    if (src == null)
                        continue;
                    // 模板号改为设备上的模板号，内容不变
                    canvas.Templates.Add(new Template
                    {
                        Id = pair.Key,
                        Name = src.Name,
                        Windows = src.Windows,
                        AnalogClocks = src.AnalogClocks,
                        DigitalClocks = src.DigitalClocks,
                        CountdownClocks = src.CountdownClocks,
                    });
                }
                // The data sent holds one canvas, with the file's canvas size and only the
                // remapped templates.
                Aurora1600_4K aurora = new Aurora1600_4K { Conf = new LayoutConf1() };
                aurora.Conf.Canvases.Add(canvas);
                return XmlSerializeBytes(aurora);
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
                return null;
            }
        }

        /// <summary>
        /// 离线设备：把缓存中的模板导出到文件
        /// </summary>
        public static bool TemplatesExport(byte[] templeteIds, string boxIp, string path)
        {
            try
            {
                SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(boxIp);
                if (cache == null || string.IsNullOrEmpty(path))
                    return false;
                // BuildAurora follows the order of templeteIds, so the file lists templates in the
                // order the caller passes them.
                return XmlHelper.XmlSerialize(BuildAurora(cache, templeteIds), path);
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
                return false;
            }
        }

        #endregion

        #region 预设模板

        /// <summary>
        /// 把设备缓存中的模板转换为预设模板文件对象
        /// </summary>
        public static Aurora1600_4K GetSerializeObjecttemps(byte[] templeteIds, string boxIp)
        {
            // A null cache from GetBoxInfoCache still gives an Aurora1600_4K with one empty canvas
            // of default size.
            return BuildAurora(PublicSet.GetBoxInfoCache(boxIp), templeteIds);
        }

        /// <summary>
        /// 把预设模板文件对象转换为设备缓存（Templetes 及其元素）
        /// </summary>
        public static SysBoxInfoCache GetDeviceSerializeTemps(Aurora1600_4K aurora1600_4K)
        {
            // Every list starts empty, so callers can enumerate them even when the input is null
            // or has no canvases.
            SysBoxInfoCache cache = new SysBoxInfoCache
            {
                Templetes = new List<Templete>(),
                Off_AllIsWins = new List<ISWindow>(),
                off_AllAnalogClocks = new List<AnaLogClock>(),
                off_AllDigtalClocks = new List<DigtalClock>(),
                off_CoundDownCKocks = new List<CountdownClock>(),
            };
            if (aurora1600_4K == null || aurora1600_4K.Conf == null || aurora1600_4K.Conf.Canvases == null)
                return cache;
            foreach (Canvas1 canvas in aurora1600_4K.Conf.Canvases)
            {
                if (canvas == null || canvas.Templates == null)
                    continue;
                foreach (Template t in canvas.Templates)
                {
                    if (t == null)
                        continue;
                    // In the default unchecked context the int ID is narrowed without a range
                    // check, so an ID of 256 becomes 0.
                    byte id = (byte)t.Id;
                    // Each template is recorded as Custom and takes its canvas's width and height
                    // as its saved resolution.
                    cache.Templetes.Add(new Templete
                    {
                        CanvasID = (byte)canvas.Id,
                        TempleteID = id,
                        TempleteName = t.Name,
                        TempleteType = (byte)TempleteTypes.Custom,
                        SaveValidHActivePixels = canvas.Width,
                        SaveValidVActivePixels = canvas.Height,
                    });
                    if (t.Windows != null)
                        cache.Off_AllIsWins.AddRange(t.Windows.Select(w => ToISWindow(w, id)));
                    if (t.AnalogClocks != null)
                        cache.off_AllAnalogClocks.AddRange(t.AnalogClocks.Select(c => ToAnaLogClock(c, id)));
                    if (t.DigitalClocks != null)
                        cache.off_AllDigtalClocks.AddRange(t.DigitalClocks.Select(c => ToDigtalClock(c, id)));
                    if (t.CountdownClocks != null)
                        cache.off_CoundDownCKocks.AddRange(t.CountdownClocks.Select(c => ToCountdownClock(c, id)));
                }
            }
            return cache;
        }

        /// <summary>
        /// 预设模板的下发数据（AuroraSDK.ApplyDefaultTemplete）
        /// </summary>
        public static byte[] GetPresetTempDatas(string boxIp, byte presetId)
        {
            // presetId is used as the template ID to look up in the device's cache.
            return GetTempDatas(PublicSet.GetBoxInfoCache(boxIp), presetId);
        }

        /// <summary>
        /// 缓存模板的下发数据
        /// </summary>
        public static byte[] GetTempDatas(SysBoxInfoCache sysBoxInfo, int templeteId)
        {
            try
            {
                if (sysBoxInfo == null)
                    return null;
                // templeteId is narrowed to a byte. A template missing from the cache still gives
                // a Template with that ID, an empty name and any elements that carry the ID.
                return XmlSerializeBytes(BuildAurora(sysBoxInfo, new[] { (byte)templeteId }));
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
                return null;
            }
        }

        #endregion

        #region 布局文件（Aurora1600_4K）与缓存的转换

        /// <summary>
        /// 缓存中的模板（按给定顺序）及其元素 → 布局文件对象：一个画布，每个模板一个 Template
        /// </summary>
        private static Aurora1600_4K BuildAurora(SysBoxInfoCache cache, IEnumerable<byte> templeteIds)
        {
            Canvas1 canvas = new Canvas1();
            // The canvas size comes from the system settings' canvasInfo when present.
            CanvasInfo canvasInfo = cache?.SysConfig?.canvasInfo;
            if (canvasInfo != null)
            {
                canvas.Id = canvasInfo.CanvasID;
                canvas.Width = canvasInfo.CanvasWidth;
                canvas.Height = canvasInfo.CanvasHeight;
            }
            if (cache != null && templeteIds != null)
            {
                foreach (byte id in templeteIds)
                {
                    // Find matches by ID only, whatever the template type, and returns the first
                    // match.
                    Templete templete = cache.Templetes?.Find(s => s.TempleteID == id);
                    // Without canvasInfo, each template found overwrites the size, so the saved
                    // size of the last template found wins.
                    if (canvasInfo == null && templete != null)
                    {
                        canvas.Width = templete.SaveValidHActivePixels;
                        canvas.Height = templete.SaveValidVActivePixels;
                    }
                    Template t = new Template { Id = id, Name = templete?.TempleteName ?? string.Empty };
                    if (cache.Off_AllIsWins != null)
                        t.Windows.AddRange(cache.Off_AllIsWins.Where(s => s.TempleteID == id).Select(ToWindow1));
                    if (cache.off_AllAnalogClocks != null)
                        t.AnalogClocks.AddRange(cache.off_AllAnalogClocks.Where(s => s.TempleteID == id).Select(ToAnalogClock1));
                    if (cache.off_AllDigtalClocks != null)
                        t.DigitalClocks.AddRange(cache.off_AllDigtalClocks.Where(s => s.TempleteID == id).Select(ToDigitalClock1));
                    if (cache.off_CoundDownCKocks != null)
                        t.CountdownClocks.AddRange(cache.off_CoundDownCKocks.Where(s => s.TempleteID == id).Select(ToCountdownClock1));
                    canvas.Templates.Add(t);
                }
            }
            Aurora1600_4K aurora = new Aurora1600_4K { Conf = new LayoutConf1() };
            aurora.Conf.Canvases.Add(canvas);
            return aurora;
        }

        /// <summary>
        /// 与 XmlHelper 相同的序列化：无命名空间，UTF-8
        /// </summary>
        private static byte[] XmlSerializeBytes<T>(T obj)
        {
            XmlSerializer xsr = new XmlSerializer(typeof(T));
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from adding xsi
            // and xsd declarations to the root.
            ns.Add("", "");
            using (MemoryStream ms = new MemoryStream())
            {
                xsr.Serialize(ms, obj, ns);
                return ms.ToArray();
            }
        }

        // 位标志：BorderRelation/UmdRelation bit0 左 Tally，bit1 右 Tally，bit2 告警；Alarm bit0 视频丢失，bit1 音频丢失，bit2 黑场
        private static int Bits(bool bit0, bool bit1, bool bit2)
        {
            // Example: left Tally and alarm set with right Tally clear gives 1 + 0 + 4 = 5.
            return (bit0 ? 1 : 0) + (bit1 ? 2 : 0) + (bit2 ? 4 : 0);
        }

        private static bool Bit(int value, int bit)
        {
            // Example: Bit(5, 1) shifts 5 down to 2 and masks to 0, giving false; Bit(5, 2) shifts
            // to 1, giving true.
            return ((value >> bit) & 1) == 1;
        }

        private static Window1 ToWindow1(ISWindow win)
        {
            // A missing relation or alarm object is written as 0, meaning every flag is off.
            return new Window1
            {
                Id = win.WinID,
                SoueceId = win.ISID,
                Name = win.WinName,
                DisplayMode = win.DisplayMode,
                Layer = win.Layer,
                Left = win.WinLeft,
                Top = win.WinTop,
                Width = win.WinWidth,
                Height = win.WinHeight,
                OsdMode = win.OsdMode,
                AudioMeter = win.AudioSwitch,
                Border = win.BorderSwitch,
                BorderRelation = win.BorderRelation == null ? 0 : Bits(win.BorderRelation.LeftTallyState, win.BorderRelation.RightTallyState, win.BorderRelation.AlarmState),
                LeftTally = win.LeftTally,
                RightTally = win.RightTally,
                Umd = win.UmdSwith,
                UmdRelation = win.UmdRelation == null ? 0 : Bits(win.UmdRelation.LeftTallyState, win.UmdRelation.RightTallyState, win.UmdRelation.AlarmState),
                Alarm = win.AlarmSwitch == null ? 0 : Bits(win.AlarmSwitch.VideoMissAlarm, win.AlarmSwitch.AudioMissAlarm, win.AlarmSwitch.VideoBlackAlarm),
                FitMode = win.SelfAdaption,
                Marker = win.ScalePlateSwitch,
            };
        }

        private static ISWindow ToISWindow(Window1 w, byte templeteId)
        {
            // The reverse of ToWindow1. Numeric fields are narrowed to byte, and each flag field
            // expands into a new relation object even when every bit is 0. A round trip therefore
            // turns a null relation into one with all flags false.
            return new ISWindow
            {
                WinID = (byte)w.Id,
                TempleteID = templeteId,
                ISID = (byte)w.SoueceId,
                WinName = w.Name,
                DisplayMode = (byte)w.DisplayMode,
                Layer = w.Layer,
                WinLeft = w.Left,
                WinTop = w.Top,
                WinWidth = w.Width,
                WinHeight = w.Height,
                OsdMode = (byte)w.OsdMode,
                AudioSwitch = (byte)w.AudioMeter,
                BorderSwitch = (byte)w.Border,
                BorderRelation = new BorderRelation { LeftTallyState = Bit(w.BorderRelation, 0), RightTallyState = Bit(w.BorderRelation, 1), AlarmState = Bit(w.BorderRelation, 2) },
                LeftTally = (byte)w.LeftTally,
                RightTally = (byte)w.RightTally,
                UmdSwith = (byte)w.Umd,
                UmdRelation = new UmdRelation { LeftTallyState = Bit(w.UmdRelation, 0), RightTallyState = Bit(w.UmdRelation, 1), AlarmState = Bit(w.UmdRelation, 2) },
                AlarmSwitch = new WinAlarmSwithState { VideoMissAlarm = Bit(w.Alarm, 0), AudioMissAlarm = Bit(w.Alarm, 1), VideoBlackAlarm = Bit(w.Alarm, 2) },
                SelfAdaption = (byte)w.FitMode,
                ScalePlateSwitch = (byte)w.Marker,
            };
        }

        /// <summary>
        /// 时钟公共部分：缓存 → 布局文件
        /// </summary>
        private static T ToClock1<T>(Clock c) where T : Clock1, new()
        {
            // Shared by the three clock kinds; each caller then fills in its own extra fields on
            // the returned object.
            return new T
            {
                Id = c.ClockID,
                Name = c.ClockName,
                DisplayName = c.ClockNameSwitch,
                Layer = c.Layer,
                Left = c.ClockLeft,
                Top = c.ClockTop,
                Width = c.ClockWidth,
                Height = c.ClockHeight,
            };
        }

        /// <summary>
        /// 时钟公共部分：布局文件 → 缓存
        /// </summary>
        private static T ToClock<T>(Clock1 c, byte templeteId) where T : Clock, new()
        {
            // Also stamps the owning template's ID, which the layout file holds only by nesting
            // the clock inside its Template.
            return new T
            {
                ClockID = (byte)c.Id,
                TempleteID = templeteId,
                ClockName = c.Name,
                ClockNameSwitch = (byte)c.DisplayName,
                Layer = c.Layer,
                ClockLeft = c.Left,
                ClockTop = c.Top,
                ClockWidth = c.Width,
                ClockHeight = c.Height,
            };
        }

        private static AnalogClock1 ToAnalogClock1(AnaLogClock c)
        {
            AnalogClock1 x = ToClock1<AnalogClock1>(c);
            x.Mode = c.ClockMode;
            x.Style = c.ClockStyle;
            x.BiasHour = c.Clock_OffsetHour;
            x.BiasMinute = c.Clock_OffsetMinute;
            x.BiasSecond = c.Clock_OffsetSecond;
            return x;
        }

        private static AnaLogClock ToAnaLogClock(AnalogClock1 c, byte templeteId)
        {
            AnaLogClock x = ToClock<AnaLogClock>(c, templeteId);
            x.ClockMode = (byte)c.Mode;
            x.ClockStyle = (byte)c.Style;
            x.Clock_OffsetHour = (byte)c.BiasHour;
            x.Clock_OffsetMinute = (byte)c.BiasMinute;
            x.Clock_OffsetSecond = (byte)c.BiasSecond;
            return x;
        }

        private static DigitalClock1 ToDigitalClock1(DigtalClock c)
        {
            // Digital clocks carry no Style here, so only analog clocks map a style in both
            // directions.
            DigitalClock1 x = ToClock1<DigitalClock1>(c);
            x.Mode = c.ClockMode;
            x.BiasHour = c.Clock_OffsetHour;
            x.BiasMinute = c.Clock_OffsetMinute;
            x.BiasSecond = c.Clock_OffsetSecond;
            return x;
        }

        private static DigtalClock ToDigtalClock(DigitalClock1 c, byte templeteId)
        {
            DigtalClock x = ToClock<DigtalClock>(c, templeteId);
            x.ClockMode = (byte)c.Mode;
            x.Clock_OffsetHour = (byte)c.BiasHour;
            x.Clock_OffsetMinute = (byte)c.BiasMinute;
            x.Clock_OffsetSecond = (byte)c.BiasSecond;
            return x;
        }

        private static CountdownClock1 ToCountdownClock1(CountdownClock c)
        {
            CountdownClock1 x = ToClock1<CountdownClock1>(c);
            // The countdown target date and time are copied field by field in both directions,
            // with no conversion.
            x.Year = c.ClockYear;
            x.Month = c.ClockMonth;
            x.Day = c.ClockDay;
            x.Hour = c.ClockHour;
            x.Minute = c.ClockMinute;
            x.Second = c.ClockSecond;
            return x;
        }

        private static CountdownClock ToCountdownClock(CountdownClock1 c, byte templeteId)
        {
            CountdownClock x = ToClock<CountdownClock>(c, templeteId);
            x.ClockYear = c.Year;
            x.ClockMonth = c.Month;
            x.ClockDay = c.Day;
            x.ClockHour = c.Hour;
            x.ClockMinute = c.Minute;
            x.ClockSecond = c.Second;
            return x;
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
            // Only the top-level directory is searched, and the returned entries are bare file
            // names, not full paths.
            foreach (string file in Directory.GetFiles(path))
            {
                // Lower-casing lets "PHOTO.JPG" match ".jpg". A file without an extension gives an
                // empty string and is skipped.
                string ext = Path.GetExtension(file).ToLowerInvariant();
                if (ImageExtensions.Contains(ext))
                    files.Add(Path.GetFileName(file));
            }
            // Sorted without regard to case, so "b.png" comes before "C.jpg".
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
            // The whole file is read into memory; read errors other than a missing file reach the
            // caller.
            return File.ReadAllBytes(fileName);
        }

        /// <summary>
        /// 保存预设模板预览图（Resources\presetTemp）
        /// </summary>
        public static void SaveBytesToImage(string fileName, byte[] imgBytes)
        {
            // Only null data is rejected; an empty array still writes a zero-length file.
            if (string.IsNullOrEmpty(fileName) || imgBytes == null)
                return;
            Directory.CreateDirectory(PresetTempPath);
            // An existing file of the same name in the preset folder is overwritten.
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
        /// 语言字典文件中的字典名称（字符串资源 LanguageName，没有时为文件名），
        /// 并为当前设备在本机保存 {ip}-2-{name}.xaml（App.AddLang 读取）
        /// </summary>
        public static string GetLanguageDic(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
                return null;
            string name = null;
            string text = null;
            try
            {
                // 与 AuroraSDK.SaveLanguageDicFile 相同：按文本读出，UTF-8 下发
                text = File.ReadAllText(path);
                // x:Key belongs to the XAML language namespace, so the attribute must be looked up
                // with that namespace, not by its bare name.
                XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
                // Only direct children of the root are searched; the first one keyed LanguageName
                // supplies the name from its text.
                XElement item = XElement.Parse(text).Elements()
                    .FirstOrDefault(e => (string)e.Attribute(x + "Key") == LanguageNameKey);
                if (item != null)
                    name = item.Value.Trim();
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
            }
            if (!string.IsNullOrEmpty(name))
            {
                // The name becomes part of the saved file name, so invalid characters are
                // replaced. Example: "A/B" becomes "A_B".
                foreach (char c in Path.GetInvalidFileNameChars())
                    name = name.Replace(c, '_');
            }
            if (string.IsNullOrEmpty(name))
                name = Path.GetFileNameWithoutExtension(path);

            // 本机保存一份 {ip}-2-{name}.xaml，调用方随后 App.AddLang 读取它
            try
            {
                // The copy is tied to the currently selected device. With no device selected
                // nothing is saved, but the name is still returned.
                string boxIp = PublicSet.cur_device?.BoxIP;
                if (text != null && !string.IsNullOrEmpty(boxIp))
                    SaveLanguageDic(Encoding.UTF8.GetBytes(text), name + ".xaml", boxIp);
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
            }
            return name;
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
            // The culture folder is created on first use. The file name is the prefix plus
            // dicName, e.g. "box1-2-fr.xaml" for dicName "fr.xaml".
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
            // The pattern matches every file that starts with the device's prefix, whatever its
            // name or extension.
            foreach (string file in Directory.GetFiles(StaticFileConfig.SystemCulturePath, LanguageDicPrefix(boxIp) + "*"))
            {
                try
                {
                    // Each file is deleted separately, so a file that cannot be deleted does not
                    // stop the rest from being removed.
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

    /// <summary>
    /// 设备备份文件（.bac）与设备导入数据：未选中的部分为 null，不出现在文件中
    /// </summary>
    [XmlRoot("DeviceBackup")]
    public class DeviceBackup
    {
        /// <summary>
        /// 系统设置：设备（名称、网络参数、版本）、语言、日期格式、告警闪烁、宽色域、画布、音频输出、TSL
        /// </summary>
        public SystemConfig System { get; set; }

        /// <summary>
        /// 信源配置
        /// </summary>
        public List<InputSource> InputSources { get; set; }

        /// <summary>
        /// 模板：设备上的全部模板
        /// </summary>
        public Aurora1600_4K Layout { get; set; }
    }
}
