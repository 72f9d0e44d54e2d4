/*
 * Wraps a SourceGroup value in an EnumberEntity holding its integer value, name and localized
 * description, so a list of such entities can serve as a selector bound to the enum. ConvertBack
 * unwraps a selected entity back to SourceGroup. Non-SourceGroup input converts to null.
 */
using RENVATEC.Aurora.Core.Entity;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace RENVATEC.AuroraV5.Common
{
    public class EnumToEnumberEntityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is SourceGroup)
            {
                SourceGroup sg = (SourceGroup)value;
                EnumberEntity emb = new EnumberEntity();
                emb.EnumValue = System.Convert.ToInt32(value);
                emb.EnumName = sg.ToString();
                var objs = sg.GetType().GetField(sg.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);

                if (objs != null && objs.Length > 0)
                {
                    DescriptionAttribute desc = objs[0] as DescriptionAttribute;
                    emb.Desction = desc.Description;
                }
                // Except under zh-CN, the description is rewritten with the InputAnalogAudio
                // resource, so the member must carry a DescriptionAttribute, or Replace throws on
                // null.
                switch (Properties.Resources.Culture.Name)
                {
                    case "en-US":
                        emb.Desction = emb.Desction.Replace("模拟音频", Application.Current.Resources["InputAnalogAudio"].ToString());
                        break;
                    case "zh-CN":

                        break;
                    default:
                        emb.Desction = emb.Desction.Replace("模拟音频", Application.Current.Resources["InputAnalogAudio"].ToString());
                        break;
                }
                return emb;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            EnumberEntity emb = value as EnumberEntity;
            if (emb != null)
            {
                return (SourceGroup)emb.EnumValue;
            }
            else
            {
                // A null or non-EnumberEntity value, such as a cleared selection, becomes
                // (SourceGroup)0 rather than null.
                return (SourceGroup)0;
            }
        }
    }
}
