/*
 * WPF user control code-behind whose constructor only loads the markup-defined content through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.SystemConf
{
    public partial class AudioOutputControl : UserControl
    {
        public AudioOutputControl()
        {
            InitializeComponent();
        }
    }
}
