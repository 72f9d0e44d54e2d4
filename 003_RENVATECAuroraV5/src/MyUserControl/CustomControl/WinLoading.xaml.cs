/*
 * A modal wait window with a bindable progress Text. The constructor decides once whether the
 * progress line is shown.
 */
using System.Windows;

namespace RENVATEC.AuroraV5.MyUserControl.CustomControl
{
    /// <summary>
    /// 加载等待窗体：后台任务与设备通讯时以模态方式显示，任务结束后由调用方关闭。
    /// </summary>
    public partial class WinLoading : RENVATEC.HDControl.Controls.Window
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(WinLoading), new PropertyMetadata(string.Empty));

        /// <param name="showProgressText">true：显示进度文字（Text）</param>
        public WinLoading(bool showProgressText)
        {
            InitializeComponent();
            // Collapsed rather than Hidden, so the text line also takes no layout space when
            // progress is not wanted.
            txtProgress.Visibility = showProgressText ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>进度文字（须在界面线程设置）</summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
