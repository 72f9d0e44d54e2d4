/*
 * Handles Return in this panel's text boxes, checking the clock name before moving focus to
 * virtual_Box, as the other clock panel does but with its own message resources.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using RENVATEC.HDControl.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// Interaction logic for MyDigtalClockPropertyControl.xaml
    /// </summary>
    public partial class MyDigtalClockPropertyControl : System.Windows.Controls.UserControl
    {
        public MyDigtalClockPropertyControl()
        {
            InitializeComponent();
        }
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            // A blank or over-48-byte name returns early, so focus never reaches virtual_Box until
            // the name is valid.
            if (sender is TextBox tb && tb.Name == "txt_ClockName")
            {
                if (tb.Text.Trim() == "")
                {
                    MessageBox.Error(App.Current.Resources["MsgDigtalNameNull"].ToString());
                    tb.Focus();
                    return;
                }
                else if (System.Text.Encoding.UTF8.GetBytes(tb.Text.Trim()).Length > 48)
                {
                    // The length is measured in UTF-8 bytes, so a 20-character ASCII name passes
                    // and a 17-character CJK name does not.
                    MessageBox.Error(App.Current.Resources["MsgDigtalNameLen"].ToString());
                    tb.Focus();
                    return;
                }
            }
            //这个virtual_Box放置控件  如果删除这句话为了使屏幕停留在当前控件然会造成一个bug
            virtual_Box.Focus();
            return;

        }
    }
}
