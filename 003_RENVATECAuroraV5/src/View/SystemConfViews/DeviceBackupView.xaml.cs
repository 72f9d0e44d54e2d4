/*
 * Closes this window when true is sent on the default messenger under the DeviceBackupView token;
 * a false message leaves it open.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.View.SystemConfViews
{
    /// <summary>
    /// DeviceBackupView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceBackupView : RENVATEC.HDControl.Controls.Window
    {
        public DeviceBackupView()
        {
            InitializeComponent();
            // The window itself is the recipient, so each open instance of it receives the message
            // and closes.
            Messenger.Default.Register<bool>(this, MessageToken.DeviceBackupView, CloseWindow);
        }

        private void CloseWindow(bool IsClose)
        {
            if (IsClose)
                this.Close();
        }
    }
}
