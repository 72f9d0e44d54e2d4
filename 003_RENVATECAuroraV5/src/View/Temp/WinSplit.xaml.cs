/*
 * Draws a grid preview: when the row or column value control changes, drawingBoard is cleared and
 * refilled with white lines splitting it into equal cells, and true under WinSplitClose closes the
 * window.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using RENVATEC.HDControl.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RENVATEC.AuroraV5.View.Temp
{
    /// <summary>
    /// WinSplit.xaml 的交互逻辑
    /// </summary>
    public partial class WinSplit : RENVATEC.HDControl.Controls.Window
    {
        public WinSplit()
        {
            InitializeComponent();
            Messenger.Default.Register<bool>(this, MessageToken.WinSplitClose, CloseClick);
        }

        private void CloseClick(bool IsClose)
        {
            if (IsClose)
                this.Close();
        }

        private void row_ValueChanged(object sender, FunctionEventArgs<double> e)
        {
            SetLine();
        }

        private void col_ValueChanged(object sender, FunctionEventArgs<double> e)
        {
            SetLine();
        }

        private void SetLine()
        {
            // Returns early while any named element is still null, which can happen when
            // value-changed events fire during XAML loading.
            if (row == null || col == null || drawingBoard == null || alignLeft == null || alignCenter == null)
                return;
            // The casts truncate both values; a count of 1 or less draws no line in that
            // direction.
            int rowCount=(int)this.row.Value;
            int colCount=(int)this.col.Value;

            // For example, a 300x200 board with 2 rows and 3 columns gives cells 100 wide and 100
            // high: one horizontal line at y=100 and vertical lines at x=100 and x=200.
            double width=this.drawingBoard.Width/colCount;
            double height=this.drawingBoard.Height/rowCount;

            // Clearing first keeps lines from earlier changes from piling up.
            drawingBoard.Children.Clear();
            for (int i = 1; i < rowCount; i++)
            {
                
                Line l = new Line();
                l.Stroke = Brushes.White;
                l.X1 = 0;
                l.Y1 = height * i;
                l.X2 = this.drawingBoard.Width;
                l.Y2 = height * i;
                drawingBoard.Children.Add(l);
            }

            for (int i = 1; i < colCount; i++)
            {
                Line l = new Line();
                l.Stroke = Brushes.White;
                l.X1 = width*i;
                l.Y1 = 0;
                l.X2 = width*i;
                l.Y2 = this.drawingBoard.Height;
                drawingBoard.Children.Add(l);
            }
        }
    }
}
