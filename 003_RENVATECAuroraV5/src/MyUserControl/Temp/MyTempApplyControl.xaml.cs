/*
 * A plain WPF user control whose constructor only loads its XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyTempApplyControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyTempApplyControl : UserControl
    {
        public MyTempApplyControl()
        {
            InitializeComponent();
        }
    }
}
