/*
 * Shows an analog clock as a WPF user control whose face and hands are images bound through
 * dependency properties. The clock settings come from CurAnaLogInfo. After it is set, InitClock
 * sizes and positions the plate, centre dot and three hands from the control's Width and Height,
 * then calls AngleLocation to turn the hands to the current device's cached system time plus the
 * configured offsets. Mouse handlers track which border zone the pointer is in, and menu clicks
 * raise bubbling routed events for the host to handle. The Extra and LINE types below test whether
 * two lines are collinear.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyAnalogClockControl.xaml 的交互逻辑
    /// </summary> 
    public partial class MyAnalogClockControl : UserControl
    {
        /// <summary>
        /// Clock settings object; InitClock and AngleLocation both read it, and InitClock does
        /// nothing while it is null.
        /// </summary>
        public static readonly DependencyProperty CurAnaLogInfoProperty = DependencyProperty.Register("CurAnaLogInfo", typeof(AnaLogClock), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty OldAnaLogInfoProperty = DependencyProperty.Register("OldAnaLogInfo", typeof(AnaLogClock), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty ImageSourcesProperty = DependencyProperty.Register("ImageSources", typeof(ImageSource), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Clock_PlateProperty = DependencyProperty.Register("Clock_Plate", typeof(ImageSource), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Clock_h_Property = DependencyProperty.Register("Clock_h", typeof(ImageSource), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Clock_m_Property = DependencyProperty.Register("Clock_m", typeof(ImageSource), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Clock_s_Property = DependencyProperty.Register("Clock_s", typeof(ImageSource), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty Clock_dot_Property = DependencyProperty.Register("Clock_dot", typeof(ImageSource), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty ClockNameProperty = DependencyProperty.Register("ClockName", typeof(string), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// The registered name "WarningOverlap", not the field name, is what bindings and styles
        /// must use; the default is Visible.
        /// </summary>
        public static readonly DependencyProperty WarningProperty = DependencyProperty.Register("WarningOverlap", typeof(Visibility), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Registered as "NameGridLength", so bindings use that name rather than NameSwitch.
        /// </summary>
        public static readonly DependencyProperty NameSwitchProperty = DependencyProperty.Register("NameGridLength", typeof(GridLength), typeof(MyAnalogClockControl), new FrameworkPropertyMetadata(default(GridLength)));
        /// <summary>
        /// The five events bubble, so any ancestor element can handle them without holding a
        /// reference to this control.
        /// </summary>
        public static readonly RoutedEvent Evt_CloseEvent = EventManager.RegisterRoutedEvent("Evt_Close", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyAnalogClockControl));
        public static readonly RoutedEvent Evt_FullEvent = EventManager.RegisterRoutedEvent("Evt_Full", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyAnalogClockControl));
        public static readonly RoutedEvent Evt_ExTendEvent = EventManager.RegisterRoutedEvent("Evt_ExTend", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyAnalogClockControl));
        public static readonly RoutedEvent Evt_ScalingEvent = EventManager.RegisterRoutedEvent("Evt_Scaling", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyAnalogClockControl));
        public static readonly RoutedEvent Evt_RestoreEvent = EventManager.RegisterRoutedEvent("Evt_Restore", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyAnalogClockControl));

        public double SizeScale;
        /// <summary>
        /// Last border zone under the pointer, written by the MouseMove and MouseEnter handlers; it
        /// starts as NOTHING.
        /// </summary>
        public MouseLocation Location = MouseLocation.NOTHING;
        public MyAnalogClockControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Needs explicit numeric Width and Height, because every size here is a fraction of them;
        /// an unset WPF Width is NaN, and NaN would carry into every hand size.
        /// </summary>
        public void InitClock()
        {
            if (CurAnaLogInfo == null)
            {
                return;
            }
            double ClockWidth = 0;
            double ClockHeight = 0;
            // Switch value 1 shrinks the plate to 82% of the control, leaving room for the name
            // row; any other value uses 98%.
            if (((Clock)CurAnaLogInfo).ClockNameSwitch == 1)
            {
                ClockPlate.Height = this.Height * 0.82d;
                ClockPlate.Width = this.Width * 0.82;
                // In this branch the horizontal centre comes from the full control width, while
                // the vertical centre comes from the plate height. For a 200x200 control,
                // ClockWidth is 200 and ClockHeight is 164, so the centre is (100, 82).
                ClockWidth = this.Width;

                ClockHeight = ClockPlate.Height;

                Clock_Dot.Height = ClockHeight * 0.048;
                Clock_Dot.Width = ClockWidth * 0.048;
                Thickness thickness = new Thickness();
                // Each margin offsets the element by half its size so that its middle sits on the
                // centre point. For 200x200 the dot is 9.6 wide and 7.872 high, which gives Left
                // 95.2 and Top 78.064.
                thickness.Left = ClockWidth * 0.5 - Clock_Dot.Width * 0.5;
                thickness.Top = ClockHeight * 0.5 - Clock_Dot.Height * 0.5;
                Clock_Dot.Margin = thickness;

                Clock_Hour.Height = ClockHeight * 0.25;
                Clock_Hour.Width = Clock_Hour.Height * 1 / 6;

                thickness.Left = ClockWidth * 0.5 - Clock_Hour.Width * 0.5;
                // Top is the centre minus the full hand height, so the hand's bottom end sits on
                // the centre. The origin (0.5, 1) then makes it pivot there. For 200x200 the hand
                // is 41 high, so Top is 41.
                thickness.Top = ClockHeight * 0.5 - Clock_Hour.Height;
                Clock_Hour.Margin = thickness;
                Clock_Hour.RenderTransformOrigin = new Point(0.5, 1);

                Clock_Minute.Height = ClockHeight * 0.4;
                Clock_Minute.Width = Clock_Minute.Height * 1 / 11;

                thickness.Left = ClockWidth * 0.5 - Clock_Minute.Width * 0.5;
                thickness.Top = ClockHeight * 0.5 - Clock_Minute.Height;
                Clock_Minute.Margin = thickness;
                Clock_Minute.RenderTransformOrigin = new Point(0.5, 1);

                Clock_Second.Stretch = Stretch.Uniform;
                Clock_Second.Height = ClockHeight * 0.54;
                // The second hand is thinner here (1/40 of its height) than in the 98% branch
                // (1/50).
                Clock_Second.Width = Clock_Second.Height * 1 / 40;

                thickness.Left = ClockWidth * 0.5 - Clock_Second.Width * 0.5;
                // Only 90% of the second hand lies above the centre, and the origin (0.5, 0.9)
                // pivots at that point, so 10% of it sticks out past the centre as a tail. For
                // 200x200 the height is 88.56 and Top is 82 - 79.704 = 2.296.
                thickness.Top = ClockHeight * 0.5 - Clock_Second.Height * 0.9;
                Clock_Second.Margin = thickness;
                Clock_Second.RenderTransformOrigin = new Point(0.5, 0.9);
            }
            else
            {
                ClockPlate.Height = this.Height * 0.98;
                ClockPlate.Width = this.Width * 0.98;
                // Here both centre coordinates come from the plate. For a 200x200 control the
                // plate is 196x196 and the centre is (98, 98).
                ClockWidth = ClockPlate.Width;

                ClockHeight = ClockPlate.Height;

                Clock_Dot.Height = ClockHeight * 0.048;
                Clock_Dot.Width = ClockWidth * 0.048;
                Thickness thickness = new Thickness();
                thickness.Left = ClockWidth * 0.5 - Clock_Dot.Width * 0.5;
                thickness.Top = ClockHeight * 0.5 - Clock_Dot.Height * 0.5;
                Clock_Dot.Margin = thickness;

                Clock_Hour.Height = ClockHeight * 0.25;
                Clock_Hour.Width = Clock_Hour.Height * 1 / 6;

                thickness.Left = ClockWidth * 0.5 - Clock_Hour.Width * 0.5;
                thickness.Top = ClockHeight * 0.5 - Clock_Hour.Height;
                Clock_Hour.Margin = thickness;
                Clock_Hour.RenderTransformOrigin = new Point(0.5, 1);

                Clock_Minute.Height = ClockHeight * 0.4;
                Clock_Minute.Width = Clock_Minute.Height * 1 / 11;

                thickness.Left = ClockWidth * 0.5 - Clock_Minute.Width * 0.5;
                thickness.Top = ClockHeight * 0.5 - Clock_Minute.Height;
                Clock_Minute.Margin = thickness;
                Clock_Minute.RenderTransformOrigin = new Point(0.5, 1);

                Clock_Second.Stretch = Stretch.Uniform;
                Clock_Second.Height = ClockHeight * 0.54;
                Clock_Second.Width = Clock_Second.Height * 1 / 50;

                thickness.Left = ClockWidth * 0.5 - Clock_Second.Width * 0.5;
                thickness.Top = ClockHeight * 0.5 - Clock_Second.Height * 0.9;
                Clock_Second.Margin = thickness;
                Clock_Second.RenderTransformOrigin = new Point(0.5, 0.9);
            }
            // Set the angles only after sizing, so the hands turn about their new origins.
            AngleLocation();
        }

        /// <summary>
        /// 当前寄出配置对象
        /// </summary>
        public AnaLogClock CurAnaLogInfo
        {
            get { return (AnaLogClock)GetValue(CurAnaLogInfoProperty); }
            set { SetValue(CurAnaLogInfoProperty, value); }
        }
        /// <summary>
        /// 原始模拟钟对象
        /// </summary>
        public AnaLogClock OldAnaLogInfo
        {
            get { return (AnaLogClock)GetValue(OldAnaLogInfoProperty); }
            set { SetValue(OldAnaLogInfoProperty, value); }
        }

        public ImageSource ImageSources
        {
            get { return (ImageSource)GetValue(ImageSourcesProperty); }
            set { SetValue(ImageSourcesProperty, value); }
        }

        public ImageSource Clock_Plate
        {
            get { return (ImageSource)GetValue(Clock_PlateProperty); }
            set { SetValue(Clock_PlateProperty, value); }
        }
        public ImageSource Clock_h
        {
            get { return (ImageSource)GetValue(Clock_h_Property); }
            set { SetValue(Clock_h_Property, value); }
        }
        public ImageSource Clock_m
        {
            get { return (ImageSource)GetValue(Clock_m_Property); }
            set { SetValue(Clock_m_Property, value); }
        }
        public ImageSource Clock_s
        {
            get { return (ImageSource)GetValue(Clock_s_Property); }
            set { SetValue(Clock_s_Property, value); }
        }
        public ImageSource Clock_dot
        {
            get { return (ImageSource)GetValue(Clock_dot_Property); }
            set { SetValue(Clock_dot_Property, value); }
        }

        public string ClockName
        {
            get { return (string)GetValue(ClockNameProperty); }
            set { SetValue(ClockNameProperty, value); }
        }
        public Visibility WarningOverlap
        {
            get { return (Visibility)GetValue(WarningProperty); }
            set { SetValue(WarningProperty, value); }
        }
        /// <summary>
        /// 开关
        /// </summary>
        public GridLength NameGridLength
        {
            get { return (GridLength)GetValue(NameSwitchProperty); }
            set { SetValue(NameSwitchProperty, value); }
        }

        /// <summary>
        /// 指针位置
        /// </summary>
        public void AngleLocation()
        {
            // The time comes from the cached system time of the current device, not from this PC.
            // With no cache the hands are left as they are. Its SysConfig is read without a null check.
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache == null)
            {
                return;
            }

            // The time is rebuilt from its parts, so milliseconds are dropped and the hands show
            // whole seconds.
            var year = boxCache.SysConfig.BoxSysTime.Year;
            var day = boxCache.SysConfig.BoxSysTime.Day;
            var mouth = boxCache.SysConfig.BoxSysTime.Month;
            var hour = boxCache.SysConfig.BoxSysTime.Hour;
            var minute = boxCache.SysConfig.BoxSysTime.Minute;
            var second = boxCache.SysConfig.BoxSysTime.Second;
            DateTime now = new DateTime(year, mouth, day, hour, minute, second);
            // The offsets are applied only when at least one is non-zero. Each is cast to sbyte,
            // which keeps only the low 8 bits as a signed value; for example, a stored 255 becomes
            // -1 and moves the time back. The offsets are fixed durations, so the order of the
            // three additions does not change the result.
            if (CurAnaLogInfo.Clock_OffsetHour != 0 || CurAnaLogInfo.Clock_OffsetMinute != 0 || CurAnaLogInfo.Clock_OffsetSecond != 0)
            {
                now = now.AddSeconds((sbyte)CurAnaLogInfo.Clock_OffsetSecond);
                now = now.AddMinutes((sbyte)CurAnaLogInfo.Clock_OffsetMinute);
                now = now.AddHours((sbyte)CurAnaLogInfo.Clock_OffsetHour);
            }
            // The second hand moves 6 degrees per second and the minute hand 6 degrees per minute
            // plus 0.1 per second. The hour hand moves 30 degrees per hour plus 0.5 per minute. At
            // 14:30:15 the angles are 90, 181.5 and 435, and 435 draws the same as 75 because Hour
            // runs 0 to 23.
            Clock_Second_Rotate.Angle = now.Second * 6;
            Clock_Minute_Rotate.Angle = now.Minute * 6 + now.Second * 0.1;
            Clock_Hour_Rotate.Angle = now.Hour * 30 + now.Minute * 0.5;
        }
        /// <summary>
        /// 旋转
        /// </summary>
        /// <param name="rotate">旋转对象</param>
        /// <param name="value">角度</param>
        public void RotateRight(RotateTransform rotate, double value)
        {
            if (rotate != null)
            {
                rotate.Angle = rotate.Angle + value;
            }
        }
        /// <summary>
        /// 计时线程
        /// </summary>
        private void taskNew()
        {
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(StartThreadBN));
            thread.Start();
        }
        private void StartThreadBN()
        {
            // The loop has no exit. Each pass runs on the UI thread through Dispatcher.Invoke,
            // which blocks until the UI thread has run it, and then sleeps one second. All three
            // hands advance by the same 6 degrees each pass.
            while (true)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    RotateRight(Clock_Second_Rotate, 6);
                    RotateRight(Clock_Minute_Rotate, 6);
                    RotateRight(Clock_Hour_Rotate, 6);
                }));
                System.Threading.Thread.Sleep(1000);
            }
        }

        public event RoutedEventHandler Evt_ExTend
        {
            add { this.AddHandler(Evt_ExTendEvent, value); }
            remove { this.RemoveHandler(Evt_ExTendEvent, value); }
        }
        public event RoutedEventHandler Evt_Scaling
        {
            add { this.AddHandler(Evt_ScalingEvent, value); }
            remove { this.RemoveHandler(Evt_ScalingEvent, value); }
        }
        public event RoutedEventHandler Evt_Restore
        {
            add { this.AddHandler(Evt_RestoreEvent, value); }
            remove { this.RemoveHandler(Evt_RestoreEvent, value); }
        }
        public event RoutedEventHandler Evt_Full
        {
            add { this.AddHandler(Evt_FullEvent, value); }
            remove { this.RemoveHandler(Evt_FullEvent, value); }
        }
        public event RoutedEventHandler Evt_Close
        {
            add { this.AddHandler(Evt_CloseEvent, value); }
            remove { this.RemoveHandler(Evt_CloseEvent, value); }
        }
        /// <summary>
        /// A left press sends this control through the default messenger under the
        /// ElementPropertyChanged token, so any recipient registered for that token receives the
        /// control.
        /// </summary>
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Messenger.Default.Send<object>(this, MessageToken.ElementPropertyChanged);
            }
        }
        /// <summary>
        /// The position is relative to the sender, but DetermineMousePos compares it with this
        /// control's Width and Height.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = Mouse.GetPosition(sender as FrameworkElement);
            Location = DetermineMousePos(p);
        }
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            Point p = Mouse.GetPosition(sender as FrameworkElement);
            Location = DetermineMousePos(p);
        }
        /// <summary>
        /// Coordinates are truncated to int, and the zones are 8-pixel bands along each edge. The
        /// checks run in order and a later match overwrites an earlier one, so the corner tests
        /// override the edge tests and the interior test comes last. The interior test needs more
        /// than 9 pixels of clearance on every side.
        /// </summary>
        private MouseLocation DetermineMousePos(Point point)
        {

            int mousex = (int)point.X;
            int mousey = (int)point.Y;
            // A point that no test matches stays NOTHING with an arrow cursor. For a 200x200
            // control, (9, 50) matches no edge and does not pass the interior test, so it stays
            // NOTHING; (5, 5) fails the N and W checks but matches NW; (3, 100) is W.
            MouseLocation TempLocation = MouseLocation.NOTHING;
            this.Cursor = Cursors.Arrow;
            //顶部的上下范围
            if (mousey <= 8 && 8 < mousex && mousex < this.Width)
            {
                this.Cursor = Cursors.SizeNS;
                TempLocation = MouseLocation.N;
            }
            //下部的上下范围
            if (mousey >= (this.Height - 8) && mousex > 8 && mousex < this.Width)
            {
                this.Cursor = Cursors.SizeNS;
                TempLocation = MouseLocation.S;
            }

            //左侧位置  
            if (6 < mousey && mousey < (this.Height - 8) && mousex <= 8)
            {
                this.Cursor = Cursors.SizeWE;
                TempLocation = MouseLocation.W;
            }

            //右侧的左右范围
            if (8 < mousey && mousey < this.Height && mousex >= this.Width - 8)
            {
                this.Cursor = Cursors.SizeWE;
                TempLocation = MouseLocation.E;
            }

            if (mousex <= 8 && mousey <= 8)
            {
                this.Cursor = Cursors.SizeNWSE;
                TempLocation = MouseLocation.NW;
            }

            if (mousey >= this.Height - 8 && mousex >= this.Width - 8)
            {
                this.Cursor = Cursors.SizeNWSE;
                TempLocation = MouseLocation.SE;
            }
            if (mousey >= this.Height - 8 && mousex <= 8)
            {
                this.Cursor = Cursors.SizeNESW;
                TempLocation = MouseLocation.SW;
            }
            if (mousey <= 8 && mousex >= this.Width - 8)
            {
                this.Cursor = Cursors.SizeNESW;
                TempLocation = MouseLocation.NE;
            }

            if (mousex > 9 && mousey > 9 && mousex < this.Width - 9 && mousey < this.Height - 9)
            {
                this.Cursor = Cursors.Arrow;
                TempLocation = MouseLocation.DEFAULT;
            }
            // Location is also written here, so the callers' own assignment stores the same value.
            Location = TempLocation;
            return TempLocation;
        }

        /// <summary>
        /// Each menu handler raises its routed event with this control as the source, and does
        /// nothing else.
        /// </summary>
        private void Mouse_Max_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(MyAnalogClockControl.Evt_FullEvent, this);
            this.RaiseEvent(newEventArgs);
        }
        private void Mouse_Extend_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(MyAnalogClockControl.Evt_ExTendEvent, this);
            this.RaiseEvent(newEventArgs);
        }
        private void Mouse_Scaling_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(MyAnalogClockControl.Evt_ScalingEvent, this);
            this.RaiseEvent(newEventArgs);
        }

        private void Mouse_Restore_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(MyAnalogClockControl.Evt_RestoreEvent, this);
            this.RaiseEvent(newEventArgs);
        }

        private void Mouse_Close_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs newEventArgs = new RoutedEventArgs(MyAnalogClockControl.Evt_CloseEvent, this);
            this.RaiseEvent(newEventArgs);
        }

        private void Mouse_split_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Mouse_splitline_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Marking the event handled stops the default opening, so the menu opens only through
        /// IsOpen. It opens only when a cache exists and TempleteLock is false, and a locked
        /// template sets IsOpen to false. With no cache the menu state is left unchanged.
        /// </summary>
        private void UserControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache != null)
            {
                menu.IsOpen = !boxCache.TempleteLock;
            }
            e.Handled = true;
        }
    }

    public static class Extra
    {
        /// <summary>
        /// 判断线数组中是否有与指定线重合的线
        /// </summary>
        /// <param name="self">线数组</param>
        /// <param name="line">要判断的线</param>
        /// <returns>有重合的线时返回 true</returns>
        public static bool HasLine(this List<Line> self, Line line)
        {
            foreach (Line item in self)
            {

                if (line.Tag is Line && item.Tag is Line)
                {
                    LINE src = new LINE(new Point(((Line)item.Tag).X1, ((Line)item.Tag).Y1), new Point(((Line)item.Tag).X2, ((Line)item.Tag).Y2));
                    LINE star = new LINE(new Point(((Line)line.Tag).X1, ((Line)line.Tag).Y1), new Point(((Line)line.Tag).X2, ((Line)line.Tag).Y2));
                    if (src.IsCoincidence(star))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// 专门用来判断线重合的
    /// </summary>
    public struct LINE
    {
        public LINE(Point start, Point end)
        {
            Start = start;
            End = end;
        }

        public Point Start { get; set; }

        public Point End { get; set; }

        public LINE(int x1, int y1, int x2, int y2)
        {
            Start = new Point(x1, y1);
            End = new Point(x2, y2);
        }

        /// <summary>
        /// Formats as "x1,y1-&gt;x2,y2", for example "0,0-&gt;2,2".
        /// </summary>
        public override string ToString()
        {
            return Start.X + "," + Start.Y + "->" + End.X + "," + End.Y;
        }

        /// <summary>
        /// 两条线是否重合
        /// </summary>
        /// <param name="line">另一条线</param>
        /// <returns>重合时返回 true</returns>
        public bool IsCoincidence(LINE line)
        {
            double line1_Temp_One = (this.Start.Y - this.End.Y) * (line.Start.X - this.End.X);
            double line1_Temp_Two = (this.Start.X - this.End.X) * (line.Start.Y - this.End.Y);
            if (line1_Temp_One == line1_Temp_Two)
            {
                line1_Temp_One = (this.Start.Y - this.End.Y) * (line.End.X - this.End.X);
                line1_Temp_Two = (this.Start.X - this.End.X) * (line.End.Y - this.End.Y);

                return line1_Temp_One == line1_Temp_Two;
            }

            return false;
        }
    }
}
