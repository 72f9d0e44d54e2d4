/*
 * Drives a one-of-many selection in WPF bindings. It returns true when the bound value is an
 * ElementTypeEunm equal to the enum value named by the converter parameter, and false otherwise.
 * ConvertBack returns null, so the binding works one way.
 */
using RENVATEC.AuroraV5.MyUserControl.Temp;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RENVATEC.AuroraV5.Common
{
    public class ElementTypeToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool returnValue = false;

            if (value == null)
            {
                return returnValue;
            }
            // The parameter, for example the string "2" from XAML, is turned into its integer and
            // cast to the enum. A non-numeric parameter throws FormatException.
            ElementTypeEunm param = (ElementTypeEunm)System.Convert.ToInt32(parameter);

            if (value is ElementTypeEunm)
            {
                ElementTypeEunm eunm = (ElementTypeEunm)value;
                // Only CursorArrow, ISWindow, AnalogClock, DigtalClock and CountdownClock can
                // produce true. Any other member falls to default and yields false even when it
                // equals the parameter.
                switch (eunm)
                {
                    case ElementTypeEunm.CursorArrow:
                        { if (param == eunm) returnValue = true; }
                        break;
                    case ElementTypeEunm.ISWindow:
                        { if (param == eunm) returnValue = true; }
                        break;
                    case ElementTypeEunm.AnalogClock:
                        { if (param == eunm) returnValue = true; break; }
                    case ElementTypeEunm.DigtalClock:
                        { if (param == eunm) returnValue = true; }
                        break;
                    case ElementTypeEunm.CountdownClock:
                        { if (param == eunm) returnValue = true; }
                        break;
                    default:
                        break;
                }

            }
            return returnValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
