/*
 * Handles keyboard copy, paste and delete of canvas elements (windows, analog clocks, and digital
 * or countdown clocks), draws a dashed guide rectangle, builds each window's info or alarm text,
 * and refreshes the clocks. Copy only stores the selected control. Paste clones that control's
 * data and gives it an ID from GetOrderIndex over the matching list. It then builds a control
 * placed at MovePoint, adds the data to its list and the control to thisCanvas, and saves to the
 * device when the box is online and not in pre-edition. CreatFourLine must run before
 * CreateNewRect or ClearNewLine, because both use the four entries of FourLine.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using RENVATEC.AuroraV5.Common;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.Aurora.DAL;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyCanvasControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyCanvasControl : UserControl
    {
        private static int resizeToLength = 8;

        public static readonly DependencyProperty MyRowProperty =
            DependencyProperty.Register("MyRow", typeof(int), typeof(MyCanvasControl), new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty MyColProperty =
            DependencyProperty.Register("MyCol", typeof(int), typeof(MyCanvasControl), new FrameworkPropertyMetadata(1));

        public static readonly DependencyProperty StrRelutionProperty =
            DependencyProperty.Register("StrRelution", typeof(string), typeof(MyCanvasControl), new FrameworkPropertyMetadata("1920x1080"));

        public static readonly DependencyProperty WallModeProperty =
            DependencyProperty.Register("WallMode", typeof(WallModeEnum), typeof(MyCanvasControl), new FrameworkPropertyMetadata(WallModeEnum.BigScreen));

        public static readonly DependencyProperty ElementTypeEunmProperty =
            DependencyProperty.Register("ElementType", typeof(ElementTypeEunm), typeof(MyCanvasControl), new FrameworkPropertyMetadata(ElementTypeEunm.CursorArrow));

        /// <summary>
        /// Ratio from real pixels to canvas pixels, 0.30 by default. The paste code divides canvas
        /// positions by it, so a mouse X of 96 becomes a real left of 320.
        /// </summary>
        public static readonly DependencyProperty SizeScaleProperty =
            DependencyProperty.Register("SizeScale", typeof(double), typeof(MyCanvasControl), new PropertyMetadata(0.30));

        /// <summary>
        /// Takes "C", "V" or "D" and acts only while the mouse is over this control; any other key
        /// does nothing, and a null key throws on Equals. Copy keeps a reference and not a clone.
        /// The clone is taken at paste time, so a paste reflects the source's state at that moment.
        /// </summary>
        private void CopyAndPasteWin(string key)
        {
            if (this.IsMouseOver)
            {
                if (key.Equals("C"))
                {
                    CtrlCopyElementInfo = SelectElementInfo;
                }
                else if (key.Equals("V"))
                {
                    if (CtrlCopyElementInfo != null)
                    {
                        // MovePoint is in canvas (scaled) coordinates, while CurScreeSize is in
                        // real pixels and is compared against real element positions.
                        Point p = MovePoint;
                        Size CurScreeSize = GetRealSize();
                        var BoxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                        // A locked template blocks pasting. When BoxCache is null the test is
                        // false, so the paste goes ahead, but the later save check is also false
                        // and nothing is sent to the device.
                        if (BoxCache?.TempleteLock == true) return;
                        if (CtrlCopyElementInfo is MyWindowControl)
                        {
                            MyWindowControl WinControlInfo = (MyWindowControl)CtrlCopyElementInfo;
                            // When the window count has reached MaxWinCount, the error names how
                            // many windows lie at or beyond the right edge of the real screen.
                            // Otherwise it gives a generic error. Either way nothing is pasted.
                            if (iSWindows.Count >= MaxWinCount)
                            {
                                List<ISWindow> outs = new List<ISWindow>();
                                foreach (ISWindow win in iSWindows)
                                {
                                    if (win.WinLeft >= CurScreeSize.Width)
                                    {
                                        outs.Add(win);
                                    }
                                }
                                if (outs.Count > 0)
                                {
                                    HDControl.Controls.MessageBox.Error(string.Format(Application.Current.Resources["MsgCanvasWinOutError"].ToString(), outs.Count));
                                    return;
                                }
                                HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgCanvasWinMoreError"].ToString());
                                return;
                            }
                            var TempClone = CloneWindow(WinControlInfo.CurWinInfo);
                            // Only the position is converted with SizeScale; the width and height
                            // come from the clone and are already real sizes.
                            Rect loc = new Rect(p.X / SizeScale, p.Y / SizeScale, TempClone.WinWidth, TempClone.WinHeight);
                            byte WinID = (byte)GetOrderIndex(iSWindows);
                            TempClone.WinID = WinID;
                            // Names are one-based, so WinID 0 gives "Window1".
                            TempClone.WinName = string.Format("Window{0}", WinID + 1);
                            var win1 = InitWindowInfo(loc, TempClone, null, false);
                            // The list gets the CurWinInfo of the control that InitWindowInfo
                            // returned, so the list and the canvas refer to the same data object.
                            iSWindows.Add(win1.CurWinInfo);
                            GetWinTextContent(win1);
                            win1.SizeScale = SizeScale;
                            thisCanvas.Children.Add(win1);
                            // Saves only when BoxState is 1 and the box is not in pre-edition. A
                            // failed save only shows the message, and the pasted window stays in
                            // iSWindows and on the canvas.
                            if (BoxCache?.boxInfo.BoxState == 1 && !BoxCache.PreEdition)
                            {
                                var remsg = AuroraSDK.SaveWindows(BoxCache?.boxInfo.ConKey, 0, win1.CurWinInfo);//保存
                                if (!remsg.Sign)
                                {
                                    HDControl.Controls.MessageBox.Error(remsg.ErrorMsg);
                                }
                            }
                        }
                        else if (CtrlCopyElementInfo is MyAnalogClockControl)
                        {
                            MyAnalogClockControl AnalogControl = (MyAnalogClockControl)CtrlCopyElementInfo;
                            // Analog clocks have a fixed limit of two. The same out-of-screen
                            // count decides which error is shown.
                            if (AnaLogClocks.Count >= 2)
                            {
                                List<AnaLogClock> outs = new List<AnaLogClock>();
                                foreach (AnaLogClock win in AnaLogClocks)
                                {
                                    if (win.ClockLeft >= CurScreeSize.Width)
                                    {
                                        outs.Add(win);
                                    }
                                }
                                if (outs.Count > 0)
                                {
                                    HDControl.Controls.MessageBox.Error(string.Format(Application.Current.Resources["MsgCanvasAnalogOutError"].ToString(), outs.Count));
                                    return;
                                }
                                HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgCanvasAnalogMoreError"].ToString());
                                return;
                            }
                            AnaLogClock temp = (AnaLogClock)AnalogControl.CurAnaLogInfo.Clone();
                            Rect loc = new Rect(p.X / SizeScale, p.Y / SizeScale, temp.ClockWidth, temp.ClockHeight);
                            byte ClockID = (byte)GetOrderIndex(AnaLogClocks);
                            temp.ClockID = ClockID;
                            // Clock names carry a space, so ClockID 0 gives "Clock 1".
                            temp.ClockName = string.Format("Clock {0}", ClockID + 1);
                            MyAnalogClockControl AnalogControlLoad = InitAnalogClock(loc, temp, null, false);
                            // Unlike the window and digital branches, this adds the cloned object
                            // itself and not data read back from the control.
                            AnaLogClocks.Add(temp);
                            AnalogControlLoad.SizeScale = SizeScale;
                            thisCanvas.Children.Add(AnalogControlLoad);
                            // InitClock runs after the control is on the canvas.
                            AnalogControlLoad.InitClock();
                            if (BoxCache?.boxInfo.BoxState == 1 && !BoxCache.PreEdition)
                            {
                                var remsg = AuroraSDK.SaveAnalogClock(BoxCache?.boxInfo.ConKey, 0, temp);//保存
                                if (!remsg.Sign)
                                {
                                    HDControl.Controls.MessageBox.Error(remsg.ErrorMsg);
                                }
                            }
                        }
                        else if (CtrlCopyElementInfo is MyDigtalClockControl)
                        {
                            MyDigtalClockControl DigtalControl = (MyDigtalClockControl)CtrlCopyElementInfo;
                            // Digital and countdown clocks share one combined limit of four.
                            // GetbeyondLimitClock supplies the clocks counted for the
                            // out-of-screen message.
                            if ((DigtalClocks.Count + CountdownClocks.Count) >= 4)
                            {
                                var outs = GetbeyondLimitClock();
                                if (outs.Count > 0)
                                {
                                    HDControl.Controls.MessageBox.Error(string.Format(Application.Current.Resources["MsgCanvasClockOutError"].ToString(), outs.Count));
                                    return;
                                }
                                HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgCanvasClockMoreError"].ToString());
                                return;
                            }
                            // The Tag of the copied control decides whether it is a digital or a
                            // countdown clock. If the Tag is neither, nothing is pasted, but the
                            // overlap check and refresh below still run.
                            if (DigtalControl.Tag is DigtalClock)
                            {
                                DigtalClock temp = (DigtalClock)((DigtalClock)DigtalControl.Tag).Clone();
                                Rect loc = new Rect(p.X / SizeScale, p.Y / SizeScale, temp.ClockWidth, temp.ClockHeight);
                                // IDs are taken only from DigtalClocks here and only from
                                // CountdownClocks below, so a digital and a countdown clock can
                                // end up with the same ClockID.
                                byte ClockID = (byte)GetOrderIndex(DigtalClocks);
                                temp.ClockID = ClockID;
                                temp.ClockName = string.Format("Clock {0}", ClockID + 1);
                                MyDigtalClockControl dc = InitDigtalClock(loc, ElementTypeEunm.DigtalClock, temp, null, false);
                                // The list gets the object stored in the new control's Tag, so the
                                // list and the control share it.
                                DigtalClock digcock = (DigtalClock)dc.Tag;
                                DigtalClocks.Add(digcock);
                                dc.SizeScale = SizeScale;
                                thisCanvas.Children.Add(dc);
                                dc.InitClock();
                                if (BoxCache?.boxInfo.BoxState == 1 && !BoxCache.PreEdition)
                                {
                                    var remsg = AuroraSDK.SaveDigtalClock(BoxCache?.boxInfo.ConKey, 0, digcock);//保存
                                    if (!remsg.Sign)
                                    {
                                        HDControl.Controls.MessageBox.Error(remsg.ErrorMsg);
                                    }
                                }
                            }
                            else
                            {
                                if (DigtalControl.Tag is CountdownClock)
                                {
                                    CountdownClock temp = (CountdownClock)((CountdownClock)DigtalControl.Tag).Clone();
                                    Rect loc = new Rect(p.X / SizeScale, p.Y / SizeScale, temp.ClockWidth, temp.ClockHeight);
                                    byte ClockID = (byte)GetOrderIndex(CountdownClocks);
                                    temp.ClockID = ClockID;
                                    temp.ClockName = string.Format("Clock {0}", ClockID + 1);
                                    MyDigtalClockControl dc = InitDigtalClock(loc, ElementTypeEunm.CountdownClock, temp, null, false);
                                    CountdownClock digcock = (CountdownClock)dc.Tag;
                                    CountdownClocks.Add(digcock);
                                    dc.SizeScale = SizeScale;
                                    thisCanvas.Children.Add(dc);
                                    dc.InitClock();
                                    if (BoxCache?.boxInfo.BoxState == 1 && !BoxCache.PreEdition)
                                    {
                                        var remsg = AuroraSDK.SaveCountdownClock(BoxCache?.boxInfo.ConKey, 0, (CountdownClock)digcock);
                                        if (!remsg.Sign)
                                        {
                                            HDControl.Controls.MessageBox.Error(remsg.ErrorMsg);
                                        }
                                    }
                                }
                            }
                        }
                        // Runs after any paste attempt that passed the limits, including when the
                        // copied element matched no branch.
                        VerdictWindowsOverlap("");
                        RefreshElementProperty();
                    }
                }
                else if (key.Equals("D"))
                {
                    // Delete follows the same lock rule as paste: a null cache does not block it.
                    // RefreshElementProperty runs even when nothing is selected.
                    if (PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP)?.TempleteLock == true) return;
                    if (SelectElementInfo != null)
                    {
                        DelectElement(SelectElementInfo);
                    }
                    RefreshElementProperty();
                }
            }
        }

        /// <summary>
        /// 创建新矩形的四条线
        /// </summary>
        /// <param name="rect"></param>
        private void CreateNewRect(Rect rect)
        {
            DoubleCollection dc = new DoubleCollection();
            dc.Add(1);
            dc.Add(0.5);
            // The lines are, in order, the top edge, left edge, right edge and bottom edge. For a
            // rect at (10,20) with size 100x50, line1 runs from (10,20) to (110,20) and line4 from
            // (10,70) to (110,70). FourLine needs at least four entries, or the indexer throws.
            var l0 = FourLine[0];
            l0.Name = "line1";
            l0.X1 = rect.Left;
            l0.Y1 = rect.Top;
            l0.X2 = rect.Left + rect.Width;
            l0.Y2 = rect.Top;

            var l1 = FourLine[1];
            l1.Name = "line2";
            l1.X1 = rect.Left;
            l1.Y1 = rect.Top;
            l1.X2 = rect.Left;
            l1.Y2 = rect.Top + rect.Height;

            var l2 = FourLine[2];
            l2.Name = "line3";
            l2.X1 = rect.Left + rect.Width;
            l2.Y1 = rect.Top;
            l2.X2 = rect.Left + rect.Width;
            l2.Y2 = rect.Top + rect.Height;

            var l3 = FourLine[3];
            l3.Name = "line4";
            l3.X1 = rect.Left;
            l3.Y1 = rect.Top + rect.Height;
            l3.X2 = rect.Left + rect.Width;
            l3.Y2 = rect.Top + rect.Height;
        }

        /// <summary>
        /// 移动元素，辅助线的清除
        /// </summary>
        public void ClearNewLine()
        {
            // The lines are collapsed to zero length at the origin instead of being removed. They
            // stay in thisCanvas.Children and CreateNewRect can reuse them. isLine is reset to
            // false.
            isLine = false;
            foreach (var l in FourLine)
            {
                l.X1 = 0;
                l.X2 = 0;
                l.Y1 = 0;
                l.Y2 = 0;
            }
        }
        /// <summary>
        /// 创建辅助的四条线
        /// </summary>
        private void CreatFourLine()
        {
            // Clear empties only the list. Any lines that an earlier call added to
            // thisCanvas.Children stay there.
            FourLine.Clear();
            DoubleCollection dc = new DoubleCollection();
            dc.Add(1);
            dc.Add(0.5);
            // All four lines share one white dash pattern of 1 on and 0.5 off, measured in stroke
            // thicknesses.
            for (int i = 0; i < 4; i++)
            {
                Line l = new Line();
                l.Stroke = Brushes.White;
                l.StrokeDashArray = dc;
                FourLine.Add(l);
                thisCanvas.Children.Add(l);
            }
        }

        public void Refresh()
        {
            InitProperty(true);
        }

        /// <summary>
        /// Does nothing without a current device. A null argument rebuilds the text of every window
        /// control on the canvas; otherwise only the given window is rebuilt.
        /// </summary>
        public void ChangeWinAlarmState(MyWindowControl WinControl)
        {
            if (PublicSet.cur_device == null) return;
            if (WinControl == null)
            {
                foreach (var item in thisCanvas.Children)
                {
                    if (item is MyWindowControl)
                    {
                        GetWinTextContent((MyWindowControl)item);
                    }
                }
            }
            else
            {
                GetWinTextContent(WinControl);
            }
        }

        /// <summary>
        /// Assigns WinControl a new TextBlock. It is the window info text with Tag "0", or a red
        /// alarm banner with Tag "1". An alarm shows only when the pushed alarm state and the
        /// window's own AlarmSwitch are both set. The checks run in this order: video loss plus
        /// audio loss, black video plus audio loss, video loss, black video, audio loss. The first
        /// match wins.
        /// </summary>
        private void GetWinTextContent(MyWindowControl WinControl)
        {
            if (PublicSet.cur_device == null) return;
            var TempWinBoxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (TempWinBoxCache == null) return;
            var win = WinControl.CurWinInfo;
            var soursName = string.Empty;
            // If no input source matches the window's ISID, the source name stays empty.
            var iss = TempWinBoxCache.ISources.FirstOrDefault(s => s.ISID == win.ISID);
            if (iss != null)
                soursName = iss.ISName;

            // When the box has no alarm entry, the plain info text is shown.
            if (!PublicSet.Dic_CurSysBox_AlarmInfo.ContainsKey(PublicSet.cur_device.BoxIP))
            {
                var win1 = new TextBlock();
                win1.Foreground = new SolidColorBrush(Colors.White);
                win1.Tag = "0";
                win1.Margin = new Thickness(5);
                win1.Text = $"{Application.Current.Resources["WinName"]}：{win.WinName}\n" +
                    $"{Application.Current.Resources["WinSourceName"]}：{soursName}\n" +
                    $"{Application.Current.Resources["WinLocation"]}：{win.WinLeft},{win.WinTop}\n" +
                    $"{Application.Current.Resources["WinSize"]}：{win.WinWidth},{win.WinHeight}\n";
                WinControl.TextBlockContent = win1;
                return;
            }
            var tempsys = PublicSet.Dic_CurSysBox_AlarmInfo[PublicSet.cur_device.BoxIP];
            var PushAlarmInfo = tempsys.FirstOrDefault(s => s.ISID == win.ISID);
            if (PushAlarmInfo != null && (PushAlarmInfo.PushAlarmState.AudioMissAlarm || PushAlarmInfo.PushAlarmState.VideoBlackAlarm || PushAlarmInfo.PushAlarmState.VideoMissAlarm))
            {
                var win1 = new TextBlock();
                win1.Width = WinControl.Width;
                // The banner is a quarter of the window's height, and its font size is that height
                // divided by the font's LineSpacing so one line fills it. For a window height of
                // 200 the banner is 50, and with a LineSpacing of 1.25 the font is 40. If the
                // ratio is not positive, for example when Height is NaN or zero, 12 is used.
                win1.Height = WinControl.Height / 4;
                win1.VerticalAlignment = VerticalAlignment.Center;
                win1.HorizontalAlignment = HorizontalAlignment.Center;
                win1.TextAlignment = TextAlignment.Center;
                win1.Foreground = new SolidColorBrush(Colors.White);
                win1.Background = new SolidColorBrush(Colors.Red);
                win1.FontSize = win1.Height / this.FontFamily.LineSpacing > 0 ? (win1.Height) / this.FontFamily.LineSpacing : 12;
                win1.FontWeight = FontWeights.Bold;
                if (PushAlarmInfo.PushAlarmState.VideoMissAlarm && win.AlarmSwitch.VideoMissAlarm &&
                   PushAlarmInfo.PushAlarmState.AudioMissAlarm && win.AlarmSwitch.AudioMissAlarm)
                {
                    // Two text lines share the banner, so each line gets half the height: 50 / 2 /
                    // 1.25 gives 20.
                    win1.FontSize = (win1.Height / 2) / this.FontFamily.LineSpacing > 0 ? (win1.Height / 2) / this.FontFamily.LineSpacing : 12;
                    win1.Text = $"{Application.Current.Resources["WinVideoLoss"]}\n" +
                        $"{Application.Current.Resources["WinAudioLoss"]}";
                    win1.Tag = "1";
                    WinControl.TextBlockContent = win1;
                    return;
                }
                if (PushAlarmInfo.PushAlarmState.VideoBlackAlarm && win.AlarmSwitch.VideoBlackAlarm &&
                  PushAlarmInfo.PushAlarmState.AudioMissAlarm && win.AlarmSwitch.AudioMissAlarm)
                {
                    win1.FontSize = (win1.Height / 2) / this.FontFamily.LineSpacing > 0 ? (win1.Height / 2) / this.FontFamily.LineSpacing : 12;
                    win1.Text = $"{Application.Current.Resources["WinVideoBlack"]}\n" +
                        $"{Application.Current.Resources["WinAudioLoss"]}";
                    win1.Tag = "1";
                    WinControl.TextBlockContent = win1;
                    return;
                }
                if (PushAlarmInfo.PushAlarmState.VideoMissAlarm && win.AlarmSwitch.VideoMissAlarm)
                {
                    win1.Text = $"{Application.Current.Resources["WinVideoLoss"]}";
                    win1.Tag = "1";
                    WinControl.TextBlockContent = win1;
                    return;
                }
                if (PushAlarmInfo.PushAlarmState.VideoBlackAlarm && win.AlarmSwitch.VideoBlackAlarm)
                {
                    win1.Text = $"{Application.Current.Resources["WinVideoBlack"]}";
                    win1.Tag = "1";
                    WinControl.TextBlockContent = win1;
                    return;
                }
                if (PushAlarmInfo.PushAlarmState.AudioMissAlarm && win.AlarmSwitch.AudioMissAlarm)
                {
                    win1.Text = $"{Application.Current.Resources["WinAudioLoss"]}";
                    win1.Tag = "1";
                    WinControl.TextBlockContent = win1;
                    return;
                }

                // An alarm is pushed for this source, but none of its matching switches are on for
                // this window, so the info text is shown.
                var win2 = new TextBlock();
                win2.Foreground = new SolidColorBrush(Colors.White);
                win2.Margin = new Thickness(5);
                win2.Tag = "0";
                win2.Text = $"{Application.Current.Resources["WinName"]}：{win.WinName}\n" +
                      $"{Application.Current.Resources["WinSourceName"]}：{soursName}\n" +
                      $"{Application.Current.Resources["WinLocation"]}：{win.WinLeft},{win.WinTop}\n" +
                      $"{Application.Current.Resources["WinSize"]}：{win.WinWidth},{win.WinHeight}\n";
                WinControl.TextBlockContent = win2;
                return;
            }

            // Reached when no alarm entry matches the window's ISID, or when the entry has none of
            // the three alarms set.
            var win3 = new TextBlock();
            win3.Foreground = new SolidColorBrush(Colors.White);
            win3.Margin = new Thickness(5);
            win3.Tag = "0";
            win3.Text = $"{Application.Current.Resources["WinName"]}：{win.WinName}\n" +
                $"{Application.Current.Resources["WinSourceName"]}：{soursName}\n" +
                $"{Application.Current.Resources["WinLocation"]}：{win.WinLeft},{win.WinTop}\n" +
                $"{Application.Current.Resources["WinSize"]}：{win.WinWidth},{win.WinHeight}\n";
            WinControl.TextBlockContent = win3;
            return;
        }
        /// <summary>
        /// Dispatcher.Invoke runs the update synchronously on the UI thread, so callers on other
        /// threads can use it. Analog clocks recompute their hand angles. Digital controls, which
        /// also hold countdown clocks, rerun InitClock.
        /// </summary>
        public void RefreshDateTime(string s)
        {
            this.Dispatcher.Invoke(() =>
            {
                foreach (var item in thisCanvas.Children)
                {
                    if (item is MyAnalogClockControl)
                        ((MyAnalogClockControl)item).AngleLocation();
                    else
                    {
                        if (item is MyDigtalClockControl)
                            ((MyDigtalClockControl)item).InitClock();
                    }
                }
            });
        }
    }

    /// <summary>
    /// Event arguments that carry two rectangles, RealRect and DrawRect. Each constructor forwards
    /// to the matching RoutedEventArgs constructor.
    /// </summary>
    public class DrawComplteRoutedEventArgs : RoutedEventArgs
    {
        public DrawComplteRoutedEventArgs() : base() { }
        public DrawComplteRoutedEventArgs(RoutedEvent routedEvent) : base(routedEvent) { }
        public DrawComplteRoutedEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
        /// <summary>
        /// 实际大小
        /// </summary>
        public Rect RealRect { get; set; }
        /// <summary>
        /// 绘制区的大小
        /// </summary>
        public Rect DrawRect { get; set; }
    }
}
