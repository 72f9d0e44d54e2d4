/*
 * A Button that draws an image beside its content, with its look coming from a default style keyed
 * to its own type. ImageSource and ImageSize are dependency properties, so they can be bound or
 * styled. ImageSize is checked before it is stored and triggers a new layout measure when it
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RENVATEC.AuroraV5.MyUserControl.CustomControl
{
    /// <summary>
    /// 图片按钮：在内容（Content）左侧显示图片。
    /// ImageSize is the width and height of the image; 0 hides the image (text-only button).
    /// The look comes from the ImageButton style in Themes/Generic.xaml.
    /// </summary>
    public class ImageButton : Button
    {
        static ImageButton()
        {
            // Without this override the control would keep Button's default style and ignore its
            // own template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(typeof(ImageButton)));
        }

        public static readonly DependencyProperty ImageSourceProperty = DependencyProperty.Register(
            nameof(ImageSource), typeof(ImageSource), typeof(ImageButton), new PropertyMetadata(null));

        public static readonly DependencyProperty ImageSizeProperty = DependencyProperty.Register(
            nameof(ImageSize), typeof(double), typeof(ImageButton),
            new FrameworkPropertyMetadata(16.0, FrameworkPropertyMetadataOptions.AffectsMeasure), IsValidSize);

        /// <summary>图片</summary>
        public ImageSource ImageSource
        {
            get { return (ImageSource)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }

        /// <summary>图片大小（宽=高），0 表示不显示图片</summary>
        public double ImageSize
        {
            get { return (double)GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }

        /// <summary>
        /// WPF runs this validate callback on every value. Returning false for NaN, infinity or a
        /// negative number such as -1 makes SetValue throw an ArgumentException instead of storing
        /// it.
        /// </summary>
        private static bool IsValidSize(object value)
        {
            double v = (double)value;
            return !double.IsNaN(v) && !double.IsInfinity(v) && v >= 0;
        }
    }
}
