/*
 * Code-behind with no logic beyond loading the markup and closing the window.
 */
using System.Windows;

namespace RENVATEC.AuroraV5.View.UserViews
{
    /// <summary>
    /// AboutView.xaml 的交互逻辑（关于：显示软件版本号）
    /// </summary>
    public partial class AboutView : RENVATEC.HDControl.Controls.Window
    {
        public AboutView()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Closing needs no cleanup because the window keeps no state of its own.
            this.Close();
        }
    }
}
