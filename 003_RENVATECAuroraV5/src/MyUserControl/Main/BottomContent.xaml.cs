/*
 * Code-behind for a user control whose constructor only loads its XAML layout; it adds no
 * behavior.
 */
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Main
{
    /// <summary>
    /// BottomContent.xaml 的交互逻辑
    /// </summary>
    public partial class BottomContent : UserControl
    {
        public BottomContent()
        {
            InitializeComponent();
        }
    }
}
