using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RENVATEC.AuroraV5.MyUserControl.CustomControl
{
    /// <summary>
    /// 画布上的屏幕单元格：代表拼接墙的一块物理屏幕。
    /// Tag holds the cell's Rect (unscaled), Uid its screen index (row * columns + column).
    /// </summary>
    public class MyRect : Border
    {
        public MyRect()
        {
            BorderBrush = new SolidColorBrush(Color.FromRgb(0x60, 0x60, 0x60));
            BorderThickness = new Thickness(0.5);
            SnapsToDevicePixels = true;
        }
    }
}
