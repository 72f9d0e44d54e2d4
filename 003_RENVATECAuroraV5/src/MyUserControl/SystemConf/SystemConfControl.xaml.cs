/*
 * Code-behind for a configuration view that catches the Enter key on its grid and moves focus to
 * virtual_Box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;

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

        private void Grid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // PreviewKeyDown tunnels before child controls see the key, so marking it handled
            // stops the focused input from also acting on Enter.
            if (e.Key == Key.Enter)
            {
                this.virtual_Box.Focus();
                e.Handled = true;
            }
        }

    }    
}
