/*
 * Code-behind for a user control whose button click opens a popup from its XAML, while the
 * constructor subscribes the control to box-info messages sent under the canvas-refresh token.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// TempContentControl.xaml 的交互逻辑
    /// </summary>
    public partial class TempContentControl : UserControl
    {
        public TempContentControl()
        {
            // Runs first so named elements such as Pop exist before any handler touches them.
            InitializeComponent();
            Messenger.Default.Register<SysBoxInfoCache>(this, MessageToken.RefreshBoxCanvas,
                (box) =>
                {
                });
        }
        #region 选择schema
        private void Btn_LCD_FUN_Click(object sender, RoutedEventArgs e)
        {
            // Setting IsOpen to true shows the popup, and further clicks leave it open.
            this.Pop.IsOpen = true;
        }
        #endregion
    }
}
