/*
 * Handles application startup and switching the UI language while the program runs. OnStartup sets
 * up the MvvmLight dispatcher and the view-model locator before WPF startup continues. UpdateLang
 * turns a Language into a resource dictionary: a built-in one for English or Chinese, or a loose
 * XAML file for a device's custom language. SetLangDic then merges it, replacing the dictionary it
 * merged last time, which curLangDic tracks. AddLang and DelectLang react when the custom language
 * of a device is replaced or removed. They marshal UI changes through InvokeOnUI, so they can be
 * called from any thread.
 */
using GalaSoft.MvvmLight.Threading;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.DAL.DataModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;

namespace RENVATEC.AuroraV5
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// 当前界面语言字典（已合并到 Resources.MergedDictionaries）
        /// </summary>
        private ResourceDictionary curLangDic;

        /// <summary>
        /// 当前界面语言
        /// </summary>
        private Language curLang;

        protected override void OnStartup(StartupEventArgs e)
        {
            // MvvmLight 的 UI 线程调度器，必须在任何视图模型创建之前初始化
            DispatcherHelper.Initialize();

            // The locator registers all view models; create it now, before any code reaches
            // ServiceLocator.Current (application resources are created lazily).
            object locator = Resources["Locator"];

            // base.OnStartup runs last, so handlers of the Startup event already see an
            // initialized dispatcher and locator.
            base.OnStartup(e);
        }

        #region 界面语言

        /// <summary>
        /// 切换界面语言。
        /// LangKind 0 = English (en-US), 1 = 中文 (zh-CN), 2 = 设备自定义语言
        /// ({LangBoxIP}-2-{LangName}.xaml in StaticFileConfig.SystemCulturePath).
        /// </summary>
        public void UpdateLang(Language lang)
        {
            if (lang == null)
                return;

            ResourceDictionary dic = null;
            // Any LangKind other than 0 or 1, including negative values, is treated as a custom
            // device language.
            switch (lang.LangKind)
            {
                case 0:
                    dic = LoadBuiltInLang("en-US");
                    break;
                case 1:
                    dic = LoadBuiltInLang("zh-CN");
                    break;
                default:
                    dic = LoadLangFile(CustomLangFileName(lang.LangBoxIP, lang.LangName));
                    break;
            }

            // If no dictionary could be loaded, both the current language and the merged
            // dictionary stay as they were.
            if (dic == null)
            {
                MyLog.Logger_Error("Language dictionary not found (LangKind=" + lang.LangKind + ", LangBoxIP=" + lang.LangBoxIP + ", LangName=" + lang.LangName + ")", LogType.PCClient);
                return;
            }

            // curLang is set only after a dictionary has loaded, so AddLang and DelectLang compare
            // against the language actually on screen.
            curLang = lang;
            SetLangDic(dic);
        }

        /// <summary>
        /// 设备上传了新的语言包：如果它就是当前使用的自定义语言，则重新加载。
        /// </summary>
        /// <param name="fileName">语言文件名（{ip}-2-{dicName}.xaml），位于 SystemCulturePath</param>
        public void AddLang(string fileName)
        {
            // Built-in languages (LangKind 0 or 1) never come from device files, so only a current
            // custom language can be affected.
            if (string.IsNullOrEmpty(fileName) || curLang == null || curLang.LangKind < 2)
                return;

            if (string.Equals(CustomLangFileName(curLang.LangBoxIP, curLang.LangName), fileName, StringComparison.OrdinalIgnoreCase))
            {
                // The file is read on the calling thread; only merging the dictionary is
                // marshalled to the UI thread.
                var dic = LoadLangFile(fileName);
                if (dic != null)
                {
                    InvokeOnUI(() => SetLangDic(dic));
                }
            }
        }

        /// <summary>
        /// 删除设备的自定义语言：如果它正在使用，则恢复为英文。
        /// </summary>
        public void DelectLang(string boxIp, string customLangName)
        {
            if (curLang == null || curLang.LangKind < 2)
                return;

            if (string.Equals(curLang.LangBoxIP, boxIp, StringComparison.OrdinalIgnoreCase)
                && string.Equals(curLang.LangName, customLangName, StringComparison.OrdinalIgnoreCase))
            {
                // The fallback goes through UpdateLang, so curLang becomes an English Language and
                // curLangDic is replaced as well.
                InvokeOnUI(() => UpdateLang(new Language { LangKind = 0 }));
            }
        }

        private static string CustomLangFileName(string boxIp, string langName)
        {
            // Example: LangBoxIP "box1" and LangName "fr" give "box1-2-fr.xaml", the same name
            // XmlRWUtil.SaveLanguageDic writes.
            return boxIp + "-2-" + langName + ".xaml";
        }

        private void SetLangDic(ResourceDictionary dic)
        {
            var merged = Resources.MergedDictionaries;
            // Removing the previously merged dictionary first keeps language dictionaries from
            // piling up in MergedDictionaries on each switch.
            if (curLangDic != null)
            {
                merged.Remove(curLangDic);
            }
            curLangDic = dic;
            merged.Add(dic);
        }

        /// <summary>
        /// 内置语言（英文、中文）：程序集资源 Resources/Langs/{culture}.xaml（src/Resources/Langs）。
        /// 设备自定义语言是 SystemCulturePath 中的松散文件（见 LoadLangFile）。
        /// </summary>
        private ResourceDictionary LoadBuiltInLang(string culture)
        {
            try
            {
                // Setting Source loads the dictionary at once, so a missing resource throws here;
                // it is logged and null is returned.
                return new ResourceDictionary
                {
                    Source = new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/Langs/" + culture + ".xaml", UriKind.Absolute)
                };
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
                return null;
            }
        }

        /// <summary>
        /// 从 SystemCulturePath 读取松散 XAML 语言字典，文件不存在或无法解析时返回 null。
        /// </summary>
        private static ResourceDictionary LoadLangFile(string fileName)
        {
            try
            {
                // A null SystemCulturePath becomes an empty string, so the file name is then
                // resolved against the current directory.
                string path = Path.Combine(StaticFileConfig.SystemCulturePath ?? string.Empty, fileName);
                if (!File.Exists(path))
                    return null;
                using (FileStream fs = File.OpenRead(path))
                {
                    // A file whose root is not a ResourceDictionary yields null through the as
                    // cast instead of an exception.
                    return XamlReader.Load(fs) as ResourceDictionary;
                }
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex, LogType.PCClient);
                return null;
            }
        }

        private void InvokeOnUI(Action action)
        {
            // Runs the action inline on the UI thread; from any other thread, Dispatcher.Invoke
            // blocks until the UI thread has run it.
            if (Dispatcher.CheckAccess())
                action();
            else
                Dispatcher.Invoke(action);
        }

        #endregion
    }
}
