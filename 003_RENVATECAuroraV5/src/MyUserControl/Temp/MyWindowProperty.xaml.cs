/*
 * Checks the window name when Return is pressed in a text box, then moves focus to virtual_Box; a
 * blank name, or one over 48 UTF-8 bytes after trimming, shows a localized error and keeps focus
 * in the box.
 */
using RENVATEC.HDControl.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyWindowProperty.xaml 的交互逻辑
    /// </summary>
    public partial class MyWindowProperty : UserControl
    {
        public MyWindowProperty()
        {
            InitializeComponent();
        }
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                var box = (sender as TextBox);
                // Senders other than the box named txt_WinName skip validation and only move
                // focus.
                if ((box != null) && (box.Name == "txt_WinName"))
                {
                    if (box.Text.Trim() == "")
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgWinNameNull"].ToString(), null);
                        box.Focus();
                        return;
                    }
                    // Counts bytes, not characters: 16 three-byte Chinese characters make 48 bytes
                    // and pass, but 17 make 51 and fail.
                    if (System.Text.Encoding.UTF8.GetBytes(box.Text.Trim()).Length > 48)
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgWinNameLen"].ToString(), null);
                        box.Focus();
                        return;
                    }
                }
                virtual_Box.Focus();
            }
        }
    }
}
