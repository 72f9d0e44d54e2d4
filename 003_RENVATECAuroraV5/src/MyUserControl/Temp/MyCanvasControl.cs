/*
 * Shows a scaled preview of a screen wall and lets the user select, move and resize windows and
 * clocks on it. InitLines builds the wall's cell rectangles, solid cell-edge lines and dashed
 * guide lines, storing only unscaled geometry in each element's Tag. SetLineSize and
 * SetWindowsSize then multiply that stored geometry by the shared SizeScale to place everything on
 * thisCanvas. InitProperty rebuilds the canvas in that order and reselects the previously selected
 * element by its ID. The mouse handlers reset every border colour, mark the clicked element blue
 * and record SelectElementInfo; the left-button handler also stores drag state (mouseType,
 * StartPoint, offsets, a clone of the element's data) and captures the mouse.
 */
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.ViewModel;
using RENVATEC.AuroraV5.ViewModel.Temp;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Xml.Linq;
using CommonServiceLocator;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.Aurora.DAL;
using RENVATEC.HDControl.Controls;
using MessageBox = System.Windows.MessageBox;
using Clipboard = System.Windows.Clipboard;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxImage = System.Windows.MessageBoxImage;
using Image = System.Windows.Controls.Image;
using Rectangle = System.Windows.Shapes.Rectangle;
using UserControl = System.Windows.Controls.UserControl;
using Line = System.Windows.Shapes.Line;
using TextBlock = System.Windows.Controls.TextBlock;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyCanvasControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyCanvasControl : UserControl
    {
        /// <summary>
        /// Re-applies SizeScale to existing content. The task only hands the work back to the UI
        /// thread through Dispatcher.Invoke, so every step runs on the dispatcher, but the caller
        /// returns before it finishes.
        /// </summary>
        private void WallScaling()
        {
            Task.Factory.StartNew(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    // Windows and clocks are rescaled first, then the grid lines, and last the
                    // panel and control sizes.
                    SetWindowsSize();
                    SetLineSize();
                    thisCanvas.Background = Brush;
                    // GetRealSize is unscaled, so multiplying by SizeScale makes the control match
                    // the scaled lines. For example, 3 columns of width 100 at scale 0.5 give a
                    // width of 150.
                    Size AllWallSize = GetRealSize();
                    ThisPannel.Width = AllWallSize.Width * SizeScale;
                    ThisPannel.Height = AllWallSize.Height * SizeScale;
                    this.Width = AllWallSize.Width * SizeScale;
                    this.Height = AllWallSize.Height * SizeScale;
                });
            });
        }

        /// <summary>
        /// Rebuilds all canvas content from the cached device config and the line/cell lists, then
        /// reselects the element that was selected before; Sign decides whether
        /// RefreshElementProperty runs at the end.
        /// </summary>
        private void InitProperty(bool Sign = true)
        {
            // The cache is keyed by the current device's BoxIP; the same object receives the
            // reselected element's data through SetDefault below.
            SysBoxInfoCache sysconfig = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            WallSize = new Size(sysconfig.SysConfig.canvasInfo.CanvasWidth, sysconfig.SysConfig.canvasInfo.CanvasHeight);
            // Children are cleared and re-added in a fixed order: cells, then solid lines, dashed
            // lines and ports. Within a WPF Canvas with equal ZIndex, later children draw on top,
            // so lines stay visible over cells.
            this.thisCanvas.Children.Clear();
            // Must run before the loops below, because it refills the lists they add.
            InitLines();
            foreach (var rect in _ScreenRects)
            {
                thisCanvas.Children.Add(rect);
            }
            foreach (var line in _ScreenLines)
            {
                thisCanvas.Children.Add(line);
            }
            foreach (var line in _VirtualLines)
            {
                thisCanvas.Children.Add(line);
            }
            foreach (var myline in _ScreenPorts)
            {
                thisCanvas.Children.Add(myline);
            }
            // The new lines carry geometry only in their Tag, so their visible coordinates are set
            // here, after they are added.
            SetLineSize();
            CreatFourLine();
            thisCanvas.Background = Brush;
            Size size = GetRealSize();

            ThisPannel.Width = size.Width * SizeScale;
            ThisPannel.Height = size.Height * SizeScale;
            this.Width = size.Width * SizeScale;
            this.Height = size.Height * SizeScale;
            InitMyElement();
            UI_SelfAdaptionWallZoom();
            VerdictWindowsOverlap("");
            // The previous selection is a control from before the Clear, so it is matched by ID
            // against the current children. If nothing matches, SelectElementInfo stays null.
            var selectelement = SelectElementInfo;
            SelectElementInfo = null;
            var myw = selectelement as MyWindowControl;
            if (myw != null)
            {
                foreach (UIElement thisCanvasChild in thisCanvas.Children)
                {

                    if ((thisCanvasChild as MyWindowControl) != null && (thisCanvasChild as MyWindowControl).CurWinInfo.WinID == myw.CurWinInfo.WinID)
                    {
                        SelectElementInfo = thisCanvasChild as MyWindowControl;
                        CommonServiceLocator.ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>().Refresh((thisCanvasChild as MyWindowControl));
                        // Windows are passed to SetDefault as a clone of CurWinInfo; the clock
                        // branches below pass their info object directly.
                        sysconfig.SetDefault(GeneralUtil_Bn.CloneWindow((thisCanvasChild as MyWindowControl).CurWinInfo));
                        break;
                    }

                }
            }
            else
            {
                var myA = selectelement as MyAnalogClockControl;
                if (myA != null)
                {
                    foreach (UIElement thisCanvasChild in thisCanvas.Children)
                    {
                        if ((thisCanvasChild as MyAnalogClockControl) != null && ((thisCanvasChild as MyAnalogClockControl).CurAnaLogInfo as Clock).ClockID == (myA.CurAnaLogInfo as Clock).ClockID)
                        {
                            SelectElementInfo = thisCanvasChild as MyAnalogClockControl;
                            CommonServiceLocator.ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>().Refresh((thisCanvasChild as MyAnalogClockControl));
                            sysconfig.SetDefault((thisCanvasChild as MyAnalogClockControl).CurAnaLogInfo);
                            break;
                        }
                    }
                }
                else
                {
                    // Digital-clock controls carry either a DigtalClock or a CountdownClock in
                    // Tag. The old selection's Tag type picks which ID comparison is used, and a
                    // child only matches if its Tag has the same type and ClockID.
                    var myd = selectelement as MyDigtalClockControl;
                    if (myd != null)
                    {
                        foreach (UIElement thisCanvasChild in thisCanvas.Children)
                        {
                            //若为自定义控件
                            if (thisCanvasChild is MyDigtalClockControl)
                            {
                                var element = (thisCanvasChild as MyDigtalClockControl);
                                var cur = myd.Tag as DigtalClock;
                                if (cur != null)
                                {
                                    var tag = element.Tag as DigtalClock;
                                    if (tag != null && tag.ClockID == cur.ClockID)
                                    {
                                        SelectElementInfo = element;
                                        CommonServiceLocator.ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>().Refresh(element);
                                        sysconfig.SetDefault((element.Tag));
                                        break;
                                    }
                                }
                                else
                                {
                                    // Reached only when the old selection's Tag is not a
                                    // DigtalClock; if it is not a CountdownClock either, no child
                                    // matches.
                                    var timer = myd.Tag as CountdownClock;
                                    if (timer != null)
                                    {
                                        var tag = element.Tag as CountdownClock;
                                        if (tag != null && tag.ClockID == timer.ClockID)
                                        {
                                            SelectElementInfo = element;
                                            CommonServiceLocator.ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>().Refresh(element);
                                            sysconfig.SetDefault((element.Tag));
                                            break;
                                        }
                                    }

                                }


                            }
                        }
                    }
                }

            }

            // Callers pass false to skip the property refresh; the default true performs it.
            if (Sign)
            {
                RefreshElementProperty();
            }

        }

        /// <summary>
        /// Fills six shared lists from scratch: _ScreenLines (solid cell edges), _VirtualLines
        /// (dashed guides), _HLines/_VLines (every horizontal or vertical line of either kind) and
        /// _ScreenRects (one cell per row and column). Every element stores its unscaled geometry
        /// in Tag, and SetLineSize later turns it into visible coordinates.
        /// </summary>
        private void InitLines()
        {
            SysBoxInfoCache sysconfig = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            _ScreenPorts.Clear();
            _ScreenRects.Clear();
            _ScreenLines.Clear();
            _VirtualLines.Clear();
            _HLines.Clear();
            _VLines.Clear();

            Size RealSize = GetRealSize();
            int HlineNum = 0;
            int VlineNum = 0;
            MyCanvasPropertyModel myDatacontext = ServiceLocator.Current.GetInstance<MyCanvasPropertyModel>();
            // Hlinage and Vlinage are division counts, so one fewer line is drawn. For example,
            // Vlinage 4 gives 3 vertical guides.
            HlineNum = myDatacontext.Hlinage - 1;
            VlineNum = myDatacontext.Vlinage - 1;
            myDatacontext.WallSize = RealSize;
            // The cast truncates. For example, a width of 1000 with Vlinage 3 gives 333, so the
            // last guide sits at 999.
            int vInterval = (int)(RealSize.Width / myDatacontext.Vlinage);
            int hInterval = (int)(RealSize.Height / myDatacontext.Hlinage);
            // With two or more screens, the vertical guides are doubled plus one at half the
            // spacing. For example, width 1000 and Vlinage 4: 3 lines at 250 become 7 lines at
            // 125, 250 … 875.
            if (sysconfig.SysConfig.canvasInfo.ScreenCount >= 2)
            {
                VlineNum = VlineNum * 2 + 1;
                vInterval = vInterval / 2;
            }
            // Each column adds both its left and right edge, so every inner edge appears twice in
            // _ScreenLines and _VLines.
            for (int i = 0; i < MyCol; i++)
            {
                Line l1 = new Line();
                l1.Stroke = this.Brush;
                // The Tag line holds the unscaled position, here the left edge of column i over
                // the full wall height MyRow * defaultheight. The visible line l1 gets coordinates
                // only in SetLineSize.
                l1.Tag = new Line() { X1 = i * defaultwidth, Y1 = 0, X2 = i * defaultwidth, Y2 = MyRow * defaultheight };
                _ScreenLines.Add(l1);
                _VLines.Add(l1);
                Line l2 = new Line();
                l2.Stroke = this.Brush;
                l2.Tag = new Line() { X1 = (i + 1) * defaultwidth, Y1 = 0, X2 = (i + 1) * defaultwidth, Y2 = MyRow * defaultheight };
                _ScreenLines.Add(l2);
                _VLines.Add(l2);
            }

            // Builds the same kind of top and bottom edge pairs for each row, spanning the full
            // wall width.
            for (int i = 0; i < MyRow; i++)
            {
                Line l1 = new Line();
                l1.Stroke = this.Brush;
                l1.Tag = new Line() { X1 = 0, Y1 = i * defaultheight, X2 = MyCol * defaultwidth, Y2 = defaultheight * i };
                _ScreenLines.Add(l1);
                _HLines.Add(l1);
                Line l2 = new Line();
                l2.Stroke = this.Brush;
                l2.Tag = new Line() { X1 = 0, Y1 = (i + 1) * defaultheight, X2 = MyCol * defaultwidth, Y2 = defaultheight * (i + 1) };
                _ScreenLines.Add(l2);
                _HLines.Add(l2);
            }

            if (HlineNum > 0)
            {
                for (int i = 1; i < HlineNum + 1; i++)
                {
                    DoubleCollection dashArray = new DoubleCollection();//虚线属性对象
                    dashArray.Add(3);     //虚边长是实边长的3倍
                    dashArray.Add(5);    //虚边之间的距离是实边长的5倍
                    // StrokeDashArray values are multiples of StrokeThickness, so with thickness 1
                    // this is a 3-pixel dash followed by a 5-pixel gap, at any scale.
                    Line line = new Line()
                    {
                        Stroke = this.Brush,
                        StrokeDashArray = dashArray,
                        StrokeThickness = 1,
                        Tag = new Line()
                        {
                            X1 = 0,
                            Y1 = i * hInterval,
                            X2 = MyCol * defaultwidth,
                            Y2 = hInterval * i,
                        }
                    };
                    // The line goes into _VirtualLines only if Extra.HasLine reports false for it,
                    // but it goes into _HLines in every case.
                    if (!Extra.HasLine(_VirtualLines, line))
                    {
                        _VirtualLines.Add(line);
                    }
                    _HLines.Add(line);
                }
            }
            // Vertical guides run from 0 to the full wall height; their x positions come from the
            // possibly halved vInterval.
            if (VlineNum > 0)
            {
                for (int j = 1; j < VlineNum + 1; j++)
                {
                    DoubleCollection dashArray = new DoubleCollection();//虚线属性对象
                    dashArray.Add(3);     //虚边长是实边长的3倍
                    dashArray.Add(5);    //虚边之间的距离是实边长的5倍
                    Line line = new Line()
                    {
                        Stroke = this.Brush,
                        StrokeDashArray = dashArray,
                        StrokeThickness = 1,
                        Tag = new Line()
                        {
                            X1 = j * vInterval,
                            Y1 = 0,
                            X2 = vInterval * j,
                            Y2 = MyRow * defaultheight,
                        }
                    };
                    // The same rule as for horizontal guides applies: _VirtualLines only when
                    // HasLine is false, _VLines always.
                    if (!Extra.HasLine(_VirtualLines, line))
                    {
                        _VirtualLines.Add(line);
                    }
                    _VLines.Add(line);
                }
            }
            // Cells are numbered row by row through Uid. For example, with MyCol 3 the first cell
            // of the second row gets "3".
            int count = 0;
            for (int i = 0; i < MyRow; i++)
            {
                for (int j = 0; j < MyCol; j++)
                {
                    // The unscaled cell bounds are kept in Tag; SetLineSize sizes and positions
                    // the MyRect from them.
                    Rect rect = new Rect(j * defaultwidth, i * defaultheight, defaultwidth, defaultheight);
                    _ScreenRects.Add(new MyRect()
                    {
                        Background = new SolidColorBrush(Color.FromRgb(0x40, 0x40, 0x40)),
                        Tag = rect,
                        Uid = (count++).ToString()
                    });
                }
            }
        }


        /// <summary>
        /// Unscaled wall size: cell size times cell count, with both spacings fixed at zero. For
        /// example, 4 columns of width 100 give 400. With MyCol 0 the result is 0, because the
        /// spacing term is multiplied by zero.
        /// </summary>
        public Size GetRealSize()
        {
            Size ps = new Size(defaultwidth, defaultheight);

            int hspacing = 0;
            int vspacing = 0;

            double wallWidth = 0;
            double wallHeight = 0;
            wallWidth = hspacing * (MyCol - 1) + ps.Width * MyCol;
            wallHeight = vspacing * (MyRow - 1) + ps.Height * MyRow;
            return new Size(wallWidth, wallHeight);
        }

        /// <summary>
        /// Turns the unscaled geometry stored in each element's Tag into on-canvas coordinates by
        /// multiplying by SizeScale. It must run after InitLines and again whenever SizeScale
        /// changes.
        /// </summary>
        public void SetLineSize()
        {
            foreach (var line in _ScreenLines)
            {
                Line origin = (Line)line.Tag;
                line.X1 = origin.X1 * SizeScale;
                line.Y1 = origin.Y1 * SizeScale;
                line.X2 = origin.X2 * SizeScale;
                line.Y2 = origin.Y2 * SizeScale;
            }
            foreach (var line in _VirtualLines)
            {
                Line origin = (Line)line.Tag;
                line.X1 = origin.X1 * SizeScale;
                line.Y1 = origin.Y1 * SizeScale;
                line.X2 = origin.X2 * SizeScale;
                line.Y2 = origin.Y2 * SizeScale;
            }
            // Port elements are only moved from their Tag Rect; their size is left as it is.
            foreach (var myLine in _ScreenPorts)
            {
                var origin = (Rect)myLine.Tag;
                Canvas.SetLeft(myLine, origin.Left * SizeScale);
                Canvas.SetTop(myLine, origin.Top * SizeScale);
            }
            foreach (var item in _ScreenRects)
            {
                var rect = item.Tag as Rect?;
                // Rect.Empty has negative-infinite width and height, so this check leaves cells
                // tagged with it unsized and unplaced.
                if (rect.Value.Height >= 0 && rect.Value.Width >= 0)
                {
                    item.Height = rect.Value.Height * SizeScale;
                    item.Width = rect.Value.Width * SizeScale;
                    Canvas.SetLeft(item, rect.Value.Left * SizeScale);
                    Canvas.SetTop(item, rect.Value.Top * SizeScale);
                }
            }
        }

        /// <summary>
        /// Places every window and clock child from its stored unscaled coordinates and gives it
        /// the current SizeScale. Children that are neither windows nor clocks are skipped.
        /// </summary>
        private void SetWindowsSize()
        {
            foreach (UIElement thisCanvasChild in thisCanvas.Children)
            {
                var window = thisCanvasChild as MyWindowControl;
                if (window != null)
                {
                    Rect rect = new Rect(
                        window.CurWinInfo.WinLeft,
                        window.CurWinInfo.WinTop,
                        window.CurWinInfo.WinWidth,
                        window.CurWinInfo.WinHeight);
                    // The result is cast back to MyWindowControl, so GetInitSuitableRect must
                    // return a control of the same type it was given.
                    window = (MyWindowControl)GetInitSuitableRect(window, rect);
                    window.SizeScale = SizeScale;
                    SetWindowAudioTable(window);
                    RefreshWindowsOSDMode(window);
                    ChangedWindowLines(window);
                }
                else
                {
                    var analogClock = thisCanvasChild as MyAnalogClockControl;
                    if (analogClock != null)
                    {
                        Rect rect = new Rect(
                            (analogClock.CurAnaLogInfo as Clock).ClockLeft,
                            (analogClock.CurAnaLogInfo as Clock).ClockTop,
                            (analogClock.CurAnaLogInfo as Clock).ClockWidth,
                            (analogClock.CurAnaLogInfo as Clock).ClockHeight);
                        analogClock = (MyAnalogClockControl)GetInitSuitableRect(analogClock, rect);
                        analogClock.ClockName = (analogClock.CurAnaLogInfo as Clock).ClockName;
                        analogClock.SizeScale = SizeScale;
                        analogClock.Foreground = new SolidColorBrush(Colors.Red);
                        if ((analogClock.CurAnaLogInfo as Clock).ClockNameSwitch == 0)
                        {
                            // A ClockNameSwitch of 0 collapses the name row; otherwise the row
                            // takes 8% of the control height. For example, height 200 gives 16.
                            analogClock.NameGridLength = new GridLength(0);
                        }
                        else
                        {
                            analogClock.NameGridLength = new GridLength(0.08 * analogClock.Height);
                        }
                        // The font size is derived only from a positive height, so a zero-height
                        // clock keeps its previous FontSize.
                        if (analogClock.Height > 0)
                        {
                            analogClock.FontSize = GetFontSize(analogClock.Height, ElementTypeEunm.AnalogClock);
                        }
                        GetUISelfAdaption(analogClock);
                        analogClock.InitClock();
                        // Moves straight on to the next child once an analog clock has been
                        // handled.
                        continue;
                    }
                    //若为自定义控件
                    if (thisCanvasChild is MyDigtalClockControl)
                    {
                        var element = (thisCanvasChild as MyDigtalClockControl);
                        var tag = element.Tag as DigtalClock;
                        if (tag != null)
                        {
                            Rect rect = new Rect(tag.ClockLeft, tag.ClockTop, tag.ClockWidth, tag.ClockHeight);
                            element = (MyDigtalClockControl)GetInitSuitableRect(element, rect);
                            GetUISelfAdaption(element);
                            element.SizeScale = SizeScale;
                            element.Foreground = new SolidColorBrush(Colors.Red);
                            element.ClockName = tag.ClockName;
                            if (tag.ClockNameSwitch == 0)
                            {
                                element.NameGridLength = new GridLength(0);
                            }
                            else
                            {
                                // The name row gets 15% of the height here, against 8% for analog
                                // clocks. For example, height 200 gives 30.
                                element.NameGridLength = new GridLength(0.15 * element.Height);
                            }
                            if (element.Height > 0)
                            {
                                element.FontSize = GetFontSize(element.Height, ElementTypeEunm.DigtalClock);
                            }
                            element.InitClock();
                        }
                        else
                        {
                            var timer = element.Tag as CountdownClock;
                            if (timer != null)
                            {
                                Rect rect = new Rect(timer.ClockLeft, timer.ClockTop, timer.ClockWidth, timer.ClockHeight);
                                element = (MyDigtalClockControl)GetInitSuitableRect(element, rect);
                                GetUISelfAdaption(element);
                                element.SizeScale = SizeScale;
                                element.Foreground = new SolidColorBrush(Colors.Red);
                                element.ClockName = timer.ClockName;
                                if (timer.ClockNameSwitch == 0)
                                {
                                    element.NameGridLength = new GridLength(0);
                                }
                                else
                                {
                                    element.NameGridLength = new GridLength(0.15 * element.Height);
                                }
                                if (element.Height > 0)
                                {
                                    element.FontSize = GetFontSize(element.Height, ElementTypeEunm.CountdownClock);
                                }
                                element.InitClock();
                            }
                        }
                    }
                }
            }
        }


        #region 拉屏操作
        /// <summary>
        /// Starts a drag. Every border is first reset (windows white when BorderSwitch is 1,
        /// otherwise black; clocks black), then the clicked element is turned blue and selected.
        /// </summary>
        private void canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            foreach (var o in thisCanvas.Children)
            {
                var w = o as MyWindowControl;
                if (w != null)
                {
                    if (w.CurWinInfo.BorderSwitch == 1)
                    {
                        w.thisBorder.BorderBrush = new SolidColorBrush(Colors.White);
                    }
                    else
                    {
                        w.thisBorder.BorderBrush = new SolidColorBrush(Colors.Black);
                    }

                }
                var w1 = o as MyAnalogClockControl;
                if (w1 != null)
                {
                    w1.thisBorder.BorderBrush = new SolidColorBrush(Colors.Black);
                }
                var w2 = o as MyDigtalClockControl;
                if (w2 != null)
                {
                    w2.thisBorder.BorderBrush = new SolidColorBrush(Colors.Black);
                }
            }


            // e.Source is the element that was hit; a click on a cell selects the MyRect itself.
            object startPoint = e.Source;
            if (startPoint is MyRect)
            {
                SelectElementInfo = e.Source;
            }
            else
            {
                var winCtrl = startPoint as MyWindowControl;
                if (winCtrl != null)
                {
                    winCtrl.thisBorder.BorderBrush = new SolidColorBrush(Colors.Blue);
                    SelectElementInfo = e.Source;

                }
                else
                {
                    var analogclock = startPoint as MyAnalogClockControl;
                    if (analogclock != null)
                    {
                        analogclock.thisBorder.BorderBrush = new SolidColorBrush(Colors.Blue);
                        SelectElementInfo = e.Source;

                    }
                    else
                    {
                        var digtalclock = startPoint as MyDigtalClockControl;
                        if (digtalclock != null)
                        {
                            digtalclock.thisBorder.BorderBrush = new SolidColorBrush(Colors.Blue);
                            SelectElementInfo = e.Source;

                        }
                    }
                }
            }
            // The lock check comes after selection, so a locked template still allows selecting
            // but stops any create, move or resize.
            if (PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP)?.TempleteLock == true)
            {
                return;
            }


            // StartPoint is in scaled canvas coordinates, truncated to whole pixels.
            ChangedRect = new Rect();
            Point p = Mouse.GetPosition(sender as FrameworkElement);
            StartPoint = new Point((int)p.X, (int)p.Y);

            object elementInfo = e.Source;
            // Chooses the drag kind: a click on a cell creates, the centre of an element moves it,
            // and an edge resizes it and remembers originalRect. If Location is NOTHING, mouseType
            // keeps whatever value it had before.
            if (elementInfo is MyRect)
            {
                mouseType = MouseType.Creat;
            }
            else
            {
                var element = elementInfo as MyWindowControl;
                if (element != null)
                {
                    if (element.Location == MouseLocation.CENTER)
                    {
                        mouseType = MouseType.Move;
                    }
                    else if (element.Location != MouseLocation.CENTER
                             && element.Location != MouseLocation.NOTHING)
                    {
                        mouseType = MouseType.Adjust;
                        originalRect = new Rect(
                            element.CurWinInfo.WinLeft,
                            element.CurWinInfo.WinTop,
                            element.CurWinInfo.WinWidth,
                            element.CurWinInfo.WinHeight);
                    }
                    // The offset between the click and the element's origin is in unscaled wall
                    // units. For example, at SizeScale 0.5 a click at x 150 on a window with
                    // WinLeft 200 gives 300 − 200 = 100.
                    xDistance = (int)(p.X / this.SizeScale - element.CurWinInfo.WinLeft);
                    yDistance = (int)(p.Y / this.SizeScale - element.CurWinInfo.WinTop);
                    // Keeps a copy of the element's data as it was before the drag.
                    OldElementInfo = CloneWindow(element.CurWinInfo);
                }
                else
                {
                    var element1 = elementInfo as MyAnalogClockControl;
                    if (element1 != null)
                    {
                        if (element1.Location == MouseLocation.CENTER)
                        {
                            mouseType = MouseType.Move;
                        }
                        else if (element1.Location != MouseLocation.CENTER
                                 && element1.Location != MouseLocation.NOTHING)
                        {
                            mouseType = MouseType.Adjust;
                            originalRect = new Rect(
                                element1.CurAnaLogInfo.ClockLeft,
                                element1.CurAnaLogInfo.ClockTop,
                                element1.CurAnaLogInfo.ClockWidth,
                                element1.CurAnaLogInfo.ClockHeight);
                        }
                        xDistance = (int)(p.X / this.SizeScale - element1.CurAnaLogInfo.ClockLeft);
                        yDistance = (int)(p.Y / this.SizeScale - element1.CurAnaLogInfo.ClockTop);
                        OldElementInfo = (element1.CurAnaLogInfo as Clock).Clone();
                    }
                    else
                    {
                        var element2 = elementInfo as MyDigtalClockControl;
                        if (element2 != null)
                        {
                            if (element2.Location == MouseLocation.CENTER)
                            {
                                mouseType = MouseType.Move;
                            }
                            else if (element2.Location != MouseLocation.CENTER
                                     && element2.Location != MouseLocation.NOTHING)
                            {
                                mouseType = MouseType.Adjust;

                            }
                            // For digital-type clocks, the offsets and originalRect come from the
                            // Tag and are set for both move and resize. A null Tag turns the
                            // operation into NoOps, whatever the Location was.
                            var clock = element2.Tag;
                            if (clock == null)
                            {
                                mouseType = MouseType.NoOps;
                            }
                            else
                            {
                                var digtal = clock as DigtalClock;
                                if (digtal != null)
                                {
                                    xDistance = (int)(p.X / this.SizeScale - digtal.ClockLeft);
                                    yDistance = (int)(p.Y / this.SizeScale - digtal.ClockTop);
                                    originalRect = new Rect(
                                        digtal.ClockLeft,
                                        digtal.ClockTop,
                                        digtal.ClockWidth,
                                        digtal.ClockHeight);
                                    OldElementInfo = digtal.Clone();
                                }
                                else
                                {
                                    var timer = clock as CountdownClock;
                                    if (timer != null)
                                    {
                                        xDistance = (int)(p.X / this.SizeScale - timer.ClockLeft);
                                        yDistance = (int)(p.Y / this.SizeScale - timer.ClockTop);
                                        originalRect = new Rect(
                                            timer.ClockLeft,
                                            timer.ClockTop,
                                            timer.ClockWidth,
                                            timer.ClockHeight);
                                        OldElementInfo = timer.Clone();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Capturing the mouse sends later mouse events to the canvas even when the pointer
            // leaves it during the drag.
            thisCanvas.CaptureMouse();
        }
        #endregion

        /// <summary>
        /// Selects like the left button but starts no drag and ignores the template lock. It also
        /// broadcasts the clicked cell or element on the ElementPropertyChanged token; a click on
        /// anything else changes neither the selection nor sends a message.
        /// </summary>
        private void thisCanvas_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            foreach (var o in this.thisCanvas.Children)
            {
                var w = o as MyWindowControl;
                if (w != null)
                {
                    if (w.CurWinInfo.BorderSwitch == 1)
                    {
                        w.thisBorder.BorderBrush = new SolidColorBrush(Colors.White);
                    }
                    else
                    {
                        w.thisBorder.BorderBrush = new SolidColorBrush(Colors.Black);
                    }

                }
                var w1 = o as MyAnalogClockControl;
                if (w1 != null)
                {
                    w1.thisBorder.BorderBrush = new SolidColorBrush(Colors.Black);
                }
                var w2 = o as MyDigtalClockControl;
                if (w2 != null)
                {
                    w2.thisBorder.BorderBrush = new SolidColorBrush(Colors.Black);
                }
            }

            object startPoint = e.Source;
            var rect = startPoint as MyRect;
            if (rect != null)
            {
                SelectElementInfo = e.Source;
                Messenger.Default.Send<object>(rect, MessageToken.ElementPropertyChanged);
            }
            else
            {
                var winCtrl = startPoint as MyWindowControl;
                if (winCtrl != null)
                {
                    winCtrl.thisBorder.BorderBrush = new SolidColorBrush(Colors.Blue);
                    SelectElementInfo = e.Source;
                    Messenger.Default.Send<object>(winCtrl, MessageToken.ElementPropertyChanged);
                }
                else
                {
                    var analogclock = startPoint as MyAnalogClockControl;
                    if (analogclock != null)
                    {
                        analogclock.thisBorder.BorderBrush = new SolidColorBrush(Colors.Blue);
                        SelectElementInfo = e.Source;
                        Messenger.Default.Send<object>(analogclock, MessageToken.ElementPropertyChanged);
                    }
                    else
                    {
                        var digtalclock = startPoint as MyDigtalClockControl;
                        if (digtalclock != null)
                        {
                            digtalclock.thisBorder.BorderBrush = new SolidColorBrush(Colors.Blue);
                            SelectElementInfo = e.Source;
                            Messenger.Default.Send<object>(digtalclock, MessageToken.ElementPropertyChanged);
                        }
                    }
                }
            }
        }
    }
}
