/*
 * Shows a SourceGroup value as its DescriptionAttribute text and parses such text back into the
 * enum for two-way WPF bindings. Outside zh-CN, the Chinese analog-audio wording is replaced with
 * the InputAnalogAudio application resource. ConvertBack turns both that wording and the English
 * "Analog Audio" into the name AudioType before parsing.
 */
using RENVATEC.Aurora.Core.Entity;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace RENVATEC.AuroraV5.Common
{
    public class EnumToDescConverter : IValueConverter
    {
        /// <summary>
        /// 枚举转为其对应的 Description 值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is SourceGroup)
            {
                SourceGroup sg = (SourceGroup)value;
                var objs = sg.GetType().GetField(sg.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);

                // Any non-SourceGroup value, and any member without a DescriptionAttribute, falls
                // through to the empty string below.
                if (objs != null && objs.Length > 0)
                {
                    string desc = (objs[0] as DescriptionAttribute).Description;
                    switch (Properties.Resources.Culture.Name)
                    {
                        case "en-US":
                            desc = desc.Replace("模拟音频", Application.Current.Resources["InputAnalogAudio"].ToString());
                            return desc;
                        case "zh-CN":
                            return desc;
                        default:
                            desc = desc.Replace("模拟音频", Application.Current.Resources["InputAnalogAudio"].ToString());
                            return desc;
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// 返回源 为可枚举值
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string valueString = value as string;
            if (valueString != null)
            {
                valueString = valueString.Replace("Analog Audio", "AudioType").Replace("模拟音频", "AudioType");
                // Parsing ignores case and matches member names, so a label turns back into a
                // value only when it equals a member name after the replacement; for example,
                // "模拟音频" becomes "AudioType". Unmatched text throws ArgumentException, and the
                // cast succeeds only when targetType is SourceGroup.
                return (SourceGroup)Enum.Parse(targetType, valueString, true);
            }
            return null;
        }
    }
}
