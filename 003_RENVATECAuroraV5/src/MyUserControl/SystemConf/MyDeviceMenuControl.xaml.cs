/*
 * Code-behind for a menu control where left and right buttons call paging methods on sv, and a
 * menu button opens a context menu on left-click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;

namespace RENVATEC.AuroraV5.MyUserControl.SystemConf
{
    /// <summary>
    /// MyDeviceMenuControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyDeviceMenuControl : UserControl
    {
        public MyDeviceMenuControl()
        {
            InitializeComponent();
        }

        private void Btn_Right_Click(object sender, RoutedEventArgs e)
        {
            this.sv.PageRight();
        }

        private void Btn_Left_Click(object sender, RoutedEventArgs e)
        {
            this.sv.PageLeft();
        }

        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            // Anchoring to the button with Bottom placement drops the menu directly beneath it.
            contextMenu.PlacementTarget = btnMenu;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.IsOpen = true;
        }

        private void btnMenu_Initialized(object sender, EventArgs e)
        {
            // Clearing the button's ContextMenu means right-clicking it opens no menu, so the menu
            // appears only through the click handler.
            btnMenu.ContextMenu = null;
        }
    }
}
