/*
 * Backs a WPF property panel that shows and edits one display window (an ISWindow) of the box
 * currently selected in PublicSet, and keeps the matching MyWindowControl drawing in step. Refresh
 * must run first: it loads the window and its control, fills the source list, snapshots
 * OldISWindow and sets the panel fields, all with Swicht false so bound commands stay quiet. Each
 * Event_ handler then checks Swicht and a non-zero window size. When the box state is Windows and
 * not in PreEdition, it sends the window to the device through AuroraSDK and shows the returned
 * error on failure. Depending on the property, handlers then mark the box cache edited, redraw
 * parts of the control, and hand a clone of the window to the cache's SetDefault, while size and
 * position edits first pass through GetSuitableRect to hold a 4:3 or 16:9 shape inside the canvas.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.MyUserControl.Temp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    public class MyWindowPropertyViewModel : ViewModelBase
    {
        /// <summary>
        /// The control handed to the last Refresh call; handlers write its margin, size, brushes,
        /// visibilities and child grids. Before Refresh, ISWindow is also null, so every handler
        /// returns before touching this field.
        /// </summary>
        private MyWindowControl windowControl;
        /// <summary>
        /// 修改前的窗口
        /// </summary>
        public ISWindow OldISWindow;
        /// <summary>
        /// 要显示的窗口
        /// </summary>
        private ISWindow _ISWindow;
        /// <summary>
        /// After storing the value, the setter decodes UmdSwith into the three checkbox flags: bit
        /// 0 sets cb_umd, bit 1 cb_umdName and bit 2 cb_umdSource. For example a value of 5 (binary
        /// 101) gives cb_umd and cb_umdSource true and cb_umdName false. The decoding runs on every
        /// assignment, even when Set reports no change, and a null window clears all three flags.
        /// </summary>
        public ISWindow ISWindow
        {
            get { return _ISWindow; }
            set
            {
                // MvvmLight's Set raises PropertyChanged only when the new value differs from the
                // stored one; the false argument suppresses the PropertyChangedMessage broadcast.
                Set(ref _ISWindow, value, false);
                if (_ISWindow == null)
                {
                    this.cb_umd = false;
                    this.cb_umdName = false;
                    this.cb_umdSource = false;
                    return;
                }

                // Reads back through the getter, which returns the non-null field just stored.
                var umdSwitch = ISWindow.UmdSwith;
                if (((umdSwitch >> 2) & 1) == 1)
                    this.cb_umdSource = true;
                else
                    this.cb_umdSource = false;
                if (((umdSwitch >> 1) & 1) == 1)
                    this.cb_umdName = true;
                else
                    this.cb_umdName = false;
                if ((umdSwitch & 1) == 1)
                    this.cb_umd = true;
                else
                    this.cb_umd = false;
            }
        }
        private bool _cb_umd;

        /// <summary>
        /// Checkbox flag for UMD bit 0 (value 1); setting it only stores the value, and the mask on
        /// ISWindow changes only in Event_UMDSwitchChanged.
        /// </summary>
        public bool cb_umd
        {
            get { return _cb_umd; }
            set { Set(ref _cb_umd, value, false); }
        }
        private bool _cb_umdSource;

        /// <summary>
        /// Checkbox flag for UMD bit 2 (value 4).
        /// </summary>
        public bool cb_umdSource
        {
            get { return _cb_umdSource; }
            set { Set(ref _cb_umdSource, value, false); }
        }
        private bool _cb_umdName;

        /// <summary>
        /// Checkbox flag for UMD bit 1 (value 2).
        /// </summary>
        public bool cb_umdName
        {
            get { return _cb_umdName; }
            set { Set(ref _cb_umdName, value, false); }
        }
        /// <summary>
        /// 属性面板是否可编辑
        /// </summary>
        private bool _LockProperty;
        /// <summary>
        /// Refresh sets this to the negation of the box cache's TempleteLock, so it is true when
        /// the template is not locked.
        /// </summary>
        public bool LockProperty
        {
            get { return _LockProperty; }
            set { Set(ref _LockProperty, value, false); }
        }

        /// <summary>
        /// Picked from ISources by Refresh, matching the window's ISID or else the first entry;
        /// Event_SourceChanegd copies its ISID into the window.
        /// </summary>
        private InputSource _SelectSource;
        /// <summary>
        /// 选择的输入源
        /// </summary>
        public InputSource SelectSource
        {
            get { return _SelectSource; }
            set
            {
                Set(ref _SelectSource, value, false);
            }
        }

        /// <summary>
        /// Holds one of the two DisplayModes entries; Event_WinAspectRatioChanged reads it without
        /// a null check and casts its EnumValue to the window's DisplayMode byte.
        /// </summary>
        private EnumberEntity _SelectDisplayMode;
        /// <summary>
        /// 选择的比例
        /// </summary>
        public EnumberEntity SelectDisplayMode
        {
            get { return _SelectDisplayMode; }
            set { Set(ref _SelectDisplayMode, value, false); }
        }

        private EnumberEntity _SelectBorderMode;
        /// <summary>
        /// 选择的边框样式
        /// </summary>
        public EnumberEntity SelectBorderMode
        {
            get { return _SelectBorderMode; }
            set { Set(ref _SelectBorderMode, value, false); }
        }

        /// <summary>
        /// The two tally handlers keep the left and right flags exclusive: switching one on clears
        /// the other before either is sent.
        /// </summary>
        private bool _BorderLeftTally;
        /// <summary>
        /// 边框左关联Tally
        /// </summary>
        public bool BorderLeftTally
        {
            get { return _BorderLeftTally; }
            set { Set(ref _BorderLeftTally, value, false); }
        }

        private bool _BorderRightTally;
        /// <summary>
        /// 边框右关联Tally
        /// </summary>
        public bool BorderRightTally
        {
            get { return _BorderRightTally; }
            set { Set(ref _BorderRightTally, value, false); }
        }


        /// <summary>
        /// Refresh sets OsdInner when the window's OsdMode is 0 and OsdOuter as its opposite;
        /// Event_OSDTypeChanged reads only OsdInner, mapping true to 0 and false to 1.
        /// </summary>
        private bool osdInner;
        /// <summary>
        /// OSD模式内
        /// </summary>
        public bool OsdInner
        {
            get { return osdInner; }
            set { Set(ref osdInner, value, false); }
        }

        private bool osdOuter;
        /// <summary>
        /// OSD模式外
        /// </summary>
        public bool OsdOuter
        {
            get { return osdOuter; }
            set { Set(ref osdOuter, value, false); }
        }

        /// <summary>
        /// The constructor binds every command to the Event_ method of matching name. Only two pass
        /// a parameter: the name command passes the TextBox itself, and the UMD command passes a
        /// string naming which checkbox changed.
        /// </summary>
        public RelayCommand<TextBox> Rc_NameChangedCommand { get; set; }
        public RelayCommand Rc_SourceCommand { get; set; }
        public RelayCommand Rc_WinAspectRatioCommand { get; set; }
        public RelayCommand Rc_OSDTypeCommand { get; set; }
        public RelayCommand Rc_AudioOnffCommand { get; set; }
        public RelayCommand Rc_BorderLeftRelevanceCommand { get; set; }
        public RelayCommand Rc_BorderRightRelevanceCommand { get; set; }
        public RelayCommand Rc_BorderRelevanceCommand { get; set; }
        public RelayCommand Rc_BorderSwitchCommand { get; set; }
        public RelayCommand<string> Rc_UMDSwitchCommand { get; set; }
        public RelayCommand RC_SelfAdaptionCommand { get; set; }
        public RelayCommand Rc_ScalePlateSwitchCommand { get; set; }
        public RelayCommand Rc_UMDRelevanceCommand { get; set; }
        public RelayCommand Rc_AlarmSwitchCommand { get; set; }
        public RelayCommand Rc_WinSizeWidthCommand { get; set; }
        public RelayCommand Rc_WinSizeHeightCommand { get; set; }
        public RelayCommand Rc_WinPositionCommand { get; set; }
        /// <summary>
        /// Cleared and refilled from the box cache by Refresh. Refresh indexes its first element
        /// when no source matches, so it must not be empty then.
        /// </summary>
        public ObservableCollection<InputSource> ISources { get; set; } = new ObservableCollection<InputSource>();
        /// <summary>
        /// EnumValue 0 and 1 here match ISWindow.DisplayMode, and the geometry code turns them into
        /// height-to-width ratios 0.75 (3/4) and 0.5625 (9/16).
        /// </summary>
        public List<EnumberEntity> DisplayModes { get; set; } = new List<EnumberEntity>();
        public List<EnumberEntity> BorderModes { get; set; } = new List<EnumberEntity>();
        /// <summary>
        /// 是否响应属性更改
        /// </summary>
        public bool Swicht = true;
        /// <summary>
        /// Fills the fixed choice lists and wires the commands; the border labels come from
        /// Application.Current.Resources by key, so the constructor needs a running WPF
        /// Application.
        /// </summary>
        public MyWindowPropertyViewModel()
        {
            this.DisplayModes.Clear();
            // Entry order matters: Refresh falls back to DisplayModes[0], the 4:3 entry, when the
            // window's mode is unknown.
            this.DisplayModes.Add(new EnumberEntity() { EnumValue = 0, EnumName = "4:3", Desction = "4:3" });
            this.DisplayModes.Add(new EnumberEntity() { EnumValue = 1, EnumName = "16:9", Desction = "16:9" });

            this.BorderModes.Clear();
            this.BorderModes.Add(new EnumberEntity() { EnumValue = 0, EnumName = $"{Application.Current.Resources["LayoutLeft"]}", Desction = $"{Application.Current.Resources["LayoutLeft"]}" });
            this.BorderModes.Add(new EnumberEntity() { EnumValue = 1, EnumName = $"{Application.Current.Resources["LayoutRight"]}", Desction = $"{Application.Current.Resources["LayoutRight"]}" });
            this.BorderModes.Add(new EnumberEntity() { EnumValue = 2, EnumName = $"{Application.Current.Resources["LayoutNone"]}", Desction = $"{Application.Current.Resources["LayoutNone"]}" });

            this.Rc_NameChangedCommand = new RelayCommand<TextBox>(this.Event_NameChanged);
            this.Rc_SourceCommand = new RelayCommand(this.Event_SourceChanegd);
            this.Rc_WinAspectRatioCommand = new RelayCommand(this.Event_WinAspectRatioChanged);
            this.Rc_OSDTypeCommand = new RelayCommand(this.Event_OSDTypeChanged);
            this.Rc_AudioOnffCommand = new RelayCommand(this.Event_AudioOnffChanged);
            this.Rc_BorderLeftRelevanceCommand = new RelayCommand(this.Event_LeftTallyBorderRelevanceChanged);
            this.Rc_BorderRightRelevanceCommand = new RelayCommand(this.Event_RightTallyBorderRelevanceChanged);
            this.Rc_BorderRelevanceCommand = new RelayCommand(this.Event_BorderRelevanceChanged);
            this.Rc_BorderSwitchCommand = new RelayCommand(this.Event_BorderSwitchChanged);
            this.Rc_UMDSwitchCommand = new RelayCommand<string>(this.Event_UMDSwitchChanged);
            this.RC_SelfAdaptionCommand = new RelayCommand(this.Event_SelfAdaption);
            this.Rc_ScalePlateSwitchCommand = new RelayCommand(this.Event_ScalePlateSwitchChanged);
            this.Rc_UMDRelevanceCommand = new RelayCommand(this.Event_UMDRelevanceChanged);
            this.Rc_AlarmSwitchCommand = new RelayCommand(this.Event_AlarmSwitchChanged);
            this.Rc_WinSizeWidthCommand = new RelayCommand(this.Event_WinSizeWidthChanged);
            this.Rc_WinSizeHeightCommand = new RelayCommand(this.Event_WinSizeHeightChanged);
            this.Rc_WinPositionCommand = new RelayCommand(this.Event_WinPositionChanged);
        }

        /// <summary>
        /// Clears the loaded window and all selections while Swicht is false; afterwards handlers
        /// still return early because ISWindow is null until the next Refresh.
        /// </summary>
        public void Init()
        {
            this.Swicht = false;
            this.OldISWindow = null;
            // Assigning a new ISWindow and then null makes the null assignment a real change, so
            // PropertyChanged fires and bound controls clear even when the field was already null;
            // the null pass through the setter also clears the UMD flags.
            this.ISWindow = new ISWindow();
            this.ISWindow = null;
            this.SelectSource = null;
            this.SelectDisplayMode = null;
            this.OsdInner = false;
            this.OsdOuter = false;
            this.BorderLeftTally = false;
            this.BorderRightTally = false;
            this.OsdInner = false;
            this.osdOuter = false;
            this.Swicht = true;
        }

        /// <summary>
        /// Loads the window shown by isWinControl into the panel with Swicht false. It dereferences
        /// the box cache for the current device without a check, and an exception thrown part way
        /// leaves Swicht false, which mutes every handler until another call resets it.
        /// </summary>
        public void Refresh(MyWindowControl isWinControl)
        {
            this.Swicht = false;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            LockProperty = !boxCache.TempleteLock;
            // Passing through null forces PropertyChanged even when the same window object is
            // loaded again, so bindings re-read all of its fields.
            this.ISWindow = null;
            // ISWindow and the control's CurWinInfo are now one object, so handlers that write
            // ISWindow fields also change what the control reads.
            this.ISWindow = isWinControl.CurWinInfo;
            // The snapshot is taken before any edit, giving the values that the name check and
            // JudgeWindowRect fall back to.
            OldISWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
            ISWindow isWin = isWinControl.CurWinInfo;
            this.windowControl = isWinControl;
            this.ISources.Clear();
            if (boxCache?.boxInfo.BoxState == (byte)BoxState.Windows)
            {
                foreach (var item in boxCache.ISources)
                {
                    this.ISources.Add(item);
                }
            }
            else
            {
                foreach (var sce in boxCache.ISources)
                {
                    this.ISources.Add(sce);
                }
            }
            // The window's ISID picks the source. With no match the first source is used, and an
            // empty list throws ArgumentOutOfRangeException.
            var source = ISources.FirstOrDefault(s => s.ISID == isWin.ISID);
            if (source != null)
            {
                this.SelectSource = source;
            }
            else
            {
                this.SelectSource = ISources[0];
            }
            // A DisplayMode other than 0 or 1 falls back to the 4:3 entry in the panel only; the
            // window's own value is not changed here.
            var displayMode = DisplayModes.FirstOrDefault(s => s.EnumValue == isWin.DisplayMode);
            if (displayMode != null)
            {
                this.SelectDisplayMode = displayMode;
            }
            else
            {
                this.SelectDisplayMode = DisplayModes[0];
            }
            // OsdMode 0 shows as inner, and any other value as outer.
            this.OsdInner = isWin.OsdMode == 0 ? true : false;
            this.OsdOuter = !this.OsdInner;
            this.BorderLeftTally = isWin.BorderRelation.LeftTallyState;
            this.BorderRightTally = isWin.BorderRelation.RightTallyState;
            // Handlers become live again only after every field above is set.
            this.Swicht = true;
        }

        /// <summary>
        /// 窗口名称更改
        /// </summary>
        /// <param name="textBox"></param>
        public void Event_NameChanged(TextBox textBox)
        {
            // Reads the trimmed text and rejects it when it is blank or longer than 48 bytes in
            // UTF-8. Otherwise, in the Windows box state, it stores the text in ISWindow after an
            // optional device call; in other states the method does not write the name. For
            // example 16 CJK characters at 3 UTF-8 bytes each make 48 bytes and pass, while 17
            // make 51 and are put back.
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            //验证窗口名称长度
            if (textBox.Text.Trim() == "")
            {
                // A rejected name is put back both in the box and in the window, from the
                // OldISWindow of the TextBox's own view model; the restore is skipped when the
                // DataContext is another type.
                var ctx = textBox.DataContext as MyWindowPropertyViewModel;
                if (ctx != null)
                {
                    textBox.Text = ctx.OldISWindow.WinName;
                    ctx.ISWindow.WinName = ctx.OldISWindow.WinName;
                }
                return;
            }

            if (Encoding.UTF8.GetBytes(textBox.Text.Trim()).Length > 48)
            {
                var ctx = textBox.DataContext as MyWindowPropertyViewModel;
                if (ctx != null)
                {
                    textBox.Text = ctx.OldISWindow.WinName;
                    ctx.ISWindow.WinName = ctx.OldISWindow.WinName;
                }

                return;
            }

            // Windows with zero width or height are left alone here and in every other handler.
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;

            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    // The device receives a copy of ISWindow carrying the new name. The new name is
                    // stored locally only after the device accepts the call, or when PreEdition
                    // skips the device.
                    var nisWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
                    nisWindow.WinName = textBox.Text.Trim();
                    var reMsg = AuroraSDK.SetCurTempleteWindowNameService(boxCache?.boxInfo.ConKey, 0, nisWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                        return;
                    }
                }

                this.ISWindow.WinName = textBox.Text.Trim();
                // SetBeenEdited sets the box cache's edited flag; handlers set it only in the
                // Windows state.
                boxCache.SetBeenEdited(true);
            }

            // Reached in every box state once the name passes all checks.
            RefreshWIndowUI(windowControl);
        }
        /// <summary>
        /// 刷新选中窗口UI
        /// </summary>
        /// <param name="myWindow"></param>
        public void RefreshWIndowUI(MyWindowControl myWindow)
        {
            // Hands the control to the TempContentViewModel instance resolved from the service
            // locator, whose ChangeWinAlarmState updates it; Event_AlarmSwitchChanged passes null
            // here.
            CommonServiceLocator.ServiceLocator.Current.GetInstance<TempContentViewModel>().ChangeWinAlarmState(myWindow);
        }

        /// <summary>
        /// 窗口输入源更改
        /// </summary>
        public void Event_SourceChanegd()
        {
            // The clone gets the selected ISID and goes to the device in the Windows state. Touch
            // and SoftWindows states write the ISID locally with no device call. Any other state
            // leaves the window unchanged, yet this method still refreshes the control, stores a
            // default and sends the message.
            if (!Swicht)
                return;
            if (SelectSource == null)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            // Device calls receive this clone, so a rejected change never reaches ISWindow; the
            // method returns before the local write.
            var nisWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
            nisWindow.ISID = SelectSource.ISID;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowSourceService(boxCache?.boxInfo.ConKey, 0, nisWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                        return;
                    }
                }
                ISWindow.ISID = SelectSource.ISID;
                boxCache.SetBeenEdited(true);
            }
            else
            {
                // Touch and SoftWindows take the new ISID with no device call and no edited flag.
                if (boxCache?.boxInfo.BoxState == (int)BoxState.Touch)
                {
                    ISWindow.ISID = SelectSource.ISID;
                }
                else if (boxCache?.boxInfo.BoxState == (int)BoxState.SoftWindows)
                {
                    ISWindow.ISID = SelectSource.ISID;
                }
            }

            RefreshWIndowUI(windowControl);
            // SetDefault gets a fresh CloneWindow result rather than the live ISWindow object.
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
            // Listeners on InpurSourceAudioChanged receive the new ISID as a string. It is read
            // from the clone, so it carries the selected ID even in states where ISWindow kept its
            // old one.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>(nisWindow.ISID.ToString(), Messages.MessageToken.InpurSourceAudioChanged);
        }
        /// <summary>
        /// 更改窗口长宽比
        /// </summary>
        public void Event_WinAspectRatioChanged()
        {
            // Writes the selected mode into the window, refits the rectangle with width as the
            // fixed side, and scales the result onto the control by SizeScale. For example width
            // 800 at mode 1 (ratio 0.5625) gives height 450, and WinLeft 100 with SizeScale 0.5
            // gives a left margin of 50. A failed device call only shows the error; the new
            // geometry stays local and is still marked edited.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            // SelectDisplayMode is read without a null check, so this handler relies on Refresh
            // having set it.
            ISWindow.DisplayMode = (byte)SelectDisplayMode.EnumValue;
            Rect winRect = new Rect(ISWindow.WinLeft, ISWindow.WinTop, ISWindow.WinWidth, ISWindow.WinHeight);
            // Mode 0 is 4:3, with height = width × 0.75; any other mode is treated as 16:9, with
            // height = width × 0.5625.
            winRect = GetSuitableRect(winRect, ISWindow.DisplayMode == 0 ? 0.75 : 0.5625);
            // The double rectangle is truncated to whole units as it is written back.
            ISWindow.WinLeft = (int)winRect.X;
            ISWindow.WinTop = (int)winRect.Y;
            ISWindow.WinWidth = (int)winRect.Width;
            ISWindow.WinHeight = (int)winRect.Height;
            // The control is placed by its top-left margin and sized in canvas units times
            // SizeScale.
            Thickness thickness = new Thickness(ISWindow.WinLeft * windowControl.SizeScale, ISWindow.WinTop * windowControl.SizeScale, 0, 0);
            this.windowControl.Margin = thickness;
            this.windowControl.Height = ISWindow.WinHeight * windowControl.SizeScale;
            this.windowControl.Width = ISWindow.WinWidth * windowControl.SizeScale;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowSize(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }
                boxCache.SetBeenEdited(true);
            }

            RefreshWindow();
            RefreshWIndowUI(windowControl);
            ChangedWindowLines(windowControl);
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
            // Sends an empty string on ElementSizeLocationChanged after the window's size or place
            // has been updated.
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", Messages.MessageToken.ElementSizeLocationChanged);
        }
        /// <summary>
        /// 窗口OSD模式切换
        /// </summary>
        public void Event_OSDTypeChanged()
        {
            // The clone carries OsdMode 0 for inner and 1 for outer. A failed device call returns
            // before ISWindow changes. Touch and SoftWindows write the mode locally, and other
            // states leave it; in every state that goes on, the control's margins and guide lines
            // are recomputed.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var nisWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
            nisWindow.OsdMode = OsdInner ? (byte)0 : (byte)1;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowOSDInfoService(boxCache?.boxInfo.ConKey, 0, nisWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                        return;
                    }
                }
                ISWindow.OsdMode = OsdInner ? (byte)0 : (byte)1;
                boxCache.SetBeenEdited(true);
            }
            else
            {
                if (boxCache?.boxInfo.BoxState == (int)BoxState.Touch)
                {
                    ISWindow.OsdMode = OsdInner ? (byte)0 : (byte)1;
                }
                else if (boxCache?.boxInfo.BoxState == (int)BoxState.SoftWindows)
                {
                    ISWindow.OsdMode = OsdInner ? (byte)0 : (byte)1;
                }
            }
            RefreshWindowsOSDMode(windowControl);
            ChangedWindowLines(windowControl);
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }

        /// <summary>
        /// 音频开关更改
        /// </summary>
        public void Event_AudioOnffChanged()
        {
            // ISWindow is sent as it stands, with no field set in this method. A failed call shows
            // the error after RefreshWindow re-reads the panel, and the method goes on to redraw
            // the meters, margins and lines.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowAudioInfoService(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        RefreshWindow();
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }

                }
                boxCache.SetBeenEdited(true);
            }
            // Meters are rebuilt before margins and lines, which read the same audio state.
            SetWindowAudioTable(windowControl);
            RefreshWindowsOSDMode(windowControl);
            ChangedWindowLines(windowControl);
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }

        /// <summary>
        /// 左Tally边框关联更改
        /// </summary>
        public void Event_LeftTallyBorderRelevanceChanged()
        {
            // Switching left on clears the right flag; then both panel flags are copied into a
            // clone, which is sent in the Windows state. A failed call returns before ISWindow
            // changes, but the right flag on the panel stays cleared. In other states the flags
            // are copied to ISWindow without a device call.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;

            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var nisWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
            if (BorderLeftTally)
                BorderRightTally = false;
            nisWindow.BorderRelation.LeftTallyState = BorderLeftTally;
            nisWindow.BorderRelation.RightTallyState = BorderRightTally;

            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowBorderInfoService(boxCache?.boxInfo.ConKey, 0, nisWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                        return;
                    }
                }

                boxCache.SetBeenEdited(true);
            }

            // Both flags are copied from the clone, so ISWindow ends with exactly what was sent.
            ISWindow.BorderRelation.LeftTallyState = nisWindow.BorderRelation.LeftTallyState;
            ISWindow.BorderRelation.RightTallyState = nisWindow.BorderRelation.RightTallyState;
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }

        /// <summary>
        /// 右Tally边框关联更改
        /// </summary>
        public void Event_RightTallyBorderRelevanceChanged()
        {
            // Mirror of the left tally handler: switching right on clears the left flag, and the
            // same send, return-on-failure and copy-back steps follow.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var nisWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
            if (BorderRightTally)
                BorderLeftTally = false;
            nisWindow.BorderRelation.LeftTallyState = BorderLeftTally;
            nisWindow.BorderRelation.RightTallyState = BorderRightTally;

            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowBorderInfoService(boxCache?.boxInfo.ConKey, 0, nisWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                        return;
                    }
                }

                boxCache.SetBeenEdited(true);
            }

            ISWindow.BorderRelation.LeftTallyState = nisWindow.BorderRelation.LeftTallyState;
            ISWindow.BorderRelation.RightTallyState = nisWindow.BorderRelation.RightTallyState;
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }

        /// <summary>
        /// 边框关联更改
        /// </summary>
        public void Event_BorderRelevanceChanged()
        {
            // Sends a clone of the window as it stands to the border service in the Windows state;
            // no field is set here, and a failed call returns before the edited flag and
            // SetDefault.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var nisWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowBorderInfoService(boxCache?.boxInfo.ConKey, 0, nisWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                        return;
                    }
                }
                boxCache.SetBeenEdited(true);
            }
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }

        /// <summary>
        /// 窗口边框开关切换
        /// </summary>
        public void Event_BorderSwitchChanged()
        {
            // Sends ISWindow itself, reloading the panel on failure but keeping the local value.
            // It then paints the control's border white when CurWinInfo.BorderSwitch is 1 and
            // black otherwise.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowBorderInfoService(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        RefreshWindow();
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }

                boxCache.SetBeenEdited(true);
            }

            this.windowControl.thisBorder.BorderBrush = windowControl.CurWinInfo.BorderSwitch == 1 ? Brushes.White : Brushes.Black;
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }
        /// <summary>
        /// 窗口umd开关切换
        /// </summary>
        public void Event_UMDSwitchChanged(string CmdStr)
        {
            // CmdStr names the checkbox that changed. Clearing the master switch also clears the
            // other two and sets 0, and switching on either part forces the master on. For example
            // source on and name off gives 1 + 4 = 5. Any other CmdStr leaves the mask as it was
            // but still sends it.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // Kept so that a rejected device call can put the mask back.
            var oldValue = ISWindow.UmdSwith;
            // The bitmask is recomputed from the checkboxes in every state.
            switch (CmdStr)
            {
                case "umd_switch":
                    if (cb_umd)
                        ISWindow.UmdSwith = 1;
                    else
                    {
                        this.cb_umdName = false;
                        this.cb_umdSource = false;
                        ISWindow.UmdSwith = 0;
                    }
                    break;
                case "umd_source_switch":
                    cb_umd = true;
                    if (cb_umdSource)
                    {
                        if (cb_umdName)
                            ISWindow.UmdSwith = 7;
                        else
                            ISWindow.UmdSwith = 5;
                    }
                    else
                    {
                        if (cb_umdName)
                            ISWindow.UmdSwith = 3;
                        else
                            ISWindow.UmdSwith = 1;
                    }
                    break;
                case "umd_name_switch":
                    cb_umd = true;
                    if (cb_umdName)
                    {
                        if (cb_umdSource)
                            ISWindow.UmdSwith = 7;
                        else
                            ISWindow.UmdSwith = 3;
                    }
                    else
                    {
                        if (cb_umdSource)
                            ISWindow.UmdSwith = 5;
                        else
                            ISWindow.UmdSwith = 1;
                    }
                    break;
            }
            // The Windows state sends the rebuilt mask; other states keep it locally with no
            // device call.
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowUMDInfoService(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        // Restoring the old mask and reloading through RefreshWindow makes the
                        // setter decode it back into the checkboxes.
                        ISWindow.UmdSwith = oldValue;
                        RefreshWindow();
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }

                }

                boxCache.SetBeenEdited(true);
            }


            // The UMD strip shows for any non-zero mask, and each tally strip shows when LeftTally
            // or RightTally equals 1.
            this.windowControl.UmdVisibility = windowControl.CurWinInfo.UmdSwith == 0 ? Visibility.Collapsed : Visibility.Visible;
            this.windowControl.LeftTallyVisibility = windowControl.CurWinInfo.LeftTally == 1 ? Visibility.Visible : Visibility.Collapsed;
            this.windowControl.RightTallyVisibility = windowControl.CurWinInfo.RightTally == 1 ? Visibility.Visible : Visibility.Collapsed;
            RefreshWindowsOSDMode(windowControl);
            ChangedWindowLines(windowControl);
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }
        /// <summary>
        /// 窗口UMD关联切换
        /// </summary>
        public void Event_UMDRelevanceChanged()
        {
            // Sends ISWindow to the UMD service with no field set in this method. On failure the
            // panel is reloaded and the error shown, and the local state is kept.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowUMDInfoService(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        RefreshWindow();
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }

                boxCache.SetBeenEdited(true);
            }
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }
        /// <summary>
        /// 自适应开、关
        /// </summary>
        public void Event_SelfAdaption()
        {
            // Follows the same send, reload-on-failure and edited-flag steps through the
            // self-adaption service; nothing on the control is redrawn.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetWindowSelfAdaptionService(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        RefreshWindow();
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }
                boxCache.SetBeenEdited(true);
            }
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }
        /// <summary>
        /// 分割面板开、关
        /// </summary>
        public void Event_ScalePlateSwitchChanged()
        {
            // After the device step, both ruler lines become visible for any non-zero
            // ScalePlateSwitch and collapse for 0; then the guide lines are placed again.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetWindowScalePlateSwitchService(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        RefreshWindow();
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }
                boxCache.SetBeenEdited(true);
            }

            windowControl.RulerLine1Visibility = ISWindow.ScalePlateSwitch == 0 ? Visibility.Collapsed : Visibility.Visible;
            windowControl.RulerLine2Visibility = ISWindow.ScalePlateSwitch == 0 ? Visibility.Collapsed : Visibility.Visible;
            ChangedWindowLines(windowControl);
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }
        /// <summary>
        /// 告警开关更改
        /// </summary>
        public void Event_AlarmSwitchChanged()
        {
            // Sends ISWindow to the alarm service and, only in the Windows state, asks
            // TempContentViewModel to refresh alarm state with a null control.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowAlarmInfoService(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        RefreshWindow();
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }

                boxCache.SetBeenEdited(true);
                RefreshWIndowUI(null);
            }
            boxCache.SetDefault(GeneralUtil_Bn.CloneWindow(ISWindow));
        }

        /// <summary>
        /// 窗口大小-宽度更改
        /// </summary>
        public void Event_WinSizeWidthChanged()
        {
            // JudgeWindowRect checks the fields first; if one is out of range, it is restored from
            // OldISWindow and the panel is reloaded. Otherwise the rectangle is refitted with
            // width as the fixed side, placed on the control and sent. OldISWindow keeps its
            // earlier value here, and SetDefault is not called.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (!JudgeWindowRect(ISWindow))
            {
                RefreshWindow();
                return;
            }

            Rect winRect = new Rect(ISWindow.WinLeft, ISWindow.WinTop, ISWindow.WinWidth, ISWindow.WinHeight);
            winRect = GetSuitableRect(winRect, ISWindow.DisplayMode == 0 ? 0.75 : 0.5625);
            ISWindow.WinLeft = (int)winRect.X;
            ISWindow.WinTop = (int)winRect.Y;
            ISWindow.WinWidth = (int)winRect.Width;
            ISWindow.WinHeight = (int)winRect.Height;

            Thickness thickness = new Thickness(ISWindow.WinLeft * windowControl.SizeScale, ISWindow.WinTop * windowControl.SizeScale, 0, 0);
            this.windowControl.Margin = thickness;
            this.windowControl.Height = ISWindow.WinHeight * windowControl.SizeScale;
            this.windowControl.Width = ISWindow.WinWidth * windowControl.SizeScale;

            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowSize(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }

                boxCache.SetBeenEdited(true);
            }

            RefreshWindow();
            RefreshWIndowUI(windowControl);
            ChangedWindowLines(windowControl);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", Messages.MessageToken.ElementSizeLocationChanged);
        }
        /// <summary>
        /// 窗口大小-高度更改
        /// </summary>
        public void Event_WinSizeHeightChanged()
        {
            // Follows the width handler's steps, but with height as the fixed side, so width =
            // height / ratio; for example height 450 at 16:9 gives 450 / 0.5625 = 800.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

            if (!JudgeWindowRect(ISWindow))
            {
                RefreshWindow();
                return;
            }

            Rect winRect = new Rect(ISWindow.WinLeft, ISWindow.WinTop, ISWindow.WinWidth, ISWindow.WinHeight);
            winRect = GetSuitableRect(winRect, ISWindow.DisplayMode == 0 ? 0.75 : 0.5625, false);
            ISWindow.WinLeft = (int)winRect.X;
            ISWindow.WinTop = (int)winRect.Y;
            ISWindow.WinWidth = (int)winRect.Width;
            ISWindow.WinHeight = (int)winRect.Height;

            Thickness thickness = new Thickness(ISWindow.WinLeft * windowControl.SizeScale, ISWindow.WinTop * windowControl.SizeScale, 0, 0);
            this.windowControl.Margin = thickness;
            this.windowControl.Height = ISWindow.WinHeight * windowControl.SizeScale;
            this.windowControl.Width = ISWindow.WinWidth * windowControl.SizeScale;

            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowSize(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }

                boxCache.SetBeenEdited(true);
            }

            // The accepted result becomes the new snapshot, so later out-of-range edits fall back
            // to it.
            OldISWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
            RefreshWindow();
            RefreshWIndowUI(windowControl);
            ChangedWindowLines(windowControl);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", Messages.MessageToken.ElementSizeLocationChanged);
        }
        /// <summary>
        /// 窗口大小-窗口位置更改
        /// </summary>
        public void Event_WinPositionChanged()
        {
            // Runs JudgeWindowRect before the zero-size check, then refits with width as the fixed
            // side. The refit can move X or Y back so the window stays inside the canvas, and the
            // result is stored as the new OldISWindow.
            if (!Swicht)
                return;
            if (ISWindow == null)
                return;
            if (!JudgeWindowRect(ISWindow))
            {
                RefreshWindow();
                return;
            }
            if (ISWindow.WinWidth == 0 || ISWindow.WinHeight == 0)
                return;

            Rect winRect = new Rect(ISWindow.WinLeft, ISWindow.WinTop, ISWindow.WinWidth, ISWindow.WinHeight);
            winRect = GetSuitableRect(winRect, ISWindow.DisplayMode == 0 ? 0.75 : 0.5625);
            ISWindow.WinLeft = (int)winRect.X;
            ISWindow.WinTop = (int)winRect.Y;
            ISWindow.WinWidth = (int)winRect.Width;
            ISWindow.WinHeight = (int)winRect.Height;

            Thickness thickness = new Thickness(ISWindow.WinLeft * windowControl.SizeScale, ISWindow.WinTop * windowControl.SizeScale, 0, 0);
            this.windowControl.Margin = thickness;
            this.windowControl.Height = ISWindow.WinHeight * windowControl.SizeScale;
            this.windowControl.Width = ISWindow.WinWidth * windowControl.SizeScale;
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (boxCache?.boxInfo.BoxState == (int)BoxState.Windows)
            {
                if (!boxCache.PreEdition)
                {
                    var reMsg = AuroraSDK.SetCurTempleteWindowSize(boxCache?.boxInfo.ConKey, 0, ISWindow);
                    if (!reMsg.Sign)
                    {
                        HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                    }
                }

                boxCache.SetBeenEdited(true);
            }

            OldISWindow = GeneralUtil_Bn.CloneWindow(ISWindow);
            RefreshWindow();
            RefreshWIndowUI(windowControl);
            ChangedWindowLines(windowControl);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Send<string>("", Messages.MessageToken.ElementSizeLocationChanged);
        }

        /// <summary>
        /// Reloads the current window into the panel with Swicht off. Passing through null forces
        /// PropertyChanged for the same object, so bindings re-read its fields and the setter
        /// re-decodes the UMD flags, while handlers triggered by those updates return at once.
        /// </summary>
        public void RefreshWindow()
        {
            Swicht = false;
            var NewWin = this.ISWindow;
            this.ISWindow = null;
            this.ISWindow = NewWin;
            Swicht = true;
        }

        /// <summary>
        /// Fits real_rect to the aspect ratio model (height ÷ width) and to the canvas. It derives
        /// the dependent side, caps the size at 2560 × 1440, caps the width at the canvas width,
        /// then shifts X left so the right edge fits. A too-tall result is shrunk to the canvas
        /// height and refitted by a recursive call, and a bottom overflow moves Y up and refits the
        /// same way. For example, on a 1920 × 1080 canvas, X 1500 and width 800 at 0.5625 give
        /// height 450 and X 1120.
        /// </summary>
        private Rect GetSuitableRect(Rect real_rect, double model, bool isWidthMain = true)
        {
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var RealSize = boxCache.SysConfig.canvasInfo.GetRealSize();
            // isWidthMain picks the side that stays: the width, aspect and position handlers keep
            // width, and the height handler keeps height.
            if (isWidthMain)
            {
                real_rect.Height = real_rect.Width * model;
            }
            else
            {
                // For example, height 300 at 0.75 gives width 400.
                real_rect.Width = real_rect.Height / model;
            }
            //宽度适配
            if (real_rect.Width > 2560)
            {
                // For example, width 3000 at 0.75 gives height 2250; this cap makes it 2560 ×
                // 1920, and the height cap below makes it 1920 × 1440.
                real_rect.Width = 2560;
                real_rect.Height = 2560 * model;
            }

            //高度适配
            if (real_rect.Height > 1440)
            {
                real_rect.Height = 1440;
                real_rect.Width = 1440 / model;
            }

            //宽度适配
            if (real_rect.Width > RealSize.Width)
            {
                real_rect.Width = RealSize.Width;
                real_rect.Height = real_rect.Width * model;
            }
            //x适配
            if (real_rect.Width + real_rect.X > RealSize.Width)
            {
                // After the cap above, width is at most the canvas width, so the new X is never
                // negative.
                real_rect.X = RealSize.Width - real_rect.Width;
                real_rect.Height = real_rect.Width * model;
            }

            // 0.75f and 0.5625f are exact in binary, so these float-to-double comparisons match
            // the 0.75 and 0.5625 ratios passed by the handlers.
            int number = 0; // 0=4:3  1=16:9   2= else
            if (model == 0.75f)
            {
                number = 0;
            }
            else if (model == 0.5625f)
            {
                number = 1;
            }
            else
            {
                number = 2;
            }
            //高度适配
            if (real_rect.Height > RealSize.Height)
            {
                real_rect.Height = RealSize.Height;
                switch (number)
                {
                    case 0: //4:3
                        // Height × 4 / 3 is the same width as height ÷ 0.75.
                        real_rect.Width = real_rect.Height * 4 / 3;
                        real_rect = GeneralUtil_Bn.ExactDivision(real_rect, number);

                        break;
                    case 1: //16:9
                        real_rect.Width = real_rect.Height * 16 / 9;
                        real_rect = GeneralUtil_Bn.ExactDivision(real_rect, number);
                        break;
                    case 2:
                        // Any other ratio keeps height ÷ model and skips the division step at this
                        // point.
                        real_rect.Width = real_rect.Height / model;
                        break;
                }
                // The recursive call recomputes height from the new width and reruns every check,
                // since the width set here can again exceed the canvas width or run past X.
                real_rect = GetSuitableRect(real_rect, model);
            }
            //Y适配
            if (real_rect.Height + real_rect.Y > RealSize.Height)
            {
                // Moving Y up keeps the height; the width is then re-derived from it and the
                // rectangle refitted.
                real_rect.Y = RealSize.Height - real_rect.Height;
                switch (number)
                {
                    case 0: //4:3
                        real_rect.Width = real_rect.Height * 4 / 3;
                        real_rect = GeneralUtil_Bn.ExactDivision(real_rect, number);
                        break;
                    case 1: //16:9
                        real_rect.Width = real_rect.Height * 16 / 9;
                        real_rect = GeneralUtil_Bn.ExactDivision(real_rect, number);
                        break;
                    case 2:
                        real_rect.Width = real_rect.Height / model;
                        break;
                }

                real_rect = GetSuitableRect(real_rect, model);
                // A further pass runs when the refitted width still exceeds the canvas or runs
                // past its right edge.
                if (real_rect.Width > RealSize.Width || real_rect.Width + real_rect.X > RealSize.Width)
                {
                    real_rect = GetSuitableRect(real_rect, model);
                }
            }
            // ExactDivision receives the shape number: 0 for 4:3, 1 for 16:9, and 2 for any other
            // ratio.
            real_rect = GeneralUtil_Bn.ExactDivision(real_rect, number);

            return real_rect;
        }

        /// <summary>
        /// 根据窗口信息，调整提示线的位置
        /// </summary>
        /// <param name="myWindow"></param>
        public void ChangedWindowLines(MyWindowControl myWindow)
        {
            try
            {
                // Places two guide lines in the control's own units. Ratio is 0.75 when
                // DisplayMode is 1 and 0.5625 otherwise. Mode 0 draws horizontal lines bounding a
                // centred band of height width × Ratio, and any other mode draws vertical lines
                // bounding a centred band of width height ÷ Ratio. For example, mode 0 with a 400
                // × 300 control gives a 225-high band, with lines at 37.5 and 262.5.
                var Ratio = myWindow.CurWinInfo.DisplayMode == 1 ? 0.75 : 0.5625;
                var width = myWindow.Width;
                var height = myWindow.Height;
                double sLeft = 0, sTop = 0;
                // Outer OSD (non-zero OsdMode) shifts the lines: sLeft is 5 per counted channel,
                // 10 for channels 1-2 or 20 for channels 3-4, and sTop is 16 when a tally or UMD
                // strip is on.
                if (myWindow.CurWinInfo.OsdMode != 0)
                {
                    var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                    InputSource source = new InputSource();
                    // With no source of matching ISID, a new blank InputSource is used, and its
                    // channel flags decide the offset.
                    foreach (var item in boxCache.ISources)
                    {
                        if (item.ISID == myWindow.CurWinInfo.ISID)
                        {
                            source = item;
                            break;
                        }
                    }
                    int audioOnff = 0;
                    // Sources with SourceGroupa below 16 count only channels 1-2. Others count 4
                    // when channels 3-4 are on, which overrides the 2 from channels 1-2.
                    if ((int)source.SourceGroupa < 16)//组1
                    {
                        if (source.Audiochannel.CH1_2)
                        {
                            audioOnff = 2;
                        }
                        else
                        {
                            audioOnff = 0;
                        }
                    }
                    else
                    {
                        if (source.Audiochannel.CH1_2)
                        {
                            audioOnff = 2;
                        }
                        if (source.Audiochannel.CH3_4)
                        {
                            audioOnff = 4;
                        }
                    }
                    // The audio offset applies only when AudioSwitch is 1.
                    if (myWindow.CurWinInfo.AudioSwitch == 1)
                    {
                        sLeft = audioOnff * 5;
                    }
                    if (myWindow.CurWinInfo.LeftTally == 1 || myWindow.CurWinInfo.RightTally == 1 || myWindow.CurWinInfo.UmdSwith == 1)
                    {
                        sTop = 16;
                    }
                }

                if (myWindow.CurWinInfo.DisplayMode == 0)
                {
                    myWindow.line1.X1 = sLeft;
                    myWindow.line1.Y1 = (height - width * Ratio) / 2 - sTop * Ratio;
                    myWindow.line1.X2 = width;
                    myWindow.line1.Y2 = (height - width * Ratio) / 2 - sTop * Ratio;
                    myWindow.line2.X1 = sLeft;
                    myWindow.line2.Y1 = height - (height - width * Ratio) / 2 - sTop * Ratio;
                    myWindow.line2.X2 = width;
                    myWindow.line2.Y2 = height - (height - width * Ratio) / 2 - sTop * Ratio;
                }
                else
                {
                    myWindow.line1.X1 = (width - height / Ratio) / 2 + sLeft * Ratio;
                    myWindow.line1.Y1 = 0;
                    myWindow.line1.X2 = (width - height / Ratio) / 2 + sLeft * Ratio;
                    myWindow.line1.Y2 = height - sTop;
                    myWindow.line2.X1 = (width - height / Ratio) / 2 + height / Ratio + sLeft * Ratio;
                    myWindow.line2.Y1 = 0;
                    myWindow.line2.X2 = (width - height / Ratio) / 2 + height / Ratio + sLeft * Ratio;
                    myWindow.line2.Y2 = myWindow.Height - sTop;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the layout math or the lookup is shown in a message box
                // instead of propagating.
                HDControl.Controls.MessageBox.Error(ex.ToString());
            }

        }

        /// <summary>
        /// Rebuilds the audio meter grids. All four are emptied first; with AudioSwitch 1, channels
        /// 1-2 fill grids 1 and 2, and, for sources with SourceGroupa 16 or above, channels 3-4
        /// also fill grids 3 and 4. Each filled grid gets three rectangles in rows 0, 1 and 2,
        /// coloured red, yellow and green. With AudioSwitch off, the grids stay empty.
        /// </summary>
        private void SetWindowAudioTable(MyWindowControl myWindow)
        {
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            InputSource source = new InputSource();
            // Falls back to a blank InputSource when no source has the window's ISID.
            foreach (var item in boxCache.ISources)
            {
                if (item.ISID == myWindow.CurWinInfo.ISID)
                {
                    source = item;
                    break;
                }
            }
            myWindow.audioTable1.Children.Clear();
            myWindow.audioTable2.Children.Clear();
            myWindow.audioTable3.Children.Clear();
            myWindow.audioTable4.Children.Clear();
            if (myWindow.CurWinInfo.AudioSwitch == 1)
            {
                if ((int)source.SourceGroupa < 16)//组1
                {
                    if (source.Audiochannel.CH1_2)
                    {
                        Rectangle rectangleR = new Rectangle();
                        rectangleR.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25));
                        rectangleR.SetValue(Grid.RowProperty, 0);
                        myWindow.audioTable1.Children.Add(rectangleR);

                        Rectangle rectangleY = new Rectangle();
                        rectangleY.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25));
                        rectangleY.SetValue(Grid.RowProperty, 1);
                        myWindow.audioTable1.Children.Add(rectangleY);

                        Rectangle rectangleG = new Rectangle();
                        rectangleG.Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25));
                        rectangleG.SetValue(Grid.RowProperty, 2);
                        myWindow.audioTable1.Children.Add(rectangleG);

                        Rectangle rectangleR2 = new Rectangle();
                        rectangleR2.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25));
                        rectangleR2.SetValue(Grid.RowProperty, 0);
                        myWindow.audioTable2.Children.Add(rectangleR2);

                        Rectangle rectangleY2 = new Rectangle();
                        rectangleY2.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25));
                        rectangleY2.SetValue(Grid.RowProperty, 1);
                        myWindow.audioTable2.Children.Add(rectangleY2);

                        Rectangle rectangleG2 = new Rectangle();
                        rectangleG2.Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25));
                        rectangleG2.SetValue(Grid.RowProperty, 2);
                        myWindow.audioTable2.Children.Add(rectangleG2);
                    }
                }
                else
                {
                    // Sources in the higher groups can light both channel pairs independently.
                    if (source.Audiochannel.CH1_2)
                    {
                        Rectangle rectangleR = new Rectangle();
                        rectangleR.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25));
                        rectangleR.SetValue(Grid.RowProperty, 0);
                        myWindow.audioTable1.Children.Add(rectangleR);

                        Rectangle rectangleY = new Rectangle();
                        rectangleY.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25));
                        rectangleY.SetValue(Grid.RowProperty, 1);
                        myWindow.audioTable1.Children.Add(rectangleY);

                        Rectangle rectangleG = new Rectangle();
                        rectangleG.Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25));
                        rectangleG.SetValue(Grid.RowProperty, 2);
                        myWindow.audioTable1.Children.Add(rectangleG);

                        Rectangle rectangleR2 = new Rectangle();
                        rectangleR2.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25));
                        rectangleR2.SetValue(Grid.RowProperty, 0);
                        myWindow.audioTable2.Children.Add(rectangleR2);

                        Rectangle rectangleY2 = new Rectangle();
                        rectangleY2.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25));
                        rectangleY2.SetValue(Grid.RowProperty, 1);
                        myWindow.audioTable2.Children.Add(rectangleY2);

                        Rectangle rectangleG2 = new Rectangle();
                        rectangleG2.Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25));
                        rectangleG2.SetValue(Grid.RowProperty, 2);
                        myWindow.audioTable2.Children.Add(rectangleG2);
                    }
                    if (source.Audiochannel.CH3_4)
                    {
                        Rectangle rectangleR = new Rectangle();
                        rectangleR.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25));
                        rectangleR.SetValue(Grid.RowProperty, 0);
                        myWindow.audioTable3.Children.Add(rectangleR);

                        Rectangle rectangleY = new Rectangle();
                        rectangleY.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25));
                        rectangleY.SetValue(Grid.RowProperty, 1);
                        myWindow.audioTable3.Children.Add(rectangleY);

                        Rectangle rectangleG = new Rectangle();
                        rectangleG.Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25));
                        rectangleG.SetValue(Grid.RowProperty, 2);
                        myWindow.audioTable3.Children.Add(rectangleG);

                        Rectangle rectangleR2 = new Rectangle();
                        rectangleR2.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 25, 25));
                        rectangleR2.SetValue(Grid.RowProperty, 0);
                        myWindow.audioTable4.Children.Add(rectangleR2);

                        Rectangle rectangleY2 = new Rectangle();
                        rectangleY2.Fill = new SolidColorBrush(Color.FromArgb(255, 200, 200, 25));
                        rectangleY2.SetValue(Grid.RowProperty, 1);
                        myWindow.audioTable4.Children.Add(rectangleY2);

                        Rectangle rectangleG2 = new Rectangle();
                        rectangleG2.Fill = new SolidColorBrush(Color.FromArgb(255, 24, 200, 25));
                        rectangleG2.SetValue(Grid.RowProperty, 2);
                        myWindow.audioTable4.Children.Add(rectangleG2);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the margins of the audio meters, UMD strip and video area from the OSD mode, the
        /// audio switch and the tally/UMD state. Inner OSD (OsdMode 0) uses one fixed layout
        /// whatever the audio switch. Outer OSD with audio on moves the video area right by 5 per
        /// counted channel, as ChangedWindowLines does, and moves the UMD strip too when a strip
        /// shows.
        /// </summary>
        public void RefreshWindowsOSDMode(MyWindowControl myWindow)
        {
            if (myWindow.CurWinInfo.OsdMode == 0)
            {
                if (myWindow.CurWinInfo.AudioSwitch == 1)
                {
                    // For inner OSD, the meters get 70 above and 30 below, and the UMD strip and
                    // video area get no margin.
                    myWindow.audioTables.Margin = new Thickness(0, 70, 0, 30);
                    myWindow.Umds.Margin = new Thickness(0, 0, 0, 0);
                    myWindow.videoDoc.Margin = new Thickness(0, 0, 0, 0);
                }
                else
                {
                    myWindow.audioTables.Margin = new Thickness(0, 70, 0, 30);
                    myWindow.Umds.Margin = new Thickness(0, 0, 0, 0);
                    myWindow.videoDoc.Margin = new Thickness(0, 0, 0, 0);
                }
            }
            else
            {
                if (myWindow.CurWinInfo.AudioSwitch == 1)
                {
                    var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                    InputSource source = new InputSource();
                    foreach (var item in boxCache.ISources)
                    {
                        if (item.ISID == myWindow.CurWinInfo.ISID)
                        {
                            source = item;
                            break;
                        }
                    }
                    // Channel counting here follows ChangedWindowLines, so the video area and the
                    // guide lines shift by the same amount.
                    int audioOnff = 0;
                    if ((int)source.SourceGroupa < 16)//组1
                    {
                        if (source.Audiochannel.CH1_2)
                        {
                            audioOnff = 2;
                        }
                        else
                        {
                            audioOnff = 0;
                        }
                    }
                    else
                    {
                        if (source.Audiochannel.CH1_2)
                        {
                            audioOnff = 2;
                        }
                        if (source.Audiochannel.CH3_4)
                        {
                            audioOnff = 4;
                        }
                    }
                    // When a tally or UMD strip is on, 16 units are reserved at the bottom of the
                    // meters and the video area.
                    if (myWindow.CurWinInfo.LeftTally == 1 || myWindow.CurWinInfo.RightTally == 1 || myWindow.CurWinInfo.UmdSwith == 1)
                    {
                        myWindow.audioTables.Margin = new Thickness(0, 0, 0, 16);
                        myWindow.Umds.Margin = new Thickness(audioOnff * 5, 0, 0, 0);
                        myWindow.videoDoc.Margin = new Thickness(audioOnff * 5, 0, 0, 16);
                    }
                    else
                    {
                        myWindow.audioTables.Margin = new Thickness(0, 0, 0, 0);
                        myWindow.Umds.Margin = new Thickness(0, 0, 0, 0);
                        myWindow.videoDoc.Margin = new Thickness(audioOnff * 5, 0, 0, 0);
                    }
                }
                else
                {
                    // With audio off there is no left shift; only the bottom reserve for a strip
                    // remains.
                    if (myWindow.CurWinInfo.LeftTally == 1 || myWindow.CurWinInfo.RightTally == 1 || myWindow.CurWinInfo.UmdSwith == 1)
                    {
                        myWindow.audioTables.Margin = new Thickness(0, 0, 0, 0);
                        myWindow.Umds.Margin = new Thickness(0, 0, 0, 0);
                        myWindow.videoDoc.Margin = new Thickness(0, 0, 0, 16);
                    }
                    else
                    {
                        myWindow.audioTables.Margin = new Thickness(0, 0, 0, 0);
                        myWindow.Umds.Margin = new Thickness(0, 0, 0, 0);
                        myWindow.videoDoc.Margin = new Thickness(0, 0, 0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Checks that left lies from 0 to the canvas width, top from 0 to the canvas height, and
        /// width and height are not negative. The first field that fails is restored from
        /// OldISWindow and false is returned, so one call repairs at most one field. For example,
        /// on a 1920-wide canvas, WinLeft 2000 is put back to the snapshot's left.
        /// </summary>
        private bool JudgeWindowRect(ISWindow window)
        {
            Size size = GetRealSize();
            if (window.WinLeft < 0 || window.WinLeft > size.Width)
            {
                window.WinLeft = OldISWindow.WinLeft;
                return false;
            }
            if (window.WinTop < 0 || window.WinTop > size.Height)
            {
                window.WinTop = OldISWindow.WinTop;
                return false;
            }
            if (window.WinWidth < 0)
            {
                window.WinWidth = OldISWindow.WinWidth;
                return false;
            }
            if (window.WinHeight < 0)
            {
                window.WinHeight = OldISWindow.WinHeight;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the canvas width and height from the box's system configuration; JudgeWindowRect
        /// uses it, while GetSuitableRect calls the canvas info's GetRealSize instead.
        /// </summary>
        public Size GetRealSize()
        {
            var boxCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var Row = boxCache.SysConfig.canvasInfo.ScreenRow;
            var Clounm = boxCache.SysConfig.canvasInfo.ScreenClounm;
            return new Size(boxCache.SysConfig.canvasInfo.CanvasWidth, boxCache.SysConfig.canvasInfo.CanvasHeight);
        }
    }
}
