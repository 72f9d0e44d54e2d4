/*
 * Lets the user drag the selected TreeView item out as a copy: a left-button press records the
 * start point, and a later move beyond the system drag distance starts the drag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENVATEC.Aurora.Core.Entity;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyTemListControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyTemListControl : UserControl
    {
        protected bool m_IsDraging;
        protected Point m_DragStartPoint;

        public MyTemListControl()
        {
            InitializeComponent();
        }

        private void List_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_DragStartPoint = e.GetPosition(null);
        }

        private void tv_MouseMove(object sender, MouseEventArgs e)
        {
            TreeView tv = sender as TreeView;

            if (tv.SelectedItem == null) return;

            if (e.LeftButton == MouseButtonState.Pressed && !m_IsDraging)
            {
                var p1 = e.GetPosition(null);

                if (Math.Abs(p1.X - m_DragStartPoint.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(p1.Y - m_DragStartPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    m_IsDraging = true;
                    // The item is stored under the InputSource type as its format, so a drop
                    // target must request that format to read it.
                    DataObject data = new DataObject(typeof(InputSource), tv.SelectedItem);
                    DragDrop.DoDragDrop(tv, data, DragDropEffects.Copy);
                    // DoDragDrop blocks until the drag ends, so clearing the flag here lets the
                    // next move start a new drag.
                    m_IsDraging = false;
                }
            }
        }
    }
}
