/*
 * Converts between a byte of switch bits and a per-checkbox boolean for WPF binding, with
 * behaviour chosen by the current device's protocol version. Convert reads one bit picked by the
 * parameter: below version 1.5 only bit 0 counts, and from 1.5 on only bits 1 and 2 count.
 * ConvertBack builds a whole byte from the changed box plus the other box's bit, which it reads
 * from the shared window view model.
 */
using CommonServiceLocator;
using RENVATEC.AuroraV5.ViewModel.Temp;
using System;
using System.Globalization;
using System.Windows.Data;

namespace RENVATEC.AuroraV5.Common
{
    public class UMDSwitchToBoolConverter : IValueConverter
    {
        /// <summary>
        /// UMD开关控制
        ///bit0:UMD-1 0:关  1 开
        ///bit1:UMD-2 0:关  1 开
        ///bit2:UMD-3 0:关  1 开
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A missing device or an empty version falls back to "1.0". The invariant culture
            // makes "1.5" parse with a dot whatever the UI locale is.
            string protocalVersion = PublicSet.cur_device == null ? "1.0" : PublicSet.cur_device.ProtocalVersion;
            if (string.IsNullOrEmpty(protocalVersion))
            {
                protocalVersion = "1.0";
            }
            double doubleVer = double.Parse(protocalVersion, CultureInfo.InvariantCulture);

            var param = (string)parameter;
            switch (param)
            {
                case "0":
                // The default shares the "0" branch, so a null or unknown parameter reads bit 0.
                default:
                    if (doubleVer >= 1.5)
                    {
                        return false;
                    }
                    return (System.Convert.ToInt32(value) & 1) == 1 ? true : false;
                case "1":
                    if (doubleVer >= 1.5)
                    {
                        // For example, with value 6 (binary 110), parameter "1" gives (6>>1)&1 = 1
                        // and parameter "2" gives (6>>2)&1 = 1, so both return true.
                        return ((System.Convert.ToInt32(value) >> 1) & 1) == 1 ? true : false;
                    }
                    return false;
                case "2":
                    if (doubleVer >= 1.5)
                    {
                        return ((System.Convert.ToInt32(value) >> 2) & 1) == 1 ? true : false;
                    }
                    return false;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string protocalVersion = PublicSet.cur_device == null ? "1.0" : PublicSet.cur_device.ProtocalVersion;
            if (string.IsNullOrEmpty(protocalVersion))
            {
                protocalVersion = "1.0";
            }
            double doubleVer = double.Parse(protocalVersion, CultureInfo.InvariantCulture);

            // The current byte is needed so that changing one box keeps the other box's bit.
            byte umdSwith = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>().ISWindow.UmdSwith;
            bool isChecked = ((umdSwith >> 1) & 1) == 1 ? true : false;
            bool isChecked2 = ((umdSwith >> 2) & 1) == 1 ? true : false;
            var bValue = (bool)value;

            if (doubleVer >= 1.5)
            {
                switch ((string)parameter)
                {
                    case "2":
                        if (bValue)
                        {
                            // Checking box "2" while bit 1 is set gives 4+2+1 = 7. Bit 0 is set
                            // whenever a box is checked.
                            return 4 + (isChecked ? 2 : 0) + 1;
                        }
                        else
                        {
                            // When this box is cleared, bit 0 stays set only if the other bit
                            // stays on (3 = bits 1 and 0), otherwise the result is 0.
                            return isChecked ? 3 : 0;
                        }
                    case "1":
                        if (bValue)
                        {
                            return 2 + (isChecked2 ? 4 : 0) + 1;
                        }
                        else
                        {
                            return isChecked2 ? 5 : 0;
                        }
                    default:
                        break;
                }
                // At version 1.5 or later, any parameter other than "1" or "2" gives 0.
                return 0;
            }
            else
            {
                if (bValue)
                    return 1;
                else
                    return 0;
            }
        }
    }
}
