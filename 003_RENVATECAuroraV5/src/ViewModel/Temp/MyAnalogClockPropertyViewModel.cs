/*
 * Backs the properties panel for an analog clock element in a template: Refresh binds it to a
 * clock control, whose CurAnaLogInfo object becomes the shared AnaLogClock model, and takes a
 * snapshot used for rollbacks. The commands then edit the name, name visibility, style, time
 * offset, position and width. Each handler changes the model in place, sends the change through
 * AuroraSDK when the cached box has BoxState 1 and PreEdition is false, and updates the control's
 * layout and images. Time offsets are shown as a sign plus two-digit magnitudes but stored as
 * bytes that are read back through sbyte casts. The Swicht flag makes handlers ignore changes the
 * view model makes itself, and Refresh must run before any handler does work, since each one needs
 * AnaLogClock and the control.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl;
using RENVATEC.AuroraV5.MyUserControl.Temp;
using RENVATEC.AuroraV5.Properties;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.HDControl.Controls;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    /// <summary>
    ///     模板模拟时钟属性设置
    /// </summary>
    public class MyAnalogClockPropertyViewModel : ViewModelBase
    {
        /// <summary>
        /// Model being edited; after Refresh it is the very object held in the control's
        /// CurAnaLogInfo, so in-place edits here are what GetUISelfAdaption and the control read.
        /// </summary>
        private AnaLogClock anaLogClock;
        public AnaLogClock AnaLogClock
        {
            get { return anaLogClock; }
            set
            {
                Set(ref anaLogClock, value);
            }
        }

        /// <summary>
        /// Refresh fills this with the negation of the cached box's TempleteLock flag.
        /// </summary>
        private bool _LockProperty;
        /// <summary>
        /// 模板属性锁定
        /// </summary>
        public bool LockProperty { get { return _LockProperty; } set { Set(ref _LockProperty, value); } }

        /// <summary>
        /// Clock control being edited; set by Refresh and cleared by Init, and every handler that
        /// passes its guards writes layout, images or the name to it.
        /// </summary>
        private MyAnalogClockControl myAnalogClockControl;
        /// <summary>
        /// 模板样式
        /// </summary>
        public List<EnumberEntity> ClockStyles { get; set; } = new List<EnumberEntity>();
        /// <summary>
        /// Bound selection in ClockStyles; Refresh picks the entry matching the model's ClockStyle.
        /// </summary>
        private EnumberEntity _SelectClockStyle;
        public EnumberEntity SelectClockStyle { get { return _SelectClockStyle; } set { Set(ref _SelectClockStyle, value); } }

        /// <summary>
        /// Sign of the time offset as text, "+" or "-"; the three offset strings below hold only
        /// magnitudes.
        /// </summary>
        private string _OffsetAttribute;
        public string OffsetAttribute { get { return _OffsetAttribute; } set { Set(ref _OffsetAttribute, value); } }

        /// <summary>
        /// Hour magnitude as two-digit text, changed by typing or the mouse wheel and written into
        /// the model's byte only by Event_OffsetTimeChanged.
        /// </summary>
        private string _OffsetHour;
        public string OffsetHour { get { return _OffsetHour; } set { Set(ref _OffsetHour, value); } }

        private string _OffsetMinute;
        public string OffsetMinute { get { return _OffsetMinute; } set { Set(ref _OffsetMinute, value); } }

        private string _OffsetSecond;
        public string OffsetSecond { get { return _OffsetSecond; } set { Set(ref _OffsetSecond, value); } }

        /// <summary>
        /// Snapshot taken by Refresh and after each accepted geometry change; the name checks and
        /// JudgeWindowRect copy values back from it when input is rejected.
        /// </summary>
        private AnaLogClock OldAnalogClock;

        /// <summary>
        /// Commands bound by the view; the constructor wires each one to its Event_ handler.
        /// </summary>
        public RelayCommand Rc_AttributeChangedCommand { get; set; }
        public RelayCommand<TextBox> Rc_NameChangedCommand { get; set; }
        public RelayCommand Rc_NameSwitchCommand { get; set; }
        public RelayCommand<ComboBox> Rc_ClockStyleChangedCommand { get; set; }
        public RelayCommand Rc_OffsetTimeChangedCommand { get; set; }
        public RelayCommand<TextBox> Rc_GotFocusCommand { get; set; }
        public RelayCommand Rc_WidthChangedCommand { get; set; }
        public RelayCommand Rc_XChangedCommand { get; set; }
        public RelayCommand Rc_YChangedCommand { get; set; }
        public RelayCommand<MouseWheelEventArgs> Rc_MouseWheelCommand { get; set; }

        /// <summary>
        /// Set by Event_SetGotFocusSlag and reset to -1 after each offset commit or sign toggle, so
        /// the wheel does nothing until an offset box gets focus again.
        /// </summary>
        private int GotFocusFlag = -1;//0为hour，1为minute，2为second
        /// <summary>
        /// While false every editing handler returns at once; Init, Refresh and RefreshClock clear
        /// it around their own property assignments, so that any handler run while they work does
        /// not treat their changes as user edits.
        /// </summary>
        public bool Swicht = true;
        /// <summary>
        /// ClockStyles gets two entries whose list index equals EnumValue (0 and 1). This matters
        /// because Event_ClockStyleChanged stores the ComboBox SelectedIndex directly as the style.
        /// Both are labelled with the LayoutAnalogClockStyle resource plus "1" or "2".
        /// </summary>
        public MyAnalogClockPropertyViewModel()
        {
            ClockStyles.Clear();
            ClockStyles.Add(new EnumberEntity()
            {
                EnumValue = 0,
                EnumName = string.Format("{0}1", Application.Current.Resources["LayoutAnalogClockStyle"]),
                Desction = string.Format("{0}1", Application.Current.Resources["LayoutAnalogClockStyle"])
            });
            ClockStyles.Add(new EnumberEntity()
            {
                EnumValue = 1,
                EnumName = string.Format("{0}2", Application.Current.Resources["LayoutAnalogClockStyle"]),
                Desction = string.Format("{0}2", Application.Current.Resources["LayoutAnalogClockStyle"])
            });
            Rc_AttributeChangedCommand = new RelayCommand(Event_AttributeChanged);
            Rc_NameChangedCommand = new RelayCommand<TextBox>(Event_NameChanged);
            Rc_NameSwitchCommand = new RelayCommand(Event_NameSwitchChanged);
            Rc_ClockStyleChangedCommand = new RelayCommand<ComboBox>(Event_ClockStyleChanged);
            Rc_OffsetTimeChangedCommand = new RelayCommand(Event_OffsetTimeChanged);
            Rc_WidthChangedCommand = new RelayCommand(Event_PositionWidthChanged);
            Rc_XChangedCommand = new RelayCommand(Event_PositionXChanged);
            Rc_YChangedCommand = new RelayCommand(Event_PositionYChanged);
            Rc_MouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(Event_MouseWheel);
            Rc_GotFocusCommand = new RelayCommand<TextBox>(Event_SetGotFocusSlag);
        }

        /// <summary>
        /// Returns the view model to an unbound state: no model, control or snapshot, sign "+" and
        /// each offset "00", so handlers stop at their AnaLogClock null check until Refresh runs.
        /// </summary>
        public void Init()
        {
            Swicht = false;
            AnaLogClock = null;
            OldAnalogClock = null;
            myAnalogClockControl = null;
            SelectClockStyle = null;
            OffsetAttribute = "+";
            OffsetHour = 0.ToString("D2");
            OffsetMinute = 0.ToString("D2");
            OffsetSecond = 0.ToString("D2");
            GotFocusFlag = -1;
            Swicht = true;
        }

        public void Refresh(MyAnalogClockControl clockControl)
        {
            Swicht = false;
            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // LockProperty is the inverse of the cached TempleteLock value.
            LockProperty = !tempBoxInfo.TempleteLock;
            myAnalogClockControl = clockControl;
            AnaLogClock curAnaLogInfo = clockControl.CurAnaLogInfo;
            // Assigning null first makes the next assignment differ from the stored value, so
            // MvvmLight's Set raises PropertyChanged even when the same object is bound again.
            AnaLogClock = null;
            AnaLogClock = curAnaLogInfo;
            // Rollback point for rejected names and geometry.
            OldAnalogClock = AnaLogClock.Clone() as AnaLogClock;
            // Any style other than 1 selects the first entry.
            SelectClockStyle = curAnaLogInfo.ClockStyle == 1 ? ClockStyles[1] : ClockStyles[0];

            // Offsets are bytes holding signed values, so an sbyte cast recovers them: a stored
            // 251 reads as -5. If any one of the three is negative, the sign shown is "-".
            if ((sbyte)curAnaLogInfo.Clock_OffsetHour < 0 || (sbyte)curAnaLogInfo.Clock_OffsetMinute < 0 || (sbyte)curAnaLogInfo.Clock_OffsetSecond < 0)
            {
                OffsetAttribute = "-";
            }
            else
            {
                OffsetAttribute = "+";
            }
            // Only magnitudes go to the text fields; e.g. stored bytes 251, 0 and 226 read as -5,
            // 0 and -30 and show "-", "05", "00" and "30".
            OffsetHour = Math.Abs((sbyte)curAnaLogInfo.Clock_OffsetHour).ToString("D2");
            OffsetMinute = Math.Abs((sbyte)curAnaLogInfo.Clock_OffsetMinute).ToString("D2");
            OffsetSecond = Math.Abs((sbyte)curAnaLogInfo.Clock_OffsetSecond).ToString("D2");
            GotFocusFlag = -1;
            Swicht = true;
        }

        /// <summary>
        /// Validates the typed name, pushes it through AuroraSDK when the box allows, and copies it
        /// to the control.
        /// </summary>
        public void Event_NameChanged(TextBox textBox)
        {
            if (!Swicht)
                return;
            if (AnaLogClock == null)
                return;
            // A blank name is rejected: both the box and the model go back to the name in
            // OldAnalogClock.
            if (textBox.Text.Trim() == "")
            {
                // The view model is reached through the TextBox's DataContext; if that is not this
                // type, nothing is reverted, but the handler still returns.
                MyAnalogClockPropertyViewModel tempModel = textBox.DataContext as MyAnalogClockPropertyViewModel;
                if (tempModel != null)
                {
                    textBox.Text = tempModel.OldAnalogClock.ClockName;
                    tempModel.AnaLogClock.ClockName = tempModel.OldAnalogClock.ClockName;
                }
                return;
            }
            // The limit is 48 bytes of trimmed UTF-8, not 48 characters: 16 CJK characters at 3
            // bytes each fit, but 17 (51 bytes) do not.
            if (Encoding.UTF8.GetBytes(textBox.Text.Trim()).Length > 48)
            {
                MyAnalogClockPropertyViewModel tempModel = textBox.DataContext as MyAnalogClockPropertyViewModel;
                if (tempModel != null)
                {
                    textBox.Text = tempModel.OldAnalogClock.ClockName;
                    tempModel.AnaLogClock.ClockName = tempModel.OldAnalogClock.ClockName;
                }
                return;
            }

            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // With BoxState 1 the cache is marked edited, and unless PreEdition is set the name is
            // also sent through AuroraSDK with the cached ConKey; other states only update the
            // control.
            if (tempBoxInfo?.boxInfo.BoxState == 1)
            {
                if (!tempBoxInfo.PreEdition)
                {
                    ReMsgInfo tempMsg = AuroraSDK.SetCurTempleteAnalogClockNameService(tempBoxInfo?.boxInfo.ConKey, 0, AnaLogClock);
                    if (!tempMsg.Sign)
                    {
                        // On failure RefreshClock re-raises the AnaLogClock binding before the
                        // error is shown; after that the handler carries on as it would after
                        // success.
                        RefreshClock();
                        MessageBox.Error(tempMsg.ErrorMsg);
                    }
                }
                tempBoxInfo.SetBeenEdited(true);
            }
            // The control's displayed name follows every accepted name, whatever the box state.
            myAnalogClockControl.ClockName = AnaLogClock.ClockName;
        }

        /// <summary>
        /// Sends the name-visibility flag through AuroraSDK and resizes the control's name row to
        /// match.
        /// </summary>
        public void Event_NameSwitchChanged()
        {
            if (!Swicht)
                return;
            if (AnaLogClock == null)
                return;
            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (tempBoxInfo?.boxInfo.BoxState == 1)
            {
                if (!tempBoxInfo.PreEdition)
                {
                    ReMsgInfo tempMsg = AuroraSDK.SetCurTempleteAnalogClockNameService(tempBoxInfo?.boxInfo.ConKey, 0, AnaLogClock);
                    if (!tempMsg.Sign)
                    {
                        MessageBox.Error(tempMsg.ErrorMsg);
                    }
                }
                tempBoxInfo.SetBeenEdited(true);
            }

            // A ClockNameSwitch of 0 collapses the name row; any other value gives it 8% of the
            // control height, e.g. 16 units for a height of 200.
            if (AnaLogClock.ClockNameSwitch == 0)

                myAnalogClockControl.NameGridLength = new GridLength(0);
            else
                myAnalogClockControl.NameGridLength = new GridLength(myAnalogClockControl.Height * 0.08);
            myAnalogClockControl.InitClock();
            // SetDefault receives a clone, not the shared AnaLogClock object that later edits keep
            // changing.
            tempBoxInfo.SetDefault(AnaLogClock.Clone() as AnaLogClock);
        }

        /// <summary>
        /// Applies the style chosen in the ComboBox and reloads the images for it.
        /// </summary>
        public void Event_ClockStyleChanged(ComboBox comboBox)
        {
            if (!Swicht)
                return;
            if (AnaLogClock == null)
                return;

            // The old style is kept so that a failed SDK call can undo the change.
            byte c_style = AnaLogClock.ClockStyle;
            // SelectedIndex works as the style value because ClockStyles is ordered by EnumValue.
            // Because the model is the control's CurAnaLogInfo, GetUISelfAdaption below sees the
            // new style.
            AnaLogClock.ClockStyle = (byte)comboBox.SelectedIndex;

            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (tempBoxInfo?.boxInfo.BoxState == 1)//实时同步
            {
                if (!tempBoxInfo.PreEdition)
                {
                    ReMsgInfo tempMsg = AuroraSDK.SetCurTempleteAnalogClockStyleService(tempBoxInfo?.boxInfo.ConKey, 0, AnaLogClock);
                    if (!tempMsg.Sign)
                    {
                        // Rolls back and returns, so images, InitClock and SetDefault are skipped
                        // and the control keeps the old style.
                        AnaLogClock.ClockStyle = c_style;
                        MessageBox.Error(tempMsg.ErrorMsg);
                        return;
                    }
                }
                // For BoxState 0, 1 and 2 the image set is reloaded for the new style; for any
                // other state only InitClock and SetDefault run.
                GetUISelfAdaption(myAnalogClockControl);
                tempBoxInfo.SetBeenEdited(true);
            }
            else if (tempBoxInfo?.boxInfo.BoxState == 0)
            {
                GetUISelfAdaption(myAnalogClockControl);
            }
            else if (tempBoxInfo?.boxInfo.BoxState == 2)
            {
                GetUISelfAdaption(myAnalogClockControl);
            }
            myAnalogClockControl.InitClock();
            tempBoxInfo.SetDefault(AnaLogClock.Clone() as AnaLogClock);
        }

        /// <summary>
        /// Picks the dial, hand and centre-dot images for a clock control from its width and from
        /// CurAnaLogInfo.ClockStyle.
        /// </summary>
        public void GetUISelfAdaption(object obj)
        {
            if (obj is MyWindowControl)
            {

            }
            else if (obj is MyAnalogClockControl)
            {
                MyAnalogClockControl c1 = obj as MyAnalogClockControl;
                // Width is the control's on-screen width, already scaled by SizeScale, not the
                // model's ClockWidth: up to 512 picks the 256-pixel images, and above that the
                // 512-pixel ones. If Width is NaN, as for a WPF element whose width was never set,
                // neither test holds and no image changes.
                if (c1.Width <= 512)
                {
                    switch (c1.CurAnaLogInfo.ClockStyle)
                    {
                        // Style 0 and any value other than 1 use the type0 images.
                        case 0:
                        default:
                            {
                                c1.Clock_Plate = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_type0_256.png", UriKind.Absolute));
                                c1.Clock_h = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_h_type0_256.png", UriKind.Absolute));
                                c1.Clock_m = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_m_type0_256.png", UriKind.Absolute));
                                c1.Clock_s = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_s_type0_256.png", UriKind.Absolute));
                                c1.Clock_dot = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_dot_type0_256.png", UriKind.Absolute));
                                break;
                            }
                        case 1:
                            {
                                c1.Clock_Plate = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_type1_256.png", UriKind.Absolute));
                                c1.Clock_h = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_h_type1_256.png", UriKind.Absolute));
                                c1.Clock_m = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_m_type1_256.png", UriKind.Absolute));
                                c1.Clock_s = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_s_type0_256.png", UriKind.Absolute));
                                c1.Clock_dot = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_256x256/clock_dot_type1_256.png", UriKind.Absolute));
                                break;
                            }
                    }
                }
                else if (c1.Width > 512)
                {
                    switch (c1.CurAnaLogInfo.ClockStyle)
                    {
                        case 0:
                        default:
                            {
                                c1.Clock_Plate = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_type0_512.png", UriKind.Absolute));
                                c1.Clock_h = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_h_type0_512.png", UriKind.Absolute));
                                c1.Clock_m = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_m_type0_512.png", UriKind.Absolute));
                                c1.Clock_s = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_s_type0_512.png", UriKind.Absolute));
                                c1.Clock_dot = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_dot_type0_512.png", UriKind.Absolute));
                                break;
                            }
                        case 1:
                            {
                                c1.Clock_Plate = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_type1_512.png", UriKind.Absolute));
                                c1.Clock_h = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_h_type1_512.png", UriKind.Absolute));
                                c1.Clock_m = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_m_type1_512.png", UriKind.Absolute));
                                c1.Clock_s = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_s_type0_512.png", UriKind.Absolute));
                                c1.Clock_dot = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AnalogClocks/clock_512x512/clock_dot_type1_512.png", UriKind.Absolute));
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Records, by the TextBox's Name, which offset box has focus so the wheel knows which
        /// value to step; any other box sets -1.
        /// </summary>
        private void Event_SetGotFocusSlag(TextBox textBox)
        {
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
        /// Steps the focused offset by one per wheel event, whatever the size of Delta. Hours wrap
        /// 23→00 and 00→23, and minutes and seconds wrap at 59. A Delta of 0 or a flag of -1 does
        /// nothing. Only the text changes; the model is updated when Event_OffsetTimeChanged runs.
        /// </summary>
        private void Event_MouseWheel(MouseWheelEventArgs e)
        {
            if (GotFocusFlag == 0)
            {
                if (e.Delta > 0)
                {
                    int number;
                    if (int.TryParse(OffsetHour, out number))
                    {
                        number++;
                        if (number > 23)
                            number = 0;
                        OffsetHour = number.ToString("D2");
                    }
                    else
                    {
                        // Unparsable text is replaced by the magnitude now in the model rather
                        // than stepped.
                        OffsetHour = Math.Abs((sbyte)AnaLogClock.Clock_OffsetHour).ToString("D2");
                    }
                }
                else if (e.Delta < 0)
                {
                    int number;
                    if (int.TryParse(OffsetHour, out number))
                    {
                        number--;
                        if (number < 0)
                            number = 23;
                        OffsetHour = number.ToString("D2");
                    }
                    else
                    {
                        OffsetHour = Math.Abs((sbyte)AnaLogClock.Clock_OffsetHour).ToString("D2");
                    }
                }
            }
            else if (GotFocusFlag == 1)
            {
                if (e.Delta > 0)
                {
                    int number;
                    if (int.TryParse(OffsetMinute, out number))
                    {
                        number++;
                        // Minutes wrap 59→00 here and 00→59 below, unlike hours, which wrap at 23.
                        if (number > 59)
                            number = 0;
                        OffsetMinute = number.ToString("D2");
                    }
                    else
                    {
                        OffsetMinute = Math.Abs((sbyte)AnaLogClock.Clock_OffsetMinute).ToString("D2");
                    }
                }
                else if (e.Delta < 0)
                {
                    int number;
                    if (int.TryParse(OffsetMinute, out number))
                    {
                        number--;
                        if (number < 0)
                            number = 59;
                        OffsetMinute = number.ToString("D2");
                    }
                    else
                    {
                        OffsetMinute = Math.Abs((sbyte)AnaLogClock.Clock_OffsetMinute).ToString("D2");
                    }
                }
            }
            else if (GotFocusFlag == 2)
            {
                if (e.Delta > 0)
                {
                    int number;
                    if (int.TryParse(OffsetSecond, out number))
                    {
                        number++;
                        // Seconds use the same 0–59 wrap as minutes.
                        if (number > 59)
                            number = 0;
                        OffsetSecond = number.ToString("D2");
                    }
                    else
                    {
                        OffsetSecond = Math.Abs((sbyte)AnaLogClock.Clock_OffsetSecond).ToString("D2");
                    }
                }
                else if (e.Delta < 0)
                {
                    int number;
                    if (int.TryParse(OffsetSecond, out number))
                    {
                        number--;
                        if (number < 0)
                            number = 59;
                        OffsetSecond = number.ToString("D2");
                    }
                    else
                    {
                        OffsetSecond = Math.Abs((sbyte)AnaLogClock.Clock_OffsetSecond).ToString("D2");
                    }
                }
            }
        }

        /// <summary>
        /// Toggles the sign and negates all three stored offsets together, e.g. hour 5 (byte 5)
        /// becomes -5 (byte 251) and 0 stays 0; the magnitude text fields need no change.
        /// </summary>
        private void Event_AttributeChanged()
        {
            if (!Swicht)
                return;
            if (AnaLogClock == null)
                return;
            if (OffsetAttribute.Equals("+"))
            {
                OffsetAttribute = "-";
            }
            else
            {
                OffsetAttribute = "+";
            }
            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

            // Negating a byte gives an int, which the byte cast wraps modulo 256; the sbyte casts
            // elsewhere turn that back into the signed value.
            AnaLogClock.Clock_OffsetHour = (byte)(-AnaLogClock.Clock_OffsetHour);
            AnaLogClock.Clock_OffsetMinute = (byte)(-AnaLogClock.Clock_OffsetMinute);
            AnaLogClock.Clock_OffsetSecond = (byte)(-AnaLogClock.Clock_OffsetSecond);

            if (tempBoxInfo?.boxInfo.BoxState == 1)
            {
                if (!tempBoxInfo.PreEdition)
                {
                    // On a failed call the error is shown while the negated values stay in the
                    // model and the cache is still marked edited.
                    ReMsgInfo tempMsg = AuroraSDK.SetCurTempleteAnalogClockOffsetTimeService(tempBoxInfo?.boxInfo.ConKey, 0, AnaLogClock);
                    if (!tempMsg.Sign)
                    {
                        MessageBox.Error(tempMsg.ErrorMsg);
                    }
                }
                tempBoxInfo.SetBeenEdited(true);
            }
            myAnalogClockControl.InitClock();
            tempBoxInfo.SetDefault(AnaLogClock.Clone() as AnaLogClock);

            // Clearing the flag stops the wheel until an offset box gains focus again.
            GotFocusFlag = -1;
        }

        /// <summary>
        /// Commits the three text fields to the model. Each is parsed and clamped, unparsable text
        /// falls back to the stored magnitude, and the sign from OffsetAttribute is applied. E.g.
        /// "-" with "7", "75", "x" and a stored second of -20 gives -7, -59 and -20, stored as 249,
        /// 197 and 236.
        /// </summary>
        public void Event_OffsetTimeChanged()
        {
            if (!Swicht)
                return;

            if (AnaLogClock == null)
                return;
            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            int hour;
            if (int.TryParse(OffsetHour, out hour))
            {
                // Hours are capped at 24, not 23 as the mouse wheel wraps them, so a typed 24 is
                // kept. A negative typed hour becomes 0.
                if (hour > 24)
                {
                    hour = 24;
                }
                if (hour < 0)
                {
                    hour = 0;
                }
            }
            else
            {
                hour = Math.Abs((sbyte)AnaLogClock.Clock_OffsetHour);
            }
            int minute;
            if (int.TryParse(OffsetMinute, out minute))
            {
                // Minutes and seconds are clamped to 0–59 instead of wrapped, so "75" becomes 59.
                if (minute > 59)
                {
                    minute = 59;
                }
                if (minute < 0)
                {
                    minute = 0;
                }
            }
            else
            {
                minute = Math.Abs((sbyte)AnaLogClock.Clock_OffsetMinute);
            }
            int second;

            if (int.TryParse(OffsetSecond, out second))
            {
                if (second > 59)
                {
                    second = 59;
                }
                if (second < 0)
                {
                    second = 0;
                }
            }
            else
            {
                second = Math.Abs((sbyte)AnaLogClock.Clock_OffsetSecond);
            }
            // The previous bytes are saved so that a failed SDK call restores the model exactly.
            byte t = AnaLogClock.Clock_OffsetHour;
            byte m = AnaLogClock.Clock_OffsetMinute;
            byte s = AnaLogClock.Clock_OffsetSecond;
            // (byte)(-hour) stores a negative value as its two's-complement byte, matching how the
            // sbyte casts read it back; -7 becomes 249.
            AnaLogClock.Clock_OffsetHour = OffsetAttribute.Equals("+") ? (byte)hour : (byte)(-hour);
            AnaLogClock.Clock_OffsetMinute = OffsetAttribute.Equals("+") ? (byte)minute : (byte)(-minute);
            AnaLogClock.Clock_OffsetSecond = OffsetAttribute.Equals("+") ? (byte)second : (byte)(-second);

            if (tempBoxInfo?.boxInfo.BoxState == 1)
            {
                if (!tempBoxInfo.PreEdition)
                {
                    ReMsgInfo tempMsg = AuroraSDK.SetCurTempleteAnalogClockOffsetTimeService(tempBoxInfo?.boxInfo.ConKey, 0, AnaLogClock);
                    if (!tempMsg.Sign)
                    {
                        // Model restored on failure; the handler still goes on to rewrite the text
                        // fields and call InitClock.
                        AnaLogClock.Clock_OffsetHour = t;
                        AnaLogClock.Clock_OffsetMinute = m;
                        AnaLogClock.Clock_OffsetSecond = s;
                        MessageBox.Error(tempMsg.ErrorMsg);
                    }
                }
                tempBoxInfo.SetBeenEdited(true);
            }
            // Text is rewritten in two-digit form, so "7" shows "07" and an out-of-range "75"
            // shows "59".
            OffsetHour = hour.ToString("D2");
            OffsetMinute = minute.ToString("D2");
            OffsetSecond = second.ToString("D2");
            myAnalogClockControl.InitClock();
            tempBoxInfo.SetDefault(AnaLogClock.Clone() as AnaLogClock);

            // Focus flag cleared so the wheel stays idle until an offset box is focused again.
            GotFocusFlag = -1;
        }

        /// <summary>
        /// Applies an edited width. It validates the geometry, fits a square inside the canvas,
        /// mirrors it onto the control at view scale, and resizes the name row and font. When
        /// BoxState is 1 it sends the size through AuroraSDK. It then takes a new snapshot, reloads
        /// the images and notifies listeners.
        /// </summary>
        public void Event_PositionWidthChanged()
        {
            if (!Swicht)
                return;
            if (AnaLogClock == null)
                return;
            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            //判断数值合法性
            if (!JudgeWindowRect(AnaLogClock))
            {
                // JudgeWindowRect has already restored the bad field from OldAnalogClock;
                // RefreshClock makes the bound view show the restored value.
                RefreshClock();
                return;
            }

            Rect realRect = new Rect(AnaLogClock.ClockLeft, AnaLogClock.ClockTop, AnaLogClock.ClockWidth, AnaLogClock.ClockHeight);
            // A ratio of 1 makes the height follow the width, so the clock stays square while it
            // is pulled inside the canvas.
            realRect = GetSuitableRect(realRect, 1);
            realRect.Height = realRect.Width;
            //根据实际物理显示屏的宽高动态设置在控件上的宽高及布局
            double realToViewScale = myAnalogClockControl.SizeScale;
            // Model geometry is truncated to whole pixels.
            AnaLogClock.ClockTop = (int)realRect.Y;
            AnaLogClock.ClockLeft = (int)realRect.X;
            AnaLogClock.ClockWidth = (int)realRect.Width;
            AnaLogClock.ClockHeight = (int)realRect.Height;
            // Real-pixel geometry times SizeScale gives control units; e.g. a left of 400 at a
            // scale of 0.5 becomes a 200-unit margin.
            Thickness thickness = new Thickness(AnaLogClock.ClockLeft * realToViewScale, AnaLogClock.ClockTop * realToViewScale, 0, 0);
            myAnalogClockControl.Margin = thickness;

            myAnalogClockControl.Width = AnaLogClock.ClockWidth * realToViewScale;
            myAnalogClockControl.Height = AnaLogClock.ClockHeight * realToViewScale;

            FontFamily font = myAnalogClockControl.FontFamily;
            if (AnaLogClock.ClockNameSwitch == 0)
                myAnalogClockControl.NameGridLength = new GridLength(0);
            else
                myAnalogClockControl.NameGridLength = new GridLength(myAnalogClockControl.Height * 0.08);
            // The font is sized from the name row: a control 200 units high has a 16-unit row, and
            // dividing by the font's LineSpacing gives the size whose line fills it. Truncation
            // can give 0, which is skipped because FontSize must be positive.
            int fontSize = (int)((myAnalogClockControl.Height * 0.08) / font.LineSpacing);
            if (fontSize > 0)
                myAnalogClockControl.FontSize = fontSize;

            if (tempBoxInfo?.boxInfo.BoxState == 1)
            {
                if (!tempBoxInfo.PreEdition)
                {
                    // Position and size go out through the same SDK call used for X and Y edits; a
                    // failure only shows the error, and the new geometry is kept.
                    ReMsgInfo tempMsg = AuroraSDK.SetCurTempleteAnalogClockSize(tempBoxInfo?.boxInfo.ConKey, 0, AnaLogClock);
                    if (!tempMsg.Sign)
                    {
                        MessageBox.Error(tempMsg.ErrorMsg);
                    }
                }
                tempBoxInfo.SetBeenEdited(true);
            }

            // The accepted geometry becomes the new rollback point for JudgeWindowRect.
            OldAnalogClock = AnaLogClock.Clone() as AnaLogClock;
            // The image set is chosen again because the new width may cross the 512 threshold.
            GetUISelfAdaption(myAnalogClockControl);
            RefreshClock();
            // Other listeners learn through the MvvmLight messenger that an element's size or
            // position changed.
            Messenger.Default.Send("", MessageToken.ElementSizeLocationChanged);
            myAnalogClockControl.InitClock();
        }

        private Rect GetRect(Rect real_rect)
        {
            System.Drawing.Size _canvasSize = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP).SysConfig.canvasInfo.GetRealSize();
            if (real_rect.Width > 2560)
            {
                real_rect.Width = 2560;
                real_rect.Height = 2560;
            }

            if (real_rect.Height > 1440)
            {
                real_rect.Height = 1440;
                real_rect.Width = 1440;
            }
            if (real_rect.Top + real_rect.Height > _canvasSize.Height)
            {
                real_rect.Height = _canvasSize.Height - real_rect.Top;
            }

            if (real_rect.Left + real_rect.Width > _canvasSize.Width)
            {
                real_rect.Width = _canvasSize.Width - real_rect.Left;
            }
            real_rect.Height = real_rect.Width;
            if (real_rect.Height + real_rect.Y > _canvasSize.Height)
            {
                if (real_rect.Width >= _canvasSize.Height)
                {
                    real_rect.Y = 0;
                    real_rect.Width = _canvasSize.Height;
                    real_rect.Height = _canvasSize.Height;
                }
                else
                {
                    double temp_move = real_rect.Height + real_rect.Y - _canvasSize.Height;
                    real_rect.Y -= temp_move;
                }
            }
            return real_rect;
        }

        /// <summary>
        /// Applies an edited X. After validation only the position from GetSuitableRect is kept,
        /// which moves the clock back inside the canvas; the model's width and height stay as they
        /// were.
        /// </summary>
        public void Event_PositionXChanged()
        {
            if (!Swicht)
                return;
            if (AnaLogClock == null)
                return;
            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            //判断数值合法性
            if (!JudgeWindowRect(AnaLogClock))
            {
                RefreshClock();
                return;
            }

            System.Drawing.Size _canvasSize = tempBoxInfo.SysConfig.canvasInfo.GetRealSize();
            Rect realRect = new Rect(AnaLogClock.ClockLeft, AnaLogClock.ClockTop, AnaLogClock.ClockWidth, AnaLogClock.ClockHeight);
            // Ratio 1 forces height to equal width inside GetSuitableRect, but only X and Y are
            // copied back below.
            realRect = GetSuitableRect(realRect, 1);

            AnaLogClock.ClockTop = (int)realRect.Y;
            AnaLogClock.ClockLeft = (int)realRect.X;

            //根据实际物理显示屏的宽高动态设置在控件上的宽高及布局
            double realToViewScale = myAnalogClockControl.SizeScale;
            // Only the margin changes; the control's width and height are left as they were.
            Thickness thickness = new Thickness(AnaLogClock.ClockLeft * realToViewScale, AnaLogClock.ClockTop * realToViewScale, 0, 0);
            myAnalogClockControl.Margin = thickness;

            if (tempBoxInfo?.boxInfo.BoxState == 1)
            {
                if (!tempBoxInfo.PreEdition)
                {
                    ReMsgInfo tempMsg = AuroraSDK.SetCurTempleteAnalogClockSize(tempBoxInfo?.boxInfo.ConKey, 0, AnaLogClock);
                    if (!tempMsg.Sign)
                    {
                        MessageBox.Error(tempMsg.ErrorMsg);
                        // Returns before the snapshot on failure, so OldAnalogClock keeps the last
                        // accepted geometry.
                        return;
                    }
                }
                tempBoxInfo.SetBeenEdited(true);
            }

            OldAnalogClock = AnaLogClock.Clone() as AnaLogClock;
            GetUISelfAdaption(myAnalogClockControl);
            RefreshClock();
            Messenger.Default.Send("", MessageToken.ElementSizeLocationChanged);
        }

        /// <summary>
        /// Same steps as Event_PositionXChanged; both recompute X and Y, so a Y edit can also shift
        /// X.
        /// </summary>
        public void Event_PositionYChanged()
        {
            if (!Swicht)
                return;
            if (AnaLogClock == null)
                return;
            SysBoxInfoCache tempBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            //判断数值合法性
            if (!JudgeWindowRect(AnaLogClock))
            {
                RefreshClock();
                return;
            }
            System.Drawing.Size _canvasSize = tempBoxInfo.SysConfig.canvasInfo.GetRealSize();
            Rect realRect = new Rect(AnaLogClock.ClockLeft, AnaLogClock.ClockTop, AnaLogClock.ClockWidth, AnaLogClock.ClockHeight);
            // If the clock's right edge is past the canvas, this call also moves X left.
            realRect = GetSuitableRect(realRect, 1);

            AnaLogClock.ClockTop = (int)realRect.Y;
            AnaLogClock.ClockLeft = (int)realRect.X;

            //根据实际物理显示屏的宽高动态设置在控件上的宽高及布局
            double realToViewScale = myAnalogClockControl.SizeScale;
            Thickness thickness = new Thickness(AnaLogClock.ClockLeft * realToViewScale, AnaLogClock.ClockTop * realToViewScale, 0, 0);
            myAnalogClockControl.Margin = thickness;

            if (tempBoxInfo?.boxInfo.BoxState == 1)
            {
                if (!tempBoxInfo.PreEdition)
                {
                    ReMsgInfo tempMsg = AuroraSDK.SetCurTempleteAnalogClockSize(tempBoxInfo?.boxInfo.ConKey, 0, AnaLogClock);
                    if (!tempMsg.Sign)
                    {
                        MessageBox.Error(tempMsg.ErrorMsg);
                        // As for X, a failure skips the snapshot, the image reload and the
                        // notification.
                        return;
                    }
                }
                tempBoxInfo.SetBeenEdited(true);
            }

            OldAnalogClock = AnaLogClock.Clone() as AnaLogClock;
            GetUISelfAdaption(myAnalogClockControl);
            RefreshClock();
            Messenger.Default.Send("", MessageToken.ElementSizeLocationChanged);
        }

        /// <summary>
        /// 获取合适的位置坐标
        /// </summary>
        /// <param name="model">宽高比例</param>
        /// <param name="isWidthMain">是否以宽度为标准</param>
        /// <param name="real_rect"></param>
        /// <returns></returns>
        private Rect GetSuitableRect(Rect real_rect, double model, bool isWidthMain = true)
        {
            // Here model is the height-to-width ratio. The rect is first resized to that ratio,
            // then shrunk or slid left and up until it lies inside the canvas, recursing when a
            // height cut makes the width overflow again. E.g. on a 1920×1080 canvas, X 1800, Y 900
            // and width 400 at ratio 1 give height 400, then X slides to 1520 and Y to 680.
            System.Drawing.Size _canvasSize = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP).SysConfig.canvasInfo.GetRealSize();
            if (isWidthMain)
            {
                real_rect.Height = real_rect.Width * model;
            }
            else
            {
                real_rect.Width = real_rect.Height / model;
            }
            if (real_rect.Width > _canvasSize.Width)
            {
                real_rect.Width = _canvasSize.Width;
                real_rect.Height = real_rect.Width * model;
            }
            // Sliding X left keeps the width and makes the right edge meet the canvas edge.
            if (real_rect.Width + real_rect.X > _canvasSize.Width)
            {
                real_rect.X = _canvasSize.Width - real_rect.Width;
                real_rect.Height = real_rect.Width * model;
            }
            // A rect taller than the canvas is cut to the canvas height and its width recomputed,
            // e.g. 1500×1500 on a 1080-high canvas becomes 1080×1080.
            if (real_rect.Height > _canvasSize.Height)
            {
                real_rect.Height = _canvasSize.Height;
                real_rect.Width = real_rect.Height / model;
                if (real_rect.Width > _canvasSize.Width || real_rect.Width + real_rect.X > _canvasSize.Width)
                    real_rect = GetSuitableRect(real_rect, model);
            }
            // Sliding Y up keeps the height and makes the bottom edge meet the canvas edge.
            if (real_rect.Height + real_rect.Y > _canvasSize.Height)
            {
                real_rect.Y = _canvasSize.Height - real_rect.Height;
                real_rect.Width = real_rect.Height / model;
                if (real_rect.Width > _canvasSize.Width || real_rect.Width + real_rect.X > _canvasSize.Width)
                    real_rect = GetSuitableRect(real_rect, model);
            }
            return real_rect;
        }

        /// <summary>
        /// Re-raises PropertyChanged for AnaLogClock without replacing it, so bindings reread
        /// fields that were changed in place. Because MvvmLight's Set ignores an assignment of the
        /// same reference, null is assigned first. Swicht stays false meanwhile, so any handler run
        /// during it returns early.
        /// </summary>
        public void RefreshClock()
        {
            Swicht = false;
            var tempAnaLogClock = AnaLogClock;
            AnaLogClock = null;
            AnaLogClock = tempAnaLogClock;
            Swicht = true;
        }

        /// <summary>
        /// Checks the model's geometry against the canvas: left from 0 to the canvas width, top
        /// from 0 to the canvas height, and width and height not negative. Edges equal to the
        /// canvas size and zero sizes pass. The first failing field is copied back from
        /// OldAnalogClock and false is returned, so only that field is restored per call.
        /// </summary>
        private bool JudgeWindowRect(AnaLogClock clock)
        {
            System.Drawing.Size _canvasSize = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP).SysConfig.canvasInfo.GetRealSize();
            if (clock.ClockLeft < 0 || clock.ClockLeft > _canvasSize.Width)
            {
                clock.ClockLeft = OldAnalogClock.ClockLeft;
                return false;
            }
            if (clock.ClockTop < 0 || clock.ClockTop > _canvasSize.Height)
            {
                clock.ClockTop = OldAnalogClock.ClockTop;
                return false;
            }
            if (clock.ClockWidth < 0)
            {
                clock.ClockWidth = OldAnalogClock.ClockWidth;
                return false;
            }
            if (clock.ClockHeight < 0)
            {
                clock.ClockHeight = OldAnalogClock.ClockHeight;
                return false;
            }
            return true;
        }
    }
}
