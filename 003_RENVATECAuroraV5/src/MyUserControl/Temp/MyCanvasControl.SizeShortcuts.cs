/*
 * Implements three size shortcuts for the element selected on the canvas: fit to the size from
 * GetRealSize, extend through Expand, and scale through Scaling. Each handler branches on the
 * runtime type of SelectElementInfo: a window, an analog clock, or a digital-clock control whose
 * Tag holds a DigtalClock or a CountdownClock. Each branch saves a clone of the element's current
 * data into its Old... property, builds a new Rect, and applies it through the matching Init...
 * method. When the current device's box cache is in the Verify state and PreEdition is false, the
 * new geometry is also sent through AuroraSDK, and a failure is shown in an error box. Every
 * handler ends with VerdictWindowsOverlap and RefreshElementProperty, even when no branch matched
 * and nothing was resized.
 */
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.HDControl.Controls;
using System.Windows;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;
using System.Xml.Serialization;
using RENVATEC.AuroraV5.ViewModel;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    public partial class MyCanvasControl : UserControl
    {

        #region 大小调整的快捷键
        /// <summary>
        /// 适合开窗的尺寸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Evt_Full(object sender, RoutedEventArgs e)
        {
            // Full size: a window keeps its current left and top but takes the width and height of
            // realSize, while every clock kind is placed at (0,0) with that size; the value is
            // read once and shared by all branches.
            Size realSize = GetRealSize();
            // The cache can be null for the current BoxIP; the null-conditional checks below then
            // compare null with the Verify value, which is false, so no SDK call is made and only
            // the canvas changes.
            SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            //window
            if (SelectElementInfo is MyWindowControl)
            {
                //保存以前的数据
                (SelectElementInfo as MyWindowControl).OldWinInfo = CloneWindow((SelectElementInfo as MyWindowControl).CurWinInfo);

                // The clone for OldWinInfo is taken before anything is rewritten, so it holds the
                // pre-shortcut geometry that the window had.
                ISWindow curWindow = (SelectElementInfo as MyWindowControl).CurWinInfo;//当前窗口
                // DisplayMode Normal selects 0.75 and any other mode 0.5625, the same ratios
                // Evt_Scaling applies as height divided by width; GetSuitableRectShortcut turns
                // this starting rect into the final one.
                Rect rect = new Rect(curWindow.WinLeft, curWindow.WinTop, realSize.Width, realSize.Height);//新的位置
                //计算出最佳对齐的数据
                if (curWindow.DisplayMode == (int)DisplayMode.Normal)
                    rect = GetSuitableRectShortcut(rect, 0.75);
                else
                    rect = GetSuitableRectShortcut(rect, 0.5625);

                // InitWindowInfo takes the final rect; GetWinTextContent is called only after it,
                // and the canvas's own SizeScale value is then copied onto the window control.
                InitWindowInfo(rect, curWindow, SelectElementInfo as MyWindowControl);
                GetWinTextContent(SelectElementInfo as MyWindowControl);
                (SelectElementInfo as MyWindowControl).SizeScale = SizeScale;
                //设置参数，如果是正在微调的模板   发送参数
                if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                {
                    // The object sent is CurWinInfo as it stands after InitWindowInfo, so the
                    // device receives whatever geometry that call wrote.
                    var res = AuroraSDK.SetCurTempleteWindowSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyWindowControl).CurWinInfo);
                    // On failure only ErrorMsg is shown; the canvas change and the OldWinInfo
                    // snapshot stay as they are, and the handler still goes on to the overlap
                    // check.
                    if (!res.Sign)
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                    }

                }
            }
            //模拟钟
            else if (SelectElementInfo is MyAnalogClockControl)
            {
                //保存以前的数据
                (SelectElementInfo as MyAnalogClockControl).OldAnaLogInfo = ((SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo).Clone() as AnaLogClock;
                // Unlike the window branch, the analog clock's old left and top are not used: its
                // new rect starts at the origin.
                AnaLogClock curAnalogClock = (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo;
                //模拟钟的大小和位置
                Rect rect = new Rect(0, 0, realSize.Width, realSize.Height);
                // InitClock on the control is called only after InitAnalogClock, so it runs
                // against the clock data that already holds the new rect.
                InitAnalogClock(rect, (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo, SelectElementInfo as MyAnalogClockControl);
                (SelectElementInfo as MyAnalogClockControl).InitClock();

                // Same device condition as for windows: a null cache, a state other than Verify,
                // or PreEdition set skips the SDK call.
                if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                {
                    var res = AuroraSDK.SetCurTempleteAnalogClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo);
                    if (!res.Sign)
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                    }
                }

            }
            else if (SelectElementInfo is MyDigtalClockControl)
            {
                // A digital-clock control keeps its model in Tag; DigtalClock and CountdownClock
                // get separate branches that differ in the ElementTypeEunm value and the SDK call,
                // and a Tag of any other type leaves the element untouched.
                if ((SelectElementInfo as MyDigtalClockControl).Tag is DigtalClock)
                {
                    DigtalClock curDigtalClock = ((SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock);
                    //保存以前的数据
                    (SelectElementInfo as MyDigtalClockControl).OldDigtalInfo = ((SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock).Clone() as DigtalClock;
                    //数字钟的大小和位置
                    Rect rect = new Rect(0, 0, realSize.Width, realSize.Height);
                    // Both kinds store their clone in the same OldDigtalInfo property; the
                    // ElementTypeEunm argument tells InitDigtalClock which kind of clock the Tag
                    // holds.
                    InitDigtalClock(rect, ElementTypeEunm.DigtalClock, (SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock, SelectElementInfo as MyDigtalClockControl);
                    (SelectElementInfo as MyDigtalClockControl).InitClock();

                    if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                    {
                        var res = AuroraSDK.SetCurTempleteDigtalClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock);
                        if (!res.Sign)
                        {
                            RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                        }
                    }

                }
                else if ((SelectElementInfo as MyDigtalClockControl).Tag is CountdownClock)
                {
                    // The countdown branch mirrors the digital one, with the clock also placed at
                    // (0,0) with realSize.
                    CountdownClock curCountdownClock = ((SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock);
                    //保存以前的数据
                    (SelectElementInfo as MyDigtalClockControl).OldDigtalInfo = ((SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock).Clone() as CountdownClock;
                    //倒计时钟的大小和位置
                    Rect rect = new Rect(0, 0, realSize.Width, realSize.Height);
                    InitDigtalClock(rect, ElementTypeEunm.CountdownClock, (SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock, SelectElementInfo as MyDigtalClockControl);
                    (SelectElementInfo as MyDigtalClockControl).InitClock();
                    if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                    {
                        // A countdown clock is sent through its own SDK call, under the same
                        // Verify and PreEdition condition as the others.
                        var res = AuroraSDK.SetCurTempleteCountdownClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock);
                        if (!res.Sign)
                        {
                            RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                        }
                    }

                }
            }

            //判断开窗 
            VerdictWindowsOverlap("");
            // In this handler and in Evt_ExTend the properties are refreshed after the overlap
            // check.
            RefreshElementProperty();

        }

        /// <summary>
        /// 沿用尺寸
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Evt_ExTend(object sender, RoutedEventArgs e)
        {
            // Extend starts from each element's current left, top, width and height and passes
            // them through Expand; the type branches, snapshots and device condition follow
            // Evt_Full.
            Size realSize = GetRealSize();
            SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

            //window
            if (SelectElementInfo is MyWindowControl)
            {
                //保存以前的数据
                (SelectElementInfo as MyWindowControl).OldWinInfo = CloneWindow((SelectElementInfo as MyWindowControl).CurWinInfo);

                ISWindow curWindow = (SelectElementInfo as MyWindowControl).CurWinInfo;//当前窗口
                // The expanded window rect is then fitted with the DisplayMode ratio exactly as in
                // Evt_Full, so its final size comes from GetSuitableRectShortcut rather than
                // directly from Expand.
                Rect rect = Expand(new Rect(curWindow.WinLeft, curWindow.WinTop, curWindow.WinWidth, curWindow.WinHeight));//新的位置
                //计算出最佳对齐的数据
                if (curWindow.DisplayMode == (int)DisplayMode.Normal)
                    rect = GetSuitableRectShortcut(rect, 0.75);
                else
                    rect = GetSuitableRectShortcut(rect, 0.5625);

                // The window control gets the fitted rect, its text content and the canvas
                // SizeScale in the same order as in Evt_Full.
                InitWindowInfo(rect, curWindow, SelectElementInfo as MyWindowControl);
                GetWinTextContent(SelectElementInfo as MyWindowControl);
                (SelectElementInfo as MyWindowControl).SizeScale = SizeScale;
                // The device is updated only after the canvas data has changed, so a failed call
                // leaves the canvas ahead of the device.
                if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                {
                    var res = AuroraSDK.SetCurTempleteWindowSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyWindowControl).CurWinInfo);
                    if (!res.Sign)
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                    }
                }

            }
            //模拟钟
            else if (SelectElementInfo is MyAnalogClockControl)
            {
                //保存以前的数据
                (SelectElementInfo as MyAnalogClockControl).OldAnaLogInfo = ((SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo).Clone() as AnaLogClock;
                // The analog clock's own bounds are the input to Expand, so it keeps its place
                // rather than moving to the origin; no aspect correction is applied to clocks in
                // this handler.
                AnaLogClock curAnalogClock = (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo;
                //模拟钟的大小和位置
                Rect rect = Expand(new Rect(curAnalogClock.ClockLeft, curAnalogClock.ClockTop, curAnalogClock.ClockWidth, curAnalogClock.ClockHeight));
                // The Expand result goes to InitAnalogClock as it is.
                InitAnalogClock(rect, (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo, SelectElementInfo as MyAnalogClockControl);
                (SelectElementInfo as MyAnalogClockControl).InitClock();
                if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                {
                    var res = AuroraSDK.SetCurTempleteAnalogClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo);
                    if (!res.Sign)
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                    }
                }
            }
            else if (SelectElementInfo is MyDigtalClockControl)
            {
                if ((SelectElementInfo as MyDigtalClockControl).Tag is DigtalClock)
                {
                    // For digital and countdown clocks the Expand result is also used as it is,
                    // with no ratio trim.
                    DigtalClock curDigtalClock = ((SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock);
                    //保存以前的数据
                    (SelectElementInfo as MyDigtalClockControl).OldDigtalInfo = ((SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock).Clone() as DigtalClock;
                    //数字钟的大小和位置
                    Rect rect = Expand(new Rect(curDigtalClock.ClockLeft, curDigtalClock.ClockTop, curDigtalClock.ClockWidth, curDigtalClock.ClockHeight));
                    InitDigtalClock(rect, ElementTypeEunm.DigtalClock, (SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock, SelectElementInfo as MyDigtalClockControl);
                    (SelectElementInfo as MyDigtalClockControl).InitClock();
                    if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                    {
                        var res = AuroraSDK.SetCurTempleteDigtalClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock);
                        if (!res.Sign)
                        {
                            RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                        }
                    }
                }
                else if ((SelectElementInfo as MyDigtalClockControl).Tag is CountdownClock)
                {
                    // The countdown branch differs from the digital one only in the element type
                    // and SDK call.
                    CountdownClock curCountdownClock = ((SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock);
                    //保存以前的数据
                    (SelectElementInfo as MyDigtalClockControl).OldDigtalInfo = ((SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock).Clone() as CountdownClock;
                    //倒计时钟的大小和位置
                    Rect rect = Expand(new Rect(curCountdownClock.ClockLeft, curCountdownClock.ClockTop, curCountdownClock.ClockWidth, curCountdownClock.ClockHeight));
                    InitDigtalClock(rect, ElementTypeEunm.CountdownClock, (SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock, SelectElementInfo as MyDigtalClockControl);
                    (SelectElementInfo as MyDigtalClockControl).InitClock();
                    if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                    {
                        var res = AuroraSDK.SetCurTempleteCountdownClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock);
                        if (!res.Sign)
                        {
                            RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                        }
                    }
                }
            }
            //判断开窗 
            VerdictWindowsOverlap("");
            // The handler finishes even if an SDK call failed above, since the failure branch only
            // shows a message.
            RefreshElementProperty();
        }

        /// <summary>
        /// 等比例放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Evt_Scaling(object sender, RoutedEventArgs e)
        {
            // Scaling passes each element's current bounds through Scaling, then trims the result
            // to a fixed shape per type: the DisplayMode ratio for windows, a square for analog
            // clocks, and height equal to 0.26 of width for digital and countdown clocks. Left and
            // top are kept, and only one side shrinks.
            Size realSize = GetRealSize();
            SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            //window
            if (SelectElementInfo is MyWindowControl)
            {
                //保存以前的数据
                (SelectElementInfo as MyWindowControl).OldWinInfo = CloneWindow((SelectElementInfo as MyWindowControl).CurWinInfo);

                ISWindow curWindow = (SelectElementInfo as MyWindowControl).CurWinInfo;//当前窗口
                Rect rect = Scaling(new Rect(curWindow.WinLeft, curWindow.WinTop, curWindow.WinWidth, curWindow.WinHeight));//新的位置

                // temp is the wanted height-to-width ratio; temp1 is the width the current height
                // would need at that ratio.
                var temp = curWindow.DisplayMode == (int)DisplayMode.Normal ? 0.75 : 0.5625;
                var temp1 = rect.Height / temp;
                // If that width is more than the rect has, width is the limiting side and height
                // shrinks; otherwise width shrinks. With 0.75: 1000x900 gives temp1 1200 > 1000,
                // so the rect becomes 1000x750; 1000x600 gives temp1 800, so it becomes 800x600. A
                // height of zero yields a width of zero.
                if (temp1 > rect.Width)
                {
                    rect.Height = rect.Width * temp;
                }
                else
                {
                    rect.Width = temp1;
                }

                //计算出最佳对齐的数据
                if (curWindow.DisplayMode == (int)DisplayMode.Normal)
                    rect = GetSuitableRectShortcut(rect, 0.75);
                else
                    rect = GetSuitableRectShortcut(rect, 0.5625);

                // The trimmed rect still goes through GetSuitableRectShortcut with the same ratio
                // before InitWindowInfo applies it.
                InitWindowInfo(rect, curWindow, SelectElementInfo as MyWindowControl);
                GetWinTextContent(SelectElementInfo as MyWindowControl);
                (SelectElementInfo as MyWindowControl).SizeScale = SizeScale;
                // The SDK receives CurWinInfo after both the trim and InitWindowInfo.
                if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                {
                    var res = AuroraSDK.SetCurTempleteWindowSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyWindowControl).CurWinInfo);
                    if (!res.Sign)
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                    }
                }

            }
            //模拟钟
            else if (SelectElementInfo is MyAnalogClockControl)
            {
                //保存以前的数据
                (SelectElementInfo as MyAnalogClockControl).OldAnaLogInfo = ((SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo).Clone() as AnaLogClock;
                AnaLogClock curAnalogClock = (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo;
                // 模拟钟的大小和位置
                Rect rect = Scaling(new Rect(curAnalogClock.ClockLeft, curAnalogClock.ClockTop, curAnalogClock.ClockWidth, curAnalogClock.ClockHeight));
                // The analog clock is trimmed to a square of its smaller side: 300x200 becomes
                // 200x200 and 150x240 becomes 150x150.
                var temp1 = rect.Height;
                if (temp1 > rect.Width)
                {
                    rect.Height = rect.Width;
                }
                else
                {
                    rect.Width = temp1;
                }
                // The squared rect goes straight to InitAnalogClock, without
                // GetSuitableRectShortcut.
                InitAnalogClock(rect, (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo, SelectElementInfo as MyAnalogClockControl);
                (SelectElementInfo as MyAnalogClockControl).InitClock();
                if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                {
                    var res = AuroraSDK.SetCurTempleteAnalogClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyAnalogClockControl).CurAnaLogInfo);
                    if (!res.Sign)
                    {
                        RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                    }
                }

            }
            else if (SelectElementInfo is MyDigtalClockControl)
            {
                if ((SelectElementInfo as MyDigtalClockControl).Tag is DigtalClock)
                {
                    DigtalClock curDigtalClock = ((SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock);
                    //保存以前的数据
                    (SelectElementInfo as MyDigtalClockControl).OldDigtalInfo = ((SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock).Clone() as DigtalClock;
                    //数字钟的大小和位置
                    Rect rect = Scaling(new Rect(curDigtalClock.ClockLeft, curDigtalClock.ClockTop, curDigtalClock.ClockWidth, curDigtalClock.ClockHeight));
                    // Digital clocks use a fixed height-to-width ratio of 0.26: for 500x200, temp1
                    // is about 769 > 500, so the height becomes 130 (500x130); for 500x100, temp1
                    // is about 385, so the width becomes about 385 (385x100).
                    var temp1 = rect.Height / 0.26;
                    if (temp1 > rect.Width)
                    {
                        rect.Height = rect.Width * 0.26;
                    }
                    else
                    {
                        rect.Width = temp1;
                    }
                    // As with analog clocks, the trimmed rect is applied directly, with no further
                    // alignment step.
                    InitDigtalClock(rect, ElementTypeEunm.DigtalClock, (SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock, SelectElementInfo as MyDigtalClockControl);
                    (SelectElementInfo as MyDigtalClockControl).InitClock();
                    if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                    {
                        var res = AuroraSDK.SetCurTempleteDigtalClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyDigtalClockControl).Tag as DigtalClock);
                        if (!res.Sign)
                        {
                            RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                        }
                    }
                }
                else if ((SelectElementInfo as MyDigtalClockControl).Tag is CountdownClock)
                {
                    CountdownClock curCountdownClock = ((SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock);
                    //保存以前的数据
                    (SelectElementInfo as MyDigtalClockControl).OldDigtalInfo = ((SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock).Clone() as CountdownClock;
                    //倒计时钟的大小和位置
                    Rect rect = Scaling(new Rect(curCountdownClock.ClockLeft, curCountdownClock.ClockTop, curCountdownClock.ClockWidth, curCountdownClock.ClockHeight));
                    // Countdown clocks get the same 0.26 trim as digital clocks, so both kinds end
                    // with the same proportions.
                    var temp1 = rect.Height / 0.26;
                    if (temp1 > rect.Width)
                    {
                        rect.Height = rect.Width * 0.26;
                    }
                    else
                    {
                        rect.Width = temp1;
                    }
                    // CountdownClock is passed as the element type, so InitDigtalClock treats the
                    // Tag as a countdown clock.
                    InitDigtalClock(rect, ElementTypeEunm.CountdownClock, (SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock, SelectElementInfo as MyDigtalClockControl);
                    (SelectElementInfo as MyDigtalClockControl).InitClock();
                    if (cache?.boxInfo.BoxState == (int)BoxState.Verify && !cache.PreEdition)
                    {
                        var res = AuroraSDK.SetCurTempleteCountdownClockSize(cache?.boxInfo.ConKey, 0, (SelectElementInfo as MyDigtalClockControl).Tag as CountdownClock);
                        if (!res.Sign)
                        {
                            RENVATEC.HDControl.Controls.MessageBox.Error(res.ErrorMsg);
                        }
                    }
                }
            }
            // Here the properties are refreshed before the overlap check, the opposite order to
            // Evt_Full and Evt_ExTend.
            RefreshElementProperty();
            //判断开窗 
            VerdictWindowsOverlap("");

        }

        #endregion
    }
}
