/*
 * Language settings window whose code-behind only loads its XAML and closes itself when true is
 * sent under its own message token; a false message leaves it open.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using Window = RENVATEC.HDControl.Controls.Window;

namespace RENVATEC.AuroraV5.View.UserViews
{
    /// <summary>
    /// LanguageConfView.xaml 的交互逻辑
    /// </summary>
    public partial class LanguageConfView : Window
    {
        public LanguageConfView()
        {
            InitializeComponent();
            Messenger.Default.Register<bool>(this, MessageToken.LanguageConfView, new Action<bool>(CloseWindow));
        }
        private void CloseWindow(bool IsClose)
        {
            if (IsClose)
            {
                this.Close();
            }
        }
    }
}
