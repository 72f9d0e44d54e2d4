/*
 * Code-behind for a user control whose constructor only builds the element tree declared in its
 * XAML and adds no further behavior.
 */
using System.Windows;
using System.Windows.Controls;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;

namespace RENVATEC.AuroraV5.MyUserControl.SystemConf
{
    /// <summary>
    /// MyDeviceListControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyDeviceListControl : UserControl
    {
        public MyDeviceListControl()
        {
            InitializeComponent();
        }
    }
}
