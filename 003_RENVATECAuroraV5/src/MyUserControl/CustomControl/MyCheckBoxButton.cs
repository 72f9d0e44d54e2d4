using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.CustomControl
{
    /// <summary>
    /// 按钮样式的复选框（LCD 功能键 F1..F8）。
    /// A CheckBox drawn as a toggle button; the style is in Themes/Generic.xaml. Its DataContext
    /// is the LCDFUNC it stands for.
    /// </summary>
    public class MyCheckBoxButton : CheckBox
    {
        static MyCheckBoxButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MyCheckBoxButton), new FrameworkPropertyMetadata(typeof(MyCheckBoxButton)));
        }
    }
}
