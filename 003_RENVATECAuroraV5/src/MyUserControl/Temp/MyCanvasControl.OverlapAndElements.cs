/*
 * Keeps the wall-canvas model lists (windows, analog, digital and countdown clocks) and their
 * controls on thisCanvas in step. It checks for overlap, builds controls from the lists, creates
 * new elements, and works out drag geometry. Overlap checking reads each recognised child's wall
 * rectangle, tests every pair for interior intersection and sets each element's warning. Creation
 * checks the device cache and per-type count limits, then adds the model to its list and the
 * control to the canvas, optionally saves to the device, and selects the new element. Mouse
 * positions arrive in canvas units and are divided by SizeScale into wall units, then clamped to
 * the wall by MinZero or MinZeroAdjust.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.ViewModel.Temp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyCanvasControl 的交互逻辑：重叠判断、元素创建与初始化、尺寸计算、辅助线。
    /// The members the other pieces call and no other piece defines. All rectangles are in wall
    /// (device) units unless named otherwise; the controls are placed at wall units × SizeScale.
    /// </summary>
    public partial class MyCanvasControl : UserControl
    {
        /// <summary>
        /// 元素最小宽度（墙体坐标），与新建元素的最小宽度相同
        /// </summary>
        private const double MinElementWidth = 64;

        /// <summary>
        /// 元素最小高度（墙体坐标），与单击判断的阈值相同
        /// </summary>
        private const double MinElementHeight = 16;

        /// <summary>
        /// 模拟钟的最大个数
        /// </summary>
        private const int MaxAnalogClockCount = 2;

        /// <summary>
        /// 数字钟与倒计时的最大个数（合计）
        /// </summary>
        private const int MaxDigtalClockCount = 4;

        #region 重叠判断

        /// <summary>
        /// 判断画布上所有元素是否重叠，并设置各元素的 WarningOverlap（重叠：Visible，否则：Collapsed）
        /// </summary>
        /// <param name="str">消息内容（不使用）</param>
        public void VerdictWindowsOverlap(string str)
        {
            // The message text is ignored. Each message simply reruns the full check, which
            // refreshes every warning.
            MarkOverlaps();
        }

        /// <summary>
        /// 两个区域是否重叠（只接触边界不算重叠）
        /// </summary>
        private bool VerdictOverlap(Rect rect1, Rect rect2)
        {
            // Rect.Empty never overlaps anything. The rectangles built here clamp sizes to zero
            // and so are never Empty themselves.
            if (rect1.IsEmpty || rect2.IsEmpty)
                return false;
            // The comparisons are strict, so shared edges don't count. For example, (0,0,100,100)
            // and (100,0,50,50) fail because 100 < 100 is false.
            return rect1.Left < rect2.Right && rect2.Left < rect1.Right
                && rect1.Top < rect2.Bottom && rect2.Top < rect1.Bottom;
        }

        /// <summary>
        /// 画布上是否有重叠的元素
        /// </summary>
        public bool GetWindowIsOverlap()
        {
            // Besides returning the result, this also updates every element's WarningOverlap.
            return MarkOverlaps();
        }

        /// <summary>
        /// 超出画布范围（左边界在墙体宽度以外）的数字钟和倒计时
        /// </summary>
        private List<Clock> GetbeyondLimitClock()
        {
            // The limit is the wall width in wall units, the same units as ClockLeft.
            double width = GetRealSize().Width;
            var outs = new List<Clock>();
            // A clock counts as outside once its left edge is at or beyond the wall width, so a
            // clock with ClockLeft equal to the width is included. Null entries are skipped.
            outs.AddRange(DigtalClocks.Where(s => s != null && s.ClockLeft >= width));
            outs.AddRange(CountdownClocks.Where(s => s != null && s.ClockLeft >= width));
            return outs;
        }

        /// <summary>
        /// 设置各元素的重叠警示，返回是否有重叠
        /// </summary>
        private bool MarkOverlaps()
        {
            // Only windows and clocks with model data get a rectangle. Other canvas children, such
            // as lines or cells, are left out of the check.
            var elements = new List<KeyValuePair<FrameworkElement, Rect>>();
            foreach (UIElement child in thisCanvas.Children)
            {
                Rect? rect = GetElementRect(child);
                if (rect.HasValue)
                {
                    elements.Add(new KeyValuePair<FrameworkElement, Rect>((FrameworkElement)child, rect.Value));
                }
            }

            bool any = false;
            // Each element is compared with every other element and stops at its first hit. With A
            // overlapping B and C apart, A and B show the warning, C hides it, and the method
            // returns true.
            for (int i = 0; i < elements.Count; i++)
            {
                bool overlap = false;
                for (int j = 0; j < elements.Count; j++)
                {
                    if (i != j && VerdictOverlap(elements[i].Value, elements[j].Value))
                    {
                        overlap = true;
                        break;
                    }
                }
                // The result is true if any element overlaps at least one other.
                any |= overlap;
                // Every recognised element is written each time, so a warning disappears as soon
                // as its overlap is gone.
                SetWarningOverlap(elements[i].Key, overlap ? Visibility.Visible : Visibility.Collapsed);
            }
            return any;
        }

        /// <summary>
        /// 元素在墙体上的区域；不是窗口或时钟时返回 null
        /// </summary>
        private static Rect? GetElementRect(object element)
        {
            var window = element as MyWindowControl;
            if (window != null && window.CurWinInfo != null)
            {
                var w = window.CurWinInfo;
                // Negative stored sizes are clamped to 0, because the Rect constructor throws
                // ArgumentException for a negative width or height.
                return new Rect(w.WinLeft, w.WinTop, Math.Max(0, w.WinWidth), Math.Max(0, w.WinHeight));
            }
            var analog = element as MyAnalogClockControl;
            if (analog != null && analog.CurAnaLogInfo != null)
            {
                return ClockRect(analog.CurAnaLogInfo);
            }
            var digtal = element as MyDigtalClockControl;
            if (digtal != null)
            {
                // Digital and countdown controls keep their model in Tag. Casting to the Clock
                // base covers both kinds.
                var clock = digtal.Tag as Clock;
                if (clock != null)
                {
                    return ClockRect(clock);
                }
            }
            return null;
        }

        /// <summary>
        /// Sizes are clamped the same way as for windows, so a negative stored clock size cannot
        /// make the Rect constructor throw.
        /// </summary>
        private static Rect ClockRect(Clock clock)
        {
            return new Rect(clock.ClockLeft, clock.ClockTop, Math.Max(0, clock.ClockWidth), Math.Max(0, clock.ClockHeight));
        }

        /// <summary>
        /// Controls of other types are ignored, which matches the types GetElementRect accepts.
        /// </summary>
        private static void SetWarningOverlap(FrameworkElement element, Visibility visibility)
        {
            var window = element as MyWindowControl;
            if (window != null)
            {
                window.WarningOverlap = visibility;
                return;
            }
            var analog = element as MyAnalogClockControl;
            if (analog != null)
            {
                analog.WarningOverlap = visibility;
                return;
            }
            var digtal = element as MyDigtalClockControl;
            if (digtal != null)
            {
                digtal.WarningOverlap = visibility;
            }
        }

        #endregion

        #region 元素

        /// <summary>
        /// 列表中最小的未使用的元素ID（窗口：WinID，时钟：ClockID），从 0 开始
        /// </summary>
        public int GetOrderIndex<T>(T list)
        {
            // The generic parameter is only used as a plain IEnumerable; a non-enumerable argument
            // leaves the set empty and the method returns 0. Window and clock IDs share one set,
            // and items of other types are skipped.
            var used = new HashSet<int>();
            var items = list as IEnumerable;
            if (items != null)
            {
                foreach (var item in items)
                {
                    var window = item as ISWindow;
                    if (window != null)
                    {
                        used.Add(window.WinID);
                        continue;
                    }
                    var clock = item as Clock;
                    if (clock != null)
                    {
                        used.Add(clock.ClockID);
                    }
                }
            }
            // This walks up from 0 to the first gap. With used IDs {0,1,3} it returns 2, and with
            // {0,1,2} it returns 3.
            int index = 0;
            while (used.Contains(index))
            {
                index++;
            }
            return index;
        }

        /// <summary>
        /// 根据元素集合（iSWindows、AnaLogClocks、DigtalClocks、CountdownClocks）在画布上创建元素控件，
        /// 按图层（Layer）从下到上添加
        /// </summary>
        private void InitMyElement()
        {
            // Nulls are removed and missing sub-objects filled first, because the loops below read
            // item.Layer and would throw on a null entry.
            InitNullElemnt();

            // All four kinds go into one list, so layers are compared across types rather than
            // within each kind.
            var infos = new List<KeyValuePair<int, object>>();
            foreach (var item in iSWindows)
            {
                infos.Add(new KeyValuePair<int, object>(item.Layer, item));
            }
            foreach (var item in AnaLogClocks)
            {
                infos.Add(new KeyValuePair<int, object>(item.Layer, item));
            }
            foreach (var item in DigtalClocks)
            {
                infos.Add(new KeyValuePair<int, object>(item.Layer, item));
            }
            foreach (var item in CountdownClocks)
            {
                infos.Add(new KeyValuePair<int, object>(item.Layer, item));
            }

            // OrderBy is stable, so elements on the same layer keep the list order.
            foreach (var info in infos.OrderBy(s => s.Key))
            {
                // Children added later are drawn above earlier ones unless a ZIndex says
                // otherwise. Adding in ascending Layer therefore puts higher layers on top.
                var window = info.Value as ISWindow;
                if (window != null)
                {
                    // The window rectangle uses the stored size as it is, while clocks go through
                    // ClockRect.
                    Rect rect = new Rect(window.WinLeft, window.WinTop, window.WinWidth, window.WinHeight);
                    MyWindowControl win = InitWindowInfo(rect, window, null, true);
                    // SizeScale is copied onto each control before it joins the canvas.
                    win.SizeScale = SizeScale;
                    GetWinTextContent(win);
                    thisCanvas.Children.Add(win);
                    continue;
                }
                var analog = info.Value as AnaLogClock;
                if (analog != null)
                {
                    MyAnalogClockControl ac = InitAnalogClock(ClockRect(analog), analog, null, true);
                    ac.SizeScale = SizeScale;
                    thisCanvas.Children.Add(ac);
                    // Clock controls run InitClock only after they are added to the canvas.
                    // Windows instead get their text content before being added.
                    ac.InitClock();
                    continue;
                }
                var digtal = info.Value as DigtalClock;
                if (digtal != null)
                {
                    // Digital and countdown clocks share one control type. The ElementTypeEunm
                    // value tells InitDigtalClock which kind it is building.
                    MyDigtalClockControl dc = InitDigtalClock(ClockRect(digtal), ElementTypeEunm.DigtalClock, digtal, null, true);
                    dc.SizeScale = SizeScale;
                    thisCanvas.Children.Add(dc);
                    dc.InitClock();
                    continue;
                }
                var countdown = info.Value as CountdownClock;
                if (countdown != null)
                {
                    MyDigtalClockControl cc = InitDigtalClock(ClockRect(countdown), ElementTypeEunm.CountdownClock, countdown, null, true);
                    cc.SizeScale = SizeScale;
                    thisCanvas.Children.Add(cc);
                    cc.InitClock();
                }
            }
        }

        /// <summary>
        /// 整理元素集合：去掉空项，补齐窗口中为空的子对象（边框、UMD 关联、告警开关）
        /// </summary>
        public void InitNullElemnt()
        {
            // RemoveAll edits the live lists in place, so every later user of these lists sees no
            // null entries.
            iSWindows.RemoveAll(s => s == null);
            AnaLogClocks.RemoveAll(s => s == null);
            DigtalClocks.RemoveAll(s => s == null);
            CountdownClocks.RemoveAll(s => s == null);

            foreach (var window in iSWindows)
            {
                // Each missing sub-object is replaced by a default-constructed one, and existing
                // ones are left alone.
                if (window.BorderRelation == null)
                {
                    window.BorderRelation = new BorderRelation();
                }
                if (window.UmdRelation == null)
                {
                    window.UmdRelation = new UmdRelation();
                }
                if (window.AlarmSwitch == null)
                {
                    window.AlarmSwitch = new WinAlarmSwithState();
                }
                if (window.WinName == null)
                {
                    // Only a null name is replaced, so an empty name stays empty. The number is
                    // WinID + 1, so WinID 0 becomes "Window1".
                    window.WinName = string.Format("Window{0}", window.WinID + 1);
                }
            }
            // Cast<Clock> lets all three clock lists be walked as one sequence. Clock names
            // include a space, so ClockID 2 becomes "Clock 3".
            foreach (var clock in AnaLogClocks.Cast<Clock>().Concat(DigtalClocks).Concat(CountdownClocks))
            {
                if (clock.ClockName == null)
                {
                    clock.ClockName = string.Format("Clock {0}", clock.ClockID + 1);
                }
            }
        }

        /// <summary>
        /// 保存元素集合的副本（预编辑开始时的状态）
        /// </summary>
        public void SetPreBkElements()
        {
            // Each snapshot list is new and built with ToList, with nulls dropped. Later Add or
            // Remove calls on the live lists don't change which items the snapshot holds.
            PreBkiSWindows = iSWindows.Where(s => s != null).Select(s => GeneralUtil_Bn.CloneWindow(s)).ToList();
            PreBkAnaLogClocks = AnaLogClocks.Where(s => s != null).Select(s => (AnaLogClock)s.Clone()).ToList();
            PreBkDigtalClocks = DigtalClocks.Where(s => s != null).Select(s => (DigtalClock)s.Clone()).ToList();
            PreBkCountdownClocks = CountdownClocks.Where(s => s != null).Select(s => (CountdownClock)s.Clone()).ToList();
        }

        /// <summary>
        /// 按当前的元素类型（ElementType）在区域中创建元素，并选中它。
        /// 设备在线且不在预编辑状态时，同时保存到设备。
        /// </summary>
        /// <param name="rect">界面区域（画布坐标）</param>
        /// <param name="realRect">实际区域（墙体坐标）</param>
        private void CreatElement(Rect rect, Rect realRect)
        {
            // The cache is looked up by the current device's IP. A missing cache or a locked
            // template ends creation with no message and no selection change.
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache == null || boxCache.TempleteLock)
            {
                return;
            }
            // The save decision is made once, before the switch. It requires BoxState 1 and no
            // pre-edit, and it applies to whichever element type is created.
            bool save = boxCache.boxInfo.BoxState == 1 && !boxCache.PreEdition;
            Size realSize = GetRealSize();
            FrameworkElement created = null;

            switch (ElementType)
            {
                case ElementTypeEunm.ISWindow:
                    {
                        // MaxWinCount comes from elsewhere in the class. At the limit, if some
                        // windows sit past the wall's right edge, the message reports how many;
                        // otherwise it says the limit is reached.
                        if (iSWindows.Count >= MaxWinCount)
                        {
                            int outs = iSWindows.Count(s => s.WinLeft >= realSize.Width);
                            ShowLimitError(outs, "MsgCanvasWinOutError", "MsgCanvasWinMoreError");
                            return;
                        }
                        // When the cache has no default window yet, a fresh instance is stored as
                        // its default before the control is built.
                        if (boxCache.default_ISWindow == null)
                        {
                            boxCache.SetDefault(new ISWindow());
                        }
                        MyWindowControl win = InitWindowInfo(realRect);
                        // The model goes into iSWindows and the control onto the canvas. Both must
                        // happen, because InitMyElement rebuilds the canvas from these lists.
                        iSWindows.Add(win.CurWinInfo);
                        win.SizeScale = SizeScale;
                        GetWinTextContent(win);
                        thisCanvas.Children.Add(win);
                        created = win;
                        if (save)
                        {
                            // A failed save only shows the SDK's error text. The new window stays
                            // in the list and on the canvas.
                            ShowIfFailed(AuroraSDK.SaveWindows(boxCache.boxInfo.ConKey, 0, win.CurWinInfo));
                        }
                    }
                    break;
                case ElementTypeEunm.AnalogClock:
                    {
                        // There can be at most two analog clocks. The off-canvas count works the
                        // same way as for windows.
                        if (AnaLogClocks.Count >= MaxAnalogClockCount)
                        {
                            int outs = AnaLogClocks.Count(s => s.ClockLeft >= realSize.Width);
                            ShowLimitError(outs, "MsgCanvasAnalogOutError", "MsgCanvasAnalogMoreError");
                            return;
                        }
                        if (boxCache.default_AnaLogClock == null)
                        {
                            boxCache.SetDefault(new AnaLogClock());
                        }
                        MyAnalogClockControl ac = InitAnalogClock(realRect);
                        AnaLogClocks.Add(ac.CurAnaLogInfo);
                        ac.SizeScale = SizeScale;
                        thisCanvas.Children.Add(ac);
                        ac.InitClock();
                        created = ac;
                        if (save)
                        {
                            ShowIfFailed(AuroraSDK.SaveAnalogClock(boxCache.boxInfo.ConKey, 0, ac.CurAnaLogInfo));
                        }
                    }
                    break;
                case ElementTypeEunm.DigtalClock:
                case ElementTypeEunm.CountdownClock:
                    {
                        // Digital and countdown clocks share one cap of four. For example, three
                        // digital clocks plus one countdown clock block both kinds.
                        if (DigtalClocks.Count + CountdownClocks.Count >= MaxDigtalClockCount)
                        {
                            // The off-canvas count spans both lists, via GetbeyondLimitClock.
                            ShowLimitError(GetbeyondLimitClock().Count, "MsgCanvasClockOutError", "MsgCanvasClockMoreError");
                            return;
                        }
                        // Only the default for the kind being created is seeded.
                        if (ElementType == ElementTypeEunm.DigtalClock && boxCache.default_DigtalClock == null)
                        {
                            boxCache.SetDefault(new DigtalClock());
                        }
                        if (ElementType == ElementTypeEunm.CountdownClock && boxCache.default_CountdownClock == null)
                        {
                            boxCache.SetDefault(new CountdownClock());
                        }
                        MyDigtalClockControl dc = InitDigtalClock(realRect, ElementType);
                        dc.SizeScale = SizeScale;
                        // The runtime type of Tag decides both which list gets the model and which
                        // SDK save call runs.
                        var digtal = dc.Tag as DigtalClock;
                        var countdown = dc.Tag as CountdownClock;
                        if (digtal != null)
                        {
                            DigtalClocks.Add(digtal);
                        }
                        else if (countdown != null)
                        {
                            CountdownClocks.Add(countdown);
                        }
                        thisCanvas.Children.Add(dc);
                        dc.InitClock();
                        created = dc;
                        if (save && digtal != null)
                        {
                            ShowIfFailed(AuroraSDK.SaveDigtalClock(boxCache.boxInfo.ConKey, 0, digtal));
                        }
                        else if (save && countdown != null)
                        {
                            ShowIfFailed(AuroraSDK.SaveCountdownClock(boxCache.boxInfo.ConKey, 0, countdown));
                        }
                    }
                    break;
                // Any other ElementType creates nothing and leaves the selection unchanged.
                default:
                    return;
            }

            // This is reached only from the three creating branches, so created is set here.
            SelectElement(created);
        }

        /// <summary>
        /// 选中元素：其边框显示为蓝色，其他元素恢复默认边框
        /// </summary>
        private void SelectElement(FrameworkElement element)
        {
            // A null argument keeps the current selection and borders untouched.
            if (element == null)
            {
                return;
            }
            foreach (var child in thisCanvas.Children)
            {
                // Every element gets a new brush: blue for the chosen element and black for the
                // rest.
                Color color = child == element ? Colors.Blue : Colors.Black;
                var w = child as MyWindowControl;
                if (w != null)
                {
                    // An unselected window with BorderSwitch 1 gets a white border instead of
                    // black. The selected window is blue whatever its switch is.
                    w.thisBorder.BorderBrush = new SolidColorBrush(child != element && w.CurWinInfo.BorderSwitch == 1 ? Colors.White : color);
                }
                else if (child is MyAnalogClockControl a)
                {
                    a.thisBorder.BorderBrush = new SolidColorBrush(color);
                }
                else if (child is MyDigtalClockControl d)
                {
                    d.thisBorder.BorderBrush = new SolidColorBrush(color);
                }
            }
            // The selection is stored only after all borders are repainted.
            SelectElementInfo = element;
        }

        /// <summary>
        /// 元素个数已达上限：有超出画布的元素时提示其个数，否则提示已达上限
        /// </summary>
        private static void ShowLimitError(int outCount, string outKey, string moreKey)
        {
            // The out-of-range resource is used as a format string with {0} for the count. If the
            // key is missing, Convert.ToString of null gives an empty string, so an empty message
            // is shown.
            if (outCount > 0)
            {
                MessageBox.Error(string.Format(Convert.ToString(Application.Current.Resources[outKey]), outCount));
            }
            else
            {
                MessageBox.Error(Convert.ToString(Application.Current.Resources[moreKey]));
            }
        }

        private static void ShowIfFailed(ReMsgInfo msg)
        {
            // A null result is treated as success. Only a result whose Sign is false shows its
            // ErrorMsg.
            if (msg != null && !msg.Sign)
            {
                MessageBox.Error(msg.ErrorMsg);
            }
        }

        /// <summary>
        /// 记录当前选中元素的信息副本（OldElementInfo），单击时用于恢复
        /// </summary>
        private void SetOldElement()
        {
            // The copy is made with CloneWindow for windows and Clone for clocks, based on the
            // selected control's type.
            var window = SelectElementInfo as MyWindowControl;
            if (window != null)
            {
                OldElementInfo = GeneralUtil_Bn.CloneWindow(window.CurWinInfo);
                return;
            }
            var analog = SelectElementInfo as MyAnalogClockControl;
            if (analog != null)
            {
                OldElementInfo = analog.CurAnaLogInfo == null ? null : (object)analog.CurAnaLogInfo.Clone();
                return;
            }
            var digtal = SelectElementInfo as MyDigtalClockControl;
            if (digtal != null)
            {
                var clock = digtal.Tag as Clock;
                OldElementInfo = clock == null ? null : (object)clock.Clone();
                return;
            }
            // With no selection, or an unrecognised control selected, any earlier snapshot is
            // cleared.
            OldElementInfo = null;
        }

        /// <summary>
        /// 把选中的元素（控件）推送到属性面板，只刷新显示（MessageToken.ElementDefaultPropertyChanged）。
        /// The user's own selection (an element's left mouse down, or a right click on the canvas)
        /// sends ElementPropertyChanged, which also makes the element the default for new ones;
        /// the canvas only redisplays its selection after it changed it, so the default stays.
        /// </summary>
        public void RefreshElementProperty()
        {
            if (SelectElementInfo != null)
            {
                // The generic argument is object, not the control's own type, so the message
                // reaches receivers registered for object.
                Messenger.Default.Send<object>(SelectElementInfo, MessageToken.ElementDefaultPropertyChanged);
            }
        }

        /// <summary>
        /// 窗口大小改变后，更新窗口的比例提示线：由窗口属性面板的 ChangedWindowLines 完成。
        /// </summary>
        public void ChangedWindowLines(MyWindowControl myWindow)
        {
            // The view model is resolved from the service locator on each call rather than held in
            // a field.
            ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>().ChangedWindowLines(myWindow);
        }

        #endregion

        #region 尺寸计算

        /// <summary>
        /// 拖动边框或角时新的区域：被拖动的边移到鼠标位置，其他边不动
        /// </summary>
        /// <param name="x">鼠标 X（画布坐标）</param>
        /// <param name="y">鼠标 Y（画布坐标）</param>
        /// <param name="location">拖动的位置</param>
        /// <param name="rect">拖动前的区域（墙体坐标）</param>
        private Rect SetNewSizechange(double x, double y, MouseLocation location, Rect rect)
        {
            // A scale of zero or less would break the division below, so the rectangle comes back
            // unchanged.
            if (SizeScale <= 0)
            {
                return rect;
            }
            // Canvas units are converted to wall units. For example, with SizeScale 0.5, x = 300
            // becomes 600.
            double realX = x / SizeScale;
            double realY = y / SizeScale;
            double left = rect.Left, top = rect.Top, right = rect.Right, bottom = rect.Bottom;

            // A dragged west edge cannot pass the fixed right edge. For a rectangle spanning
            // 100..300 with the mouse at 350, left becomes 300 and the width becomes 0.
            if (location == MouseLocation.W || location == MouseLocation.NW || location == MouseLocation.SW)
            {
                left = Math.Min(realX, right);
            }
            // A dragged east edge likewise stops at the left edge, so the width is never negative.
            if (location == MouseLocation.E || location == MouseLocation.NE || location == MouseLocation.SE)
            {
                right = Math.Max(realX, left);
            }
            // A dragged north edge stops at the bottom edge.
            if (location == MouseLocation.N || location == MouseLocation.NW || location == MouseLocation.NE)
            {
                top = Math.Min(realY, bottom);
            }
            // A dragged south edge stops at the top edge.
            if (location == MouseLocation.S || location == MouseLocation.SW || location == MouseLocation.SE)
            {
                bottom = Math.Max(realY, top);
            }
            // Width and height are at least 0 here. Minimum sizes are enforced later by
            // MinZeroAdjust.
            return new Rect(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// 移动元素时新的区域：按鼠标位置和按下时的偏移（xDistance、yDistance）确定左上角，大小不变。
        /// 不是从中间拖动时按拖动边框处理。
        /// </summary>
        /// <param name="x">鼠标 X（画布坐标）</param>
        /// <param name="y">鼠标 Y（画布坐标）</param>
        /// <param name="location">拖动的位置</param>
        /// <param name="rect">移动前的区域（墙体坐标）</param>
        private Rect SetNewWindowHorW(double x, double y, MouseLocation location, Rect rect)
        {
            // Any edge or corner grab is a resize, and only DEFAULT (the middle) moves the
            // element.
            if (location != MouseLocation.DEFAULT)
            {
                return SetNewSizechange(x, y, location, rect);
            }
            if (SizeScale <= 0)
            {
                return rect;
            }
            // The wall position is truncated to a whole unit before the grab offset is subtracted.
            // For example, x = 253 at scale 0.5 gives 506, and with xDistance 20 the left edge is
            // 486.
            double left = (int)(x / SizeScale) - xDistance;
            double top = (int)(y / SizeScale) - yDistance;
            return new Rect(left, top, rect.Width, rect.Height);
        }

        /// <summary>
        /// 移动后的区域限制在画布内（大小不变）；区域无效时返回原区域
        /// </summary>
        private Rect MinZero(Rect rect, Rect originalRect)
        {
            // A NaN, infinite or empty result falls back to the position before the move.
            if (!IsValid(rect))
            {
                return originalRect;
            }
            Size realSize = GetRealSize();
            // The left edge is clamped to 0..(wall width − element width). With a wall width of
            // 1920 and an element width of 400, left 1700 becomes 1520 and left −10 becomes 0. An
            // element wider than the wall is placed at 0.
            double left = Math.Max(0, Math.Min(rect.Left, realSize.Width - rect.Width));
            double top = Math.Max(0, Math.Min(rect.Top, realSize.Height - rect.Height));
            return new Rect(left, top, rect.Width, rect.Height);
        }

        /// <summary>
        /// 拉伸后的区域限制：不小于最小尺寸、不超出画布；keepScale 时保持 高 = 宽 × scale。
        /// 不动的边（与拖动的边相对）保持不变；无法满足时返回原区域。
        /// </summary>
        /// <param name="rect">拉伸后的区域</param>
        /// <param name="originalRect">拉伸前的区域</param>
        /// <param name="location">拖动的位置</param>
        /// <param name="scale">高宽比</param>
        /// <param name="keepScale">是否保持高宽比</param>
        private Rect MinZeroAdjust(Rect rect, Rect originalRect, MouseLocation location, double scale, bool keepScale = true)
        {
            if (!IsValid(rect) || scale <= 0 || double.IsNaN(scale) || double.IsInfinity(scale))
            {
                return originalRect;
            }
            Size realSize = GetRealSize();

            // Dragging a west side keeps the right edge in place, and dragging a north side keeps
            // the bottom edge in place.
            bool rightFixed = location == MouseLocation.W || location == MouseLocation.NW || location == MouseLocation.SW;
            bool bottomFixed = location == MouseLocation.N || location == MouseLocation.NW || location == MouseLocation.NE;

            // With the right edge fixed, the element can grow leftwards up to x = 0. Otherwise it
            // can grow from its left edge to the wall's right end. Height works the same way.
            double maxW = rightFixed ? rect.Right : realSize.Width - rect.Left;
            double maxH = bottomFixed ? rect.Bottom : realSize.Height - rect.Top;
            double minW = MinElementWidth;
            // When the aspect ratio is kept, the minimum height follows from the minimum width.
            // With scale 0.5625 it is 36.
            double minH = keepScale ? MinElementWidth * scale : MinElementHeight;

            double w = rect.Width;
            double h = rect.Height;
            if (keepScale)
            {
                // The width is limited by both the space across and the space down. For example,
                // with scale 0.5625, width 800, maxW 1000 and maxH 400, 400 / 0.5625 ≈ 711.1, so
                // the width becomes 711.1 and the height 400.
                w = Math.Min(w, Math.Min(maxW, maxH / scale));
                // The minimum is applied after the maximum, so it can go over the available space.
                // The check below catches that case.
                w = Math.Max(w, minW);
                h = w * scale;
            }
            else
            {
                // Without keeping the aspect ratio, width and height are each clamped between
                // their own minimum and maximum.
                w = Math.Max(minW, Math.Min(w, maxW));
                h = Math.Max(minH, Math.Min(h, maxH));
            }
            // 画布放不下最小尺寸
            if (w > maxW + 0.5 || h > maxH + 0.5)
            {
                // The 0.5 margin absorbs rounding. If only 50 units of width remain, the minimum
                // width of 64 cannot fit, and the element keeps its old rectangle.
                return originalRect;
            }

            // The fixed edge stays where it was, and the moving edge is recomputed from the final
            // size.
            double left = rightFixed ? rect.Right - w : rect.Left;
            double top = bottomFixed ? rect.Bottom - h : rect.Top;
            if (left < 0 || top < 0)
            {
                // A fixed edge nearer the origin than the final size would push the element off
                // the wall, so the old rectangle is kept instead.
                return originalRect;
            }
            return new Rect(left, top, w, h);
        }

        private static bool IsValid(Rect rect)
        {
            // Both the geometry helpers and the dashed-line helper use this to reject empty
            // rectangles and any NaN or infinite coordinate or size.
            return !rect.IsEmpty
                && !double.IsNaN(rect.X) && !double.IsNaN(rect.Y)
                && !double.IsNaN(rect.Width) && !double.IsNaN(rect.Height)
                && !double.IsInfinity(rect.X) && !double.IsInfinity(rect.Y)
                && !double.IsInfinity(rect.Width) && !double.IsInfinity(rect.Height);
        }

        #endregion

        #region 辅助线

        /// <summary>
        /// 用四条虚线（FourLine）标出区域（墙体坐标），例如拖动时元素原来的位置；ClearNewLine 清除
        /// </summary>
        private void CreatImaginaryLine(Rect rect)
        {
            // Fewer than four prepared lines, or an invalid rectangle, leave the canvas unchanged
            // and isLine unset.
            if (FourLine.Count < 4 || !IsValid(rect))
            {
                return;
            }
            // Wall units are scaled to canvas units for drawing. For example, (100,50,400,300) at
            // scale 0.5 becomes (50,25,200,150).
            CreateNewRect(new Rect(rect.X * SizeScale, rect.Y * SizeScale, rect.Width * SizeScale, rect.Height * SizeScale));
            // isLine is set only after the lines have been drawn.
            isLine = true;
        }

        #endregion
    }
}
