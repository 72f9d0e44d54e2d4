/*
 * Code-behind that only loads the XAML-defined layout. The constructor adds no logic of its own.
 */
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.InputConf
{
    /// <summary>
    /// InputConfControl.xaml 的交互逻辑：输入源配置表（视图模型 InputConfViewModel）。
    /// </summary>
    public partial class InputConfControl : UserControl
    {
        public InputConfControl()
        {
            InitializeComponent();
        }
    }
}
