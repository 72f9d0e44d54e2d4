/*
 * Turns enum types into lists of EnumberEntity items for list bindings, each holding a member's
 * integer value, name and DescriptionAttribute text. EnumToList<T> does this generically.
 * AudioTypeToList also replaces the Chinese analog-audio wording with the InputAnalogAudio
 * application resource outside zh-CN. It also drops the value-0 entry when the current device's
 * cached config has Audio_HPD off, which reads PublicSet, so cur_device and its cache entry must
 * be set first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace RENVATEC.AuroraV5.Common
{
    public class EnumHelper
    {
        /// <summary>
        /// 枚举转成枚举实体类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static List<EnumberEntity> EnumToList<T>()
        {
            List<EnumberEntity> resultList = new List<EnumberEntity>();
            foreach (var field in Enum.GetValues(typeof(T)))
            {
                 EnumberEntity enumberEnity = new EnumberEntity();
                // Reads the member's first DescriptionAttribute, and a member without one keeps
                // Desction at its default.
                var objs = field.GetType().GetField(field.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (objs != null && objs.Length > 0)
                {
                    DescriptionAttribute desc = objs[0] as DescriptionAttribute;
                    enumberEnity.Desction = desc.Description;
                }
                // Convert.ToInt32 throws OverflowException for underlying values beyond the int
                // range, such as large uint or long members.
                enumberEnity.EnumValue = Convert.ToInt32(field);
                enumberEnity.EnumName = field.ToString();
                resultList.Add(enumberEnity);
            }
            return resultList;
        }

        public List<EnumberEntity> AudioTypeToList(Type enumType)
        {
            List<EnumberEntity> resultList = new List<EnumberEntity>();
            foreach (var field in Enum.GetValues(enumType))
            {
                EnumberEntity enumberEnity = new EnumberEntity();
                var objs = field.GetType().GetField(field.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);
                if (objs != null && objs.Length > 0)
                {
                    DescriptionAttribute desc = objs[0] as DescriptionAttribute;
                    enumberEnity.Desction = desc.Description;
                }
                enumberEnity.EnumValue = Convert.ToInt32(field);
                enumberEnity.EnumName = field.ToString();
                // Replace is called on every description except under zh-CN. Each member of
                // enumType therefore needs a DescriptionAttribute here, and
                // Properties.Resources.Culture must be set.
                switch (Properties.Resources.Culture.Name)
                {
                    case "en-US":
                        enumberEnity.Desction = enumberEnity.Desction.Replace("模拟音频", Application.Current.Resources["InputAnalogAudio"].ToString());
                        break;
                    case "zh-CN":

                        break;
                    default:
                        enumberEnity.Desction = enumberEnity.Desction.Replace("模拟音频", Application.Current.Resources["InputAnalogAudio"].ToString());
                        break;
                }
                resultList.Add(enumberEnity);
            }
            //如果未启用热拔插，则隐藏 自动
            if (PublicSet.cur_device!=null && !PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP).SysConfig.Audio_HPD)
            {
                // If no entry has value 0, Find returns null and Remove(null) removes nothing.
                var emb = resultList.Find(s => s.EnumValue == 0);
                resultList.Remove(emb);
            }
            return resultList;
        }
    }
}
