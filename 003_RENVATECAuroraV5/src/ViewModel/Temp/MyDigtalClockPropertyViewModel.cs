/*
 * Backs the property panel for one digital clock element on a template canvas. Refresh binds the
 * panel to a clock control and its DigtalClock model. Each edit command then follows the same
 * path: it updates the model, resizes or redraws the control, sends the change to the device
 * through the SDK when the box is 在线 and PreEdition is off, and stores a clone as the cache
 * default. Swicht stays false while the panel writes its own bound properties, so commands fired
 * by those writes return early. OldDigtalClock holds the last accepted values, used to roll back
 * bad names and out-of-canvas positions.
 */
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using RENVATEC.HDControl.Controls;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using RENVATEC.AuroraV5.MyUserControl.Temp;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity.EnumberClasses;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using System.Windows.Threading;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    /// <summary>
    /// MVVM Light's ViewModelBase supplies Set, which raises PropertyChanged only when the new
    /// value differs from the stored one. Refresh and RefreshClock depend on that rule.
    /// </summary>
    public class MyDigtalClockPropertyViewModel : ViewModelBase
    {
        /// <summary>
        /// 抓焦点标记
        /// </summary>
        private int GotFocusFlag = -1;

        /// <summary>
        /// Model of the clock being edited. It is the same object as the control's Tag, so edits
        /// here change the element on the canvas directly.
        /// </summary>
        private DigtalClock digtalClock;

        /// <summary>
        /// Snapshot cloned in Refresh and again after each accepted position or size change. The
        /// name handler and JudgeWindowRect restore values from it.
        /// </summary>
        private DigtalClock OldDigtalClock;

        /// <summary>
        /// Setting this to null and back to the same instance forces a PropertyChanged, so the
        /// bindings re-read every field of the model.
        /// </summary>
        public DigtalClock DigtalClock
        {
            get { return digtalClock; }
            set { Set(ref digtalClock, value); }
        }

        /// <summary>
        /// Index 0 stands for YMD_HMS and index 1 for YMD. Refresh and Event_ClockStyleChanged
        /// depend on that order, and they match the picker by reference against these two entries.
        /// </summary>
        public List<EnumberEntity> ClockStyles { get; set; } = new List<EnumberEntity>();

        public RelayCommand Rc_AttributeChangedCommand { get; set; }
        public RelayCommand Rc_ClockStyleChangedCommand { get; set; }
        public RelayCommand<TextBox> Rc_NameChangedCommand { get; set; }
        public RelayCommand Rc_NameSwitchCommand { get; set; }
        public RelayCommand Rc_OffsetTimeChangedCommand { get; set; }
        public RelayCommand Rc_WidthChangedCommand { get; set; }
        public RelayCommand Rc_XChangedCommand { get; set; }
        public RelayCommand Rc_YChangedCommand { get; set; }
        /// <summary>
        /// Bound to the offset text boxes' focus event. The box's Name sets GotFocusFlag.
        /// </summary>
        public RelayCommand<TextBox> Rc_GotFocusCommand { get; set; }
        /// <summary>
        /// Wheel steps only the text of the focused offset field. The model changes only when the
        /// offset-changed command later runs.
        /// </summary>
        public RelayCommand<MouseWheelEventArgs> Rc_MouseWheelCommand { get; set; }

        private MyDigtalClockControl myDigtalClockControl;

        private bool _LockProperty;

        /// <summary>
        /// Holds the inverse of the cache's TempleteLock, so it is true when the template is not
        /// locked.
        /// </summary>
        public bool LockProperty
        {
            get { return _LockProperty; }
            set { Set(ref _LockProperty, value); }
        }

        /// <summary>
        /// Either "+" or "-". It sets the sign applied to all three offset parts together.
        /// </summary>
        private string _OffsetAttribute;

        public string OffsetAttribute
        {
            get { return _OffsetAttribute; }
            set { Set(ref _OffsetAttribute, value); }
        }

        /// <summary>
        /// The offset text properties hold unsigned two-digit strings such as "05". The sign lives
        /// only in OffsetAttribute.
        /// </summary>
        private string _OffsetHour;

        public string OffsetHour
        {
            get { return _OffsetHour; }
            set { Set(ref _OffsetHour, value); }
        }

        private string _OffsetMinute;

        public string OffsetMinute
        {
            get { return _OffsetMinute; }
            set { Set(ref _OffsetMinute, value); }
        }

        private string _OffsetSecond;

        public string OffsetSecond
        {
            get { return _OffsetSecond; }
            set { Set(ref _OffsetSecond, value); }
        }

        /// <summary>
        /// Picked from ClockStyles. Event_ClockStyleChanged compares it by reference, so a new
        /// EnumberEntity with equal values matches neither branch.
        /// </summary>
        private EnumberEntity _SelectClockStyle;

        public EnumberEntity SelectClockStyle
        {
            get { return _SelectClockStyle; }
            set { Set(ref _SelectClockStyle, value); }
        }

        /// <summary>
        /// Gate for every edit handler. It is false while Init, Refresh, RefreshClock and the style
        /// rollback set bound properties, so the commands those writes trigger do nothing.
        /// </summary>
        public bool Swicht = true;

        /// <summary>
        /// Fills the two style entries with display text from application resources, then wires
        /// each command to its handler. Init or Refresh must run before any handler has a clock to
        /// act on.
        /// </summary>
        public MyDigtalClockPropertyViewModel()
        {
            ClockStyles.Clear();
            ClockStyles.Add(new EnumberEntity() { EnumValue = 0, EnumName = $"{Application.Current.Resources["LayoutDigtalClockShowType1"]}", Desction = $"{Application.Current.Resources["LayoutDigtalClockShowType1"]}", });
            ClockStyles.Add(new EnumberEntity() { EnumValue = 1, EnumName = $"{Application.Current.Resources["LayoutDigtalClockShowType2"]}", Desction = $"{Application.Current.Resources["LayoutDigtalClockShowType2"]}", });
            Rc_AttributeChangedCommand = new RelayCommand(Event_AttributeChanged);
            Rc_NameChangedCommand = new RelayCommand<TextBox>(Event_NameChanged);
            Rc_NameSwitchCommand = new RelayCommand(Event_NameSwitchChanged);
            Rc_ClockStyleChangedCommand = new RelayCommand(Event_ClockStyleChanged);
            Rc_OffsetTimeChangedCommand = new RelayCommand(Event_OffsetTimeChanged);
            Rc_WidthChangedCommand = new RelayCommand(Event_PositionWidthChanged);
            Rc_XChangedCommand = new RelayCommand(Event_PositionXChanged);
            Rc_YChangedCommand = new RelayCommand(Event_PositionYChanged);
            Rc_MouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(Event_MouseWheel);
            Rc_GotFocusCommand = new RelayCommand<TextBox>(Event_SetGotFocusSlag);
        }

        /// <summary>
        /// Clears the panel to an unbound state: no clock, no control, offset "+00:00:00", no
        /// focused field. Swicht is false for the duration, so no handler reacts to the resets.
        /// </summary>
        public void Init()
        {
            Swicht = false;
            DigtalClock = null;
            myDigtalClockControl = null;
            OffsetAttribute = "+";
            OffsetHour = 0.ToString("D2");
            OffsetMinute = 0.ToString("D2");
            OffsetSecond = 0.ToString("D2");
            GotFocusFlag = -1;
            Swicht = true;
        }

        /// <summary>
        /// Binds the panel to the given control. The control's Tag must be a DigtalClock, otherwise
        /// Clone throws on a null model.
        /// </summary>
        public void Refresh(MyDigtalClockControl clockControl)
        {
            Swicht = false;
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // Reads the cache for the current device's box, and assumes an entry exists.
            LockProperty = !cache.TempleteLock;
            var baseClock = clockControl.Tag as DigtalClock;
            myDigtalClockControl = clockControl;
            // Going through null makes the view refresh even when the same clock is selected
            // again.
            DigtalClock = null;
            DigtalClock = baseClock;
            // Fresh rollback baseline for this clock.
            OldDigtalClock = (DigtalClock)DigtalClock.Clone();
            // For a ClockMode that is neither YMD_HMS nor YMD, the previous SelectClockStyle is
            // left in place.
            if (DigtalClock.ClockMode == (byte)EnumDigtalClockShowType.YMD_HMS)
            {
                SelectClockStyle = ClockStyles[0];
            }
            else if (DigtalClock.ClockMode == (byte)EnumDigtalClockShowType.YMD)
            {
                SelectClockStyle = ClockStyles[1];
            }

            // Offsets are stored as bytes that hold signed values in two's complement. The sbyte
            // cast recovers the sign: stored 251 reads as -5. A single negative part makes the
            // whole offset show as "-".
            if ((sbyte)baseClock.Clock_OffsetHour < 0 || (sbyte)baseClock.Clock_OffsetMinute < 0 || (sbyte)baseClock.Clock_OffsetSecond < 0)
            {
                OffsetAttribute = "-";
            }
            else
            {
                OffsetAttribute = "+";
            }
            // Shows magnitudes only. Stored 251 gives "05", and stored 12 gives "12".
            OffsetHour = Math.Abs((sbyte)baseClock.Clock_OffsetHour).ToString("D2");
            OffsetMinute = Math.Abs((sbyte)baseClock.Clock_OffsetMinute).ToString("D2");
            OffsetSecond = Math.Abs((sbyte)baseClock.Clock_OffsetSecond).ToString("D2");
            GotFocusFlag = -1;
            Swicht = true;
        }
        /// <summary>
        /// Validates a name that has already been written to the model. A blank name, or one over
        /// 48 bytes in UTF-8, is rolled back to the snapshot. Otherwise the name is sent to the
        /// device and copied onto the canvas control.
        /// </summary>
        public void Event_NameChanged(TextBox textBox)
        {
            if (!Swicht)
            {
                return;
            }
            if (DigtalClock == null)
            {
                return;
            }
            // Whitespace-only text counts as empty. The rollback goes through the text box's
            // DataContext. If that is not this view model type, nothing is restored, but the
            // handler still returns.
            if (textBox.Text.Trim() == "")
            {
                var th = textBox.DataContext as MyDigtalClockPropertyViewModel;
                if (th != null)
                {
                    textBox.Text = th.OldDigtalClock.ClockName;
                    th.DigtalClock.ClockName = th.OldDigtalClock.ClockName;
                }
                return;
            }
            // The limit is counted in UTF-8 bytes, not characters. 48 ASCII letters pass, but 17
            // CJK characters at 3 bytes each make 51 bytes and are rejected.
            if (Encoding.UTF8.GetBytes(textBox.Text.Trim()).Length > 48)
            {
                var th = textBox.DataContext as MyDigtalClockPropertyViewModel;
                if (th != null)
                {
                    textBox.Text = th.OldDigtalClock.ClockName;
                    th.DigtalClock.ClockName = th.OldDigtalClock.ClockName;
                }
                return;
            }
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // Only the 在线 state talks to the device. When PreEdition is set, the edit is only
            // marked in the cache, and SetBeenEdited runs whether or not the SDK call succeeds.
            if (cache?.boxInfo.BoxState == (byte)EnumBoxState.在线)
            {
                if (!cache.PreEdition)
                {
                    // The whole DigtalClock is passed, and the device is addressed by the
                    // connection key and screen A.
                    var result = AuroraSDK.SetCurTempleteDigtalClockNameService(cache?.boxInfo.ConKey, (byte)ScreenNumber.A, DigtalClock);
                    if (!result.Sign)
                    {
                        MessageBox.Error(result.ErrorMsg);
                    }
                }
                cache.SetBeenEdited(true);
            }
            // Reached in every box state, so the canvas shows the new name even when the device
            // rejected it.
            myDigtalClockControl.ClockName = DigtalClock.ClockName;
        }

        /// <summary>
        /// Runs after the show-name switch has changed ClockNameSwitch through binding. It sends
        /// the clock through the same name service, then shows or hides the control's name row.
        /// </summary>
        public void Event_NameSwitchChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (DigtalClock == null)
            {
                return;
            }
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (cache?.boxInfo.BoxState == (byte)EnumBoxState.在线)
            {
                if (!cache.PreEdition)
                {
                    var result = AuroraSDK.SetCurTempleteDigtalClockNameService(cache?.boxInfo.ConKey, (byte)ScreenNumber.A, DigtalClock);
                    if (!result.Sign)
                    {
                        MessageBox.Error(result.ErrorMsg);
                    }
                }
                cache.SetBeenEdited(true);
            }
            // 0 means hidden. Any other value gives the name row 15% of the control height: a
            // 100-unit-high control gets a 15-unit row.
            if (DigtalClock.ClockNameSwitch == (byte)0)
            {
                myDigtalClockControl.NameGridLength = new GridLength(0);
            }
            else
            {
                myDigtalClockControl.NameGridLength = new GridLength(0.15 * myDigtalClockControl.Height);
            }
            // InitClock and SetFontSize run after the row height is set, so the layout uses the
            // new value.
            myDigtalClockControl.InitClock();
            myDigtalClockControl.SetFontSize();
            // Stores a clone, so later edits to the model do not change the cached default.
            cache.SetDefault(DigtalClock.Clone());
        }
        /// <summary>
        /// Maps the picked entry onto ClockMode, refits the clock rectangle and control to the
        /// fixed height ratio, then sends the mode. A rejection rolls the mode back. A success, or
        /// the 离线 or 已入网 states, refreshes the preview image for the new mode and width.
        /// </summary>
        public void Event_ClockStyleChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (DigtalClock == null)
            {
                return;
            }
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // Kept so a device rejection can restore the mode.
            var oldMode = DigtalClock.ClockMode;
            if (SelectClockStyle == ClockStyles[0])
            {
                DigtalClock.ClockMode = (byte)(EnumDigtalClockShowType.YMD_HMS);
            }
            else if (SelectClockStyle == ClockStyles[1])
            {
                DigtalClock.ClockMode = (byte)(EnumDigtalClockShowType.YMD);
            }
            //获取数字时钟当前位置
            Rect rect = new Rect(DigtalClock.ClockLeft, DigtalClock.ClockTop, DigtalClock.ClockWidth, DigtalClock.ClockHeight);
            //根据当前的比例以及UI容器的尺寸 给定一个能与UI场景 相适应的尺寸
            rect = GetSuitableRect(rect, 0.26);
            // The model is kept in canvas units. The control's margin and size are those units
            // multiplied by this scale.
            double sizescale = myDigtalClockControl.SizeScale;  //获取UI场景缩放比例,用来计算距离位置


            // Cast to int truncates toward zero, so 975.6 is stored as 975.
            DigtalClock.ClockTop = (int)rect.Y;
            DigtalClock.ClockLeft = (int)rect.X;
            DigtalClock.ClockWidth = (int)rect.Width;
            DigtalClock.ClockHeight = (int)rect.Height;

            // Only left and top margins are used to place the control on the canvas.
            Thickness position = new Thickness(DigtalClock.ClockLeft * sizescale, DigtalClock.ClockTop * sizescale, 0, 0);
            myDigtalClockControl.Margin = position;
            myDigtalClockControl.Width = DigtalClock.ClockWidth * sizescale;
            myDigtalClockControl.Height = DigtalClock.ClockHeight * sizescale;
            if (DigtalClock.ClockNameSwitch == (byte)0)
            {
                myDigtalClockControl.NameGridLength = new GridLength(0);
            }
            else
            {
                myDigtalClockControl.NameGridLength = new GridLength(0.15 * myDigtalClockControl.Height);
            }
            if (cache?.boxInfo.BoxState == (byte)EnumBoxState.在线)
            {
                if (!cache.PreEdition)
                {
                    var rs = AuroraSDK.SetCurTempleteDigtalClockModeService(cache?.boxInfo.ConKey, (byte)ScreenNumber.A, DigtalClock);
                    // On a rejected mode change the clock's previous mode is restored and the
                    // picker is set again from it, so the picker matches the device.
                    if (!rs.Sign)
                    {
                        // Swicht is off while SelectClockStyle is set back, so the command that
                        // write raises does not run this handler again.
                        DigtalClock.ClockMode = oldMode;
                        Swicht = false;
                        if (DigtalClock.ClockMode == (byte)EnumDigtalClockShowType.YMD_HMS)
                        {
                            SelectClockStyle = ClockStyles[0];
                        }
                        else if (DigtalClock.ClockMode == (byte)EnumDigtalClockShowType.YMD)
                        {
                            SelectClockStyle = ClockStyles[1];
                        }
                        Swicht = true;
                        MessageBox.Error(rs.ErrorMsg);
                    }
                    else
                    {
                        // Picks the preview image only after the device has accepted the mode,
                        // since the image depends on ClockMode.
                        GetUISelfAdaption(myDigtalClockControl);
                    }
                }
                cache.SetBeenEdited(true);
            }
            else if (cache?.boxInfo.BoxState == (byte)EnumBoxState.离线)
            {
                GetUISelfAdaption(myDigtalClockControl);
            }
            else if (cache?.boxInfo.BoxState == (byte)EnumBoxState.已入网)
            {
                GetUISelfAdaption(myDigtalClockControl);
            }
            // Runs in every box state, including after a rejected change, so the control redraws
            // from the current model.
            myDigtalClockControl.InitClock();
            myDigtalClockControl.SetFontSize();
            cache.SetDefault(DigtalClock.Clone());
        }

        /// <summary>
        /// 抓住字段
        /// </summary>
        /// <param name="textBox"></param>
        private void Event_SetGotFocusSlag(TextBox textBox)
        {
            // Matching is by the text box's Name, so renaming those boxes in the view would leave
            // the flag at -1.
            if (textBox.Name.Equals("hours_text"))
            {
                GotFocusFlag = 0;
            }
            else if (textBox.Name.Equals("minutes_text"))
            {
                GotFocusFlag = 1;
            }
            else if (textBox.Name.Equals("seconds_text"))
            {
                GotFocusFlag = 2;
            }
            else
            {
                GotFocusFlag = -1;
            }
        }

        /// <summary>
        /// 滚轮 改变偏移时间的时分秒 0 时 1 分 2 秒
        /// </summary>
        /// <param name="e"></param>
        private void Event_MouseWheel(MouseWheelEventArgs e)
        {
            // Each branch wraps instead of clamping. Hours run 0 to 23, so "23" plus one notch
            // gives "00". Minutes and seconds run 0 to 59, so "00" minus one notch gives "59".
            // Text that does not parse is replaced by the stored magnitude. A Delta of 0 changes
            // nothing.
            int num;
            if (GotFocusFlag == 0)
            {
                //注意 变化的数 需要注意 值是byte类型
                if (e.Delta > 0)
                {
                    //文本框数据转换
                    if (int.TryParse(OffsetHour, out num))
                    {
                        num = num + 1;
                        if (num > 23)
                        {
                            num = 0;
                        }
                        OffsetHour = num.ToString("D2");
                        return;
                    }
                    //转换失败 用原始数据
                    OffsetHour = Math.Abs((sbyte)DigtalClock.Clock_OffsetHour).ToString("D2");
                }
                else if (e.Delta < 0)
                {
                    //文本框数据转换
                    if (int.TryParse(OffsetHour, out num))
                    {
                        num = num - 1;
                        if (num < 0)
                        {
                            num = 23;
                        }
                        OffsetHour = num.ToString("D2");
                        return;
                    }
                    //转换失败 用原始数据
                    OffsetHour = Math.Abs((sbyte)DigtalClock.Clock_OffsetHour).ToString("D2");
                }
            }
            else if (GotFocusFlag == 1)
            {
                //注意 变化的数 需要注意 值是byte类型
                if (e.Delta > 0)
                {
                    //文本框数据转换
                    if (int.TryParse(OffsetMinute, out num))
                    {
                        num = num + 1;
                        if (num > 59)
                        {
                            num = 0;
                        }
                        OffsetMinute = num.ToString("D2");
                        return;
                    }
                    //转换失败 用原始数据
                    OffsetMinute = Math.Abs((sbyte)DigtalClock.Clock_OffsetMinute).ToString("D2");
                }
                else if (e.Delta < 0)
                {
                    //文本框数据转换
                    if (int.TryParse(OffsetMinute, out num))
                    {
                        num = num - 1;
                        if (num < 0)
                        {
                            num = 59;
                        }
                        OffsetMinute = num.ToString("D2");
                        return;
                    }
                    //转换失败 用原始数据
                    OffsetMinute = Math.Abs((sbyte)DigtalClock.Clock_OffsetMinute).ToString("D2");
                }
            }
            else if (GotFocusFlag == 2)
            {
                if (e.Delta > 0)
                {
                    //文本框数据转换
                    if (int.TryParse(OffsetSecond, out num))
                    {
                        num = num + 1;
                        if (num > 59)
                        {
                            num = 0;
                        }
                        OffsetSecond = num.ToString("D2");
                        return;
                    }
                    //转换失败 用原始数据
                    OffsetSecond = Math.Abs((sbyte)DigtalClock.Clock_OffsetSecond).ToString("D2");
                }
                else if (e.Delta < 0)
                {
                    //文本框数据转换
                    if (int.TryParse(OffsetSecond, out num))
                    {
                        num = num - 1;
                        if (num < 0)
                        {
                            num = 59;
                        }
                        OffsetSecond = num.ToString("D2");
                        return;
                    }
                    //转换失败 用原始数据
                    OffsetSecond = Math.Abs((sbyte)DigtalClock.Clock_OffsetSecond).ToString("D2");
                }
            }
        }

        /// <summary>
        /// Flips the sign shown in the panel and negates all three stored offset parts, then sends
        /// the offset. Negation in byte arithmetic flips the sign: 5 becomes 251, read as -5, and
        /// 251 becomes 5.
        /// </summary>
        private void Event_AttributeChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (DigtalClock == null)
            {
                return;
            }
            // Any value other than "+" is treated as "-", so the toggle always produces "+" or
            // "-".
            if (OffsetAttribute.Equals("+"))
            {
                OffsetAttribute = "-";
            }
            else
            {
                OffsetAttribute = "+";
            }
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // Negating zero keeps it at zero, so an offset of 00:00:00 keeps its value and only
            // the shown sign changes.
            DigtalClock.Clock_OffsetHour = (byte)(-DigtalClock.Clock_OffsetHour);
            DigtalClock.Clock_OffsetMinute = (byte)(-DigtalClock.Clock_OffsetMinute);
            DigtalClock.Clock_OffsetSecond = (byte)(-DigtalClock.Clock_OffsetSecond);
            if (cache?.boxInfo.BoxState == (byte)EnumBoxState.在线)
            {
                if (!cache.PreEdition)
                {
                    var result = AuroraSDK.SetCurTempleteDigtalClockOffsetTimeService(cache?.boxInfo.ConKey, (byte)ScreenNumber.A, DigtalClock);
                    if (!result.Sign)
                    {
                        MessageBox.Error(result.ErrorMsg);
                    }
                }
                cache.SetBeenEdited(true);
            }
            // InitClock redraws the control with the new offset.
            myDigtalClockControl.InitClock();
            cache.SetDefault(DigtalClock.Clone());
            GotFocusFlag = -1;
        }

        /// <summary>
        /// Reads the three offset texts, clamps them, signs them with OffsetAttribute and stores
        /// them as bytes. It sends the offset to the device, rolls the model back if the device
        /// rejects it, and rewrites the texts as two-digit strings.
        /// </summary>
        public void Event_OffsetTimeChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (DigtalClock == null)
            {
                return;
            }
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            int i;
            // Hours are clamped to 0 through 24. Text that does not parse, such as "ab", falls
            // back to the stored magnitude.
            if (int.TryParse(OffsetHour, out i))
            {
                if (i > 24)
                {
                    i = 24;
                }
                if (i < 0)
                {
                    i = 0;
                }
            }
            else
            {
                i = Math.Abs((sbyte)DigtalClock.Clock_OffsetHour);
            }
            int j;
            // Minutes and seconds are clamped to 0 through 59, so "75" becomes 59.
            if (int.TryParse(OffsetMinute, out j))
            {
                if (j > 59)
                {
                    j = 59;
                }
                if (j < 0)
                {
                    j = 0;
                }
            }
            else
            {
                j = Math.Abs((sbyte)DigtalClock.Clock_OffsetMinute);
            }
            int k;
            if (int.TryParse(OffsetSecond, out k))
            {
                if (k > 59)
                {
                    k = 59;
                }
                if (k < 0)
                {
                    k = 0;
                }
            }
            else
            {
                k = Math.Abs((sbyte)DigtalClock.Clock_OffsetSecond);
            }
            // Raw byte values are kept so a rejected send can restore the model exactly.
            var oldHour = DigtalClock.Clock_OffsetHour;
            var oldMinute = DigtalClock.Clock_OffsetMinute;
            var oldSecond = DigtalClock.Clock_OffsetSecond;
            // With sign "-" and i = 5, (byte)(-5) stores 251, which Refresh later reads back as -5
            // through the sbyte cast.
            DigtalClock.Clock_OffsetHour = OffsetAttribute.Equals("+") ? (byte)i : (byte)(-i);
            DigtalClock.Clock_OffsetMinute = OffsetAttribute.Equals("+") ? (byte)j : (byte)(-j);
            DigtalClock.Clock_OffsetSecond = OffsetAttribute.Equals("+") ? (byte)k : (byte)(-k);
            if (cache?.boxInfo.BoxState == (byte)EnumBoxState.在线)
            {
                if (!cache.PreEdition)
                {
                    var result = AuroraSDK.SetCurTempleteDigtalClockOffsetTimeService(cache?.boxInfo.ConKey, (byte)ScreenNumber.A, DigtalClock);
                    // Only the model is restored. The SetDefault clone below captures whichever
                    // values remain.
                    if (!result.Sign)
                    {
                        DigtalClock.Clock_OffsetHour = oldHour;
                        DigtalClock.Clock_OffsetMinute = oldMinute;
                        DigtalClock.Clock_OffsetSecond = oldSecond;
                        MessageBox.Error(result.ErrorMsg);
                    }
                }
                cache.SetBeenEdited(true);
            }
            // Normalizes the shown text: "7" becomes "07" and "75" becomes "59".
            OffsetHour = i.ToString("D2");
            OffsetMinute = j.ToString("D2");
            OffsetSecond = k.ToString("D2");
            myDigtalClockControl.InitClock();
            cache.SetDefault(DigtalClock.Clone());
            GotFocusFlag = -1;
        }

        /// <summary>
        /// Applies a new width. JudgeWindowRect first rejects negative or out-of-canvas values.
        /// GetSuitableRect then sets height to 0.26 of the width and pulls the rectangle back
        /// inside the canvas. The control is resized, the name row and font are set, the size is
        /// sent to the device, and the snapshot is taken again.
        /// </summary>
        public void Event_PositionWidthChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (DigtalClock == null)
            {
                return;
            }
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // On failure, the bad field has already been restored from the snapshot. RefreshClock
            // pushes that value back into the bound text boxes.
            if (!JudgeWindowRect(DigtalClock))
            {
                RefreshClock();
                return;
            }
            //获取数字时钟当前位置
            Rect rect = new Rect(DigtalClock.ClockLeft, DigtalClock.ClockTop, DigtalClock.ClockWidth, DigtalClock.ClockHeight);
            //根据当前的比例以及UI容器的尺寸 给定一个能与UI场景 相适应的尺寸
            rect = GetSuitableRect(rect, 0.26);
            double sizescale = myDigtalClockControl.SizeScale;  //获取UI场景缩放比例,用来计算距离位置
            // Height is derived from width by GetSuitableRect, so a height typed directly does not
            // survive this handler.
            DigtalClock.ClockTop = (int)rect.Y;
            DigtalClock.ClockLeft = (int)rect.X;
            DigtalClock.ClockWidth = (int)rect.Width;
            DigtalClock.ClockHeight = (int)rect.Height;

            Thickness position = new Thickness(DigtalClock.ClockLeft * sizescale, DigtalClock.ClockTop * sizescale, 0, 0);
            myDigtalClockControl.Margin = position;
            myDigtalClockControl.Width = DigtalClock.ClockWidth * sizescale;
            myDigtalClockControl.Height = DigtalClock.ClockHeight * sizescale;

            var font = myDigtalClockControl.FontFamily;
            if (DigtalClock.ClockNameSwitch == (byte)0)
            {
                myDigtalClockControl.NameGridLength = new GridLength(0);
            }
            else
            {
                myDigtalClockControl.NameGridLength = new GridLength(0.15 * myDigtalClockControl.Height);
            }
            // The font is fitted into the name row. With a control height of 100 and a LineSpacing
            // of 1.2, 15 / 1.2 = 12.5, which becomes 12. A result of 0 leaves the previous font
            // size.
            int fontSize = (int)(0.15 * myDigtalClockControl.Height / font.LineSpacing);
            if (fontSize > 0)
            {
                myDigtalClockControl.FontSize = fontSize;
            }
            if (cache?.boxInfo.BoxState == (byte)EnumBoxState.在线)
            {
                if (!cache.PreEdition)
                {
                    // Position and size both go through the size service.
                    var rs = AuroraSDK.SetCurTempleteDigtalClockSize(cache?.boxInfo.ConKey, (byte)ScreenNumber.A, DigtalClock);
                    if (!rs.Sign)
                    {
                        MessageBox.Error(rs.ErrorMsg);
                    }
                }
                cache.SetBeenEdited(true);
            }
            // This refit rectangle becomes the new rollback baseline for JudgeWindowRect and the
            // name handler.
            OldDigtalClock = (DigtalClock)DigtalClock.Clone();
            GetUISelfAdaption(myDigtalClockControl);
            RefreshClock();
            // Notifies other listeners that an element moved or resized. The payload is an empty
            // string, and only the token identifies the event.
            Messenger.Default.Send<String>("", MessageToken.ElementSizeLocationChanged);
            myDigtalClockControl.InitClock();
        }
        private Rect GetRect(Rect real_rect)
        {
            return real_rect;
        }
        /// <summary>
        /// Same path as the width handler, but only left and top are written back from the fitted
        /// rectangle. Width and height in the model are left as they were.
        /// </summary>
        public void Event_PositionXChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (DigtalClock == null)
            {
                return;
            }
            // The bounds check runs before the cache lookup, so a rejected value never reaches the
            // device.
            if (!JudgeWindowRect(DigtalClock))
            {
                RefreshClock();
                return;
            }
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var ssis = cache.SysConfig.canvasInfo.GetRealSize();

            //获取数字时钟当前位置
            Rect rect = new Rect(DigtalClock.ClockLeft, DigtalClock.ClockTop, DigtalClock.ClockWidth, DigtalClock.ClockHeight);
            //根据当前的比例以及UI容器的尺寸 给定一个能与UI场景 相适应的尺寸
            rect = GetSuitableRect(rect, 0.26);

            // Even though only X changed, the fit may also move Y when the 0.26 height would cross
            // the bottom edge.
            DigtalClock.ClockTop = (int)rect.Y;
            DigtalClock.ClockLeft = (int)rect.X;
            double sizescale = myDigtalClockControl.SizeScale;  //获取UI场景缩放比例,用来计算距离位置
            Thickness position = new Thickness(DigtalClock.ClockLeft * sizescale, DigtalClock.ClockTop * sizescale, 0, 0);
            // Only the margin changes. The control's size stays as it was.
            myDigtalClockControl.Margin = position;

            if (cache?.boxInfo.BoxState == (byte)EnumBoxState.在线)
            {
                if (!cache.PreEdition)
                {
                    var rs = AuroraSDK.SetCurTempleteDigtalClockSize(cache?.boxInfo.ConKey, (byte)ScreenNumber.A, DigtalClock);
                    if (!rs.Sign)
                    {
                        MessageBox.Error(rs.ErrorMsg);
                    }
                }
                cache.SetBeenEdited(true);
            }
            OldDigtalClock = (DigtalClock)DigtalClock.Clone();
            GetUISelfAdaption(myDigtalClockControl);
            RefreshClock();
            Messenger.Default.Send<String>("", MessageToken.ElementSizeLocationChanged);
            myDigtalClockControl.InitClock();
        }

        /// <summary>
        /// Mirror of the X handler for a changed top edge. The fit may move X as well as Y, and the
        /// control's size is not touched.
        /// </summary>
        public void Event_PositionYChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (DigtalClock == null)
            {
                return;
            }
            if (!JudgeWindowRect(DigtalClock))
            {
                RefreshClock();
                return;
            }
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var ssis = cache.SysConfig.canvasInfo.GetRealSize();

            //获取数字时钟当前位置
            Rect rect = new Rect(DigtalClock.ClockLeft, DigtalClock.ClockTop, DigtalClock.ClockWidth, DigtalClock.ClockHeight);
            //根据当前的比例以及UI容器的尺寸 给定一个能与UI场景 相适应的尺寸
            rect = GetSuitableRect(rect, 0.26);

            // With a 1080-high canvas, a clock 104 high placed at top 1000 is moved up to 976.
            DigtalClock.ClockTop = (int)rect.Y;
            DigtalClock.ClockLeft = (int)rect.X;

            double sizescale = myDigtalClockControl.SizeScale;  //获取UI场景缩放比例,用来计算距离位置
            Thickness position = new Thickness(DigtalClock.ClockLeft * sizescale, DigtalClock.ClockTop * sizescale, 0, 0);
            myDigtalClockControl.Margin = position;

            if (cache?.boxInfo.BoxState == (byte)EnumBoxState.在线)
            {
                if (!cache.PreEdition)
                {
                    var rs = AuroraSDK.SetCurTempleteDigtalClockSize(cache?.boxInfo.ConKey, (byte)ScreenNumber.A, DigtalClock);
                    if (!rs.Sign)
                    {
                        MessageBox.Error(rs.ErrorMsg);
                    }
                }
                cache.SetBeenEdited(true);
            }
            OldDigtalClock = (DigtalClock)DigtalClock.Clone();
            GetUISelfAdaption(myDigtalClockControl);
            RefreshClock();
            Messenger.Default.Send<String>("", MessageToken.ElementSizeLocationChanged);
            myDigtalClockControl.InitClock();
        }

        /// <summary>
        /// Rebinds the same clock so the view re-reads its fields. Swicht is off during the swap,
        /// so handlers fired by that refresh do nothing.
        /// </summary>
        public void RefreshClock()
        {
            Swicht = false;
            var clock = DigtalClock;
            DigtalClock = null;
            DigtalClock = clock;
            Swicht = true;
        }
        /// <summary>
        /// 给定一个适合的Rect   传递的第一个参数是Width
        /// </summary>
        /// <param name="real_rect"></param>
        /// <param name="model"></param>
        /// <param name="isWidthMain"></param>
        /// <returns></returns>
        private Rect GetSuitableRect(Rect real_rect, double model, bool isWidthMain = true)
        {
            // Fits the rectangle to the device canvas while keeping height equal to width times
            // model. Width is clamped to the canvas, X is pulled left, height is clamped, and Y is
            // pulled up. A height clamp that makes the width too large recurses with width as the
            // main dimension.
            var ssi = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP).SysConfig.canvasInfo.GetRealSize();

            // isWidthMain is true by default, and every caller here uses that default.
            if (isWidthMain)
            {
                real_rect.Height = real_rect.Width * model;
            }
            else
            {
                real_rect.Width = real_rect.Height / model;
            }
            // On a 1920-wide canvas, a width of 5000 becomes 1920, giving a height of 499.2.
            if (real_rect.Width > ssi.Width)
            {
                real_rect.Width = ssi.Width;
                real_rect.Height = real_rect.Width * model;
            }
            // With X = 1700 and width 400, the right edge is at 2100, so X moves to 1520.
            if (real_rect.Width + real_rect.X > ssi.Width)
            {
                real_rect.X = ssi.Width - real_rect.Width;
                real_rect.Height = real_rect.Width * model;
            }

            // Height over the canvas sets height to the canvas height and width to height / model.
            // A width that overflows again is refit from that width.
            if (real_rect.Height > ssi.Height)
            {
                real_rect.Height = ssi.Height;
                real_rect.Width = real_rect.Height / model;
                if (real_rect.Width > ssi.Width || real_rect.Width + real_rect.X > ssi.Width)
                {
                    real_rect = GetSuitableRect(real_rect, model);
                }

            }
            // Continuing the example with Y = 1050 and height 104 on a 1080-high canvas: the
            // bottom is at 1154, so Y becomes 976. Width is recomputed as 104 / 0.26 = 400, which
            // fits.
            if (real_rect.Height + real_rect.Y > ssi.Height)
            {
                real_rect.Y = ssi.Height - real_rect.Height;
                real_rect.Width = real_rect.Height / model;
                if (real_rect.Width > ssi.Width || real_rect.Width + real_rect.X > ssi.Width)
                {
                    real_rect = GetSuitableRect(real_rect, model);
                }

            }

            // Values are still doubles here. Callers truncate them to int when storing.
            return real_rect;
        }

        /// <summary>
        /// 该方法用于实现UI自适应屏幕
        /// </summary>
        /// <param name="obj"></param>
        public void GetUISelfAdaption(object obj)
        {
            // Swaps the control's preview image by element type and current width. The width bands
            // are up to 125, above 125 to 400, above 400 to 800, and above 800. A MyWindowControl,
            // or any other type, is left unchanged.
            if (!(obj is MyWindowControl))
            {
                if (obj is MyAnalogClockControl)
                {
                    MyAnalogClockControl MAC = obj as MyAnalogClockControl;
                    // Analog clocks pick between two image sets. One is for the Dial style and the
                    // other for every other style.
                    if (MAC.Width <= 125)
                    {
                        //判断指针和表盘样式
                        if (MAC.CurAnaLogInfo.ClockStyle != (byte)EnumAnalogClockShowType.Dial)
                        {
                            MAC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4-01-125x115.jpg", UriKind.RelativeOrAbsolute));
                            Console.WriteLine("125图片替换");
                        }
                        else
                        {
                            MAC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4 (1)125x115.jpg", UriKind.RelativeOrAbsolute));
                        }

                        return;
                    }
                    if (MAC.Width > 125 && MAC.Width <= 400)
                    {
                        if (MAC.CurAnaLogInfo.ClockStyle != (byte)EnumAnalogClockShowType.Dial)
                        {
                            MAC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4-02-250x230.jpg", UriKind.RelativeOrAbsolute));
                            Console.WriteLine("250图片替换");
                        }
                        else
                        {
                            MAC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4 (2)250x230.jpg", UriKind.RelativeOrAbsolute));
                        }
                        return;
                    }
                    if (MAC.Width > 400 && MAC.Width <= 800)
                    {
                        if (MAC.CurAnaLogInfo.ClockStyle != (byte)EnumAnalogClockShowType.Dial)
                        {
                            MAC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4-03-500x460.jpg", UriKind.RelativeOrAbsolute));
                            Console.WriteLine("500图片替换");
                        }
                        else
                        {
                            MAC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4 (3)500x460.jpg", UriKind.RelativeOrAbsolute));
                        }
                        return;
                    }
                    if (MAC.Width > 800)
                    {
                        if (MAC.CurAnaLogInfo.ClockStyle != (byte)EnumAnalogClockShowType.Dial)
                        {
                            MAC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4-04-1000x920.jpg", UriKind.RelativeOrAbsolute));
                            Console.WriteLine("1000图片替换");
                        }
                        else
                        {
                            MAC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4(4)-1000x920.jpg", UriKind.RelativeOrAbsolute));
                        }
                        return;
                    }
                }
                else if (obj is MyDigtalClockControl)
                {
                    // Digital controls are split by the type of their Tag: a DigtalClock or a
                    // CountdownClock.
                    MyDigtalClockControl MDC = obj as MyDigtalClockControl;
                    if (MDC.Tag is DigtalClock)
                    {
                        DigtalClock dc = MDC.Tag as DigtalClock;
                        // For a DigtalClock, the image depends on ClockMode and the width band. A
                        // mode other than YMD_HMS or YMD leaves the image unchanged.
                        if (dc.ClockMode == (byte)EnumDigtalClockShowType.YMD_HMS && MDC.Width <= 125)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-01-125x57.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (dc.ClockMode == (byte)EnumDigtalClockShowType.YMD_HMS && MDC.Width > 125 && MDC.Width <= 400)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-02-250x115.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (dc.ClockMode == (byte)EnumDigtalClockShowType.YMD_HMS && MDC.Width > 400 && MDC.Width <= 800)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-03-500x230.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (dc.ClockMode == (byte)EnumDigtalClockShowType.YMD_HMS && MDC.Width > 800)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-04-1000x460.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        // YMD clocks use a separate image set across the same four width bands.
                        if (dc.ClockMode == (byte)EnumDigtalClockShowType.YMD && MDC.Width <= 125)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-01-125x57.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (dc.ClockMode == (byte)EnumDigtalClockShowType.YMD && MDC.Width > 125 && MDC.Width <= 400)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-02-250x115.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (dc.ClockMode == (byte)EnumDigtalClockShowType.YMD && MDC.Width > 400 && MDC.Width <= 800)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-03-500x230.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (dc.ClockMode == (byte)EnumDigtalClockShowType.YMD && MDC.Width > 800)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-04-1000x460.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                    }
                    else if (MDC.Tag is CountdownClock)
                    {
                        // Countdown clocks use one image set chosen only by width.
                        if (MDC.Width <= 125)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-01-125x27.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (MDC.Width > 125 && MDC.Width <= 400)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-02-250x115.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (MDC.Width > 400 && MDC.Width <= 800)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-03-500x230.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                        if (MDC.Width > 800)
                        {
                            MDC.ImageSources = new BitmapImage(new Uri(@"pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-04-1000x460.jpg", UriKind.RelativeOrAbsolute));
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 判断位置X,Y 宽度 长度是否小于0
        /// </summary>
        /// <param name="clock"></param>
        private bool JudgeWindowRect(DigtalClock clock)
        {
            // Checks the model against the device canvas: left must lie within 0 and the canvas
            // width, top within 0 and the canvas height, and width and height must be
            // non-negative. Only the first failing field is restored from OldDigtalClock before
            // returning false.
            var cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var ssis = cache.SysConfig.canvasInfo.GetRealSize();
            // Left equal to the canvas width still passes. GetSuitableRect later pulls such a
            // clock back inside.
            if (clock.ClockLeft < 0 || clock.ClockLeft > ssis.Width)
            {
                clock.ClockLeft = OldDigtalClock.ClockLeft;
                return false;
            }
            if (clock.ClockTop < 0 || clock.ClockTop > ssis.Height)
            {
                clock.ClockTop = OldDigtalClock.ClockTop;
                return false;
            }
            // A width or height of zero passes this check.
            if (clock.ClockWidth < 0)
            {
                clock.ClockWidth = OldDigtalClock.ClockWidth;
                return false;
            }
            if (clock.ClockHeight < 0)
            {
                clock.ClockHeight = OldDigtalClock.ClockHeight;
                return false;
            }
            return true;
        }

    }
}
