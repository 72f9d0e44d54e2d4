/*
 * Closes this window whenever true is sent on the default messenger under the WinAddDevice token;
 * false changes nothing.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.View.SystemConfViews
{
    /// <summary>
    /// WinAddDevice.xaml 的交互逻辑
    /// </summary>
    public partial class WinAddDevice : RENVATEC.HDControl.Controls.Window
    {
        public WinAddDevice()
        {
            InitializeComponent();
            // Each instance registers itself, so a single true message reaches and closes every
            // open instance.
            Messenger.Default.Register<bool>(this, MessageToken.WinAddDevice, CloseWindow);
        }

        private void CloseWindow(bool IsClose)
        {
            if (IsClose)
                this.Close();
        }
    }
}
