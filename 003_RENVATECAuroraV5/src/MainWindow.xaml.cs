/*
 * Keeps one main window that shows one of three content panels, chosen by page-switch strings from
 * the MvvmLight messenger. The first Loaded event broadcasts a single load-complete flag. The
 * constructor also makes this window the application's MainWindow, so dialogs that take their
 * owner from there can open over it.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using System;
using System.Windows;

namespace RENVATEC.AuroraV5
{
    /// <summary>
    /// 主窗体：登录成功后显示。
    /// </summary>
    public partial class MainWindow : RENVATEC.HDControl.Controls.Window
    {
        /// <summary>页面标识：布局（模板）</summary>
        public const string PageTemp = "Temp";

        /// <summary>页面标识：输入源</summary>
        public const string PageInputConf = "InputConf";

        /// <summary>页面标识：系统设置</summary>
        public const string PageSystemConf = "SystemConf";

        /// <summary>
        /// Becomes true on the first Loaded and is never reset, so later Loaded events send
        /// nothing.
        /// </summary>
        private bool isLoadComplete = false;

        public MainWindow()
        {
            InitializeComponent();

            // WinLoading 等以 Application.Current.MainWindow 作为 Owner
            Application.Current.MainWindow = this;

            // Only messages sent with this token and a string payload reach SwitchContent.
            Messenger.Default.Register<string>(this, MessageToken.MainWindowContent, new Action<string>(SwitchContent));
        }

        /// <summary>
        /// 切换主界面内容（NoUserContent 按钮的 Tag：Temp、InputConf、SystemConf）
        /// </summary>
        private void SwitchContent(string tag)
        {
            // The match ignores case, so "inputconf" also selects the input page. Any other tag,
            // including null or "Temp", falls through to the template panel.
            bool input = string.Equals(tag, PageInputConf, StringComparison.OrdinalIgnoreCase);
            bool system = string.Equals(tag, PageSystemConf, StringComparison.OrdinalIgnoreCase);
            tempContent.Visibility = input || system ? Visibility.Collapsed : Visibility.Visible;
            inputContent.Visibility = input ? Visibility.Visible : Visibility.Collapsed;
            systemContent.Visibility = system ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // 只通知一次：接收方以 += 订阅设备推送
            if (!isLoadComplete)
            {
                isLoadComplete = true;
                // The payload is always true; receivers only learn that loading has finished.
                Messenger.Default.Send(true, MessageToken.IsLoadComplete);
            }
        }
    }
}
