/*
 * Code-behind for a clock property panel that does nothing beyond loading its XAML in the
 * constructor.
 */
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// Interaction logic for MyClockPropertyControl.xaml
    /// </summary>
    public partial class MyClockPropertyControl : System.Windows.Controls.UserControl
    {
        public MyClockPropertyControl()
        {
            InitializeComponent();
        }
    }
}
