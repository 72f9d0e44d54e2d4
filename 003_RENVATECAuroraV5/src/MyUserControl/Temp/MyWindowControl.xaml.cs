/*
 * A WPF control for one window tile in a template layout. It picks a resize cursor from where the
 * mouse sits near its edges. It takes dropped InputSource objects and binds them to the window
 * entity in CurWinInfo, pushing the change to the device through AuroraSDK when the box is online.
 * Title buttons, context-menu items and left clicks become bubbling routed events with this
 * control as their source, so a parent can tell which tile acted. The Location field records the
 * last hit-test result. The box info cache for the current device decides both whether a drop is
 * sent to the device and whether the context menu may open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CommonServiceLocator;
using RENVATEC.AuroraV5.ViewModel.Temp;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.Common;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.Aurora.Core;
using RENVATEC.HDControl.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// Logic interaction for MyWindowControl.xaml
    /// </summary>
    public partial class MyWindowControl : UserControl
    {
        #region 变量

        /// <summary>
        /// 定义依赖属性
        /// </summary>
        public static readonly DependencyProperty TilteHeightProperty = DependencyProperty.Register(nameof(TilteHeight), typeof(double), typeof(MyWindowControl), new FrameworkPropertyMetadata(20d));
        /// <summary>
        /// Holds the window entity that Grid_Drop writes the dropped source ID into; it defaults to
        /// null, so a parent must assign it before a source can be dropped on the tile.
        /// </summary>
        public static readonly DependencyProperty CurWinInfoProperty = DependencyProperty.Register(nameof(CurWinInfo), typeof(ISWindow), typeof(MyWindowControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty OldWinInfoProperty = DependencyProperty.Register(nameof(OldWinInfo), typeof(ISWindow), typeof(MyWindowControl), new FrameworkPropertyMetadata(null));
        public static readonly DependencyProperty TextBlockContentProperty = DependencyProperty.Register(nameof(TextBlockContent), typeof(TextBlock), typeof(MyWindowControl), new FrameworkPropertyMetadata(null));
        /// <summary>
        /// A default value given in metadata is one instance shared by every MyWindowControl that
        /// has not set its own background.
        /// </summary>
        public static readonly DependencyProperty TilteBackgroudProperty = DependencyProperty.Register(nameof(TilteBackgroud), typeof(Brush), typeof(MyWindowControl), new FrameworkPropertyMetadata(new SolidColorBrush(Colors.AliceBlue)));
        /// <summary>
        /// The registered name "WarningOverlap" matches the CLR wrapper below rather than the field
        /// name, which lets XAML bindings and styles find the property by that name.
        /// </summary>
        public static readonly DependencyProperty WarningProperty = DependencyProperty.Register("WarningOverlap", typeof(Visibility), typeof(MyWindowControl), new FrameworkPropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Same pattern as above: each visibility property is registered under its wrapper's name
        /// and defaults to Visible.
        /// </summary>
        public static readonly DependencyProperty UmdProperty = DependencyProperty.Register("UmdVisibility", typeof(Visibility), typeof(MyWindowControl), new FrameworkPropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty LeftTallyProperty = DependencyProperty.Register("LeftTallyVisibility", typeof(Visibility), typeof(MyWindowControl), new FrameworkPropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty RightTallyProperty = DependencyProperty.Register("RightTallyVisibility", typeof(Visibility), typeof(MyWindowControl), new FrameworkPropertyMetadata(Visibility.Visible));
        /// <summary>
        /// Last edge or corner found by DetermineMousePos; it stays NOTHING until the mouse first
        /// enters or moves over the canvas.
        /// </summary>
        public MouseLocation Location = MouseLocation.NOTHING;
        /// <summary>
        /// Instance brush, dark gray at RGB 40,40,40, copied onto the canvas background once in the
        /// constructor; replacing this field later does not repaint the canvas.
        /// </summary>
        public Brush brush = new SolidColorBrush(Color.FromRgb(40, 40, 40));
        public static readonly DependencyProperty RulerLine1Property = DependencyProperty.Register("RulerLine1Visibility", typeof(Visibility), typeof(MyWindowControl), new FrameworkPropertyMetadata(Visibility.Visible));
        public static readonly DependencyProperty RulerLine2Property = DependencyProperty.Register("RulerLine2Visibility", typeof(Visibility), typeof(MyWindowControl), new FrameworkPropertyMetadata(Visibility.Visible));
        #endregion

        #region 路由事件注册
        /// <summary>
        /// All of these events bubble and use plain RoutedEventHandler, and every raise passes this
        /// control as the source, so a handler on the parent reads e.Source to find the tile.
        /// </summary>
        public static readonly RoutedEvent Evt_CloseEvent = EventManager.RegisterRoutedEvent("Evt_Close", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        /// <summary>
        /// The add/remove accessors forward to AddHandler/RemoveHandler, so handlers can be
        /// attached in XAML attribute syntax or in code.
        /// </summary>
        public event RoutedEventHandler Evt_Close
        {
            add { this.AddHandler(Evt_CloseEvent, value); }
            remove { this.RemoveHandler(Evt_CloseEvent, value); }
        }
        /// <summary>
        /// Raised by both the title full-screen button and the context menu's maximise item.
        /// </summary>
        public static readonly RoutedEvent Evt_FullEvent = EventManager.RegisterRoutedEvent("Evt_Full", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        public event RoutedEventHandler Evt_Full
        {
            add { this.AddHandler(Evt_FullEvent, value); }
            remove { this.RemoveHandler(Evt_FullEvent, value); }
        }
        public static readonly RoutedEvent Evt_ExTendEvent = EventManager.RegisterRoutedEvent("Evt_ExTend", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        public event RoutedEventHandler Evt_ExTend
        {
            add { this.AddHandler(Evt_ExTendEvent, value); }
            remove { this.RemoveHandler(Evt_ExTendEvent, value); }
        }
        /// <summary>
        /// Raised only from the context menu.
        /// </summary>
        public static readonly RoutedEvent Evt_ScalingEvent = EventManager.RegisterRoutedEvent("Evt_Scaling", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        public event RoutedEventHandler Evt_Scaling
        {
            add { this.AddHandler(Evt_ScalingEvent, value); }
            remove { this.RemoveHandler(Evt_ScalingEvent, value); }
        }
        public static readonly RoutedEvent Evt_RestoreEvent = EventManager.RegisterRoutedEvent("Evt_Restore", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        public event RoutedEventHandler Evt_Restore
        {
            add { this.AddHandler(Evt_RestoreEvent, value); }
            remove { this.RemoveHandler(Evt_RestoreEvent, value); }
        }
        /// <summary>
        /// Evt_Split and Evt_SplitRelyLine are raised only from context-menu items.
        /// </summary>
        public static readonly RoutedEvent Evt_SplitEvent = EventManager.RegisterRoutedEvent("Evt_Split", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        public event RoutedEventHandler Evt_Split
        {
            add { this.AddHandler(Evt_SplitEvent, value); }
            remove { this.RemoveHandler(Evt_SplitEvent, value); }
        }
        public static readonly RoutedEvent Evt_SplitRelyLineEvent = EventManager.RegisterRoutedEvent("Evt_SplitRelyLine", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        public event RoutedEventHandler Evt_SplitRelyLine
        {
            add { this.AddHandler(Evt_SplitRelyLineEvent, value); }
            remove { this.RemoveHandler(Evt_SplitRelyLineEvent, value); }
        }
        public static readonly RoutedEvent Evt_DropEvent = EventManager.RegisterRoutedEvent("Evt_Drop", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        public event RoutedEventHandler Evt_Drop
        {
            add { this.AddHandler(Evt_DropEvent, value); }
            remove { this.RemoveHandler(Evt_DropEvent, value); }
        }
        /// <summary>
        /// Raised on a left mouse press over the canvas, just before the selection message is sent.
        /// </summary>
        public static readonly RoutedEvent Evt_ElementClickEvent = EventManager.RegisterRoutedEvent("Evt_ElementClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MyWindowControl));
        public event RoutedEventHandler Evt_ElementClick
        {
            add { this.AddHandler(Evt_ElementClickEvent, value); }
            remove { this.RemoveHandler(Evt_ElementClickEvent, value); }
        }
        #endregion

        #region 属性
        //创建定义的属性
        

        public double TilteHeight
        {
            // Defaults to 20 when no value is set.
            get { return (double)GetValue(TilteHeightProperty); }
            set { SetValue(TilteHeightProperty, value); }
        }

        //定义窗口信息属性
        public RENVATEC.Aurora.Core.Entity.ISWindow CurWinInfo
        {
            get { return (RENVATEC.Aurora.Core.Entity.ISWindow)GetValue(CurWinInfoProperty); }
            set { SetValue(CurWinInfoProperty, value); }
        }
        /// <summary>
        /// A plain field rather than a dependency property, so bindings get no change notification
        /// when it is assigned.
        /// </summary>
        public double SizeScale;

        public RENVATEC.Aurora.Core.Entity.ISWindow OldWinInfo
        {
            get { return (RENVATEC.Aurora.Core.Entity.ISWindow)GetValue(OldWinInfoProperty); }
            set { SetValue(OldWinInfoProperty, value); }
        }

        public TextBlock TextBlockContent
        {
            get { return (TextBlock)GetValue(TextBlockContentProperty); }
            set { SetValue(TextBlockContentProperty, value); }
        }

        public Brush TilteBackgroud
        {
            set { SetValue(TilteBackgroudProperty, value); }
            get { return (Brush)GetValue(TilteBackgroudProperty); }
        }
        public Visibility WarningOverlap
        {
            get { return (Visibility)GetValue(WarningProperty); }
            set { SetValue(WarningProperty, value); }
        }

        public Visibility UmdVisibility
        {
            get { return (Visibility)GetValue(UmdProperty); }
            set { SetValue(UmdProperty, value); }
        }

        public Visibility LeftTallyVisibility
        {
            get { return (Visibility)GetValue(LeftTallyProperty); }
            set { SetValue(LeftTallyProperty, value); }
        }
        public Visibility RightTallyVisibility
        {
            get { return (Visibility)GetValue(RightTallyProperty); }
            set { SetValue(RightTallyProperty, value); }
        }

        public Visibility RulerLine1Visibility
        {
            get { return (Visibility)GetValue(RulerLine1Property); }
            set { SetValue(RulerLine1Property, value); }
        }

        public Visibility RulerLine2Visibility
        {
            get { return (Visibility)GetValue(RulerLine2Property); }
            set { SetValue(RulerLine2Property, value); }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// InitializeComponent must run first, because the named canvas element does not exist
        /// until the XAML is loaded.
        /// </summary>
        public MyWindowControl()
        {
            InitializeComponent();
        
            canvas.Background = brush;
        }
        #endregion

        #region 窗口改变大小
        /// <summary>
        /// The hit test runs again on every move, with the position taken relative to the sender,
        /// so the cursor follows the edges as the pointer travels.
        /// </summary>
        private void canvas_MouseMove(object sender, MouseEventArgs e)
        {
            Point currentPosition = Mouse.GetPosition(sender as FrameworkElement);
            Location = this.DetermineMousePos(currentPosition);
        }

        /// <summary>
        /// Repeats the test on entry so the cursor is already correct before the first move event
        /// arrives.
        /// </summary>
        private void canvas_MouseEnter(object sender, MouseEventArgs e)
        {
            Point currentPosition1 = Mouse.GetPosition(sender as FrameworkElement);
            Location = this.DetermineMousePos(currentPosition1);
        }
        #endregion

        #region 窗口移动
        private void titleSp_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }
        #endregion

        #region 拖放源到窗口
        /// <summary>
        /// 放下窗口事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // A drop with no data payload does nothing.
            if (e.Data == null)
                return;
            SysBoxInfoCache mBoxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            System.Windows.IDataObject data = e.Data;
            //如果来源列表拖拽
            if (data.GetDataPresent(typeof(InputSource)))
            {
                InputSource mSource = data.GetData(typeof(InputSource)) as InputSource;
                if (mSource != null)
                {
                    // The ID is written into the entity first because that same entity is the
                    // payload of the SDK call below.
                    CurWinInfo.ISID = mSource.ISID;

                    // The null-conditional makes the comparison false when no cache exists; for
                    // example, a null cache gives null == 1, which is false, so only the local
                    // entity and UI are updated.
                    if (mBoxCache?.boxInfo.BoxState == 1)
                    {
                        ReMsgInfo mReMsgInfo = AuroraSDK.SetCurTempleteWindowSourceService(mBoxCache.boxInfo.ConKey, 0, CurWinInfo);
                        // On failure the error is shown and the method returns, so the editor
                        // refresh and the audio message below do not happen.
                        if (!mReMsgInfo.Sign)
                        {
                            RENVATEC.HDControl.Controls.MessageBox.Error(mReMsgInfo.ErrorMsg, null);
                            return;
                        }
                    }
                    MyWindowPropertyViewModel locator = ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
                    // The editor is updated only when it is showing this same window, matched by
                    // TempleteID and WinID; otherwise the content view model re-evaluates this
                    // tile's alarm state instead.
                    if (locator.ISWindow != null && locator.ISWindow.TempleteID == CurWinInfo.TempleteID && locator.ISWindow.WinID == CurWinInfo.WinID)
                    {
                        // Setting SelectSource is followed by RefreshWIndowUI with this control,
                        // so the editor and the tile show the new source together.
                        locator.SelectSource = mSource;            //关联到属性编辑窗口
                        locator.RefreshWIndowUI(this);          //更新显示
                        //关联成功，发送音频处理。
                        Messenger.Default.Send(CurWinInfo.ISID.ToString(), MessageToken.InpurSourceAudioChanged);
                    }
                    else
                    {
                        // When the property editor holds a different window, or none, only the
                        // alarm state of this tile is recomputed.
                        ServiceLocator.Current.GetInstance<TempContentViewModel>().ChangeWinAlarmState(this);
                    }
                }
            }
        }

        private void Grid_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
        }
        #endregion

        #region 区别鼠标状态
        /// <summary>
        /// 区分鼠标状态
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        private MouseLocation DetermineMousePos(Point point)
        {
            // 获取鼠标当前的范围
            int x = (int) point.X;
            // The casts truncate toward zero, so a pointer at 8.9 counts as 8 and falls inside the
            // 8-pixel edge band.
            int y = (int) point.Y;
            var loc = MouseLocation.NOTHING;
            // The cursor is reset to Arrow on each call, so a point that matches no rule keeps the
            // default cursor.
            this.Cursor = Cursors.Arrow;
            // 北
            if (y <= 8 && x > 8 && x < Width)
            {
                // The checks run in order and each match overwrites the last, so corners, tested
                // after edges, win. For example, at (5,7) the west rule matches first, then the
                // north-west rule matches and replaces it.
                this.Cursor = Cursors.SizeNS;
                loc = MouseLocation.N;
            }
            // 南
            if (y >= Height - 8 && x > 8 && x < Width)
            {
                this.Cursor = Cursors.SizeNS;
                loc = MouseLocation.S;
            }
            // 西
            if (y > 6 && y < Height - 8 && x <= 8)
            {
                // The west band starts at y > 6, while other bands use 8, so points with y of 7 or
                // 8 and x up to 8 are first set to W and then replaced by NW.
                this.Cursor = Cursors.SizeWE;
                loc = MouseLocation.W;
            }
            // 东
            if (y > 8 && y < Height && x >= Width - 8)
            {
                this.Cursor = Cursors.SizeWE;
                loc = MouseLocation.E;
            }
            // 西北
            if (x <= 8 && y <= 8)
            {
                // The tests compare against Width and Height, not ActualWidth or ActualHeight. If
                // these are left unset (NaN), every comparison with them is false and only the
                // north-west corner can match.
                this.Cursor = Cursors.SizeNWSE;
                loc = MouseLocation.NW;
            }
            // 东南
            if (y >= Height - 8 && x >= Width - 8)
            {
                this.Cursor = Cursors.SizeNWSE;
                loc = MouseLocation.SE;
            }
            // 西南
            if (y >= Height - 8 && x <= 8)
            {
                this.Cursor = Cursors.SizeNESW;
                loc = MouseLocation.SW;
            }
            // 东北
            if (y <= 8 && x >= Width - 8)
            {
                this.Cursor = Cursors.SizeNESW;
                loc = MouseLocation.NE;
            }
            // 窗口内
            if (x > 9 && y > 9 && x < Width - 9 && y < Height - 9)
            {
                // The interior needs a 9-pixel margin while the edges stop at 8, so a one-pixel
                // ring matches neither. For example, x = 9 at mid-height on a 100-wide tile
                // returns NOTHING.
                this.Cursor = Cursors.Arrow;
                loc = MouseLocation.DEFAULT;
            }
            // The result is stored here and also assigned by the callers, so Location is correct
            // even if a future caller ignores the return value.
            Location = loc;
            return loc;
        }
        #endregion

        #region 触发事件

        /// <summary>
        /// The title extend button raises the same event as the context menu's extend item.
        /// </summary>
        private void extendBt_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_ExTendEvent, this);
            this.RaiseEvent(ex);
        }

        private void fullScreenBt_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_FullEvent, this);
            this.RaiseEvent(ex);
        }

        private void restoreBt_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_RestoreEvent, this);
            this.RaiseEvent(ex);
        }

        private void CloseBt_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_CloseEvent, this);
            this.RaiseEvent(ex);
        }

        private void canvas_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left press selects the tile; a right press is left to the context menu.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The click event is raised before the selection message, so the parent sees the
                // click first. Listeners to ElementPropertyChanged then receive this tile as the
                // selected element.
                RoutedEventArgs ex = new RoutedEventArgs(Evt_ElementClickEvent, this);
                this.RaiseEvent(ex);
                //先设置选择窗口
                Messenger.Default.Send<object>(this, MessageToken.ElementPropertyChanged);
            }
        }

        #region 右键菜单

        /// <summary>
        /// The context-menu items mirror the title buttons, and maximise raises the same
        /// full-screen event.
        /// </summary>
        private void Mouse_Max_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_FullEvent, this);
            this.RaiseEvent(ex);
        }

        private void Mouse_Extend_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_ExTendEvent, this);
            this.RaiseEvent(ex);
        }

        private void Mouse_Scaling_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_ScalingEvent, this);
            this.RaiseEvent(ex);
        }

        private void Mouse_Restore_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_RestoreEvent, this);
            this.RaiseEvent(ex);
        }

        /// <summary>
        /// Close from the menu raises the same event as the title close button, so a parent handles
        /// both in one place.
        /// </summary>
        private void Mouse_Close_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_CloseEvent, this);
            this.RaiseEvent(ex);
        }

        private void Mouse_split_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_SplitEvent, this);
            this.RaiseEvent(ex);
        }

        private void Mouse_splitline_Click(object sender, RoutedEventArgs e)
        {
            RoutedEventArgs ex = new RoutedEventArgs(Evt_SplitRelyLineEvent, this);
            this.RaiseEvent(ex);
        }

        #endregion

        #region 右键编辑状态判断
        /// <summary>
        /// 判断是否能编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void thisBorder_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // The menu is opened by hand from the cache state instead of letting the framework
            // open it.
            SysBoxInfoCache mBoxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (mBoxCache != null)
            {
                // When the template is locked the menu is closed; when no cache exists IsOpen is
                // left unchanged.
                menu.IsOpen = !mBoxCache.TempleteLock;  //锁定状态不能操作相应内容
            }
            // Marking the event handled stops WPF's own context-menu opening, so the IsOpen
            // assignment above is the only way the menu appears.
            e.Handled = true;
        }
        #endregion

        #endregion
    }
}
