/*
 * A WPF user control that displays a clock. InitClock reads the current device's cached system
 * time. It then fills TimeString, TimeFontSize and the size and margin of the timeShow element in
 * one of two ways: as an offset time or date when Tag is a DigtalClock, or as a remaining-time
 * countdown when Tag is a CountdownClock. The dependency properties are the values the XAML side
 * reads. Mouse movement classifies the pointer into edge and corner zones, which are kept in
 * Location and shown through the cursor. Context-menu items raise bubbling routed events for a
 * host element to handle, and a mouse press broadcasts the control through the MvvmLight default
 * Messenger.
 */
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using GalaSoft.MvvmLight.Messaging;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    public partial class MyDigtalClockControl : UserControl
    {
        public double SizeScale;
        /// <summary>
        /// Last zone computed by DetermineMousePos; it stays NOTHING until the pointer first enters
        /// or moves over the grid.
        /// </summary>
        public MouseLocation Location = MouseLocation.NOTHING;
        public MyDigtalClockControl()
        {
            this.InitializeComponent();
        }
        #region public method
        /// <summary>
        /// 时钟初始化函数，根据时钟类型计算显示的时间字符串、字体大小和位置
        /// </summary>
        public void InitClock()
        {
            //数字时钟
            TimeString = "10:28:10";
            TimeFontSize = 50;
            
            // Requires PublicSet.cur_device to be set; the cache is looked up by that device's
            // BoxIP.
            SysBoxInfoCache boxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxInfo == null)
            {
                return;
            }
           
            if (this.Tag is DigtalClock)
            {
                
                // Rebuilds the box time from its parts down to whole seconds, so any milliseconds
                // in BoxSysTime are dropped before offsets are applied.
                DateTime currentTime = new DateTime(boxInfo.SysConfig.BoxSysTime.Year,
                                    boxInfo.SysConfig.BoxSysTime.Month,
                                    boxInfo.SysConfig.BoxSysTime.Day,
                                    boxInfo.SysConfig.BoxSysTime.Hour,
                                    boxInfo.SysConfig.BoxSysTime.Minute,
                                    boxInfo.SysConfig.BoxSysTime.Second);
                DigtalClock digtialInfo = this.Tag as DigtalClock;
                // Each offset is cast to sbyte before it is added, so values above 127 wrap to
                // negatives; for example a stored second offset of 250 becomes -6 and moves the
                // time six seconds back.
                if (digtialInfo.Clock_OffsetHour !=0 || 
                        digtialInfo.Clock_OffsetMinute !=0 ||
                        digtialInfo.Clock_OffsetSecond != 0){
                    currentTime = currentTime.AddSeconds((sbyte)digtialInfo.Clock_OffsetSecond);
                    currentTime = currentTime.AddMinutes((sbyte)digtialInfo.Clock_OffsetMinute);
                    currentTime = currentTime.AddHours((sbyte)digtialInfo.Clock_OffsetHour);
                }
                // ClockMode 0 shows the time of day; any other value shows the date in the box's
                // configured format.
                if (digtialInfo.ClockMode== 0)
                {
                    timeShow.Height = this.Height;
                    timeShow.Width = this.Width;
                    TimeString = currentTime.ToString("HH:mm:ss");
                    //判断是否打开名称
                    if (digtialInfo.ClockNameSwitch==0)
                    {
                        // Font size scales with control width: a width of 270 gives 270 × 0.296296
                        // ≈ 80.
                        TimeFontSize = this.Width * 0.296296;
                        timeShow.Height = this.Height;
                    }
                    else
                    {
                        // When the name is shown, text and text area shrink to 85% to leave room
                        // for the name row; a width of 270 then gives about 68.
                        TimeFontSize = this.Width * 0.296296 *0.85;
                        timeShow.Height = this.Height * 0.85;
                    }
                    // The negative top margin lifts the text by a fifth of its own height; a
                    // height of 100 gives a margin of -20.
                    timeShow.Margin = new Thickness() { Top =- timeShow.Height * 0.2 };
                }
                else
                {
                    string DateTimeFormat = "yyyy-MM-dd";
                    // A dateFormat value that matches none of the three cases keeps the yyyy-MM-dd
                    // default set just above.
                    switch (boxInfo.SysConfig.dateFormat)
                    {
                        case DateFormat.yyyyMMdd:
                            DateTimeFormat = "yyyy-MM-dd";
                            break;
                        case DateFormat.MMddyyyy:
                            DateTimeFormat = "MM-dd-yyyy";
                            break;
                        case DateFormat.ddMMyyyy:
                            DateTimeFormat = "dd-MM-yyyy";
                            break;
                    }
                    timeShow.Height = this.Height;
                    timeShow.Width = this.Width;
                    TimeString = currentTime.ToString(DateTimeFormat);
                    if (digtialInfo.ClockNameSwitch == 0)
                    {
                        // Date text uses a smaller factor than the time text because the string is
                        // longer: a width of 480 gives about 100.
                        TimeFontSize = this.Width * 0.208334;
                        timeShow.Height = this.Height;
                        // Unlike time mode, date mode pushes the text down, by 15% of its height
                        // without a name and by 5% with one.
                        timeShow.Margin = new Thickness() { Top = timeShow.Height  * 0.15 };
                    }
                    else
                    {
                        TimeFontSize = this.Width * 0.208334 * 0.85;
                        timeShow.Height = this.Height * 0.85;
                        timeShow.Margin = new Thickness() { Top = timeShow.Height * 0.05 };

                    }
                }
               
             
            }

            //倒计时
            if (this.Tag is CountdownClock)
            {
                // Only the width is set here; the height is set below, depending on
                // ClockNameSwitch.
                timeShow.Width = this.Width;
                CountdownClock countdownClock = this.Tag as CountdownClock;

                // The target moment comes from the stored countdown fields; out-of-range parts
                // make the DateTime constructor throw ArgumentOutOfRangeException.
                DateTime dt = new DateTime(countdownClock.ClockYear, countdownClock.ClockMonth, countdownClock.ClockDay, countdownClock.ClockHour, countdownClock.ClockMinute, countdownClock.ClockSecond);

                // Positive while the box time is still before the target, negative once the target
                // has passed.
                TimeSpan ts = dt.Subtract(boxInfo.SysConfig.BoxSysTime);

                int day = ts.Days;
                int hour = ts.Hours;
                int minute = ts.Minutes;
                int secord = ts.Seconds;
                // SignTime receives the box time first, so "+" comes back only when the target is
                // earlier than the box time; that case is drawn green, and an equal or later
                // target is drawn red.
                if (SignTime(boxInfo.SysConfig.BoxSysTime, dt).Equals("+"))
                {
                    timeShow.Foreground = Brushes.Green;
                }
                else
                {
                    timeShow.Foreground = Brushes.Red;

                }
                // Days are folded into the hour field so the display never shows days; 2 days 3
                // hours becomes 51. TimeSpan components share one sign, so negative spans also add
                // correctly.
                if (Math.Abs(day) > 0)
                {
                    hour = hour + day * 24;
                }
                // The sign is dropped, since colour already carries it, and each part is
                // zero-padded to two digits; -1 day -2 h -5 min -7 s prints as "26:05:07".
                TimeString = (Math.Abs(hour) < 10 ? "0" + Math.Abs(hour).ToString() : Math.Abs(hour).ToString()) + ":" +
                    (Math.Abs(minute) < 10 ? "0" + Math.Abs(minute).ToString() : Math.Abs(minute).ToString()) + ":" +
                    (Math.Abs(secord) < 10 ? "0" + Math.Abs(secord).ToString() : Math.Abs(secord).ToString());
                // The hour field has room for two digits only, so 100 hours or more is clamped; 4
                // days 5 hours (101 hours) shows "99:59:59".
                if (Math.Abs(hour) >= 100)
                {
                    TimeString = "99:59:59";
                }

                if (countdownClock.ClockNameSwitch == 0)
                {

                    timeShow.Height = this.Height;
                    TimeFontSize = this.Width * 0.296296;
                }
                else
                {
                    timeShow.Height = this.Height * 0.85;
                    TimeFontSize = this.Width * 0.296296 * 0.85;
                }
                // Same lift as the time-of-day mode, so both clock kinds place their text alike.
                timeShow.Margin = new Thickness()
                {
                    Top = -timeShow.Height * 0.2
                };
            }
        }

        /// <summary>
        /// Returns "+" only when CurrentTime is strictly earlier than targetTime, otherwise an
        /// empty string; callers test the result with Equals("+").
        /// </summary>
        private string SignTime(DateTime targetTime, DateTime CurrentTime)
        {
            string markStr = "";
            double totalSeconds = (CurrentTime - targetTime).TotalSeconds;
            if (totalSeconds < 0)
            {
                markStr = "+";
            }
            return markStr;
        }
        /// <summary>
        /// Sizes the font so one line of text fills 15% of the control height; a height of 200 with
        /// a LineSpacing of 1.2 gives 25. It has no effect unless Tag is a DigtalClock.
        /// </summary>
        public void SetFontSize()
        {
            if (this.Tag is DigtalClock)
            {
                this.FontSize = this.Height * 0.15 / FontFamily.LineSpacing;
            }
        }
        #endregion
        #region Dependency property
        /// <summary>
        /// Registered name and CLR wrapper match, which XAML bindings by name depend on.
        /// </summary>
        public static readonly DependencyProperty ClockNameProperty = DependencyProperty.Register("ClockName", typeof(string), typeof(MyDigtalClockControl), new FrameworkPropertyMetadata(null));
        public string ClockName
        {
            get
            {
                return (string)GetValue(ClockNameProperty);
            }
            set
            {
                SetValue(ClockNameProperty, value);
            }
        }
        /// <summary>
        /// Typed as object, so it accepts any value without conversion.
        /// </summary>
        public static readonly DependencyProperty OldDigtalInfoProperty = DependencyProperty.Register("OldDigtalInfo", typeof(object), typeof(MyDigtalClockControl), new FrameworkPropertyMetadata(null));
        public object OldDigtalInfo
        {
            get
            {
                return GetValue(OldDigtalInfoProperty);
            }
            set
            {
                SetValue(OldDigtalInfoProperty, value);
            }
        }
        public static readonly DependencyProperty ImageSourcesProperty = DependencyProperty.Register("ImageSources", typeof(ImageSource), typeof(MyDigtalClockControl), new FrameworkPropertyMetadata(null));
        public ImageSource ImageSources
        {
            get
            {
                return (ImageSource)GetValue(ImageSourcesProperty);
            }
            set
            {
                SetValue(ImageSourcesProperty, value);
            }
        }
        /// <summary>
        /// The field is named TimeStrProperty, but the registered name is "TimeString"; bindings
        /// use the registered name.
        /// </summary>
        public static readonly DependencyProperty TimeStrProperty = DependencyProperty.Register("TimeString", typeof(string), typeof(MyDigtalClockControl), new FrameworkPropertyMetadata(null));
        public string TimeString
        {
            get
            {
                return (string)GetValue(TimeStrProperty);
            }
            set
            {
                SetValue(TimeStrProperty, value);
            }
        }

        /// <summary>
        /// The default must be the double 0.0; an int 0 would not match the property type and
        /// registration would throw.
        /// </summary>
        public static readonly DependencyProperty TimeFontSizeProperty = DependencyProperty.Register("TimeFontSize", typeof(double), typeof(MyDigtalClockControl), new FrameworkPropertyMetadata(0.0));
        public double TimeFontSize { 
            get { 
                return (double)GetValue(TimeFontSizeProperty); 
            } 
            set { 
                SetValue(TimeFontSizeProperty, value); 
            } 
        }

        /// <summary>
        /// Registered as "WarningOverlap" and visible by default until something sets it.
        /// </summary>
        public static readonly DependencyProperty WarningProperty = DependencyProperty.Register("WarningOverlap", typeof(Visibility), typeof(MyDigtalClockControl), new FrameworkPropertyMetadata(Visibility.Visible));
        public Visibility WarningOverlap{
            get
            {
                return (Visibility)GetValue(WarningProperty);
            }
            set
            {
                SetValue(WarningProperty, value);
            }
        }

        /// <summary>
        /// Registered as "NameGridLength" although the field is NameSwitchProperty; the default is
        /// GridLength's default value.
        /// </summary>
        public static readonly DependencyProperty NameSwitchProperty = DependencyProperty.Register("NameGridLength", typeof(GridLength), typeof(MyDigtalClockControl), new FrameworkPropertyMetadata(default(GridLength)));
        public GridLength NameGridLength
        {
            get
            {
                return (GridLength)GetValue(NameSwitchProperty);
            }
            set
            {
                SetValue(NameSwitchProperty, value);
            }
        }
        #endregion
        #region Right-click menu events and attributes defined
        /// <summary>
        /// All five menu events bubble, so any ancestor can handle them without holding a reference
        /// to this control.
        /// </summary>
        public static readonly RoutedEvent Evt_CloseEvent = EventManager.RegisterRoutedEvent("Evt_Close", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyDigtalClockControl));
        public static readonly RoutedEvent Evt_FullEvent = EventManager.RegisterRoutedEvent("Evt_Full", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyDigtalClockControl));
        public static readonly RoutedEvent Evt_ExTendEvent = EventManager.RegisterRoutedEvent("Evt_ExTend", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyDigtalClockControl));
        public static readonly RoutedEvent Evt_ScalingEvent = EventManager.RegisterRoutedEvent("Evt_Scaling", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyDigtalClockControl));
        public static readonly RoutedEvent Evt_RestoreEvent = EventManager.RegisterRoutedEvent("Evt_Restore", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyDigtalClockControl));

        /// <summary>
        /// CLR event wrappers forward to AddHandler and RemoveHandler so the routed events can be
        /// subscribed with normal += syntax or from XAML.
        /// </summary>
        public event RoutedEventHandler Evt_ExTend
        {
            add { AddHandler(Evt_ExTendEvent, value); }
            remove { RemoveHandler(Evt_ExTendEvent, value); }
        }
        public event RoutedEventHandler Evt_Scaling
        {
            add { AddHandler(Evt_ScalingEvent, value); }
            remove { RemoveHandler(Evt_ScalingEvent, value); }
        }
        public event RoutedEventHandler Evt_Restore
        {
            add { AddHandler(Evt_RestoreEvent, value); }
            remove { RemoveHandler(Evt_RestoreEvent, value); }
        }
        public event RoutedEventHandler Evt_Full
        {
            add { AddHandler(Evt_FullEvent, value); }
            remove { RemoveHandler(Evt_FullEvent, value); }
        }
        public event RoutedEventHandler Evt_Close
        {
            add { AddHandler(Evt_CloseEvent, value); }
            remove { RemoveHandler(Evt_CloseEvent, value); }
        }
        #endregion

        #region event
        /// <summary>
        /// Sends the control itself under the ElementPropertyChanged token, so every recipient
        /// registered for that token receives the pressed control.
        /// </summary>
        private void UserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Messenger.Default.Send<object>(this, MessageToken.ElementPropertyChanged);
        }
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        {
            // The position is taken relative to the grid that raised the event, not to the window.
            Point pos_down = Mouse.GetPosition(sender as FrameworkElement);

            Location = DetermineMousePos(pos_down);
        }
        /// <summary>
        /// 指向
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            Point pos_down = Mouse.GetPosition(sender as FrameworkElement);

            Location = DetermineMousePos(pos_down);
        }
        /// <summary>
        /// Tests run in order and each match overwrites the earlier one, so corners beat edges and
        /// the interior test wins last. For example, with width 200, (195, 3) first matches N and
        /// then NE. Points exactly 9 px from a side match no zone and stay NOTHING with an arrow
        /// cursor. Width and Height are used instead of actual size, so when they are unset (NaN)
        /// every comparison with them fails and only NW can match.
        /// </summary>
        private MouseLocation DetermineMousePos(Point point)
        {
            int x = (int)point.X;
            int y = (int)point.Y;
            MouseLocation loc = MouseLocation.NOTHING;
            this.Cursor = Cursors.Arrow;

            if (y <= 8 && 8 < x && x < this.Width)
            {
                this.Cursor = Cursors.SizeNS;
                loc = MouseLocation.N;
            }
            if (y >= this.Height - 8 && x > 8 && x < this.Width)
            {
                this.Cursor = Cursors.SizeNS;
                loc = MouseLocation.S;
            }

            // The west band starts at y > 6, while the other edge bands start at 8.
            if (y > 6 && y < this.Height - 8 && x <= 8)
            {
                this.Cursor = Cursors.SizeWE;
                loc = MouseLocation.W;
            }
            if (y > 8 && y < this.Height && x >= this.Width - 8)
            {
                this.Cursor = Cursors.SizeWE;
                loc = MouseLocation.E;
            }

            if (x <= 8 && y <= 8)
            {
                this.Cursor = Cursors.SizeNWSE;
                loc = MouseLocation.NW;
            }
            if (y >= this.Height - 8 && x >= this.Width - 8)
            {
                this.Cursor = Cursors.SizeNWSE;
                loc = MouseLocation.SE;
            }
            if (y >= this.Height - 8 && x <= 8)
            {
                this.Cursor = Cursors.SizeNESW;
                loc = MouseLocation.SW;
            }
            if (y <= 8 && x >= this.Width - 8)
            {
                this.Cursor = Cursors.SizeNESW;
                loc = MouseLocation.NE;
            }
            if (x > 9 && y > 9 && x < this.Width - 9 && y < this.Height - 9)
            {
                this.Cursor = Cursors.Arrow;
                loc = MouseLocation.DEFAULT;
            }

            // Location is stored here as well as by the callers, so any caller of this method
            // updates the field.
            this.Location = loc;
            return loc;

        }

        /// <summary>
        /// Each menu handler raises its routed event with this control as the source, letting the
        /// host tell which clock sent it.
        /// </summary>
        private void Mouse_Max_Click(object sender, RoutedEventArgs e)
        {
            //创建路由事件
            RoutedEventArgs routedEvent = new RoutedEventArgs(Evt_FullEvent, this);
            //发起路由事件
            this.RaiseEvent(routedEvent);
        }

        private void Mouse_Extend_Click(object sender, RoutedEventArgs e)
        {
            //创建路由事件
            RoutedEventArgs routedEvent = new RoutedEventArgs(Evt_ExTendEvent, this);
            //发起路由事件
            this.RaiseEvent(routedEvent);
        }
        private void Mouse_Scaling_Click(object sender, RoutedEventArgs e)
        {
            //创建路由事件
            RoutedEventArgs routedEvent = new RoutedEventArgs(Evt_ScalingEvent, this);
            //发起路由事件
            this.RaiseEvent(routedEvent);
        }
        private void Mouse_Restore_Click(object sender, RoutedEventArgs e)
        {
            //创建路由事件
            RoutedEventArgs routedEvent = new RoutedEventArgs(Evt_RestoreEvent, this);
            //发起路由事件
            this.RaiseEvent(routedEvent);
        }
        private void Mouse_Close_Click(object sender, RoutedEventArgs e)
        {
            //创建路由事件
            RoutedEventArgs routedEvent = new RoutedEventArgs(Evt_CloseEvent, this);
            //发起路由事件
            this.RaiseEvent(routedEvent);
        }

        private void Mouse_split_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Mouse_splitline_Click(object sender, RoutedEventArgs e)
        {

        }


        /// <summary>
        /// Marking the event handled stops WPF's own opening, so the menu appears only through the
        /// explicit IsOpen below: open when the template is unlocked, closed when it is locked, and
        /// not opened when no cache is found.
        /// </summary>
        private void UserControl_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var boxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

            if (boxInfo != null)
            {
                menu.IsOpen = !boxInfo.TempleteLock;
            }

            e.Handled = true;
        }
        #endregion


    }
}
