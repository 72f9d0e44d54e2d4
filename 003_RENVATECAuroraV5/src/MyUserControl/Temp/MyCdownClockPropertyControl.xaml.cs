/*
 * Code-behind for a clock property panel: pressing Return in a text box moves focus to
 * virtual_Box, unless the clock name is blank or too long, which shows an error and keeps focus.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;
using RENVATEC.HDControl.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// Interaction logic for MyCdownClockPropertyControl.xaml
    /// </summary>
    public partial class MyCdownClockPropertyControl : System.Windows.Controls.UserControl
    {
        public MyCdownClockPropertyControl()
        {
            InitializeComponent();
        }

        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Return) return;

            // Only txt_ClockName is validated; other boxes using this handler go straight to the
            // focus move.
            if (sender is TextBox tb && tb.Name == "txt_ClockName")
            {
                if (tb.Text.Trim() == "")
                {
                    MessageBox.Error(App.Current.Resources["MsgCdownNameNull"].ToString());
                    tb.Focus();
                    return;
                }
                else if (System.Text.Encoding.UTF8.GetBytes(tb.Text.Trim()).Length > 48)
                {
                    // The limit counts UTF-8 bytes of the trimmed text, so sixteen three-byte CJK
                    // characters (48 bytes) pass and seventeen (51) fail.
                    MessageBox.Error(App.Current.Resources["MsgCdownNameLen"].ToString());
                    tb.Focus();
                    return;
                }
            }
            //这个virtual_Box放置控件  如果删除这句话为了使屏幕停留在当前控件然会造成一个bug
            virtual_Box.Focus();
            return;

        }

        /// <summary>
        /// 只允许输入数字、小数点和负号
        /// </summary>
        private void tb_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex re = new Regex("[^0-9.-]+");
            // Handled cancels input containing any other character; each input is checked alone,
            // so "1.-." can still be typed.
            e.Handled = re.IsMatch(e.Text);
        }
    }
}
