/*
 * Finishes a mouse gesture on the template canvas when the left button is released. The shared
 * mouseType state decides whether the drag created a new element, resized the selected one or
 * moved it. The release point and StartPoint become a rectangle in canvas pixels and, divided by
 * SizeScale, a rectangle in real template units. A gesture under 16 real units on both axes counts
 * as a click and puts the selected element back to the geometry held in OldElementInfo. For
 * windows, analog clocks, digital clocks and countdown clocks, new geometry goes to the on-screen
 * control (scaled by SizeScale) and unscaled to the element's model, and is pushed through
 * AuroraSDK when the box is online and not in pre-edition. Most paths clear mouseType to NoOps,
 * and every exit releases the mouse capture on thisCanvas.
 */
using RENVATEC.AuroraV5.Common;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.HDControl.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using static RENVATEC.Aurora.Core.AuroraSDK;
using Color = System.Windows.Media.Color;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyCanvasControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyCanvasControl : UserControl
    {
        /// <summary>
        /// 释放鼠标时触发DePP
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The cache for the current device's box decides, at each push below, whether the
            // change is also sent to the box. It may be null, and every use reads it through ?. so
            // a missing cache only skips the push and the edited mark.
            SysBoxInfoCache boxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

            ClearNewLine();
            // 免贴靠
            Point ep = Mouse.GetPosition(sender as FrameworkElement);
            // The release point is truncated to whole canvas pixels; 120.7 becomes 120. All the
            // rectangle maths below works on these whole values. StartPoint and ChangedRect are
            // taken as they stand when the button goes up.
            EndPoint = new Point((int)ep.X, (int)ep.Y);

            // 限制负值
            if (EndPoint.X < 0)
            {
                // A release to the left of or above the canvas is pinned to 0, so the release
                // point never enters the rectangle maths as a negative value.
                EndPoint.X = 0;
            }
            if (EndPoint.Y < 0)
            {
                EndPoint.Y = 0;
            }

            // Width and height are absolute distances, so the drag direction does not matter.
            // Example: StartPoint (100,50) and EndPoint (40,90) give width 60 and height 40.
            int width = (int)Math.Abs(EndPoint.X - StartPoint.X);
            int height = (int)Math.Abs(EndPoint.Y - StartPoint.Y);
            // The smaller coordinate on each axis is the top-left corner, so a drag toward the
            // upper left works like one toward the lower right. In the example, left is 40 and top
            // is 50.
            int left = StartPoint.X < EndPoint.X ? (int)StartPoint.X : (int)EndPoint.X;
            int top = StartPoint.Y < EndPoint.Y ? (int)StartPoint.Y : (int)EndPoint.Y;
            // Real values are the canvas distances divided by SizeScale and truncated by the int
            // cast. With SizeScale 0.5, the 60 by 40 example is 120 by 80 real units at real left
            // 80 and top 100.
            int realvWo = (int)(Math.Abs(StartPoint.X - EndPoint.X) / SizeScale);
            int realvHe = (int)(Math.Abs(StartPoint.Y - EndPoint.Y) / SizeScale);
            int realLe = StartPoint.X < EndPoint.X ? (int)(StartPoint.X / SizeScale) : (int)(EndPoint.X / SizeScale);
            int realTo = StartPoint.Y < EndPoint.Y ? (int)(StartPoint.Y / SizeScale) : (int)(EndPoint.Y / SizeScale);
            // Both real sides must be under 16 for the gesture to count as a click; a thin but
            // long drag, such as real 10 by 200, does not. On a click the handler returns here
            // whatever mouseType is, so it never reaches the create, adjust or move code,
            // SetOldElement or the edited mark. With SizeScale 0.5, any drag under 32 pixels on
            // both axes is a click.
            if (realvWo < 16 && realvHe < 16)
            {
                // 如果画的是窗口取消设置值
                if (OldElementInfo != null)
                {
                    // The model type in OldElementInfo picks the branch, and SelectElementInfo
                    // supplies the control. Each branch writes the stored real geometry times
                    // SizeScale to the control and copies the unscaled values back into the
                    // control's model. If the control cast fails, nothing is restored.
                    if (OldElementInfo is ISWindow)
                    {
                        MyWindowControl window = SelectElementInfo as MyWindowControl;
                        if (window != null)
                        {
                            // Example: WinWidth 1920 with SizeScale 0.5 makes the control 960
                            // pixels wide, and WinLeft 100 becomes a 50 pixel left margin.
                            window.Width = (double)(OldElementInfo as ISWindow).WinWidth * SizeScale;
                            window.Height = (double)(OldElementInfo as ISWindow).WinHeight * SizeScale;
                            window.Margin = new Thickness()
                            {
                                Left = (double)(OldElementInfo as ISWindow).WinLeft * SizeScale,
                                Top = (double)(OldElementInfo as ISWindow).WinTop * SizeScale
                            };
                            // The window's model is CurWinInfo, so restoring it as well as the
                            // control keeps the model, the control and any later push in
                            // agreement.
                            window.CurWinInfo.WinLeft = (OldElementInfo as ISWindow).WinLeft;
                            window.CurWinInfo.WinTop = (OldElementInfo as ISWindow).WinTop;
                            window.CurWinInfo.WinWidth = (OldElementInfo as ISWindow).WinWidth;
                            window.CurWinInfo.WinHeight = (OldElementInfo as ISWindow).WinHeight;
                        }
                    }
                    else
                    {
                        if (OldElementInfo is AnaLogClock)
                        {
                            // The analog clock model is CurAnaLogInfo. InitClock is called only
                            // after both the control and the model carry the restored size.
                            MyAnalogClockControl analogclock = SelectElementInfo as MyAnalogClockControl;
                            if (analogclock != null)
                            {
                                analogclock.Width = (double)(OldElementInfo as AnaLogClock).ClockWidth * SizeScale;
                                analogclock.Height = (double)(OldElementInfo as AnaLogClock).ClockHeight * SizeScale;
                                analogclock.Margin = new Thickness()
                                {
                                    Left = (double)(OldElementInfo as AnaLogClock).ClockLeft * SizeScale,
                                    Top = (double)(OldElementInfo as AnaLogClock).ClockTop * SizeScale
                                };
                                analogclock.CurAnaLogInfo.ClockLeft = (OldElementInfo as AnaLogClock).ClockLeft;
                                analogclock.CurAnaLogInfo.ClockTop = (OldElementInfo as AnaLogClock).ClockTop;
                                analogclock.CurAnaLogInfo.ClockWidth = (OldElementInfo as AnaLogClock).ClockWidth;
                                analogclock.CurAnaLogInfo.ClockHeight = (OldElementInfo as AnaLogClock).ClockHeight;
                                analogclock.InitClock();
                            }
                        }
                        else
                        {
                            if (OldElementInfo is DigtalClock)
                            {
                                // Digital clocks keep their model in Tag rather than in a
                                // dedicated property. The old geometry goes into the Tag object
                                // only when Tag holds a DigtalClock, but InitClock runs either
                                // way.
                                MyDigtalClockControl digtalclock = SelectElementInfo as MyDigtalClockControl;
                                if (digtalclock != null)
                                {
                                    digtalclock.Width = (double)(OldElementInfo as DigtalClock).ClockWidth * SizeScale;
                                    digtalclock.Height = (double)(OldElementInfo as DigtalClock).ClockHeight * SizeScale;
                                    digtalclock.Margin = new Thickness()
                                    {
                                        Left = (double)(OldElementInfo as DigtalClock).ClockLeft * SizeScale,
                                        Top = (double)(OldElementInfo as DigtalClock).ClockTop * SizeScale
                                    };

                                    DigtalClock temp = digtalclock.Tag as DigtalClock;
                                    if (temp != null)
                                    {
                                        temp.ClockLeft = (OldElementInfo as DigtalClock).ClockLeft;
                                        temp.ClockTop = (OldElementInfo as DigtalClock).ClockTop;
                                        temp.ClockWidth = (OldElementInfo as DigtalClock).ClockWidth;
                                        temp.ClockHeight = (OldElementInfo as DigtalClock).ClockHeight;
                                        digtalclock.Tag = temp;
                                    }
                                    digtalclock.InitClock();
                                }
                            }
                            else
                            {
                                if (OldElementInfo is CountdownClock)
                                {
                                    // Countdown clocks are shown by the same MyDigtalClockControl
                                    // type as digital clocks. The CountdownClock model type in
                                    // OldElementInfo, not the control type, picks this branch.
                                    MyDigtalClockControl countdownclock = SelectElementInfo as MyDigtalClockControl;
                                    if (countdownclock != null)
                                    {
                                        countdownclock.Width = (double)(OldElementInfo as CountdownClock).ClockWidth * SizeScale;
                                        countdownclock.Height = (double)(OldElementInfo as CountdownClock).ClockHeight * SizeScale;
                                        countdownclock.Margin = new Thickness()
                                        {
                                            Left = (double)(OldElementInfo as CountdownClock).ClockLeft * SizeScale,
                                            Top = (double)(OldElementInfo as CountdownClock).ClockTop * SizeScale
                                        };

                                        CountdownClock temp = countdownclock.Tag as CountdownClock;
                                        if (temp != null)
                                        {
                                            temp.ClockLeft = (OldElementInfo as CountdownClock).ClockLeft;
                                            temp.ClockTop = (OldElementInfo as CountdownClock).ClockTop;
                                            temp.ClockWidth = (OldElementInfo as CountdownClock).ClockWidth;
                                            temp.ClockHeight = (OldElementInfo as CountdownClock).ClockHeight;
                                            countdownclock.Tag = temp;
                                        }
                                        countdownclock.InitClock();
                                    }
                                }
                            }
                        }
                    }
                }
                #region NP
                // RefreshElementProperty and GetWinTextContent run after the restore, so they see
                // the restored values. The window text is rebuilt only when the selection is a
                // window.
                RefreshElementProperty();

                MyWindowControl window1 = SelectElementInfo as MyWindowControl;
                if (window1 != null)
                {
                    GetWinTextContent(window1);
                }
                // Clearing mouseType and releasing capture is what ends the gesture on this early
                // path.
                mouseType = MouseType.NoOps;
                thisCanvas.ReleaseMouseCapture();
                return;
                #endregion
            }

            // Only a gesture with at least one real side of 16 or more reaches this point.
            if (mouseType == MouseType.Creat)
            {
                #region NP
                // EndPoint is read again here, but rect0 and realRect0 are built from the left,
                // top, width and height already worked out above.
                Point ep11 = Mouse.GetPosition(sender as FrameworkElement);
                EndPoint = new Point((int)ep11.X, (int)ep11.Y);
                Rect rect0 = new Rect(left, top, width, height);
                Rect realRect0 = new Rect(realLe, realTo, realvWo, realvHe);
                // Only the real width is checked. A drag under 64 real units wide creates nothing,
                // while a wide one passes whatever its height, as long as it cleared the 16 unit
                // click test.
                if (realRect0.Width < 64)
                {
                    mouseType = MouseType.NoOps;
                    thisCanvas.ReleaseMouseCapture();
                    return;
                }
                // mouseType is cleared before CreatElement runs, so the adjust and move blocks
                // below are skipped and control falls through to the shared finish.
                mouseType = MouseType.NoOps;
                ClearNewLine();
                NewLines.Clear();

                // StartPoint and EndPoint go back to the origin once both rectangles have been
                // taken from them.
                StartPoint = new Point(0, 0);
                EndPoint = new Point(0, 0);
                // CreatElement receives both the on-screen rectangle and the real one. With the
                // example above, these are (40,50,60,40) and (80,100,120,80).
                CreatElement(rect0, realRect0);

                // VerdictWindowsOverlap runs once the new element has been created. It runs the
                // same way after each adjust and move below.
                VerdictWindowsOverlap("");
                #endregion
            }

            if (mouseType == MouseType.Adjust)
            {
                #region NP
                // With no selected element there is nothing to resize. The gesture ends without
                // the refresh, SetOldElement or edited mark of the shared finish.
                if (SelectElementInfo != null)
                {
                    Point ep0 = Mouse.GetPosition(sender as FrameworkElement);
                    EndPoint = new Point((int)ep0.X, (int)ep0.Y);
                    // changeW and changeH are whole canvas pixels between the press and the
                    // release. When both are under 2, the gesture ends with no change.
                    int changeW = (int)Math.Abs(EndPoint.X - StartPoint.X);
                    int changeH = (int)Math.Abs(EndPoint.Y - StartPoint.Y);
                    // 不能定义一个很小值
                    if (changeW < 2 && changeH < 2)
                    {
                        mouseType = MouseType.NoOps;
                        thisCanvas.ReleaseMouseCapture();
                        return;
                    }

                    Size size = GetRealSize();
                    MyWindowControl window = SelectElementInfo as MyWindowControl;

                    if (window != null)
                    {
                        // ChangedRect holds the adjusted rectangle in real units: it is multiplied
                        // by SizeScale for the control and stored unscaled in CurWinInfo. Windows
                        // pass their DisplayMode to ExactDivision, and the clocks below pass 2.
                        // The result is written back to ChangedRect before it is used.
                        ChangedRect = ExactDivision(ChangedRect, window.CurWinInfo.DisplayMode);
                        window.Margin = new Thickness()
                        {
                            Top = ChangedRect.Top * SizeScale,
                            Left = ChangedRect.Left * SizeScale
                        };
                        window.Width = ChangedRect.Width * SizeScale;
                        window.Height = ChangedRect.Height * SizeScale;
                        // The int casts drop any fraction, so the model always holds whole real
                        // units even if the scaled control size does not.
                        window.CurWinInfo.WinTop = (int)ChangedRect.Top;
                        window.CurWinInfo.WinLeft = (int)ChangedRect.Left;
                        window.CurWinInfo.WinHeight = (int)ChangedRect.Height;
                        window.CurWinInfo.WinWidth = (int)ChangedRect.Width;

                        GetWinTextContent(window);
                        window.TilteBackgroud = new SolidColorBrush(Colors.AliceBlue);
                        mouseType = MouseType.NoOps;
                        // When boxInfo is null, boxInfo?.boxInfo.BoxState yields null, which is
                        // not equal to 1, so && stops before boxInfo.PreEdition is read. The new
                        // geometry is sent only when BoxState is 1 and PreEdition is false. A
                        // failed push shows ErrorMsg, but the local change is kept.
                        if (boxInfo?.boxInfo.BoxState == 1 && !boxInfo.PreEdition)
                        {
                            ReMsgInfo msginfo = SetCurTempleteWindowSize(boxInfo?.boxInfo.ConKey, 0, window.CurWinInfo);
                            if (!msginfo.Sign)
                            {
                                MessageBox.Error(msginfo.ErrorMsg);
                            }
                        }
                        // ChangedWindowLines runs after the model and the control both carry the
                        // new window geometry.
                        ChangedWindowLines(window);
                    }
                    else
                    {
                        MyAnalogClockControl analogclock = SelectElementInfo as MyAnalogClockControl;
                        if (analogclock != null)
                        {
                            // Analog clocks always go through ExactDivision with 2, whatever their
                            // display mode.
                            ChangedRect = ExactDivision(ChangedRect, 2);
                            analogclock.Margin = new Thickness()
                            {
                                Top = ChangedRect.Top * SizeScale,
                                Left = ChangedRect.Left * SizeScale
                            };

                            analogclock.Width = ChangedRect.Width * SizeScale;
                            analogclock.Height = ChangedRect.Height * SizeScale;

                            analogclock.CurAnaLogInfo.ClockTop = (int)ChangedRect.Top;
                            analogclock.CurAnaLogInfo.ClockLeft = (int)ChangedRect.Left;
                            analogclock.CurAnaLogInfo.ClockHeight = (int)ChangedRect.Height;
                            analogclock.CurAnaLogInfo.ClockWidth = (int)ChangedRect.Width;

                            _ = FontFamily;
                            // The name row follows the new control height. It is 0 when
                            // ClockNameSwitch is 0 and otherwise 8% of the height, so a 300 pixel
                            // clock gets a 24 pixel name row.
                            if (analogclock.CurAnaLogInfo.ClockNameSwitch == 0)
                            {
                                analogclock.NameGridLength = new GridLength(0);
                            }
                            else
                            {
                                analogclock.NameGridLength = new GridLength(analogclock.Height * 0.08);
                            }
                            // The font size is derived from the scaled control height, so this
                            // must come after Height is set.
                            analogclock.FontSize = GetFontSize(analogclock.Height, ElementTypeEunm.AnalogClock);

                            // GetUISelfAdaption and InitClock run only after size, name row and
                            // font size are all in place.
                            GetUISelfAdaption(analogclock);
                            analogclock.InitClock();

                            mouseType = MouseType.NoOps;
                            if (boxInfo?.boxInfo.BoxState == 1 && !boxInfo.PreEdition)
                            {
                                ReMsgInfo msginfo = SetCurTempleteAnalogClockSize(boxInfo?.boxInfo.ConKey, 0, analogclock.CurAnaLogInfo);
                                if (!msginfo.Sign)
                                {
                                    MessageBox.Error(msginfo.ErrorMsg);
                                }
                            }
                        }
                        else
                        {
                            MyDigtalClockControl digtalclock = SelectElementInfo as MyDigtalClockControl;
                            if (digtalclock != null)
                            {
                                ChangedRect = ExactDivision(ChangedRect, 2);
                                // The Tag type decides which model receives the geometry, which
                                // font rule applies and which SDK call is made. The digital name
                                // row takes 15% of the height, so a 200 pixel clock gets 30
                                // pixels.
                                if (digtalclock.Tag is DigtalClock)
                                {
                                    DigtalClock temp = digtalclock.Tag as DigtalClock;
                                    digtalclock.Margin = new Thickness()
                                    {
                                        Top = ChangedRect.Top * SizeScale,
                                        Left = ChangedRect.Left * SizeScale
                                    };
                                    digtalclock.Width = ChangedRect.Width * SizeScale;
                                    digtalclock.Height = ChangedRect.Height * SizeScale;
                                    temp.ClockTop = (int)ChangedRect.Top;
                                    temp.ClockLeft = (int)ChangedRect.Left;
                                    temp.ClockHeight = (int)ChangedRect.Height;
                                    temp.ClockWidth = (int)ChangedRect.Width;
                                    _ = FontFamily;
                                    if (temp.ClockNameSwitch == 0)
                                    {
                                        digtalclock.NameGridLength = new GridLength(0);
                                    }
                                    else
                                    {
                                        digtalclock.NameGridLength = new GridLength(digtalclock.Height * 0.15);
                                    }
                                    digtalclock.FontSize = GetFontSize(digtalclock.Height, ElementTypeEunm.DigtalClock);
                                    digtalclock.InitClock();

                                    mouseType = MouseType.NoOps;
                                    if (boxInfo?.boxInfo.BoxState == 1 && !boxInfo.PreEdition)
                                    {
                                        ReMsgInfo msginfo = SetCurTempleteDigtalClockSize(boxInfo?.boxInfo.ConKey, 0, temp);
                                        if (!msginfo.Sign)
                                        {
                                            MessageBox.Error(msginfo.ErrorMsg);
                                        }
                                    }
                                }
                                else if (digtalclock.Tag is CountdownClock)
                                {
                                    // These are the same steps as for the digital clock, with
                                    // CountdownClock as the model, the CountdownClock font rule
                                    // and the countdown SDK call.
                                    CountdownClock temp = digtalclock.Tag as CountdownClock;
                                    digtalclock.Margin = new Thickness()
                                    {
                                        Top = ChangedRect.Top * SizeScale,
                                        Left = ChangedRect.Left * SizeScale
                                    };
                                    digtalclock.Width = ChangedRect.Width * SizeScale;
                                    digtalclock.Height = ChangedRect.Height * SizeScale;
                                    temp.ClockTop = (int)ChangedRect.Top;
                                    temp.ClockLeft = (int)ChangedRect.Left;
                                    temp.ClockHeight = (int)ChangedRect.Height;
                                    temp.ClockWidth = (int)ChangedRect.Width;
                                    _ = FontFamily;
                                    if (temp.ClockNameSwitch == 0)
                                    {
                                        digtalclock.NameGridLength = new GridLength(0);
                                    }
                                    else
                                    {
                                        digtalclock.NameGridLength = new GridLength(digtalclock.Height * 0.15);
                                    }
                                    digtalclock.FontSize = GetFontSize(digtalclock.Height, ElementTypeEunm.CountdownClock);
                                    digtalclock.InitClock();

                                    mouseType = MouseType.NoOps;
                                    if (boxInfo?.boxInfo.BoxState == 1 && !boxInfo.PreEdition)
                                    {
                                        ReMsgInfo msginfo = SetCurTempleteCountdownClockSize(boxInfo?.boxInfo.ConKey, 0, temp);
                                        if (!msginfo.Sign)
                                        {
                                            MessageBox.Error(msginfo.ErrorMsg);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The overlap check runs for any selected element in adjust mode, even when
                    // none of the element branches above matched.
                    VerdictWindowsOverlap("");
                }
                else
                {
                    mouseType = MouseType.NoOps;
                    thisCanvas.ReleaseMouseCapture();
                    return;
                }
                #endregion
            }

            // Move changes position only; the size stays as it was. ChangedRect is taken to hold
            // the moved rectangle in real units.
            if (mouseType == MouseType.Move)
            {
                if (SelectElementInfo != null)
                {
                    MyWindowControl window = SelectElementInfo as MyWindowControl;
                    if (window != null)
                    {
                        // A window is moved only while the select tool (CursorArrow) is active,
                        // the same condition canvas_MouseMove drags it under; otherwise the move
                        // is ignored but still refreshed below.
                        if (ElementType == ElementTypeEunm.CursorArrow)
                        {
                            Point ep0 = Mouse.GetPosition(sender as FrameworkElement);
                            EndPoint = new Point((int)ep0.X, (int)ep0.Y);
                            Size fatherSize = GetRealSize();
                            // For windows, ExactDivision is applied before the edge checks. The
                            // clock branches below skip it and use ChangedRect as it stands.
                            ChangedRect = ExactDivision(ChangedRect, window.CurWinInfo.DisplayMode);
                            // The rectangle is pulled back so its bottom and right edges stay
                            // inside GetRealSize(). Example: with a height of 1080, Top 1000 and
                            // Height 200, Y becomes 880. Only the bottom and right edges are
                            // checked, not the top or left.
                            if (ChangedRect.Top + ChangedRect.Height > fatherSize.Height)// 超过最底端
                            {
                                ChangedRect.Y = (int)fatherSize.Height - ChangedRect.Height;
                            }
                            if (ChangedRect.Left + ChangedRect.Width > fatherSize.Width)// 超过最右端
                            {
                                ChangedRect.X = (int)fatherSize.Width - ChangedRect.Width;
                            }
                            // Only Margin is set, so Width and Height keep their scaled values and
                            // only WinTop and WinLeft change in the model.
                            window.Margin = new Thickness()
                            {
                                Top = ChangedRect.Top * SizeScale,
                                Left = ChangedRect.Left * SizeScale
                            };
                            window.CurWinInfo.WinTop = (int)ChangedRect.Top;
                            window.CurWinInfo.WinLeft = (int)ChangedRect.Left;
                            GetWinTextContent(window);
                            window.TilteBackgroud = new SolidColorBrush(Colors.AliceBlue);
                            mouseType = MouseType.NoOps;
                            if (boxInfo?.boxInfo.BoxState == 1 && !boxInfo.PreEdition)
                            {
                                ReMsgInfo msginfo = SetCurTempleteWindowSize(boxInfo?.boxInfo.ConKey, 0, window.CurWinInfo);
                                if (!msginfo.Sign)
                                {
                                    MessageBox.Error(msginfo.ErrorMsg);
                                }
                            }
                            VerdictWindowsOverlap("");
                        }
                    }
                    else
                    {
                        // Clocks are moved whatever tool is active, and InitClock is not called.
                        // Only position, name row height and font size are refreshed before the
                        // push.
                        MyAnalogClockControl analogclock = SelectElementInfo as MyAnalogClockControl;
                        if (analogclock != null)
                        {
                            Size fatherSize = GetRealSize();
                            if (ChangedRect.Top + ChangedRect.Height > fatherSize.Height)// 超过最底端
                            {
                                ChangedRect.Y = (int)fatherSize.Height - ChangedRect.Height;
                            }
                            if (ChangedRect.Left + ChangedRect.Width > fatherSize.Width)// 超过最右端
                            {
                                ChangedRect.X = (int)fatherSize.Width - ChangedRect.Width;
                            }
                            analogclock.Margin = new Thickness()
                            {
                                Top = ChangedRect.Top * SizeScale,
                                Left = ChangedRect.Left * SizeScale
                            };
                            analogclock.CurAnaLogInfo.ClockTop = (int)ChangedRect.Top;
                            analogclock.CurAnaLogInfo.ClockLeft = (int)ChangedRect.Left;
                            _ = FontFamily;
                            if (analogclock.CurAnaLogInfo.ClockNameSwitch == 0)
                            {
                                analogclock.NameGridLength = new GridLength(0);
                            }
                            else
                            {
                                analogclock.NameGridLength = new GridLength(analogclock.Height * 0.08);
                            }
                            analogclock.FontSize = GetFontSize(analogclock.Height, ElementTypeEunm.AnalogClock);
                            mouseType = MouseType.NoOps;
                            if (boxInfo?.boxInfo.BoxState == 1 && !boxInfo.PreEdition)
                            {
                                ReMsgInfo msginfo = SetCurTempleteAnalogClockSize(boxInfo?.boxInfo.ConKey, 0, analogclock.CurAnaLogInfo);
                                if (!msginfo.Sign)
                                {
                                    MessageBox.Error(msginfo.ErrorMsg);
                                }
                            }
                        }
                        else
                        {
                            MyDigtalClockControl digtalclock = SelectElementInfo as MyDigtalClockControl;
                            if (digtalclock != null)
                            {
                                // Tag again picks the model. If Tag is neither type, the clock is
                                // left as it was and mouseType is not cleared here.
                                if (digtalclock.Tag is DigtalClock)
                                {
                                    DigtalClock temp = digtalclock.Tag as DigtalClock;
                                    Size fatherSize = GetRealSize();
                                    if (ChangedRect.Top + ChangedRect.Height > fatherSize.Height)// 超过最底端
                                    {
                                        ChangedRect.Y = (int)fatherSize.Height - ChangedRect.Height;
                                    }
                                    if (ChangedRect.Left + ChangedRect.Width > fatherSize.Width)// 超过最右端
                                    {
                                        ChangedRect.X = (int)fatherSize.Width - ChangedRect.Width;
                                    }
                                    digtalclock.Margin = new Thickness()
                                    {
                                        Top = ChangedRect.Top * SizeScale,
                                        Left = ChangedRect.Left * SizeScale
                                    };
                                    temp.ClockTop = (int)(ChangedRect.Top);
                                    temp.ClockLeft = (int)(ChangedRect.Left);
                                    _ = FontFamily;
                                    if (temp.ClockNameSwitch == 0)
                                    {
                                        digtalclock.NameGridLength = new GridLength(0);
                                    }
                                    else
                                    {
                                        digtalclock.NameGridLength = new GridLength(digtalclock.Height * 0.15);
                                    }
                                    digtalclock.FontSize = GetFontSize(digtalclock.Height, ElementTypeEunm.DigtalClock);
                                    mouseType = MouseType.NoOps;
                                    if (boxInfo?.boxInfo.BoxState == 1 && !boxInfo.PreEdition)
                                    {
                                        ReMsgInfo msginfo = SetCurTempleteDigtalClockSize(boxInfo?.boxInfo.ConKey, 0, temp);
                                        if (!msginfo.Sign)
                                        {
                                            MessageBox.Error(msginfo.ErrorMsg);
                                        }
                                    }
                                }
                                else if (digtalclock.Tag is CountdownClock)
                                {
                                    CountdownClock temp = digtalclock.Tag as CountdownClock;
                                    Size fatherSize = GetRealSize();
                                    if (ChangedRect.Top + ChangedRect.Height > fatherSize.Height)// 超过最底端
                                    {
                                        ChangedRect.Y = (int)fatherSize.Height - ChangedRect.Height;
                                    }
                                    if (ChangedRect.Left + ChangedRect.Width > fatherSize.Width)// 超过最右端
                                    {
                                        ChangedRect.X = (int)fatherSize.Width - ChangedRect.Width;
                                    }
                                    digtalclock.Margin = new Thickness()
                                    {
                                        Top = ChangedRect.Top * SizeScale,
                                        Left = ChangedRect.Left * SizeScale
                                    };
                                    temp.ClockTop = (int)(ChangedRect.Top);
                                    temp.ClockLeft = (int)(ChangedRect.Left);
                                    _ = FontFamily;
                                    if (temp.ClockNameSwitch == 0)
                                    {
                                        digtalclock.NameGridLength = new GridLength(0);
                                    }
                                    else
                                    {
                                        digtalclock.NameGridLength = new GridLength(digtalclock.Height * 0.15);
                                    }
                                    digtalclock.FontSize = GetFontSize(digtalclock.Height, ElementTypeEunm.CountdownClock);
                                    mouseType = MouseType.NoOps;
                                    if (boxInfo?.boxInfo.BoxState == 1 && !boxInfo.PreEdition)
                                    {
                                        ReMsgInfo msginfo = SetCurTempleteCountdownClockSize(boxInfo?.boxInfo.ConKey, 0, temp);
                                        if (!msginfo.Sign)
                                        {
                                            MessageBox.Error(msginfo.ErrorMsg);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // This runs for any selected element in move mode, including a window skipped
                    // by the tool check.
                    VerdictWindowsOverlap("");
                }
                else
                {
                    // As in adjust mode, a move with no selection ends early without the shared
                    // finish.
                    mouseType = MouseType.NoOps;
                    thisCanvas.ReleaseMouseCapture();
                    return;
                }
            }
            #region NP
            // Shared finish for create, adjust and move, and for a large drag with no active
            // operation. It runs only when no early return was taken, so a click or an aborted
            // gesture never reaches SetOldElement or the edited mark.
            RefreshElementProperty();
            SetOldElement();
            // With a null cache, the ?. skips marking the box as edited.
            boxInfo?.SetBeenEdited(true);
            thisCanvas.ReleaseMouseCapture();
            #endregion
        }
    }
}
