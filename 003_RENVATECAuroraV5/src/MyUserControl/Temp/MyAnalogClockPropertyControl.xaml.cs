/*
 * Validates text entered in the analog clock property panel when Enter is pressed; for the
 * clock-name box, a blank or over-long name shows a localized error and keeps focus there, and
 * otherwise focus moves to virtual_Box.
 */
using RENVATEC.AuroraV5.ViewModel;
using RENVATEC.HDControl.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyAnalogClockPropertyControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyAnalogClockPropertyControl : UserControl
    {
        public MyAnalogClockPropertyControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only the Return key is acted on; any other key passes through unchanged.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (sender is TextBox textBox && textBox.Name == nameof(txt_ClockName))
                {
                    // 判断其是否为空
                    if (textBox.Text.Trim() == "")
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgAnalogNameNull"].ToString(), null);
                        textBox.Focus();
                        return;
                    }

                    // 判断其是24格以内
                    if (System.Text.Encoding.UTF8.GetBytes(textBox.Text.Trim()).Length > 48)
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgAnalogNameLen"].ToString(), null);
                        textBox.Focus();
                        return;
                    }
                }
                // Reached by a valid name or by any other text box that uses this handler.
                virtual_Box.Focus();
            }
        }
    }
}
