/*
 * Code-behind that only loads this window's markup and closes the window when asked.
 */
using System.Windows;

namespace RENVATEC.AuroraV5.View.SystemConfViews
{
    /// <summary>
    /// FirmwareUpgradeView.xaml 的交互逻辑（固件升级、语言包上传、设备状态）
    /// </summary>
    public partial class FirmwareUpgradeView : RENVATEC.HDControl.Controls.Window
    {
        public FirmwareUpgradeView()
        {
            // Builds the elements declared in the XAML; none of them exist before this call.
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
