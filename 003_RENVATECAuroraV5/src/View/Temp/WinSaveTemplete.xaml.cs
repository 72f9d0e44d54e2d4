/*
 * Closes this window when true is sent on the default messenger under the WinSaveTemplete token,
 * so the sender, not the view, decides when it closes; false leaves it open.
 */
using System.Windows;
using System.Windows.Controls;
using RENVATEC.HDControl.Controls;
using RENVATEC.AuroraV5.ViewModel.Temp;
using RENVATEC.HDControl.Data;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.ViewModel;

namespace RENVATEC.AuroraV5.View.Temp
{
    /// <summary>
    /// WinSaveTemplete.xaml 的交互逻辑
    /// </summary>
    public partial class WinSaveTemplete : RENVATEC.HDControl.Controls.Window
    {
        public WinSaveTemplete()
        {
            InitializeComponent();
            // Each open instance registers itself, so each one receives the message.
            Messenger.Default.Register<bool>(this, MessageToken.WinSaveTemplete, CloseWindow);
        }

        private void CloseWindow(bool sign)
        {
            if (sign)
                this.Close();
        }
    }
}
