using System;
using System.Globalization;
using System.Windows.Data;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 枚举值 与 单选按钮（IsChecked）互转：参数为枚举成员名称，值等于该成员时选中。
    /// Unchecking a radio button leaves the value unchanged (another button of the group sets it).
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && parameter != null && value.ToString() == parameter.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool isChecked && isChecked && parameter != null)
            {
                return Enum.Parse(targetType, parameter.ToString());
            }
            return Binding.DoNothing;
        }
    }
}
