/*
 * Converts an integer-convertible device state into one of three images from the application's
 * Resources/images pack folder for WPF bindings. The conversion runs one way only, since
 * ConvertBack returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 装置状态 转换 为 图片
    /// </summary>
    public class BoxStateToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int state = System.Convert.ToInt32(value);
            // 0 gives Offline.png, 1 gives Online.png and 2 gives Offline-error.png. Any other
            // number, such as 3 or -1, falls back to the state-0 image, and a new BitmapImage is
            // created on each call.
            switch (state)
            {
                case 0:
                    return new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline.png", UriKind.Absolute));
                case 1:
                    return new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Online.png", UriKind.Absolute));
                case 2:
                    return new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline-error.png", UriKind.Absolute));
                default:
                    return new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline.png", UriKind.Absolute));
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
