/*
 * Login window code-behind. It closes when a true bool is sent under its login token or when its
 * title close button is clicked. The user can move it by dragging the logo with the left button
 * held, or by pressing on the grid.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Window = RENVATEC.HDControl.Controls.Window;

namespace RENVATEC.AuroraV5.View.UserViews
{
    /// <summary>
    /// WinLogin.xaml 的交互逻辑
    /// </summary>
    public partial class WinLogin : Window
    {
        public WinLogin()
        {
            InitializeComponent();
            Messenger.Default.Register<bool>(this, MessageToken.WinLogin, new Action<bool>(CloseWindow));
        }
        private void CloseWindow(bool sign)
        {
            if (sign)
            {
                this.Close();
            }
        }

        private void Title_Close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Logo_MouseMove(object sender, MouseEventArgs e)
        {
            // DragMove needs the left button held down, so this check keeps plain mouse movement
            // over the logo from calling it.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // MouseDown also fires for other buttons, and DragMove throws in that case; the
                // empty catch swallows the exception.
                DragMove();
            }
            catch { }
        }
    }
}
