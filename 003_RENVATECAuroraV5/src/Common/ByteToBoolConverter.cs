/*
 * Converts a numeric on/off value to a checkbox state and back. Any non-zero number reads as
 * checked. Writing back gives 1 or 0, changed to the binding's target type, such as byte.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 开关值（0 关，1 开）与复选框的 IsChecked 互转，用于窗口、时钟的 byte 开关属性
    /// </summary>
    public class ByteToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && System.Convert.ToInt32(value) != 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ChangeType((value is bool && (bool)value) ? 1 : 0, targetType);
        }
    }
}
