/*
 * Builds the display text for a device entry in a multi-binding. value[1] is taken as an IP and
 * matched against BoxInfoList of the MyDeviceMenuViewModel resolved from the service locator, and
 * the text is formatted from the first match.
 */
using CommonServiceLocator;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.ViewModel.SystemConf;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 当前系统装置和列表装置一样显示带有装置名称的装置Ip
    /// </summary>
    public class BoxSelectToBoxNameConverter : IMultiValueConverter
    {
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            var itemIsSelected = (bool)value[0];
            var BoxIp = (string)value[1];
            // A selected box with an empty name shows just its IP, and a selected box named Hall
            // shows Hall-<IP>. An unselected box shows only its IP, and an IP not found in the
            // list yields an empty string.
            return
                ServiceLocator.Current.GetInstance<MyDeviceMenuViewModel>().BoxInfoList
                                                                           .FirstOrDefault(s => s.BoxIP == BoxIp)
                                                                            is BoxInfo info
                                                                            ? (info.IsSelected ? (info.BoxName == "" ? (info.BoxIP ?? "") : (info.BoxName + "-" + info.BoxIP)) : (info.BoxIP ?? ""))
                                                                            : (object)string.Empty;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
