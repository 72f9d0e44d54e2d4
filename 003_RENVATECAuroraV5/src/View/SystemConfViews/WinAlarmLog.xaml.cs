/*
 * Code-behind that loads this window's markup and lets the close handler shut it.
 */
using System.Windows;

namespace RENVATEC.AuroraV5.View.SystemConfViews
{
    /// <summary>
    /// WinAlarmLog.xaml 的交互逻辑（告警日志）
    /// </summary>
    public partial class WinAlarmLog : RENVATEC.HDControl.Controls.Window
    {
        public WinAlarmLog()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closes the window directly, with no confirmation or saving step first.
            this.Close();
        }
    }
}
