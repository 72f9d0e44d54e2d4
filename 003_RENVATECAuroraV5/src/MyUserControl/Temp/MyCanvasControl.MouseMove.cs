/*
 * Handles pointer movement over the editing canvas for three drag gestures chosen by mouseType:
 * Adjust resizes the selected element, Creat sizes a new element rectangle, and Move repositions
 * the selected element. Each gesture measures the pointer against StartPoint, which must already
 * hold the press position. Resizing keeps its working rectangle in ChangedRect across move events
 * and seeds it from the element's stored info on the first event. Moving rebuilds the rectangle
 * from the stored info on every event and also leaves its result in ChangedRect. Rectangles are
 * kept in unscaled units and multiplied by SizeScale only when written to the control's Margin,
 * Width and Height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using RENVATEC.AuroraV5.Common;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// 画布编辑界面控件
    /// </summary>
    public partial class MyCanvasControl : UserControl
    {
        #region 创建修改界面元素操作

        /// <summary>
        /// 鼠标移动事件（修改大小，位置，新创建元素）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // When the box cache for the current device reports the template as locked, every
            // gesture is ignored. A missing cache entry makes the null-conditional yield null,
            // which is not equal to true, so the canvas then counts as unlocked.
            if (PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP)?.TempleteLock == true)
            {
                return;
            }
            // MovePoint is updated before the zero-movement check below, so it follows the pointer
            // even on events that return early.
            MovePoint = Mouse.GetPosition(sender as FrameworkElement);
            Point movePoint = Mouse.GetPosition(sender as FrameworkElement);
            double dMoveY = Math.Abs(StartPoint.Y - movePoint.Y);
            // Math.Abs is never negative, so "<= 0" holds only for an exact match. The event is
            // ignored only when the pointer sits exactly on StartPoint on both axes.
            if (Math.Abs(StartPoint.X - movePoint.X) <= 0 && dMoveY <= 0)
            {
                return;
            }
            if (mouseType == MouseType.Adjust)
            {
                //当前选中有元素
                if (SelectElementInfo != null)
                {
                    #region 窗口元素
                    // Every resize branch below follows the same order: seed ChangedRect, draw
                    // guide lines, compute a raw rectangle from the pointer and the grabbed
                    // handle, apply the aspect ratio, then clamp with MinZeroAdjust. Only after
                    // that is the result stored and shown.
                    if (SelectElementInfo is MyWindowControl)
                    {
                        MyWindowControl win = SelectElementInfo as MyWindowControl;
                        MouseLocation curmouselocation = win.Location;
                        // An all-zero ChangedRect means no resize has been recorded yet for this
                        // drag, so it is seeded from the stored window geometry. Later events
                        // start from the last resized rectangle instead. A real rectangle at the
                        // origin with zero size cannot be told apart from this unset state.
                        if (ChangedRect.Left == 0 && ChangedRect.Top == 0 && ChangedRect.Height == 0 && ChangedRect.Right == 0)
                        {
                            ChangedRect = new Rect(win.CurWinInfo.WinLeft, win.CurWinInfo.WinTop, win.CurWinInfo.WinWidth, win.CurWinInfo.WinHeight);
                        }
                        Rect winRect = ChangedRect;
                        CreatImaginaryLine(originalRect);
                        //宽高比例：4:3为0.75，16:9为0.5625
                        double winScale;
                        // Any DisplayMode other than 0 gets the 0.5625 ratio.
                        if (win.CurWinInfo.DisplayMode == 0)
                        {
                            winScale = 0.75;
                        }
                        else
                        {
                            winScale = 0.5625;
                        }
                        // The same handle location and ratio go to MouseSizeChanged and
                        // MinZeroAdjust, so all three steps work on the same edge or corner.
                        Rect rect = SetNewSizechange(movePoint.X, movePoint.Y, curmouselocation, winRect);
                        rect = MouseSizeChanged(curmouselocation, rect, winScale);
                        rect = MinZeroAdjust(rect, winRect, curmouselocation, winScale);

                        ChangedRect = rect; ;
                        // Stored values are unscaled. With SizeScale 2, a rect at Left 100 and
                        // Width 300 is shown with a left margin of 200 and a width of 600.
                        win.Margin = new Thickness(rect.Left * SizeScale, rect.Top * SizeScale, 0, 0);
                        win.Height = rect.Height * SizeScale;
                        win.Width = rect.Width * SizeScale;
                        GetWinTextContent(win);
                        ChangedWindowLines(win);
                    }
                    #endregion
                    #region 模拟钟表元素
                    else if (SelectElementInfo is MyAnalogClockControl)
                    {
                        MyAnalogClockControl temp = SelectElementInfo as MyAnalogClockControl;
                        MouseLocation curmouselocation = temp.Location;
                        if (ChangedRect.Left == 0 && ChangedRect.Top == 0 && ChangedRect.Height == 0 && ChangedRect.Right == 0)
                        {
                            ChangedRect = new Rect(temp.CurAnaLogInfo.ClockLeft, temp.CurAnaLogInfo.ClockTop, temp.CurAnaLogInfo.ClockWidth, temp.CurAnaLogInfo.ClockHeight);
                        }
                        Rect winRect = ChangedRect;
                        CreatImaginaryLine(winRect);
                        Rect rect = SetNewSizechange(movePoint.X, movePoint.Y, curmouselocation, winRect);
                        // Height is set equal to width before the ratio-1 step, so the analog
                        // clock always stays square.
                        rect.Height = rect.Width;
                        rect = MouseSizeChanged(curmouselocation, rect, 1);
                        rect = MinZeroAdjust(rect, winRect, curmouselocation, 1, false);

                        ChangedRect = rect;
                        temp.Margin = new Thickness(rect.Left * SizeScale, rect.Top * SizeScale, 0, 0);
                        temp.Height = rect.Height * SizeScale;
                        temp.Width = rect.Width * SizeScale;
                        // A ClockNameSwitch of 0 hides the name row. Any other value sizes that
                        // row at 8% of the scaled height, so a clock shown 200 high gets a 16-unit
                        // name row.
                        if (temp.CurAnaLogInfo.ClockNameSwitch == 0)
                        {
                            temp.NameGridLength = new GridLength(0);
                        }
                        else
                        {
                            temp.NameGridLength = new GridLength(0.08 * temp.Height);
                        }
                        // Font size, self-adaptive layout and the clock drawing are rebuilt from
                        // the new height on every move event, so the clock's content tracks the
                        // resize as it happens.
                        temp.FontSize = GetFontSize(temp.Height, ElementTypeEunm.AnalogClock);
                        GetUISelfAdaption(temp);
                        temp.InitClock();
                    }
                    #endregion
                    else if (SelectElementInfo is MyDigtalClockControl)
                    {
                        MyDigtalClockControl temp = SelectElementInfo as MyDigtalClockControl;
                        #region 数字钟表元素
                        // The digital clock control can carry either a DigtalClock or a
                        // CountdownClock entity in Tag. The geometry is read from whichever one is
                        // present. If Tag holds neither, nothing is resized.
                        if (temp.Tag is Aurora.Core.Entity.DigtalClock)
                        {
                            Aurora.Core.Entity.DigtalClock curdigtalclockinfo = temp.Tag as Aurora.Core.Entity.DigtalClock;

                            MouseLocation curmouselocation = temp.Location;
                            if (ChangedRect.Left == 0 && ChangedRect.Top == 0 && ChangedRect.Height == 0 && ChangedRect.Right == 0)
                            {
                                ChangedRect = new Rect(curdigtalclockinfo.ClockLeft, curdigtalclockinfo.ClockTop, curdigtalclockinfo.ClockWidth, curdigtalclockinfo.ClockHeight);
                            }
                            Rect winRect = ChangedRect;
                            CreatImaginaryLine(winRect);
                            Rect rect = SetNewSizechange(movePoint.X, movePoint.Y, curmouselocation, winRect);
                            // Digital clocks use a fixed 0.26 ratio and pass false as
                            // MinZeroAdjust's last argument, as the analog clock does, where the
                            // window uses the default.
                            double chScale = 0.26;
                            rect = MouseSizeChanged(curmouselocation, rect, chScale);
                            rect = MinZeroAdjust(rect, winRect, curmouselocation, chScale, false);

                            ChangedRect = rect;
                            temp.Margin = new Thickness(rect.Left * SizeScale, rect.Top * SizeScale, 0, 0);
                            temp.Height = rect.Height * SizeScale;
                            temp.Width = rect.Width * SizeScale;
                            if (curdigtalclockinfo.ClockNameSwitch == 0)
                            {
                                temp.NameGridLength = new GridLength(0);
                            }
                            else
                            {
                                // The name row of a digital or countdown clock takes 15% of the
                                // scaled height. For example, a height of 100 gives a 15-unit row.
                                temp.NameGridLength = new GridLength(0.15 * temp.Height);
                            }
                            temp.FontSize = GetFontSize(temp.Height, ElementTypeEunm.DigtalClock);
                            temp.InitClock();
                        }
                        else if (temp.Tag is Aurora.Core.Entity.CountdownClock)
                        {
                            Aurora.Core.Entity.CountdownClock curdigtalclockinfo = temp.Tag as Aurora.Core.Entity.CountdownClock;

                            MouseLocation curmouselocation = temp.Location;
                            if (ChangedRect.Left == 0 && ChangedRect.Top == 0 && ChangedRect.Height == 0 && ChangedRect.Right == 0)
                            {
                                ChangedRect = new Rect(curdigtalclockinfo.ClockLeft, curdigtalclockinfo.ClockTop, curdigtalclockinfo.ClockWidth, curdigtalclockinfo.ClockHeight);
                            }
                            Rect winRect = ChangedRect;
                            CreatImaginaryLine(winRect);
                            Rect rect = SetNewSizechange(movePoint.X, movePoint.Y, curmouselocation, winRect);

                            rect = MouseSizeChanged(curmouselocation, rect, 0.26);
                            rect = MinZeroAdjust(rect, winRect, curmouselocation, 0.26, false);

                            ChangedRect = rect;
                            temp.Margin = new Thickness(rect.Left * SizeScale, rect.Top * SizeScale, 0, 0);
                            temp.Height = rect.Height * SizeScale;
                            temp.Width = rect.Width * SizeScale;
                            if (curdigtalclockinfo.ClockNameSwitch == 0)
                            {
                                temp.NameGridLength = new GridLength(0);
                            }
                            else
                            {
                                temp.NameGridLength = new GridLength(0.15 * temp.Height);
                            }
                            temp.FontSize = GetFontSize(temp.Height, ElementTypeEunm.CountdownClock);
                            temp.InitClock();
                        }
                        #endregion
                    }
                }
                else
                {
                    // An Adjust drag with nothing selected drops back to NoOps, so later move
                    // events skip this branch entirely.
                    mouseType = MouseType.NoOps;
                    return;
                }
            }
            if (mouseType == MouseType.Creat)
            {
                // Creating with no element type chosen cancels the gesture and releases the
                // canvas's mouse capture, so the canvas stops receiving the captured move events.
                if (ElementType == ElementTypeEunm.Default)
                {
                    this.mouseType = MouseType.NoOps;
                    //关闭鼠标捕获
                    this.thisCanvas.ReleaseMouseCapture();
                    return;
                }
                int dY = (int)Math.Abs(StartPoint.Y - movePoint.Y);
                int dX = (int)Math.Abs(StartPoint.X - movePoint.X);
                // Taking the smaller coordinate lets the drag run in any direction. Starting at
                // (200,150) and moving to (120,180) gives left 120, top 150, dX 80 and dY 30. The
                // values are cut to whole units by the int casts.
                int left = StartPoint.X < movePoint.X ? (int)StartPoint.X : (int)movePoint.X;
                int top = StartPoint.Y < movePoint.Y ? (int)StartPoint.Y : (int)movePoint.Y;
                Rect rect = new Rect(left, top, dX, dY);
                //画的窗口不能太小

                if (dY / SizeScale < 16 || dX / SizeScale < 16)
                {
                    return;
                }
                CreateNewRect(rect);
            }
            if (mouseType == MouseType.Move)
            {
                // Moving runs only while ElementType equals 0. Any other value, or an empty
                // selection, resets mouseType to NoOps and ends the gesture.
                if (ElementType == 0)
                {
                    if (SelectElementInfo == null)
                    {
                        mouseType = MouseType.NoOps;
                        return;
                    }
                    #region 窗口元素
                    if (SelectElementInfo is MyWindowControl)
                    {
                        MyWindowControl win = SelectElementInfo as MyWindowControl;
                        MouseLocation curmouselocation = win.Location;
                        // Unlike resizing, the base rectangle is rebuilt from the stored geometry
                        // on every event. The offset from StartPoint is therefore always applied
                        // to the position at drag start, not added on top of the previous event's
                        // result.
                        Rect originalRect = new Rect(win.CurWinInfo.WinLeft, win.CurWinInfo.WinTop, win.CurWinInfo.WinWidth, win.CurWinInfo.WinHeight);
                        CreatImaginaryLine(originalRect);
                        Rect rect = SetNewWindowHorW(movePoint.X, movePoint.Y, curmouselocation, originalRect);
                        // Only a grab on the element's middle gets the snapping step. moveAdsorb
                        // takes the start-minus-current offset and the rectangle, and returns the
                        // new top-left corner. Width and height are kept from rect.
                        if (curmouselocation == MouseLocation.MiddleMiddle)
                        {
                            Point movedPianyi = moveAdsorb(StartPoint.X - movePoint.X, StartPoint.Y - movePoint.Y, rect);
                            rect = new Rect(movedPianyi.X, movedPianyi.Y, rect.Width, rect.Height);
                        }
                        // MinZero gets both the moved and the original rectangle. Its result is
                        // stored in ChangedRect before the control is shown.
                        rect = MinZero(rect, originalRect);
                        ChangedRect = rect;
                        win.Margin = new Thickness(rect.Left * SizeScale, rect.Top * SizeScale, 0, 0);
                        GetWinTextContent(win);
                    }
                    #endregion
                    #region 模拟钟表元素
                    else if (SelectElementInfo is MyAnalogClockControl)
                    {
                        MyAnalogClockControl temp = SelectElementInfo as MyAnalogClockControl;
                        MouseLocation curmouselocation = temp.Location;
                        Rect originalRect = new Rect(temp.CurAnaLogInfo.ClockLeft, temp.CurAnaLogInfo.ClockTop, temp.CurAnaLogInfo.ClockWidth, temp.CurAnaLogInfo.ClockHeight);
                        CreatImaginaryLine(originalRect);
                        Rect rect = SetNewWindowHorW(movePoint.X, movePoint.Y, curmouselocation, originalRect);
                        if (curmouselocation == MouseLocation.MiddleMiddle)
                        {
                            Point movedPianyi = moveAdsorb(StartPoint.X - movePoint.X, StartPoint.Y - movePoint.Y, rect);
                            rect = new Rect(movedPianyi.X, movedPianyi.Y, rect.Width, rect.Height);
                        }
                        rect = MinZero(rect, originalRect);
                        ChangedRect = rect;
                        // For the window and both clock kinds, a move changes only the Margin. The
                        // size is left as it is.
                        temp.Margin = new Thickness(rect.Left * SizeScale, rect.Top * SizeScale, 0, 0);
                    }
                    #endregion
                    else if (SelectElementInfo is MyDigtalClockControl)
                    {
                        MyDigtalClockControl temp = SelectElementInfo as MyDigtalClockControl;
                        #region 数字钟表元素
                        if (temp.Tag is Aurora.Core.Entity.DigtalClock)
                        {
                            Aurora.Core.Entity.DigtalClock curdigtalclockinfo = temp.Tag as Aurora.Core.Entity.DigtalClock;

                            MouseLocation curmouselocation = temp.Location;
                            Rect originalRect = new Rect(curdigtalclockinfo.ClockLeft, curdigtalclockinfo.ClockTop, curdigtalclockinfo.ClockWidth, curdigtalclockinfo.ClockHeight);
                            CreatImaginaryLine(originalRect);
                            Rect rect = SetNewWindowHorW(movePoint.X, movePoint.Y, curmouselocation, originalRect);
                            if (curmouselocation == MouseLocation.MiddleMiddle)
                            {
                                Point movedPianyi = moveAdsorb(StartPoint.X - movePoint.X, StartPoint.Y - movePoint.Y, rect);
                                rect = new Rect(movedPianyi.X, movedPianyi.Y, rect.Width, rect.Height);
                            }
                            rect = MinZero(rect, originalRect);
                            ChangedRect = rect;
                            temp.Margin = new Thickness(rect.Left * SizeScale, rect.Top * SizeScale, 0, 0);
                        }
                        else if (temp.Tag is Aurora.Core.Entity.CountdownClock)
                        {
                            Aurora.Core.Entity.CountdownClock curdigtalclockinfo = temp.Tag as Aurora.Core.Entity.CountdownClock;

                            MouseLocation curmouselocation = temp.Location;
                            Rect originalRect = new Rect(curdigtalclockinfo.ClockLeft, curdigtalclockinfo.ClockTop, curdigtalclockinfo.ClockWidth, curdigtalclockinfo.ClockHeight);
                            CreatImaginaryLine(originalRect);
                            Rect rect = SetNewWindowHorW(movePoint.X, movePoint.Y, curmouselocation, originalRect);
                            if (curmouselocation == MouseLocation.MiddleMiddle)
                            {
                                Point movedPianyi = moveAdsorb(StartPoint.X - movePoint.X, StartPoint.Y - movePoint.Y, rect);
                                rect = new Rect(movedPianyi.X, movedPianyi.Y, rect.Width, rect.Height);
                            }

                            rect = MinZero(rect, originalRect);

                            ChangedRect = rect;
                            temp.Margin = new Thickness(rect.Left * SizeScale, rect.Top * SizeScale, 0, 0);
                            // The countdown clock branch also rewrites Height and Width from the
                            // moved rectangle, scaled by SizeScale like the margin.
                            temp.Height = rect.Height * SizeScale;
                            temp.Width = rect.Width * SizeScale;
                        }
                        #endregion
                    }
                }
                else
                {
                    // A Move gesture with an element type chosen is cancelled here without
                    // releasing mouse capture, unlike the Creat branch above.
                    mouseType = MouseType.NoOps;
                    return;
                }
            }
        }

        #endregion
    }
}
