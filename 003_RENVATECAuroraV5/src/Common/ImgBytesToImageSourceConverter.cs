/*
 * Decodes a byte array of encoded image data into a frozen BitmapImage for WPF image bindings. A
 * null or empty array gives null, so nothing is shown.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace RENVATEC.AuroraV5.Common
{
    public class ImgBytesToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }
            byte[] bytes = (byte[])value;
            if (bytes.Length == 0)
            {
                return null;
            }
            using (MemoryStream memory = new MemoryStream(bytes))
            {
                BitmapImage img = new BitmapImage();
                img.BeginInit();
                // OnLoad decodes all pixels during EndInit, which lets the using block dispose the
                // stream before the image is displayed.
                img.CacheOption = BitmapCacheOption.OnLoad;
                img.StreamSource = memory;
                img.EndInit();
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                img.Freeze();
                return img;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(Boolean)value)
            {
                return null;
            }
            return (Aurora.Core.Entity.WCGType)Int32.Parse(parameter.ToString());
        }
    }
}
