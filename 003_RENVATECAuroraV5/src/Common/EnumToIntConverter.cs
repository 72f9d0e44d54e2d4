/*
 * Converts between an enum value and its integer for combo boxes. Non-enum input gives null, and a
 * selected integer goes back to the binding's enum type through Enum.ToObject.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 枚举值 转换 为 整数：下拉框的项为 EnumberEntity（SelectedValuePath=EnumValue）时用来选中当前枚举值。
    /// </summary>
    public class EnumToIntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Enum ? (object)System.Convert.ToInt32(value) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? null : Enum.ToObject(targetType, value);
        }
    }
}
