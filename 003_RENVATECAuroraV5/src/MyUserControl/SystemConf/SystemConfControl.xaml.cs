using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.MyClass.Device;
using RENVATEC.AuroraV5.MyClass.Inpu;
using RENVATEC.AuroraV5.MyClass.ResolutionMode;
using RENVATEC.AuroraV5.MyClass.Slot;
using RENVATEC.AuroraV5.MyUserControl.Common;
using RENVATEC.AuroraV5.MyClass;
using RENVATEC.AuroraV5.MyClass.Message;

namespace RENVATEC.AuroraV5.MyUserControl.SystemConf
{
    /// <summary>
    /// SystemConfControl.xaml 的交互逻辑
    /// </summary>
    public partial class SystemConfControl : UserControl
    {
        public SystemConfControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Enter moves focus to virtual_Box, which takes focus off the field being edited. Marking
        /// the key handled keeps Enter from reaching that field or any other handler.
        /// </summary>
        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                this.virtual_Box.Focus();
                e.Handled = true;
            }
        }

    }    
}
