/*
 * Backs the property panel for a countdown clock element placed on the layout canvas. It uses MVVM
 * Light: Refresh binds the view model to a MyDigtalClockControl, whose Tag holds the
 * CountdownClock being edited, and keeps a clone of it in OldCountDownClock. The view's commands
 * (name, name switch, target time, width, X, Y, mouse wheel, focus) change that clock in place.
 * When the box for the current device is connected and not in PreEdition, each change is pushed to
 * it through an SDK call; the box cache is then marked edited and the on-screen control is
 * resized, renamed or redrawn. The Swicht flag holds the handlers off while the code itself
 * rewrites properties, and Refresh must run before any handler does real work.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.Temp;
using RENVATEC.HDControl.Controls;
using System;
using System.Data;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    /// <summary>
    /// Edits one countdown clock at a time; the clock and its control both come from Refresh, and
    /// Init drops them again.
    /// </summary>
    public class MyCdownPropertyViewModel : ViewModelBase
    {
        /// <summary>
        /// The control being edited, set by Refresh and cleared by Init; the handlers write its
        /// margin, size, font, name row and name into it.
        /// </summary>
        private RENVATEC.AuroraV5.MyUserControl.Temp.MyDigtalClockControl myDigtalClockControl;
        private RENVATEC.Aurora.Core.Entity.CountdownClock countdownClock;
        /// <summary>
        /// This is the same object as the control's Tag, so in-place edits change what the control
        /// holds. Set raises PropertyChanged only when the reference changes, which is why
        /// RefreshClock sets it to null and back.
        /// </summary>
        public RENVATEC.Aurora.Core.Entity.CountdownClock CountdownClock{
          get 
            { 
              return countdownClock; 
            }
            set
            {
                Set(ref countdownClock, value);
            }
        }
        private bool _LockProperty;
        /// <summary>
        /// Set by Refresh to the inverse of the box cache's TempleteLock, so it is true when the
        /// template is not locked.
        /// </summary>
        public bool LockProperty
        {
            get
            {
                return _LockProperty;
            }
            set
            {
                Set(ref _LockProperty, value);
            }
        }

        /// <summary>
        /// Starts as DateTime.Now until Refresh overwrites it; GetCountdownClock takes only its
        /// year, month and day, while the time of day comes from the Hour, Minute and Second
        /// strings.
        /// </summary>
        private System.DateTime _EndTime =DateTime.Now;

        private int _Year;
        public int Year
        {
            get
            {
                return _Year;
            }
            set
            {
                Set(ref _Year, value);
            }
        }

        private int _Month;
        public int Month
        {
            get
            {
                return _Month;
            }
            set
            {
                Set(ref _Month, value);
            }
        }

        private int _Day;
        public int Day
        {
            get
            {
                return _Day;
            }
            set
            {
                Set(ref _Day, value);
            }
        }

        /// <summary>
        /// Date source for the target time; GetCountdownClock rewrites it after clamping so it
        /// always matches the stored clock.
        /// </summary>
        public DateTime EndTime
        {
            get
            {
                return _EndTime;
            }
            set
            {
                Set(ref _EndTime, value);
            }
        }

        private string _Hour;
        /// <summary>
        /// Held as text because the box may contain anything typed; every reader uses int.TryParse
        /// and falls back to the clock's stored value when parsing fails.
        /// </summary>
        public string Hour
        {
            get
            {
                return _Hour;
            }
            set
            {
                Set(ref _Hour, value);
            }
        }

        private string _Minute;
        /// <summary>
        /// Same text handling as Hour; the mouse wheel wraps it within 0 to 59, and
        /// GetCountdownClock clamps it.
        /// </summary>
        public string Minute
        {
            get
            {
                return _Minute;
            }
            set
            {
                Set(ref _Minute, value);
            }
        }

        private string _Second;
        /// <summary>
        /// Same text handling as Minute, with the same 0 to 59 wrap on the wheel and clamp on
        /// apply.
        /// </summary>
        public string Second
        {
            get
            {
                return _Second;
            }
            set
            {
                Set(ref _Second, value);
            }
        }

        /// <summary>
        /// The name command receives the TextBox itself, so the handler can read its text and
        /// DataContext and roll both back.
        /// </summary>
        public RelayCommand<TextBox> Rc_NameChangedCommand { get; set; }
        public RelayCommand Rc_NameSwitchCommand{get;set;}
        public RelayCommand Rc_TargetTimeChangedCommand{get;set;}
        public RelayCommand Rc_WidthChangedCommand{get;set;}
        public RelayCommand Rc_XChangedCommand{get;set;}
        public RelayCommand Rc_YChangedCommand{get;set;}
        /// <summary>
        /// Receives the raw wheel event args; only the sign of Delta is used.
        /// </summary>
        public RelayCommand<MouseWheelEventArgs> Rc_MouseWheelCommand { get; set; }

        /// <summary>
        /// Records which time or date box has focus, so the wheel knows which field to step.
        /// </summary>
        public RelayCommand<TextBox> Rc_GotFocusCommand { get; set; }

        /// <summary>
        /// Routed to the same handler as Rc_TargetTimeChangedCommand, so a date pick and a time
        /// edit apply the target time the same way.
        /// </summary>
        public RelayCommand SelectedDateChangedCommand { get; set; }

        /// <summary>
        /// -1 means no tracked box; 0 to 2 are hour, minute and second, and 3 to 5 are year, month
        /// and day. Event_MouseWheel acts only on 0 to 2.
        /// </summary>
        private int GotFocusFlag = -1;

        /// <summary>
        /// Each edit handler returns at once while this is false. Refresh, Init and RefreshClock
        /// clear it around their own property writes, so the change events those writes cause are
        /// not treated as user edits.
        /// </summary>
        public bool Swicht = true;

        /// <summary>
        /// Wires every command to its handler; two commands share Event_TargetTimeChanged.
        /// </summary>
        public MyCdownPropertyViewModel()
        {
            this.Rc_NameChangedCommand = new RelayCommand<TextBox>(Event_NameChanged);
            this.Rc_NameSwitchCommand = new RelayCommand(Event_NameSwitchChanged);
            this.Rc_TargetTimeChangedCommand = new RelayCommand(Event_TargetTimeChanged);
            this.SelectedDateChangedCommand = new RelayCommand(this.Event_TargetTimeChanged);
            this.Rc_WidthChangedCommand = new RelayCommand(Event_PositionWidthChanged);
            this.Rc_XChangedCommand = new RelayCommand(Event_PositionXChanged);
            this.Rc_YChangedCommand = new RelayCommand(Event_PositionYChanged);
            this.Rc_MouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(Event_MouseWheel);
            Rc_GotFocusCommand = new RelayCommand<TextBox>(Event_SetGotFocusSlag);
        }

       

        /// <summary>
        /// Detaches the panel. Afterwards every edit handler stops at its null-CountdownClock check
        /// until Refresh runs again.
        /// </summary>
        public void Init()
        {
            
            Swicht = false;
            myDigtalClockControl = null;
            CountdownClock = null;
            GotFocusFlag = -1;
            Swicht = true;
              
        }

        /// <summary>
        /// Precondition: clockControl.Tag must be a CountdownClock. The as-cast otherwise gives
        /// null, and the Clone call below then throws. The box cache for the current device must
        /// also exist.
        /// </summary>
        public void Refresh(MyDigtalClockControl clockControl)
        {
            Swicht = false;
            SysBoxInfoCache boxinfoCache= PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // The lock flag is read fresh on every selection, so a lock change on the box shows up
            // the next time an element is selected.
            LockProperty = !(boxinfoCache.TempleteLock);
            CountdownClock clock=clockControl.Tag as CountdownClock;
            myDigtalClockControl = clockControl;
            // Clearing first makes Set see a change even when the same clock is selected again, so
            // bindings always reread its fields.
            CountdownClock = null;
            CountdownClock = clock;
            // Snapshot used to roll back a rejected name and invalid position or size fields. The
            // size and position handlers renew it after each accepted change.
            OldCountDownClock = (CountdownClock)CountdownClock.Clone();
            GotFocusFlag = -1;
            // The DateTime constructor throws ArgumentOutOfRangeException if the stored fields do
            // not form a valid date and time.
            EndTime = new DateTime(CountdownClock.ClockYear,CountdownClock.ClockMonth,CountdownClock.ClockDay,CountdownClock.ClockHour,CountdownClock.ClockMinute,CountdownClock.ClockSecond);

            // D2 pads to two digits, e.g. 7 becomes "07", so the boxes show fixed-width values.
            Hour = CountdownClock.ClockHour.ToString("D2");
            Minute = CountdownClock.ClockMinute.ToString("D2");
            Second = CountdownClock.ClockSecond.ToString("D2");
          
            this.Swicht = true;
        }

        /// <summary>
        /// This method does not copy textBox.Text into the clock. It sends and displays whatever
        /// ClockName already holds, and rewrites ClockName only when rolling back to the snapshot.
        /// </summary>
        public void Event_NameChanged(TextBox textBox)
        {
            if (!Swicht)
            {
                return;
            }
            // Without a selected clock there is nothing to send or roll back.
            if (this.CountdownClock == null)
            {
                return;
            }
            // A blank or whitespace-only name is rejected, and both the text box and the clock get
            // the snapshot's name back.
            if (textBox.Text.Trim() == "")
            {
                // The rollback reaches the view model through the box's DataContext and is skipped
                // if that is not a MyCdownPropertyViewModel.
                MyCdownPropertyViewModel dataContext = textBox.DataContext as MyCdownPropertyViewModel;
                if (dataContext != null)
                {
                    textBox.Text = dataContext.OldCountDownClock.ClockName;
                    dataContext.CountdownClock.ClockName = dataContext.OldCountDownClock.ClockName;
                }
            }
            else if (Encoding.UTF8.GetBytes(textBox.Text.Trim()).Length <= 48)
            {
                // The 48-byte limit counts UTF-8 bytes, not characters: 48 ASCII letters pass, and
                // 16 three-byte CJK characters (48 bytes) pass, but 17 (51 bytes) do not.
                SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                // The null-conditional makes a missing cache compare unequal to Connected, so
                // nothing is sent and nothing is marked edited.
                if (boxInfoCache?.boxInfo.BoxState == (int)BoxState.Connected)
                {
                    // In PreEdition the device call is skipped, but the cache is still marked
                    // edited below.
                    if (!boxInfoCache.PreEdition)
                    {
                        ReMsgInfo msgInfo = AuroraSDK.SetCurTempleteCountdownClockNameService(boxInfoCache?.boxInfo.ConKey, 0, this.CountdownClock);
                        if (!msgInfo.Sign)
                        {
                            // A failed send only shows the error; the local name stays changed.
                            MessageBox.Error(msgInfo.ErrorMsg, null);
                        }
                    }
                    boxInfoCache.SetBeenEdited(true);
                }
                // The control is updated whether or not the box was connected, so the canvas
                // preview always shows the current name.
                this.myDigtalClockControl.ClockName = this.CountdownClock.ClockName;
            }
            else
            {
                // Over-length names fall through to here and are rolled back exactly like blank
                // ones.
                MyCdownPropertyViewModel viewModel = textBox.DataContext as MyCdownPropertyViewModel;
                if (viewModel != null)
                {
                    textBox.Text = viewModel.OldCountDownClock.ClockName;
                    viewModel.CountdownClock.ClockName = viewModel.OldCountDownClock.ClockName;
                }
            }
        }

        /// <summary>
        /// Sends the whole clock through the name service, so the switch value travels with the
        /// name. It then shows or hides the name row and redraws the control.
        /// </summary>
        public void Event_NameSwitchChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (this.CountdownClock == null)
            {
                return;
            }
            // Same connected and PreEdition gating as the name change.
            SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxInfoCache?.boxInfo.BoxState == (int)BoxState.Connected)
            {
                if (!boxInfoCache.PreEdition)
                {
                    ReMsgInfo msgInfo = AuroraSDK.SetCurTempleteCountdownClockNameService(boxInfoCache?.boxInfo.ConKey, 0, this.CountdownClock);
                    if (!msgInfo.Sign)
                    {
                        MessageBox.Error(msgInfo.ErrorMsg, null);
                    }
                }
                boxInfoCache.SetBeenEdited(true);
            }
            // A switch value of 0 collapses the name row to zero height; any other value gives it
            // 15% of the control height, e.g. a height of 200 gives 30.
            if (this.CountdownClock.ClockNameSwitch == 0)
            {
                this.myDigtalClockControl.NameGridLength = new GridLength(0.0);
            }
            else
            {
                this.myDigtalClockControl.NameGridLength = new GridLength(0.15 * this.myDigtalClockControl.Height);
            }
            // Redraws after the row height change so the new layout takes effect.
            this.myDigtalClockControl.InitClock();
            // Passes a Clone rather than the live clock, so later edits to CountdownClock do not
            // touch what SetDefault received.
            boxInfoCache.SetDefault(this.CountdownClock.Clone());
        }

        /// <summary>
        /// Matches the box's x:Name exactly (case-sensitive); any other box resets the flag to -1,
        /// so the wheel does nothing.
        /// </summary>
        private void Event_SetGotFocusSlag(TextBox textBox)
        {
            if (textBox.Name.Equals("hours_text"))
                GotFocusFlag = 0;
            else if (textBox.Name.Equals("minutes_text"))
                GotFocusFlag = 1;
            else if (textBox.Name.Equals("seconds_text"))
                GotFocusFlag = 2;
            else if (textBox.Name.Equals("year_text"))
                GotFocusFlag = 3;
            else if (textBox.Name.Equals("month_text"))
                GotFocusFlag = 4;
            else if (textBox.Name.Equals("day_text"))
                GotFocusFlag = 5;
            else
                GotFocusFlag = -1;
        }

        /// <summary>
        /// Only changes the Hour, Minute or Second text; the clock itself is updated only when
        /// Event_TargetTimeChanged runs. A Delta of 0 changes nothing, and a flag outside 0 to 2 is
        /// ignored.
        /// </summary>
        private void Event_MouseWheel(MouseWheelEventArgs e)
        {
          
            int result;         
            // Hours wrap: scrolling up from "23" gives "00", and scrolling down from "00" gives
            // "23".
            if (GotFocusFlag == 0)
            {
                if (e.Delta > 0)
                {
                    if(int.TryParse(Hour,out result))
                    {
                        result++;
                        if (result > 23)
                        {
                            result = 0;                           
                        }
                        Hour = result.ToString("D2");
                    }
                    else
                    {
                        // Unparsable text is replaced with the stored hour instead of being
                        // stepped. This reads CountdownClock, so it expects Refresh to have run.
                        Hour = CountdownClock.ClockHour.ToString("D2");
                    }
                }
                else if (e.Delta < 0)
                {
                    if (int.TryParse(Hour, out result))
                    {
                        result--;
                        if (result < 0)
                        {
                            result = 23;
                        }
                        Hour = result.ToString("D2");
                    }
                    else
                    {
                        Hour = CountdownClock.ClockHour.ToString("D2");
                    }
                }
            }
            else if (GotFocusFlag == 1)
            {
                // Minutes wrap between 59 and 00 the same way, e.g. up from "59" gives "00".
                if (e.Delta > 0)
                {
                    if(int.TryParse(Minute,out result))
                    {
                        result++;
                        if (result > 59)
                        {
                            result = 0;                         
                        }
                        Minute = result.ToString("D2");
                    }
                    else
                    {
                        Minute = CountdownClock.ClockMinute.ToString("D2");
                    }
                }
                else if (e.Delta < 0)
                {
                    if (int.TryParse(Minute, out result))
                    {
                        result--;
                        if (result < 0)
                        {
                            result = 59;
                        }
                        Minute = result.ToString("D2");
                    }
                    else
                    {
                        Minute = CountdownClock.ClockMinute.ToString("D2");
                    }
                }
            }
            else if (GotFocusFlag == 2)
            {
                // Seconds use the same 0 to 59 wrap as minutes.
                if (e.Delta > 0)
                {
                    if (int.TryParse(Second, out result))
                    {
                        result++;
                        if (result > 59)
                        {
                            result = 0;                          
                        }
                        Second = result.ToString("D2");
                    }
                    else
                    {
                        Second = CountdownClock.ClockSecond.ToString("D2");
                    }
                }
                else if (e.Delta < 0)
                {
                    if (int.TryParse(Second, out result))
                    {
                        result--;
                        if (result < 0)
                        {
                            result = 59;
                        }
                        Second = result.ToString("D2");
                    }
                    else
                    {
                        Second = CountdownClock.ClockSecond.ToString("D2");
                    }
                }
            }
            
        }

        /// <summary>
        /// Applies the edited date and time to the clock, sends the target time to the box, then
        /// re-notifies the bindings and redraws the control.
        /// </summary>
        public void Event_TargetTimeChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (this.CountdownClock == null)
            {
                return;
            }
            // GetCountdownClock returns the same object it was given, so this assignment raises no
            // PropertyChanged; RefreshClock below is what refreshes the bindings.
            this.CountdownClock = GetCountdownClock(this.CountdownClock);          
            // The cache is read after clamping, so the values sent are the corrected ones.
            SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxInfoCache?.boxInfo.BoxState == (int)BoxState.Connected)
            {
                if (!boxInfoCache.PreEdition)
                {
                    ReMsgInfo msgInfo = AuroraSDK.SetCurTempleteCountdownClockTargetTimeService(boxInfoCache?.boxInfo.ConKey, 0, this.CountdownClock);
                    if (!msgInfo.Sign)
                    {
                        MessageBox.Error(msgInfo.ErrorMsg, null);
                    }
                }
                boxInfoCache.SetBeenEdited(true);
            }
            // Re-notifies the bindings so the panel shows any values that clamping changed.
            this.RefreshClock();
            this.myDigtalClockControl.InitClock();
            // Stores a Clone of the applied clock through SetDefault, as in the name switch
            // handler.
            boxInfoCache.SetDefault(this.CountdownClock.Clone());

            //每次操作完 都确保 点击了下拉框之后 再次继续修改 所以默认为-1
            GotFocusFlag = -1;


        }

        /// <summary>
        /// Mutates and returns the clock it is given. The date comes from EndTime, and hour, minute
        /// and second are parsed from the text fields and clamped rather than wrapped, e.g. "30"
        /// hours becomes 23. Unparsable text is reset to the clock's current value. The result is
        /// then held within 100 hours of the box's system time, and EndTime and the three strings
        /// are rewritten to match.
        /// </summary>
        private CountdownClock GetCountdownClock(CountdownClock clock)
        {
            DateTime dt;
            int result;
          
            dt = DateTime.Now;
            // Only the date part of EndTime is used; its time of day is ignored.
            clock.ClockYear = EndTime.Year;
            clock.ClockMonth = EndTime.Month;
            clock.ClockDay = EndTime.Day;
            

            // int.TryParse accepts a leading sign, so "-5" parses and is raised to 0 by the lower
            // bound below.
            if (int.TryParse(Hour, out result))
            {
                clock.ClockHour = result;
                if (clock.ClockHour > 23)
                {
                    clock.ClockHour = 23;
                    Hour = clock.ClockHour.ToString("D2");
                }
                if (clock.ClockHour < 0)
                {
                    clock.ClockHour = 0;
                    Hour = clock.ClockHour.ToString("D2");
                }
            }
            else
            {
                // When parsing fails, the clock keeps its previous hour and the text is put back
                // to match it.
                Hour = clock.ClockHour.ToString("D2");
            }

            if (int.TryParse(Minute, out result))
            {
                clock.ClockMinute = result;
                if (clock.ClockMinute > 59)
                {
                    clock.ClockMinute = 59;
                    Minute = clock.ClockMinute.ToString("D2");
                }
                if (clock.ClockMinute < 0)
                {
                    clock.ClockMinute = 0;
                    Minute = clock.ClockMinute.ToString("D2");
                }

            }
            else
            {
                Minute = clock.ClockMinute.ToString("D2");
            }
           

            if (int.TryParse(Second, out result))
            {
                clock.ClockSecond = result;
                if (clock.ClockSecond > 59)
                {
                    clock.ClockSecond = 59;
                    Second = clock.ClockSecond.ToString("D2");
                }

                if (clock.ClockSecond < 0)
                {
                    clock.ClockSecond = 0;
                    Second = clock.ClockSecond.ToString("D2");
                }
            }
            else
            {
                Second = clock.ClockSecond.ToString("D2");
            }

            dt = new System.DateTime(clock.ClockYear, clock.ClockMonth, clock.ClockDay, clock.ClockHour, clock.ClockMinute, clock.ClockSecond);
            // A gap of 100 hours or more either way from the box clock is replaced by box time
            // plus 99:59:59. Because Math.Abs is used, a target 120 hours in the past also becomes
            // 99:59:59 ahead.
            if (Math.Abs((dt - PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP).SysConfig.BoxSysTime).TotalHours) >= 100)
            {
                dt = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP).SysConfig.BoxSysTime.AddHours(99);
                dt = dt.AddMinutes(59);
                dt = dt.AddSeconds(59);
            }

            // The clock's fields are copied back from dt, since the 100-hour limit may have moved
            // the date as well as the time.
            clock.ClockYear = dt.Year;
            clock.ClockMonth = dt.Month;
            clock.ClockDay = dt.Day;
            clock.ClockHour = dt.Hour;
            clock.ClockMinute = dt.Minute;
            clock.ClockSecond = dt.Second;

            // EndTime and the text fields are resynced so the panel shows exactly what was stored.
            EndTime = new DateTime(clock.ClockYear, clock.ClockMonth, clock.ClockDay, clock.ClockHour, clock.ClockMinute, clock.ClockSecond);
            Hour = clock.ClockHour.ToString("D2");
            Minute = clock.ClockMinute.ToString("D2");
            Second = clock.ClockSecond.ToString("D2");

            return clock;
        }

        /// <summary>
        /// Snapshot of the last accepted state. JudgeWindowRect and the name handlers restore
        /// single fields from it, so it must be set by Refresh before either runs.
        /// </summary>
        CountdownClock OldCountDownClock;
        /// <summary>
        /// A failed bounds check restores the bad field and only refreshes the panel. Otherwise the
        /// rectangle is fitted to the canvas with a fixed height-to-width ratio of 0.26, scaled
        /// onto the control, sent to the box, snapshotted and broadcast.
        /// </summary>
        public void Event_PositionWidthChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (this.CountdownClock == null)
            {
                return;
            }
            // JudgeWindowRect has already put the offending field back; RefreshClock makes the
            // panel show the restored value.
            if (!this.JudgeWindowRect(this.CountdownClock))
            {
                this.RefreshClock();
            }
            else
            {
                Rect rc_realSize = new Rect(this.CountdownClock.ClockLeft, this.CountdownClock.ClockTop, this.CountdownClock.ClockWidth, this.CountdownClock.ClockHeight);
                // With width as the main side, a width of 500 gives a height of 130 (500 × 0.26)
                // before any canvas fitting.
                rc_realSize = this.GetSuitableRect(rc_realSize, 0.26, true);
                // SizeScale converts canvas units to screen units; with k = 0.5, a clock at left
                // 100 and width 500 gets a margin of 50 and a width of 250.
                double k = this.myDigtalClockControl.SizeScale;
                this.CountdownClock.ClockTop = (int)rc_realSize.Y;
                this.CountdownClock.ClockLeft = (int)rc_realSize.X;
                this.CountdownClock.ClockWidth = (int)rc_realSize.Width;
                this.CountdownClock.ClockHeight = (int)rc_realSize.Height;
                // The clock is placed by its top-left margin alone; the right and bottom margins
                // stay 0.
                Thickness thickness = new Thickness((this.CountdownClock.ClockLeft * k), (this.CountdownClock.ClockTop * k), 0.0, 0.0);
                this.myDigtalClockControl.Margin = thickness;
                this.myDigtalClockControl.Width = this.CountdownClock.ClockWidth * k;
                this.myDigtalClockControl.Height = (this.CountdownClock.ClockHeight * k);
                if (this.CountdownClock.ClockNameSwitch == 0)
                {
                    this.myDigtalClockControl.NameGridLength = new GridLength(0.0);
                }
                else
                {
                    this.myDigtalClockControl.NameGridLength = new GridLength(0.15 * this.myDigtalClockControl.Height);
                }

                FontFamily ff = myDigtalClockControl.FontFamily;
                // Font size is 15% of the control height divided by the font's LineSpacing,
                // truncated to an int. For example, a height of 65 and a LineSpacing of 1.2 give
                // 9.75 / 1.2 = 8.125, so 8; a result of 0 leaves the font unchanged.
                int fontSize = (int)(0.15* this.myDigtalClockControl.Height / ff.LineSpacing);
                if (fontSize > 0)
                {
                    this.myDigtalClockControl.FontSize = fontSize;
                }
                SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                if (boxInfoCache?.boxInfo.BoxState == (int)BoxState.Connected)
                {
                    if (!boxInfoCache.PreEdition)
                    {
                        ReMsgInfo msgInfo = AuroraSDK.SetCurTempleteCountdownClockSize(boxInfoCache?.boxInfo.ConKey, 0, this.CountdownClock);
                        if (!msgInfo.Sign)
                        {
                            MessageBox.Error(msgInfo.ErrorMsg, null);
                        }
                    }
                    boxInfoCache.SetBeenEdited(true);
                }
                // The accepted geometry becomes the new rollback point for later edits.
                OldCountDownClock = (CountdownClock)CountdownClock.Clone();
                // Chooses the preview image that matches the new control width.
                this.GetUISelfAdaption(this.myDigtalClockControl);
                this.RefreshClock();
                // Broadcasts an empty string under the ElementSizeLocationChanged token to
                // whichever recipients are registered for it.
                Messenger.Default.Send<string>("", MessageToken.ElementSizeLocationChanged);
                this.myDigtalClockControl.InitClock();
            }
          
        }
        /// <summary>
        /// Plain ToString with no padding, so 7 gives "7", unlike the D2 form used for the time
        /// boxes.
        /// </summary>
        private string GetTimeStr(int time)
        {
            return time.ToString();
        }
        /// <summary>
        /// Same flow as the width handler, but only the fitted X and Y are written back. For
        /// example, on a 1920-wide canvas, a 500-wide clock at left 1600 is moved to 1420, while
        /// its stored width and height stay as they were.
        /// </summary>
        public void Event_PositionXChanged()
        {
            if (!Swicht)
            {
                return;
            }
            if (this.CountdownClock == null)
            {
                return;
            }

            // An out-of-range left or top, or a negative size, is rolled back one field at a time
            // by JudgeWindowRect.
            if (!this.JudgeWindowRect(this.CountdownClock))
            {
                this.RefreshClock();
            }
            else
            {
                SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);               
                System.Drawing.Size rc_realSize = boxInfoCache.SysConfig.canvasInfo.GetRealSize();
                Rect rc_realRect = new Rect(this.CountdownClock.ClockLeft, this.CountdownClock.ClockTop, this.CountdownClock.ClockWidth, this.CountdownClock.ClockHeight);
                // The fit uses a height of width × 0.26, so the Y clamp assumes that height rather
                // than the stored one.
                rc_realRect = this.GetSuitableRect(rc_realRect, 0.26, true);
                // Only the position changes here; width, height, font and name row are left as
                // they were.
                this.CountdownClock.ClockTop = (int)rc_realRect.Y;
                this.CountdownClock.ClockLeft = (int)rc_realRect.X;
                double sizescale = this.myDigtalClockControl.SizeScale;
                Thickness thickness = new Thickness((this.CountdownClock.ClockLeft * sizescale), (this.CountdownClock.ClockTop * sizescale), 0.0, 0.0);
                this.myDigtalClockControl.Margin = thickness;
                if (boxInfoCache?.boxInfo.BoxState == (int)BoxState.Connected)
                {
                    if (!boxInfoCache.PreEdition)
                    {
                        ReMsgInfo msgInfo = AuroraSDK.SetCurTempleteCountdownClockSize(boxInfoCache?.boxInfo.ConKey, 0, this.CountdownClock);
                        if (!msgInfo.Sign)
                        {
                            MessageBox.Error(msgInfo.ErrorMsg, null);
                        }
                    }
                    boxInfoCache.SetBeenEdited(true);
                }
                OldCountDownClock = (CountdownClock)CountdownClock.Clone();
                this.GetUISelfAdaption(this.myDigtalClockControl);
                this.RefreshClock();
                Messenger.Default.Send<string>("", MessageToken.ElementSizeLocationChanged);
                this.myDigtalClockControl.InitClock();
            }
        }
        /// <summary>
        /// Mirrors the X handler: it validates, fits, and stores only the fitted position, then
        /// sends, snapshots, refreshes and broadcasts.
        /// </summary>
        public void Event_PositionYChanged()
        {

            if (!Swicht)
            {
                return;
            }
            if (this.CountdownClock == null)
            {
                return;
            }

            if (!this.JudgeWindowRect(this.CountdownClock))
            {
                this.RefreshClock();
            }
            else
            {
                SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);               
                System.Drawing.Size rc_realSize = boxInfoCache.SysConfig.canvasInfo.GetRealSize();
                Rect rc_realRect = new Rect(this.CountdownClock.ClockLeft, this.CountdownClock.ClockTop, this.CountdownClock.ClockWidth, this.CountdownClock.ClockHeight);
                rc_realRect = this.GetSuitableRect(rc_realRect, 0.26, true);
                this.CountdownClock.ClockTop = (int)rc_realRect.Y;
                this.CountdownClock.ClockLeft = (int)rc_realRect.X;
                double sizescale = this.myDigtalClockControl.SizeScale;
                Thickness thickness = new Thickness((this.CountdownClock.ClockLeft * sizescale), (this.CountdownClock.ClockTop * sizescale), 0.0, 0.0);
                this.myDigtalClockControl.Margin = thickness;
                if (boxInfoCache?.boxInfo.BoxState == (int)BoxState.Connected)
                {
                    if (!boxInfoCache.PreEdition)
                    {
                        ReMsgInfo msgInfo = AuroraSDK.SetCurTempleteCountdownClockSize(boxInfoCache?.boxInfo.ConKey, 0, this.CountdownClock);
                        if (!msgInfo.Sign)
                        {
                            MessageBox.Error(msgInfo.ErrorMsg, null);
                        }
                    }
                    boxInfoCache.SetBeenEdited(true);
                }
                OldCountDownClock = (CountdownClock)CountdownClock.Clone();
                this.GetUISelfAdaption(this.myDigtalClockControl);
                this.RefreshClock();
                Messenger.Default.Send<string>("", MessageToken.ElementSizeLocationChanged);
                this.myDigtalClockControl.InitClock();
            }
        }

        /// <summary>
        /// Forces the bindings to reread the mutated clock with Swicht off, so the resulting change
        /// events don't re-enter the handlers.
        /// </summary>
        public void RefreshClock()
        {
            Swicht = false;
            var tempClock=CountdownClock;
            // Setting null then the same reference makes Set raise PropertyChanged twice, which a
            // direct reassignment would not.
            CountdownClock = null;
            CountdownClock = tempClock;
            Swicht = true;
        }

        /// <summary>
        /// Keeps the rectangle on the canvas while holding Height = Width × model. It shrinks the
        /// main side to fit, shifts X or Y back inside, and recurses in width-main mode when a
        /// height-driven width overflows.
        /// </summary>
        private Rect GetSuitableRect(Rect real_rect, double model, bool isWidthMain = true)
        {
            SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            System.Drawing.Size real = boxInfoCache.SysConfig.canvasInfo.GetRealSize();
            // In height-main mode, width is derived as height / model, e.g. a height of 130 gives
            // a width of 500 with model 0.26.
            if (isWidthMain)
            {
                real_rect.Height = real_rect.Width * model;
            }
            else
            {
                real_rect.Width = real_rect.Height / model;
            }
            // Width is capped to the canvas width first, so the X shift below never goes negative.
            if (real_rect.Width > real.Width)
            {
                real_rect.Width = real.Width;
                real_rect.Height = real_rect.Width * model;
            }
            // A right edge past the canvas moves X left, e.g. canvas width 1920, width 500, X 1600
            // gives X 1420.
            if ((real_rect.Width + real_rect.X) > real.Width)
            {
                real_rect.X = real.Width - real_rect.Width;
                real_rect.Height = real_rect.Width * model;
            }
            // If the height still overflows, height becomes the main side, and the width derived
            // from it is checked again through the recursive call.
            if (real_rect.Height > real.Height)
            {
                real_rect.Height = real.Height;
                real_rect.Width = real_rect.Height / model;
                if ((real_rect.Width > real.Width) || ((real_rect.Width + real_rect.X) > real.Width))
                {
                    real_rect = this.GetSuitableRect(real_rect, model, true);
                }
            }
            // A bottom edge past the canvas moves Y up and re-derives the width from the unchanged
            // height.
            if ((real_rect.Height + real_rect.Y) > real.Height)
            {
                real_rect.Y = real.Height - real_rect.Height;
                real_rect.Width = real_rect.Height / model;
                if ((real_rect.Width > real.Width) || ((real_rect.Width + real_rect.X) > real.Width))
                {
                    real_rect = this.GetSuitableRect(real_rect, model, true);
                }
            }
            return real_rect;
        }
        /// <summary>
        /// Sets a preview bitmap on the control by type and width band (up to 125, up to 400, up to
        /// 800, above 800). Analog clocks are picked by ClockStyle. Digital clocks are picked by
        /// their Tag: a DigtalClock in mode 0 or 5, or a CountdownClock. Other cases leave the
        /// image as it is.
        /// </summary>
        public void GetUISelfAdaption(object obj)
        {
            if (!Swicht)
            {
                return;
            }
            // Window controls get no preview image.
            if (!(obj is MyWindowControl))
            {
                
                    if (obj is MyAnalogClockControl)
                    {
                        MyAnalogClockControl mnanaclock = obj as MyAnalogClockControl;
                        if (mnanaclock.Width <= 125)
                        {
                            // Style 1 has its own image; style 0 and any unknown style share the
                            // default image.
                            switch (mnanaclock.CurAnaLogInfo.ClockStyle)
                            {
                                case 0:
                                default:
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4-01-125x115.jpg"));
                                    Console.WriteLine("125图片替换");
                                    return;
                                case 1:
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4 (1)125x115.jpg"));
                                    return;
                            }
                        }
                        else if ((mnanaclock.Width > 125) && (mnanaclock.Width <= 400))
                        {
                            switch (mnanaclock.CurAnaLogInfo.ClockStyle)
                            {
                                case 0:
                                default:
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4-02-250x230.jpg"));
                                    Console.WriteLine("250图片替换");
                                    return;
                                case 1:
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4 (2)250x230.jpg"));
                                    return;
                            }
                        }
                        else if ((mnanaclock.Width > 400) && (mnanaclock.Width <= 800))
                        {
                            switch (mnanaclock.CurAnaLogInfo.ClockStyle)
                            {
                                case 0:
                                default:
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4-03-500x460.jpg"));
                                    Console.WriteLine("500图片替换");
                                    return;
                                case 1:
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4 (3)500x460.jpg"));
                                    return;
                            }
                        }
                        else if (mnanaclock.Width > 800)
                        {
                            switch (mnanaclock.CurAnaLogInfo.ClockStyle)
                            {
                                case 0:
                                default:
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4-04-1000x920.jpg"));
                                    Console.WriteLine("1000图片替换");
                                    return;
                                case 1:
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/AnalogClock4(4)-1000x920.jpg"));
                                    return;
                            }
                        }
                    }
                    else if (obj is MyDigtalClockControl)
                    {
                        // The same control type serves both digital and countdown clocks, so the
                        // choice depends on what its Tag holds.
                        MyDigtalClockControl mnanaclock = obj as MyDigtalClockControl;
                        if (mnanaclock.Tag is DigtalClock)
                        {
                            DigtalClock clock = mnanaclock.Tag as DigtalClock;
                            // Only modes 0 and 5 have preview images; other modes keep the current
                            // image.
                            if (clock.ClockMode == 0)
                            {
                                if (mnanaclock.Width <= 125)
                                {
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-01-125x57.jpg"));
                                    return;
                                }
                                else if ((mnanaclock.Width > 125) && (mnanaclock.Width <= 400))
                                {
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-02-250x115.jpg"));
                                    return;
                                }
                                else if ((mnanaclock.Width > 400) && (mnanaclock.Width <= 800))
                                {
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-03-500x230.jpg"));
                                    return;
                                }
                                else if (mnanaclock.Width > 800)
                                {
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/DigtalClock-04-1000x460.jpg"));
                                    return;
                                }
                            }
                            else if (clock.ClockMode == 5)
                            {
                                if (mnanaclock.Width <= 125)
                                {
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-01-125x57.jpg"));
                                    return;
                                }
                                else if ((mnanaclock.Width > 125) && (mnanaclock.Width <= 400))
                                {
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-02-250x115.jpg"));
                                    return;
                                }
                                else if ((mnanaclock.Width > 400) && (mnanaclock.Width <= 800))
                                {
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-03-500x230.jpg"));
                                    return;
                                }
                                else if (mnanaclock.Width > 800)
                                {
                                    mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/date-04-1000x460.jpg"));
                                    return;
                                }
                            }
                        }
                        else if (mnanaclock.Tag is CountdownClock)
                        {
                            // Countdown clocks have one image set, picked by width band alone.
                            if (mnanaclock.Width <= 125)
                            {
                                mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-01-125x27.jpg"));
                                return;
                            }
                            else if ((mnanaclock.Width > 125) && (mnanaclock.Width <= 400))
                            {
                                mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-02-250x115.jpg"));
                                return;
                            }
                            else if ((mnanaclock.Width > 400) && (mnanaclock.Width <= 800))
                            {
                                mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-03-500x230.jpg"));
                                return;
                            }
                            else if (mnanaclock.Width > 800)
                            {
                                mnanaclock.ImageSources = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/clockstyles/downclock-04-1000x460.jpg"));
                            }
                        }
                    }
               
            }
        }

        /// <summary>
        /// Checks left within 0 to canvas width, top within 0 to canvas height, and width and
        /// height not negative. The first failing field, in that order, is restored from
        /// OldCountDownClock and false is returned. Only that one field is restored per call, so
        /// e.g. a bad left and a bad top need two calls to clear both.
        /// </summary>
        private bool JudgeWindowRect(CountdownClock clock)
        {
            SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);          
            System.Drawing.Size rc_realSize = boxInfoCache.SysConfig.canvasInfo.GetRealSize();
            if (clock.ClockLeft < 0 || clock.ClockLeft > rc_realSize.Width)
            {
                clock.ClockLeft = OldCountDownClock.ClockLeft;
                return false;
            }
            else if (clock.ClockTop < 0 || clock.ClockTop > rc_realSize.Height)
            {
                clock.ClockTop = OldCountDownClock.ClockTop;
                return false;
            }
            else if (clock.ClockWidth < 0)
            {
                clock.ClockWidth = OldCountDownClock.ClockWidth;
                return false;
            }
            else if (clock.ClockHeight < 0)
            {
                clock.ClockHeight = OldCountDownClock.ClockHeight;
                return false;
            }
            // A zero width or height passes; only negative values are rejected.
            return true;

        }
    }
}
