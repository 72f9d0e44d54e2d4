/*
 * Closes this window when a bool true arrives on the default messenger under the DeviceImportView
 * token; false is ignored.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.View.SystemConfViews
{
    /// <summary>
    /// DeviceImportView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceImportView : RENVATEC.HDControl.Controls.Window
    {
        public DeviceImportView()
        {
            InitializeComponent();
            // Every instance registers itself as recipient, so one true message closes all open
            // instances.
            Messenger.Default.Register<bool>(this, MessageToken.DeviceImportView, CloseWindow);
        }

        private void CloseWindow(bool IsClose)
        {
            if (IsClose)
                this.Close();
        }
    }
}
