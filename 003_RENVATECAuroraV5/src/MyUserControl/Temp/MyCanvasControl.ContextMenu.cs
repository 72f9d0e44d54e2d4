/*
 * Handles the canvas context-menu commands for the selected element: restore it to the geometry it
 * had before, delete it, or split a window into a grid of windows. Every handler looks up the
 * device cache by the current box IP first. Device calls through AuroraSDK are made only when the
 * box state is 1 and the cache is not in PreEdition. In that case the edit is sent to the box, and
 * a failed result is shown in an error box. The handlers finish by re-running the overlap check
 * and refreshing the property panel, so the canvas and the panel agree after each command.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.ViewModel.Temp;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using System.Threading.Tasks;
using RENVATEC.AuroraV5.View;
using System.Windows.Threading;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using CommonServiceLocator;
using RENVATEC.AuroraV5.View.Temp;
using System.Windows.Controls.Primitives;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using System.IO.Ports;
using System.Windows.Interop;
using System.Media;
using System.Security.Cryptography;
using RENVATEC.HDControl.Controls;
using System.Runtime.CompilerServices;
using System.Globalization;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyCanvasControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyCanvasControl : System.Windows.Controls.UserControl
    {
        #region ContextMenu

        /// <summary>
        /// 右键菜单-还原事件
        /// </summary>
        private void Evt_Restore(object sender, RoutedEventArgs e)
        {
            // The cache may be null. In that case every `curDevCache?.boxInfo.BoxState == 1` test
            // below is false, so only the canvas is changed and nothing is sent to the device.
            var curDevCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (SelectElementInfo is MyWindowControl myWindow)
            {
                // A window is restored only when an earlier geometry was recorded in OldWinInfo.
                // Without it, this branch does nothing, but the overlap check and refresh at the
                // end still run.
                if (myWindow.OldWinInfo != null)
                {
                    ISWindow oldWinInfo = myWindow.OldWinInfo;
                    Rect rect = new Rect(oldWinInfo.WinLeft, oldWinInfo.WinTop, oldWinInfo.WinWidth, oldWinInfo.WinHeight);
                    // The ratio passed to GetSuitableRectShortcut depends on DisplayMode: 0.75 for
                    // mode 0, and 0.75 * 3 / 4 = 0.5625 for any other mode. These are the same two
                    // ratios that Evt_Split uses as marginWidth.
                    if (oldWinInfo.DisplayMode == 0)
                        rect = this.GetSuitableRectShortcut(rect, 0.75, true);
                    else
                        rect = this.GetSuitableRectShortcut(rect, 0.75 * 3 / 4, true);
                    // The restored rectangle is applied to the existing control, not to a new one.
                    // The SDK call below sends CurWinInfo, not OldWinInfo, so the device receives
                    // whatever InitWindowInfo left in CurWinInfo.
                    this.InitWindowInfo(rect, myWindow.CurWinInfo, myWindow, false);
                    this.GetWinTextContent(myWindow);
                    myWindow.SizeScale = this.SizeScale;
                    // Only this state/PreEdition combination talks to the box. The second
                    // argument, 0, is passed the same way in every AuroraSDK template call in this
                    // file.
                    if (curDevCache?.boxInfo.BoxState == 1 && !curDevCache.PreEdition)
                    {
                        var res = AuroraSDK.SetCurTempleteWindowSize(curDevCache?.boxInfo.ConKey, 0, myWindow.CurWinInfo);
                        if (!res.Sign)
                            MessageBox.Error(res.ErrorMsg);
                    }
                }

            }
            else if (SelectElementInfo is MyAnalogClockControl clockControl)
            {
                // Unlike the window branch, the old clock rectangle is used as it is, with no
                // ratio adjustment. InitClock is then called so the clock redraws at the new size.
                var curClock = clockControl.OldAnaLogInfo;
                Rect rect = new Rect(curClock.ClockLeft, curClock.ClockTop, curClock.ClockWidth, curClock.ClockHeight);
                this.InitAnalogClock(rect, clockControl.CurAnaLogInfo, clockControl, false);
                clockControl.InitClock();
                if (curDevCache?.boxInfo.BoxState == 1 && !curDevCache.PreEdition)
                {
                    var res = AuroraSDK.SetCurTempleteAnalogClockSize(curDevCache?.boxInfo.ConKey, 0, clockControl.CurAnaLogInfo);
                    if (!res.Sign)
                        MessageBox.Error(res.ErrorMsg);
                }
            }
            else if (SelectElementInfo is MyDigtalClockControl clockControl2)
            {
                // The Tag object decides whether this is a digital clock or a countdown clock.
                // OldDigtalInfo is cast to the same type, and the Tag object itself is what gets
                // sent to the device.
                if (clockControl2.Tag is DigtalClock)
                {
                    DigtalClock curClock = (DigtalClock)clockControl2.OldDigtalInfo;
                    Rect rect = new Rect(curClock.ClockLeft, curClock.ClockTop, curClock.ClockWidth, curClock.ClockHeight);
                    this.InitDigtalClock(rect, ElementTypeEunm.DigtalClock, (DigtalClock)(clockControl2.Tag), clockControl2, false);
                    clockControl2.InitClock();
                    if (curDevCache?.boxInfo.BoxState == 1 && !curDevCache.PreEdition)
                    {
                        var res = AuroraSDK.SetCurTempleteDigtalClockSize(curDevCache?.boxInfo.ConKey, 0, (DigtalClock)(clockControl2.Tag));
                        if (!res.Sign)
                            MessageBox.Error(res.ErrorMsg);
                    }

                }
                else if (clockControl2.Tag is CountdownClock)
                {

                    // Same steps as the digital clock, but using the countdown element type and
                    // the countdown SDK call.
                    CountdownClock curClock = (CountdownClock)clockControl2.OldDigtalInfo;
                    Rect rect = new Rect(curClock.ClockLeft, curClock.ClockTop, curClock.ClockWidth, curClock.ClockHeight);
                    this.InitDigtalClock(rect, ElementTypeEunm.CountdownClock, (CountdownClock)(clockControl2.Tag), clockControl2, false);
                    clockControl2.InitClock();
                    if (curDevCache?.boxInfo.BoxState == 1 && !curDevCache.PreEdition)
                    {
                        var res = AuroraSDK.SetCurTempleteCountdownClockSize(curDevCache?.boxInfo.ConKey, 0, (CountdownClock)(clockControl2.Tag));
                        if (!res.Sign)
                            MessageBox.Error(res.ErrorMsg);
                    }

                }

            }
            // Runs after every branch, including when the selection matched none of the element
            // types.
            this.VerdictWindowsOverlap("");
            this.RefreshElementProperty();

        }
        /// <summary>
        /// 右键菜单-关闭事件
        /// </summary>
        private void Evt_Close(object sender, RoutedEventArgs e)
        {
            // Deletes whatever element is currently selected, going through the same path that
            // handles all element kinds.
            this.DelectElement(this.SelectElementInfo);
        }
        /// <summary>
        /// 删除窗口和时钟
        /// </summary>
        private void DelectElement(object Element)
        {
            // A null cache, or a BoxState outside 0, 1 and 2, matches no case in the switches
            // below. The element then stays on the canvas.
            var curDevCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            ServiceLocator.Current.GetInstance<TemListViewModel>();
            if (Element is MyWindowControl window)
            {
                // State 1 deletes on the device before touching the canvas. If the device call
                // fails, the early return keeps the element on the canvas, and the overlap check
                // and refresh are skipped. SetBeenEdited(true) is called in state 1 whether or not
                // PreEdition is set. States 0 and 2 only remove the element locally. RemoveElement
                // receives only a flag, not the Element argument.
                switch (curDevCache?.boxInfo.BoxState)
                {
                    case 1:
                        //现场编辑
                        if (!curDevCache.PreEdition)
                        {
                            var res = AuroraSDK.DeleteCurTempleteWindow(curDevCache?.boxInfo.ConKey, 0, window.CurWinInfo.WinID);
                            if (!res.Sign)
                            {
                                MessageBox.Error(res.ErrorMsg);
                                return;
                            }
                        }
                        this.RemoveElement(false);
                        curDevCache.SetBeenEdited(true);
                        break;
                    case 0:
                        //模板浏览界面
                        this.RemoveElement(false);
                        break;
                    case 2:
                        //备播编辑界面
                        this.RemoveElement(false);
                        break;
                }

            }
            else if (Element is MyAnalogClockControl analogClock)
            {
                switch (curDevCache?.boxInfo.BoxState)
                {
                    case 1:
                        if (!curDevCache.PreEdition)
                        {
                            // The clock is deleted on the device by its ClockID. A failure leaves
                            // the canvas unchanged, just as in the window case.
                            var res = AuroraSDK.DeleteCurAnalogClock(curDevCache?.boxInfo.ConKey, 0, analogClock.CurAnaLogInfo.ClockID);
                            if (!res.Sign)
                            {
                                MessageBox.Error(res.ErrorMsg);
                                return;
                            }
                        }
                        this.RemoveElement(false);
                        curDevCache.SetBeenEdited(true);
                        break;
                    case 0:
                        this.RemoveElement(false);
                        break;
                    case 2:
                        this.RemoveElement(false);
                        break;
                }
            }
            else if (Element is MyDigtalClockControl digtalClock)
            {
                if (digtalClock.Tag is DigtalClock)
                {
                    DigtalClock temp = (DigtalClock)(digtalClock.Tag);
                    switch (curDevCache?.boxInfo.BoxState)
                    {
                        case 1:
                            if (!curDevCache.PreEdition)
                            {
                                // The digital clock is identified by the ClockID of its Tag
                                // object.
                                var res = AuroraSDK.DeleteCurDigtalClock(curDevCache?.boxInfo.ConKey, 0, temp.ClockID);
                                if (!res.Sign)
                                {
                                    MessageBox.Error(res.ErrorMsg);
                                    return;
                                }
                            }
                            this.RemoveElement(false);
                            curDevCache.SetBeenEdited(true);
                            break;
                        case 0:
                            this.RemoveElement(false);
                            break;
                        case 2:
                            this.RemoveElement(false);
                            break;
                    }
                }
                else if (digtalClock.Tag is CountdownClock)
                {
                    switch (curDevCache?.boxInfo.BoxState)
                    {
                        case 1:
                            // The countdown cast is made only in state 1, because the other states
                            // never use it.
                            CountdownClock countdownClock = (CountdownClock)(digtalClock.Tag);
                            if (!curDevCache.PreEdition)
                            {
                                var res = AuroraSDK.DeleteCountdownClock(curDevCache?.boxInfo.ConKey, 0, countdownClock.ClockID);
                                if (!res.Sign)
                                {
                                    MessageBox.Error(res.ErrorMsg);
                                    return;
                                }
                            }
                            this.RemoveElement(false);
                            curDevCache.SetBeenEdited(true);
                            break;
                        case 0:
                            this.RemoveElement(false);
                            break;
                        case 2:
                            this.RemoveElement(false);
                            break;
                    }
                }
            }
            // Reached only when no device deletion failed.
            this.VerdictWindowsOverlap("");
            this.RefreshElementProperty();
        }

        /// <summary>
        /// 右键菜单-拆分事件
        /// </summary>
        private void Evt_Split(object sender, RoutedEventArgs e)
        {
            if (SelectElementInfo is MyWindowControl window)
            {
                // The split dialog reads from the shared WinSplitModel. The canvas is handed to it
                // before InitRefresh, and ShowDialog blocks until the user closes the dialog.
                // SubmitSign then tells whether the split was confirmed.
                WinSplitModel winSplitModel = ServiceLocator.Current.GetInstance<WinSplitModel>();
                WinSplit winSplit = new WinSplit();
                winSplitModel.myCanvasControl = this;
                winSplitModel.InitRefresh();
                winSplit.ShowDialog();
                if (winSplitModel.SubmitSign)
                {
                    // marginWidth is the height/width ratio of a cell: 0.75 (4:3) for mode 0, and
                    // 0.5625 (9:16) otherwise.
                    double marginWidth = window.CurWinInfo.DisplayMode == 0 ? 0.75 : 0.5625;
                    var curDevCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                    ISWindow curSrc = window.CurWinInfo;
                    // srcOld is a snapshot taken before the first cell overwrites the source
                    // window's geometry. All cell sizes and all clones come from this snapshot.
                    ISWindow srcOld = this.CloneWindow(curSrc);
                    int row = winSplitModel.RowNumber, col = winSplitModel.ColNumber;
                    double newLeft = srcOld.WinLeft, newTop = srcOld.WinTop;
                    // Example: a 1920x1080 source in mode 1 split 2x2 gives newWidth 960 and
                    // newHeight 540. Since 540 / 0.5625 = 960 is not greater than 960, the else
                    // branch keeps the width at 960, and isDivideByWidth is false.
                    double newWidth = srcOld.WinWidth / col, newHeight = srcOld.WinHeight / row;
                    bool isDivideByWidth = false;
                    // The limiting side keeps the cell at the ratio. If the cell is too tall, its
                    // height is cut to fit the width, and the spare space lies vertically
                    // (isDivideByWidth true). Otherwise the width is cut to fit the height, and
                    // the spare space lies horizontally.
                    if (newHeight / marginWidth > newWidth)
                    {
                        newHeight = newWidth * marginWidth;
                        isDivideByWidth = true;
                    }
                    else
                    {
                        newWidth = newHeight / marginWidth;
                        isDivideByWidth = false;
                    }
                    // The width is snapped down to a multiple of 4, for example 962 becomes 960.
                    double m = newWidth % 4;
                    newWidth = newWidth - m;//向下取整
                    // The height is then recomputed from the width as 2 * Round(width * 9 / 32),
                    // which is always even and close to width * 9 / 16, whatever the display mode.
                    // For example, 960 gives (270 - 1) * 2 + 2 = 540, and 1000 gives (281 - 1) * 2
                    // + 2 = 562.
                    newHeight = (Math.Round(newWidth / 4 * 9 / 8, MidpointRounding.AwayFromZero) - 1) * 2 + 2;
                    List<ISWindow> windows = new List<ISWindow>();
                    if (winSplitModel.AlignLeft)
                    {
                        // Left-aligned grids start at the source's top-left corner, with left
                        // snapped down to a multiple of 4 (103 becomes 100) and top snapped down
                        // to an even value.
                        double mLeft = newLeft % 4;
                        if (mLeft != 0)
                            newLeft -= mLeft;
                        double mTop = newTop % 2;//窗口间隙2，偶数
                        if (mTop != 0)
                            newTop -= mTop;
                        Rect rect = new Rect();
                        for (int i = 0; i < row; i++)
                        {
                            for (int j = 0; j < col; j++)
                            {
                                // The top-left cell reuses the original control and its
                                // CurWinInfo, so the source window becomes cell (0,0). The
                                // rectangle is then read back from CurWinInfo, so the later cells
                                // are offset by the size InitWindowInfo actually applied.
                                if (i == 0 && j == 0)
                                {
                                    rect = new Rect(newLeft, newTop, newWidth, newHeight);
                                    this.InitWindowInfo(rect, curSrc, window, false);
                                    rect = new Rect(window.CurWinInfo.WinLeft, window.CurWinInfo.WinTop, window.CurWinInfo.WinWidth, window.CurWinInfo.WinHeight);
                                    this.GetWinTextContent(window);
                                    window.SizeScale = this.SizeScale;
                                    windows.Add(window.CurWinInfo);
                                }
                                else
                                {
                                    // Each other cell is cloned from the pre-split snapshot, so it
                                    // keeps the source's settings. It gets a new byte WinID from
                                    // GetOrderIndex, and a name equal to index + 1, for example
                                    // index 3 gives "Window4".
                                    ISWindow curWin = this.CloneWindow(srcOld);
                                    rect = new Rect(newLeft + j * rect.Width, newTop + i * rect.Height, rect.Width, rect.Height);
                                    byte index = (byte)this.GetOrderIndex<List<ISWindow>>(iSWindows);
                                    curWin.WinID = index;
                                    curWin.WinName = string.Format("Window{0}", index + 1);
                                    MyWindowControl myWindow = this.InitWindowInfo(rect, curWin, null, false);
                                    // The window is added to iSWindows before the next cell is
                                    // built. The next GetOrderIndex call therefore receives a list
                                    // that already contains it, and CloneWindow gives the next
                                    // clone a higher Layer.
                                    this.iSWindows.Add(myWindow.CurWinInfo);
                                    this.GetWinTextContent(myWindow);
                                    myWindow.SizeScale = this.SizeScale;
                                    // Only the new cells are added to thisCanvas; the reused
                                    // source control is already on it.
                                    thisCanvas.Children.Add(myWindow);
                                    windows.Add(myWindow.CurWinInfo);
                                }
                            }
                        }
                    }
                    else if (winSplitModel.AlignCenter)
                    {
                        Rect rect;
                        // Centering moves only the axis that has spare space. Example: a 1920x1080
                        // mode 0 source split 1 row by 3 columns gives width 640 and height 360
                        // after the recompute. mTop is (1080 - 360) / 2 = 360, and the top is then
                        // snapped down to an even value.
                        if (isDivideByWidth)
                        {
                            var totalHeight = newHeight * row;
                            double mTop = (srcOld.WinHeight - totalHeight) / 2;
                            newTop += mTop;
                            double mod = newTop % 2;//窗口间隙2，偶数
                            if (mod != 0)
                                newTop -= mod;
                        }
                        else
                        {
                            // When the width was the side that got cut, the columns are centered
                            // horizontally, and left is snapped down to a multiple of 4.
                            var totalWidth = newWidth * col;
                            double mLeft = (srcOld.WinWidth - totalWidth) / 2;
                            newLeft += mLeft;
                            double mod = newLeft % 4;
                            if (mod != 0)
                                newLeft -= mod;
                        }
                        rect = new Rect();
                        for (int i = 0; i < row; i++)
                        {
                            for (int j = 0; j < col; j++)
                            {
                                if (i == 0 && j == 0)
                                {
                                    rect = new Rect(newLeft, newTop, newWidth, newHeight);
                                    this.InitWindowInfo(rect, curSrc, window, false);
                                    rect = new Rect(window.CurWinInfo.WinLeft, window.CurWinInfo.WinTop, window.CurWinInfo.WinWidth, window.CurWinInfo.WinHeight);
                                    this.GetWinTextContent(window);
                                    window.SizeScale = this.SizeScale;
                                    windows.Add(window.CurWinInfo);
                                }
                                else
                                {
                                    ISWindow curWin = this.CloneWindow(srcOld);
                                    rect = new Rect(newLeft + j * rect.Width, newTop + i * rect.Height, rect.Width, rect.Height);
                                    byte index = (byte)this.GetOrderIndex<List<ISWindow>>(iSWindows);
                                    curWin.WinID = index;
                                    curWin.WinName = string.Format("Window{0}", index + 1);
                                    MyWindowControl myWindow = this.InitWindowInfo(rect, curWin, null, false);
                                    this.iSWindows.Add(myWindow.CurWinInfo);
                                    this.GetWinTextContent(myWindow);
                                    myWindow.SizeScale = this.SizeScale;
                                    thisCanvas.Children.Add(myWindow);
                                    windows.Add(myWindow.CurWinInfo);
                                }
                            }
                        }
                    }
                    // A modal loading window covers the device update. The background task closes
                    // it through the Dispatcher, because it was created on the UI thread.
                    WinLoading loadingwin = new WinLoading(false);
                    loadingwin.Owner = System.Windows.Application.Current.MainWindow;
                    Task.Run(() =>
                    {
                        // Only state 1 does anything here. With PreEdition set, it just marks the
                        // cache as edited. Otherwise it sends every resulting window, including
                        // the reused source, to the box.
                        switch (curDevCache?.boxInfo.BoxState)
                        {
                            case 1:
                                if (!curDevCache.PreEdition)
                                {
                                    // ProtocalVersion is parsed with the invariant culture, so
                                    // "1.4" reads the same under any locale. Versions 1.4 and up
                                    // get one batched UpdateMoreWindows call. Older versions get
                                    // one SaveWindows call per window, and a failed window does
                                    // not stop the rest.
                                    if (double.Parse(curDevCache?.boxInfo.ProtocalVersion, CultureInfo.InvariantCulture) >= 1.4)
                                    {
                                        ReMsgInfo res = AuroraSDK.UpdateMoreWindows(curDevCache?.boxInfo.ConKey, windows);
                                        if (!res.Sign)
                                            MessageBox.Error(res.ErrorMsg);
                                    }
                                    else
                                    {
                                        foreach (var win in windows)
                                        {
                                            ReMsgInfo res = AuroraSDK.SaveWindows(curDevCache?.boxInfo.ConKey, 0, win);
                                            if (!res.Sign)
                                                MessageBox.Error(res.ErrorMsg);
                                        }
                                    }

                                }
                                else
                                    curDevCache.SetBeenEdited(true);
                                break;
                            default:
                                break;
                        }
                        this.Dispatcher.Invoke(() =>
                        {
                            loadingwin.Close();
                        });
                    });
                    // Blocks here until the task closes the dialog, so the overlap check below
                    // sees the finished split.
                    loadingwin.ShowDialog();

                    this.VerdictWindowsOverlap("");
                }
            }
            // Refreshes even when the dialog was cancelled or the selection was not a window.
            this.RefreshElementProperty();
        }
        /// <summary>
        /// 得到新窗口
        /// </summary>
        private ISWindow CloneWindow(ISWindow window)
        {
            // Copies the window field by field. AlarmSwitch, BorderRelation and UmdRelation go
            // through their Clone methods instead of being assigned directly. Layer is not copied:
            // it is set to iSWindows.Count + 1, one above the current number of windows.
            return new ISWindow()
            {
                WinID = window.WinID,
                ISID = window.ISID,
                WinName = window.WinName,
                WinLeft = window.WinLeft,
                WinHeight = window.WinHeight,
                Layer = iSWindows.Count + 1,
                WinTop = window.WinTop,
                WinWidth = window.WinWidth,
                AlarmSwitch = (WinAlarmSwithState)window.AlarmSwitch.Clone(),
                AudioSwitch = window.AudioSwitch,
                BorderRelation = (BorderRelation)window.BorderRelation.Clone(),
                BorderSwitch = window.BorderSwitch,
                DisplayMode = window.DisplayMode,
                LeftTally = window.LeftTally,
                OsdMode = window.OsdMode,
                RightTally = window.RightTally,
                TempleteID = window.TempleteID,
                UmdRelation = (UmdRelation)window.UmdRelation.Clone(),
                UmdSwith = window.UmdSwith,
                SelfAdaption = window.SelfAdaption,
                ScalePlateSwitch = window.ScalePlateSwitch
            };
        }
        #endregion
    }
}
