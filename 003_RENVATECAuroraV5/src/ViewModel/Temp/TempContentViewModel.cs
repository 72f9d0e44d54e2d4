/*
 * View model behind the template editing page. It owns the canvas control that shows one device's
 * template layout, and it turns toolbar, checkbox and mouse-wheel commands into changes on three
 * things: that canvas, the per-device cache from PublicSet, and the device through AuroraSDK.
 * Refresh rebuilds the canvas from the device and the cache, and most other commands read
 * CurrentControl as a MyCanvasControl and do nothing when it is anything else. Save, import,
 * export and delete branch on whether the box is connected: connected paths call the device first
 * and change the cache only on success, while other paths change only the cache and local files. A
 * pre-edition mode keeps edits on the canvas until SetUsePreEdition pushes them as template 255,
 * and a Preinstall mode sends save and delete to preset templates kept in files under the
 * application directory.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.MyUserControl.Temp;
using RENVATEC.AuroraV5.Properties;
using RENVATEC.AuroraV5.View.Temp;
using RENVATEC.HDControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    /// <summary>
    /// Refresh and RefreshLockRelated expect PublicSet.cur_device to be set when they are called,
    /// since they read its BoxIP directly. The button handlers instead return early when it is
    /// null. Sibling view models are fetched from the service locator each time they are needed and
    /// are refreshed after every change to the cache.
    /// </summary>
    public class TempContentViewModel : ViewModelBase
    {
        /// <summary>
        /// Loads the LCD function list, localises the zoom choices and wires the commands. The
        /// false passed to each RelayCommand is MvvmLight's keepTargetAlive argument, so the
        /// commands keep only weak references to the handler methods.
        /// </summary>
        public TempContentViewModel()
        {
            // LCDFUNCS.xml in the system config folder holds the function-key list. Entries are
            // sorted by Key as they load, so the collection order follows the bit positions
            // CB_CheckedExcute uses when it builds its mask.
            string lcdfuncPath = StaticFileConfig.SystemConfigPath + "LCDFUNCS.xml";
            if (File.Exists(lcdfuncPath))
            {
                foreach (var f in XmlHelper.XmlDeSerialize<List<LCDFUNC>>(lcdfuncPath).OrderBy(s => s.Key))
                {
                    LCDFUNCS.Add(f);
                }
            }
            else
            {
                // With no file yet, eight defaults are created with Keys 0 to 7 and names F1 to
                // F8, all with IsNormalPress false. They are written out at once, so later starts
                // take the file branch above.
                for (int i = 0; i <= 7; i++)
                {
                    LCDFUNC l = new LCDFUNC();
                    l.FunDespTip = string.Format("F{0}", i + 1);
                    l.FunName = string.Format("F{0}", i + 1);
                    l.Key = i;
                    l.IsNormalPress = false;
                    LCDFUNCS.Add(l);
                }
                XmlHelper.XmlSerialize(LCDFUNCS, lcdfuncPath);
            }
            // Scales comes from the scale enum. The zoom handlers pick entries by position (0 and
            // 2 to 10), so the enum order has to match the ratios those handlers map to each
            // index.
            Scales = EnumHelper.EnumToList<scale>();
            // Both lookups are dereferenced in the culture switch below, apart from zh-CN, so the
            // enum must contain sdefault and optimum.
            var CustomScale = Scales.FirstOrDefault(s => s.EnumValue == (int)scale.sdefault);
            var OptimumSize = Scales.FirstOrDefault(s => s.EnumValue == (int)scale.optimum);
            // For zh-CN the two descriptions stay as EnumToList produced them. Every other
            // culture, en-US included, takes LayoutRatioCustom and LayoutRatioBest from the
            // application resources.
            switch (Properties.Resources.Culture.Name)
            {
                case "zh-CN":
                    {
                    }
                    break;
                case "en-US":
                    {
                        CustomScale.Desction = Application.Current.Resources["LayoutRatioCustom"].ToString();
                        OptimumSize.Desction = Application.Current.Resources["LayoutRatioBest"].ToString();
                    }
                    break;
                default:
                    {
                        CustomScale.Desction = Application.Current.Resources["LayoutRatioCustom"].ToString();
                        OptimumSize.Desction = Application.Current.Resources["LayoutRatioBest"].ToString();
                    }
                    break;
            }
            MouseWheelCommand = new RelayCommand<MouseWheelEventArgs>(MouseWheelCommandExcute, false);
            SelectionChangedCommand = new RelayCommand<TempContentControl>(SelectionChangedCommandExcute, false);
            BtnChangeSizeScaleComand = new RelayCommand<string>(BtnChangeSizeScaleComandExcute, false);
            BtnCommand = new RelayCommand<string>(BtnCommandExcute, false);
            BtnSelectCommand = new RelayCommand<string>(BtnSelectCommandExcute, false);
            TempLockChangedCommand = new RelayCommand(TempLockChangedExcute, false);
            PreinstallTempCommamnd = new RelayCommand(PreinstallTempExcute, false);
            CB_CheckedCommand = new RelayCommand<MyCheckBoxButton>(CB_CheckedExcute, false);
        }

        public RelayCommand<MouseWheelEventArgs> MouseWheelCommand { get; set; }
        public RelayCommand<TempContentControl> SelectionChangedCommand { get; set; }
        public RelayCommand<string> BtnChangeSizeScaleComand { get; set; }
        public RelayCommand<string> BtnCommand { get; set; }
        public RelayCommand<string> BtnSelectCommand { get; set; }
        public RelayCommand<MyCheckBoxButton> CB_CheckedCommand { get; set; }
        public RelayCommand TempLockChangedCommand { get; set; }
        public RelayCommand PreinstallTempCommamnd { get; set; }

        /// <summary>
        /// Tool chosen in the toolbar. BtnSelectCommandExcute copies it to the canvas's
        /// ElementType, and Refresh first resets it to CursorArrow, then restores it from the
        /// previous canvas.
        /// </summary>
        private ElementTypeEunm _SelectElementType;

        public ElementTypeEunm SelectElementType
        {
            get { return _SelectElementType; }
            set
            {
                if (value != _SelectElementType)
                {
                    // MvvmLight's Set stores the value and raises PropertyChanged for the bound
                    // view. Every property in this class follows this compare-then-Set pattern.
                    Set(ref _SelectElementType, value);
                }
            }
        }

        private ContentControl _currentControl;

        /// <summary>
        /// Host for the canvas bound into the view. The getter creates an empty ContentControl on
        /// first read, so bindings and the "is MyCanvasControl" checks never see null. Until
        /// Refresh assigns a canvas those checks fail, and most commands return without doing
        /// anything.
        /// </summary>
        public ContentControl CurrentControl
        {
            get
            {
                if (_currentControl is null)
                {
                    _currentControl = new ContentControl();
                }
                return _currentControl;
            }
            private set
            {
                if (value != _currentControl)
                {
                    Set(ref _currentControl, value);
                }
            }
        }

        private ContentControl _currentControl1;

        /// <summary>
        /// Lazily created in the same way as CurrentControl, but backed by a field of its own.
        /// </summary>
        public ContentControl CurrentControl1
        {
            get
            {
                if (_currentControl1 is null)
                {
                    _currentControl1 = new ContentControl();
                }
                return _currentControl1;
            }
            private set
            {
                if (value != _currentControl1)
                {
                    Set(ref _currentControl1, value);
                }
            }
        }

        private double _ControlWidth;

        public double ControlWidth
        {
            get { return _ControlWidth; }
            set
            {
                if (value != _ControlWidth)
                {
                    Set(ref _ControlWidth, value);
                }
            }
        }

        private double _ControlHeight;

        public double ControlHeight
        {
            get { return _ControlHeight; }
            set
            {
                if (value != _ControlHeight)
                {
                    Set(ref _ControlHeight, value);
                }
            }
        }

        public List<EnumberEntity> Scales { get; set; }
        /// <summary>
        /// Observable, so checkbox lists bound to it see the entries the constructor adds. Each
        /// entry's Key is its bit index in the mask sent by CB_CheckedExcute, so Keys above 30
        /// would not fit the int mask.
        /// </summary>
        public ObservableCollection<LCDFUNC> LCDFUNCS { get; private set; } = new ObservableCollection<LCDFUNC>();
        /// <summary>
        /// Starts collapsed. Refresh and the pre-edition commands make it Visible only while the
        /// cache's PreEdition flag is set.
        /// </summary>
        private Visibility _PreEditionControl = Visibility.Collapsed;

        public Visibility PreEditionControl
        {
            get { return _PreEditionControl; }
            set
            {
                if (value != _PreEditionControl)
                {
                    Set(ref _PreEditionControl, value);
                }
            }
        }

        private EnumberEntity _SelectScale;

        /// <summary>
        /// Current zoom entry. The wheel and button handlers set it to the matching preset, or to
        /// Scales[0] for any other ratio, and SelectionChangedCommandExcute turns it back into a
        /// SizeScale.
        /// </summary>
        public EnumberEntity SelectScale
        {
            get { return _SelectScale; }
            set
            {
                if (value != _SelectScale)
                {
                    Set(ref _SelectScale, value);
                }
            }
        }
        private bool _StartPreEdition;

        /// <summary>
        /// Enable flags for the three pre-edition buttons. Every place that sets them (Refresh,
        /// StartPreEdition and EndPreEdition) keeps Start true exactly when Use and End are false.
        /// </summary>
        public bool StartPreEdition
        {
            get { return _StartPreEdition; }
            set
            {
                if (value != _StartPreEdition)
                {
                    Set(ref _StartPreEdition, value);
                }
            }
        }
        private bool _UsePreEdition;

        public bool UsePreEdition
        {
            get { return _UsePreEdition; }
            set
            {
                if (value != _UsePreEdition)
                {
                    Set(ref _UsePreEdition, value);
                }
            }
        }
        private bool _EndPreEdition;

        public bool EndPreEdition
        {
            get { return _EndPreEdition; }
            set
            {
                if (value != _EndPreEdition)
                {
                    Set(ref _EndPreEdition, value);
                }
            }
        }
        private BitmapImage _LockBitmapImage;

        /// <summary>
        /// Lock or Unlock icon, chosen from the cache's TempleteLock by RefreshLockRelated and
        /// TempLockChangedExcute.
        /// </summary>
        public BitmapImage LockBitmapImage
        {
            get { return _LockBitmapImage; }
            set
            {
                if (value != _LockBitmapImage)
                {
                    Set(ref _LockBitmapImage, value);
                }
            }
        }
        private bool _Preinstall;

        /// <summary>
        /// True while editing preset templates. SaveTem and DelTem then work with type-0 templates
        /// and the preset files instead of the device's custom templates. Only PreinstallTempExcute
        /// toggles it.
        /// </summary>
        public bool Preinstall
        {
            get { return _Preinstall; }
            set
            {
                if (value != _Preinstall)
                {
                    Set(ref _Preinstall, value);
                }
            }
        }
        private SolidColorBrush _PreinstallColor;

        /// <summary>
        /// Overlay brush paired with Preinstall. It stays null until the first toggle.
        /// </summary>
        public SolidColorBrush PreinstallColor
        {
            get { return _PreinstallColor; }
            set
            {
                if (value != _PreinstallColor)
                {
                    Set(ref _PreinstallColor, value);
                }
            }
        }

        /// <summary>
        /// Rebuilds the canvas for the current device. It syncs the pre-edition buttons and the
        /// lock state from the cache, then builds a new MyCanvasControl, filling it from the device
        /// when the box is connected. Pass false to keep the current SelectScale, as the discard
        /// path of EndPreEdition does.
        /// </summary>
        public void Refresh(bool initPreEdition = true)
        {
            SelectElementType = ElementTypeEunm.CursorArrow;
            // The cache is looked up by the current device's BoxIP; cur_cache.PreEdition is read
            // just below, so the lookup must find an entry.
            SysBoxInfoCache cur_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // The cache is sent under RefreshBoxCanvas before the new canvas is built, so at that
            // moment CurrentControl still holds the previous canvas.
            Messenger.Default.Send(cur_cache, MessageToken.RefreshBoxCanvas);
            if (cur_cache.PreEdition)
            {
                StartPreEdition = false;
                UsePreEdition = true;
                EndPreEdition = true;
                PreEditionControl = Visibility.Visible;
            }
            else
            {
                StartPreEdition = true;
                UsePreEdition = false;
                EndPreEdition = false;
                PreEditionControl = Visibility.Collapsed;
            }
            RefreshLockRelated();
            if (initPreEdition)
            {
                // With initPreEdition false this step is skipped, and the user's zoom choice
                // survives the rebuild.
                SelectScale = Scales[0];
            }
            // -1 means there was no previous canvas, so the new control keeps its own default
            // SizeScale instead of inheriting one.
            var cur_size_scale = -1d;
            MyCanvasControl control = new MyCanvasControl();
            // The previous canvas's tool overrides the CursorArrow reset above, so switching
            // devices or reloading does not drop the chosen drawing tool.
            if (CurrentControl is MyCanvasControl oldControl)
            {
                control.ElementType = oldControl.ElementType;
                SelectElementType = oldControl.ElementType;
                cur_size_scale = oldControl.SizeScale;
            }
            if (cur_cache != null)
            {
                // Element lists are fetched only when the box reports Connected; otherwise the new
                // control keeps the lists it was constructed with.
                if (cur_cache.boxInfo.BoxState == (int)BoxState.Connected)
                {
                    // All four fetches pass 0, 255 and an empty byte array. A failed fetch shows
                    // its error and leaves that one list unset, and the remaining fetches still
                    // run.
                    ReMsgInfo result_wins = AuroraSDK.GetTempleteWindows(cur_cache.boxInfo.ConKey, (byte)0, 255, new byte[] { });
                    if (result_wins.Sign)
                    {
                        control.iSWindows = (List<ISWindow>)result_wins.Data;
                    }
                    else
                    {
                        MessageBox.Error(result_wins.ErrorMsg);
                    }
                    var result_analogs = AuroraSDK.GetTempleteAnalogClocks(cur_cache.boxInfo.ConKey, 0, 255, new byte[] { });
                    if (result_analogs.Sign)
                    {
                        control.AnaLogClocks = (List<AnaLogClock>)result_analogs.Data;
                    }
                    else
                    {
                        MessageBox.Error(result_analogs.ErrorMsg);
                    }
                    var result_digs = AuroraSDK.GetTempleteDigtalClocks(cur_cache.boxInfo.ConKey, 0, 255, new byte[] { });
                    if (result_digs.Sign)
                    {
                        control.DigtalClocks = (List<DigtalClock>)result_digs.Data;
                    }
                    else
                    {
                        MessageBox.Error(result_digs.ErrorMsg);
                    }
                    var result_countdowns = AuroraSDK.GetTempleteCountdownClocks(cur_cache.boxInfo.ConKey, 0, 255, new byte[] { });
                    if (result_countdowns.Sign)
                    {
                        control.CountdownClocks = (List<CountdownClock>)result_countdowns.Data;
                    }
                    else
                    {
                        MessageBox.Error(result_countdowns.ErrorMsg);
                    }

                }
            }
            // Grid rows, columns and the first screen's output resolution come from the cache's
            // canvas info, whatever the connection state, so ScreenInfos must hold at least one
            // entry.
            control.MyRow = cur_cache.SysConfig.canvasInfo.ScreenRow;
            control.MyCol = cur_cache.SysConfig.canvasInfo.ScreenClounm;
            control.StrRelution = cur_cache.SysConfig.canvasInfo.ScreenInfos[0].OutputResolution.ToString();

            if (cur_size_scale != -1)
            {
                control.SizeScale = (double)cur_size_scale;
            }
            // Wall mode, zoom and selection are all set before control.Refresh. The control is
            // assigned to CurrentControl only afterwards, so the bound view switches straight to a
            // fully built canvas.
            control.WallMode = WallModeEnum.MultiView;
            if (CurrentControl is MyCanvasControl OldControl)
            {
                control.SelectElementInfo = OldControl.SelectElementInfo;
            }
            control.Refresh();
            CurrentControl = control;
        }
        /// <summary>
        /// Empties the current canvas in place: its four element lists, every child of its drawing
        /// canvas, and its panel size, set to 0 by 0. The control stays as CurrentControl, so a
        /// later Refresh or SwitchTemplete can fill the same host. Nothing happens when no
        /// MyCanvasControl is shown.
        /// </summary>
        public void ClearRefresh()
        {
            if (CurrentControl is MyCanvasControl OldControl)
            {
                OldControl.iSWindows.Clear();
                OldControl.AnaLogClocks.Clear();
                OldControl.DigtalClocks.Clear();
                OldControl.CountdownClocks.Clear();
                OldControl.thisCanvas.Children.Clear();
                OldControl.ThisPannel.Width = 0;
                OldControl.ThisPannel.Height = 0;
            }
        }

        /// <summary>
        /// Toggles preset-template editing and shows the matching enter or exit message as a
        /// success box.
        /// </summary>
        public void PreinstallTempExcute()
        {
            if (Preinstall)
            {
                Preinstall = false;
                // Leaving makes the overlay fully transparent (alpha 0). Entering, below, uses
                // black with alpha 200 of 255, which shades the view while preset templates are
                // edited.
                PreinstallColor = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
                MessageBox.Success(Application.Current.Resources["MsgExitEditPresetTemAsk"].ToString());
            }
            else
            {
                Preinstall = true;
                PreinstallColor = new SolidColorBrush(Color.FromArgb(200, 0, 0, 0));
                MessageBox.Success(Application.Current.Resources["MsgEnterEditPresetTemAsk"].ToString());
            }

        }

        /// <summary>
        /// Sends the state of every LCD function key as one bit mask, rather than the clicked key
        /// alone: each entry whose CurState is true adds 1 &lt;&lt; Key. With Keys 0 and 3 on, the
        /// mask is 1 + 8 = 9. ByteUtil.IntTo4Bytes then packs the mask into four bytes.
        /// </summary>
        public void CB_CheckedExcute(MyCheckBoxButton cb)
        {
            int curSelectValue = 0;
            foreach (var x in LCDFUNCS)
            {
                if (x.CurState)
                {
                    curSelectValue = curSelectValue + (1 << x.Key);
                }
            }
            byte[] temBytes = ByteUtil.IntTo4Bytes(curSelectValue, true);

            // Without a device nothing is sent. When the box is not connected the SDK call is
            // skipped, but the IsNormalPress step below still runs.
            if (PublicSet.cur_device == null)
            {
                return;
            }
            if (PublicSet.cur_device.BoxState == (int)BoxState.Connected)
            {
                ReMsgInfo result = AuroraSDK.SetLCDFUNC(PublicSet.cur_device.ConKey, temBytes);
                // If the device rejects the mask, the clicked box is unchecked and the method
                // returns before the IsNormalPress step.
                if (!result.Sign)
                {
                    MessageBox.Error(result.ErrorMsg);
                    cb.IsChecked = false;
                    return;
                }
            }


            // For an entry flagged IsNormalPress, the box is unchecked straight after the first
            // send, then the mask is rebuilt from CurState and sent again, so one click makes two
            // writes. Entries without the flag stay checked.
            var LCDFUNC = cb.DataContext as LCDFUNC;
            if (LCDFUNC != null && LCDFUNC.IsNormalPress)
            {
                cb.IsChecked = false;
                curSelectValue = 0;
                foreach (var x in LCDFUNCS)
                {
                    if (x.CurState)
                    {
                        curSelectValue = curSelectValue + (1 << x.Key);
                    }
                }
                temBytes = ByteUtil.IntTo4Bytes(curSelectValue, true);
                if (PublicSet.cur_device.BoxState == (int)BoxState.Connected)
                {
                    ReMsgInfo result = AuroraSDK.SetLCDFUNC(PublicSet.cur_device.ConKey, temBytes);
                    if (!result.Sign)
                    {
                        MessageBox.Error(result.ErrorMsg);
                        cb.IsChecked = false;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Syncs the lock icon and the four element property view models with the cache's
        /// TempleteLock. Each view model gets LockProperty = !TempleteLock, so a locked template
        /// sets all four false. MyTempApplyViewModel then recomputes its enabled state.
        /// </summary>
        public void RefreshLockRelated()
        {
            SysBoxInfoCache cur_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (cur_cache.TempleteLock)
            {
                LockBitmapImage = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Lock.png"));
            }
            else
            {
                LockBitmapImage = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Unlock.png"));
            }
            // The four property view models and the apply view model are resolved from the service
            // locator on each call rather than held in fields.
            var windowPropertyVM = ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
            var analogPropertyVM = ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
            var digPropertyVM = ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
            var cdownPropertyVM = ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
            var myTempApplyViewModel = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
            windowPropertyVM.LockProperty = !cur_cache.TempleteLock;
            analogPropertyVM.LockProperty = !cur_cache.TempleteLock;
            digPropertyVM.LockProperty = !cur_cache.TempleteLock;
            cdownPropertyVM.LockProperty = !cur_cache.TempleteLock;
            myTempApplyViewModel.RefreshEanbled();
        }

        /// <summary>
        /// Loads a template described by an Aurora1600_4K configuration into the current canvas
        /// without contacting the device. Only the first template of the first canvas is read. Each
        /// entity window or clock becomes the canvas's own element type, stamped with that
        /// template's Id, and the canvas is redrawn once at the end.
        /// </summary>
        public void SwitchTemplete(Aurora1600_4K aurora)
        {

            // A null configuration, or a CurrentControl that is not a canvas, leaves the current
            // layout untouched.
            if (aurora == null)
            {
                return;
            }
            if (CurrentControl is MyCanvasControl OldControl)
            {
                // InitNullElemnt runs before the four lists are cleared, and the lists are then
                // replaced rather than merged with what was shown.
                OldControl.InitNullElemnt();
                OldControl.iSWindows.Clear();
                OldControl.AnaLogClocks.Clear();
                OldControl.DigtalClocks.Clear();
                OldControl.CountdownClocks.Clear();
                // Canvases[0] and Templates[0] must exist, since no other canvas or template in
                // the configuration is read.
                RENVATEC.Aurora.Core.Entity.Template template = aurora.Conf.Canvases[0].Templates[0];
                //窗口属性
                foreach (RENVATEC.Aurora.Core.Entity.Window1 window in template.Windows)
                {
                    ISWindow iSWindow = new ISWindow();
                    iSWindow.WinID = (byte)window.Id;
                    // Alarm, BorderRelation and UmdRelation each pack three flags into bits 0, 1
                    // and 2, read after a byte cast. For Alarm 5 (binary 101), VideoMissAlarm and
                    // VideoBlackAlarm are true and AudioMissAlarm is false; bits above 2 are
                    // ignored.
                    iSWindow.AlarmSwitch.VideoMissAlarm = (((byte)window.Alarm >> 0) & 1) == 1;
                    iSWindow.AlarmSwitch.AudioMissAlarm = (((byte)window.Alarm >> 1) & 1) == 1;
                    iSWindow.AlarmSwitch.VideoBlackAlarm = (((byte)window.Alarm >> 2) & 1) == 1;
                    // Each (byte) cast keeps only the low eight bits of the source value, so ids,
                    // switches and modes are expected to fit 0 to 255.
                    iSWindow.AudioSwitch = (byte)window.AudioMeter;
                    iSWindow.BorderRelation.LeftTallyState = (((byte)window.BorderRelation >> 0) & 1) == 1;
                    iSWindow.BorderRelation.RightTallyState = (((byte)window.BorderRelation >> 1) & 1) == 1;
                    iSWindow.BorderRelation.AlarmState = (((byte)window.BorderRelation >> 2) & 1) == 1;
                    iSWindow.BorderSwitch = (byte)window.Border;
                    iSWindow.DisplayMode = (byte)window.DisplayMode;
                    iSWindow.ISID = (byte)window.SoueceId;
                    iSWindow.Layer = window.Layer;
                    iSWindow.LeftTally = (byte)window.LeftTally;
                    iSWindow.OsdMode = (byte)window.OsdMode;
                    iSWindow.RightTally = (byte)window.RightTally;
                    // Every window takes the enclosing template's Id, not an id of its own, so the
                    // elements can later be grouped by TempleteID.
                    iSWindow.TempleteID = (byte)template.Id;
                    iSWindow.UmdRelation.LeftTallyState = (((byte)window.UmdRelation >> 0) & 1) == 1;
                    iSWindow.UmdRelation.RightTallyState = (((byte)window.UmdRelation >> 1) & 1) == 1;
                    iSWindow.UmdRelation.AlarmState = (((byte)window.UmdRelation >> 2) & 1) == 1;
                    iSWindow.UmdSwith = (byte)window.Umd;
                    iSWindow.WinHeight = window.Height;
                    iSWindow.WinID = (byte)window.Id;
                    iSWindow.WinLeft = window.Left;
                    iSWindow.WinName = window.Name;
                    iSWindow.WinTop = window.Top;
                    iSWindow.WinWidth = window.Width;
                    iSWindow.SelfAdaption = (byte)window.FitMode;
                    iSWindow.ScalePlateSwitch = (byte)window.Marker;
                    OldControl.iSWindows.Add(iSWindow);
                }

                //Anallog Property
                foreach (RENVATEC.Aurora.Core.Entity.AnalogClock1 analogClock in template.AnalogClocks)
                {
                    // Analog clocks copy position, size, mode, style, the name-display switch and
                    // the hour, minute and second offsets from the Bias fields, with the same byte
                    // casts used for windows.
                    AnaLogClock anaLogClock = new AnaLogClock();
                    anaLogClock.ClockHeight = analogClock.Height;
                    anaLogClock.ClockID = (byte)analogClock.Id;
                    anaLogClock.ClockLeft = analogClock.Left;
                    anaLogClock.ClockMode = (byte)analogClock.Mode;
                    anaLogClock.ClockName = analogClock.Name;
                    anaLogClock.ClockStyle = (byte)analogClock.Style;
                    anaLogClock.ClockTop = analogClock.Top;
                    anaLogClock.ClockWidth = analogClock.Width;
                    anaLogClock.Clock_OffsetHour = (byte)analogClock.BiasHour;
                    anaLogClock.Clock_OffsetMinute = (byte)analogClock.BiasMinute;
                    anaLogClock.Clock_OffsetSecond = (byte)analogClock.BiasSecond;
                    anaLogClock.Layer = analogClock.Layer;
                    anaLogClock.TempleteID = (byte)template.Id;
                    anaLogClock.ClockNameSwitch = (byte)analogClock.DisplayName;
                    OldControl.AnaLogClocks.Add(anaLogClock);
                }
                //Digtal

                foreach (RENVATEC.Aurora.Core.Entity.DigitalClock1 digtalClock in template.DigitalClocks)
                {
                    // Digital clocks take the same fields as analog clocks except Style, which is
                    // not set for this type.
                    DigtalClock digtal = new DigtalClock();
                    digtal.ClockHeight = digtalClock.Height;
                    digtal.ClockID = (byte)digtalClock.Id;
                    digtal.ClockLeft = digtalClock.Left;
                    digtal.ClockMode = (byte)digtalClock.Mode;
                    digtal.ClockName = digtalClock.Name;
                    digtal.ClockTop = digtalClock.Top;
                    digtal.ClockWidth = digtalClock.Width;
                    digtal.Clock_OffsetHour = (byte)digtalClock.BiasHour;
                    digtal.Clock_OffsetMinute = (byte)digtalClock.BiasMinute;
                    digtal.Clock_OffsetSecond = (byte)digtalClock.BiasSecond;
                    digtal.Layer = digtalClock.Layer;
                    digtal.TempleteID = (byte)template.Id;
                    digtal.ClockNameSwitch = (byte)digtalClock.DisplayName;
                    OldControl.DigtalClocks.Add(digtal);
                }

                //countdown
                foreach (RENVATEC.Aurora.Core.Entity.CountdownClock1 countdownClock in template.CountdownClocks)
                {
                    // Countdown clocks carry a target year, month, day, hour, minute and second
                    // instead of a mode and offsets; those fields are copied without casts.
                    CountdownClock countdown = new CountdownClock();
                    countdown.ClockHeight = countdownClock.Height;
                    countdown.ClockID = (byte)countdownClock.Id;
                    countdown.ClockLeft = countdownClock.Left;
                    countdown.ClockName = countdownClock.Name;
                    countdown.ClockTop = countdownClock.Top;
                    countdown.ClockWidth = countdownClock.Width;
                    countdown.Layer = countdownClock.Layer;
                    countdown.TempleteID = (byte)template.Id;
                    countdown.ClockYear = countdownClock.Year;
                    countdown.ClockMonth = countdownClock.Month;
                    countdown.ClockDay = countdownClock.Day;
                    countdown.ClockHour = countdownClock.Hour;
                    countdown.ClockMinute = countdownClock.Minute;
                    countdown.ClockSecond = countdownClock.Second;
                    countdown.ClockNameSwitch = (byte)countdownClock.DisplayName;
                    OldControl.CountdownClocks.Add(countdown);
                }
                // The redraw comes only after all four lists are complete, so the canvas is
                // rebuilt once from the whole template.
                OldControl.Refresh();
            }
        }
        /// <summary>
        /// Ctrl plus the mouse wheel zooms the canvas in steps of 0.02; without Ctrl the event is
        /// ignored. After each step, the new SizeScale is matched against the preset ratios, so the
        /// zoom combo follows the wheel.
        /// </summary>
        private void MouseWheelCommandExcute(MouseWheelEventArgs e)
        {
            if (Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control)
            {
                if (e.Delta > 0)
                {
                    if (CurrentControl is MyCanvasControl oldControl)
                    {
                        // Zooming in is allowed only while SizeScale is below 2.98, so the last
                        // step reaches about 3.00.
                        if (oldControl.SizeScale < 2.98)
                        {
                            oldControl.SizeScale += 0.02;
                            // Formatting with "0.00" absorbs floating-point drift from repeated
                            // 0.02 steps: 0.98 + 0.02 may not be exactly 1, but it prints as 1.00
                            // and selects Scales[4]. A ratio that is not a preset, such as 1.02,
                            // selects Scales[0].
                            switch (oldControl.SizeScale.ToString("0.00"))
                            {
                                case "0.50":
                                    SelectScale = Scales[2];
                                    break;
                                case "0.70":
                                    SelectScale = Scales[3];
                                    break;
                                case "1.00":
                                    SelectScale = Scales[4];
                                    break;

                                case "1.20":
                                    SelectScale = Scales[5];
                                    break;

                                case "1.50":
                                    SelectScale = Scales[6];
                                    break;

                                case "1.70":
                                    SelectScale = Scales[7];
                                    break;
                                case "2.00":
                                    SelectScale = Scales[8];
                                    break;
                                case "2.50":
                                    SelectScale = Scales[9];
                                    break;
                                case "3.00":
                                    SelectScale = Scales[10];
                                    break;
                                default:
                                    SelectScale = Scales[0];
                                    break;
                            }
                        }
                    }
                }
                // Any wheel movement that is not positive, including a delta of 0, counts as a
                // zoom-out step.
                if (e.Delta <= 0)
                {
                    if (CurrentControl is MyCanvasControl oldControl)
                    {
                        // Zooming out needs a scale above 0.02 and then clamps at 0.16. From 0.17
                        // one step gives 0.15, which is raised to 0.16; from 0.16 the step gives
                        // 0.14 and is raised back to 0.16.
                        if (oldControl.SizeScale > 0.02)
                        {
                            oldControl.SizeScale -= 0.02;
                            if (oldControl.SizeScale <= 0.16)
                            {
                                oldControl.SizeScale = 0.16;
                            }
                            switch (oldControl.SizeScale.ToString("0.00"))
                            {
                                case "0.50":
                                    SelectScale = Scales[2];
                                    break;
                                case "0.70":
                                    SelectScale = Scales[3];
                                    break;
                                case "1.00":
                                    SelectScale = Scales[4];
                                    break;

                                case "1.20":
                                    SelectScale = Scales[5];
                                    break;

                                case "1.50":
                                    SelectScale = Scales[6];
                                    break;

                                case "1.70":
                                    SelectScale = Scales[7];
                                    break;
                                case "2.00":
                                    SelectScale = Scales[8];
                                    break;
                                case "2.50":
                                    SelectScale = Scales[9];
                                    break;
                                case "3.00":
                                    SelectScale = Scales[10];
                                    break;
                                default:
                                    SelectScale = Scales[0];
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Applies the combo's zoom choice to the canvas. EnumValue 1 fits the canvas to the passed
        /// control's actual size via SetOptimumSize, and 2 to 10 map to the fixed ratios 0.5, 0.7,
        /// 1, 1.2, 1.5, 1.7, 2, 2.5 and 3. Any other value leaves SizeScale as it is.
        /// </summary>
        private void SelectionChangedCommandExcute(TempContentControl tempContent)
        {
            if (CurrentControl is MyCanvasControl OldControl)
            {
                switch (SelectScale.EnumValue)
                {
                    case 1:
                        OldControl.SizeScale = SetOptimumSize(tempContent.ActualWidth, tempContent.ActualHeight);
                        break;
                    case 2:
                        OldControl.SizeScale = 0.5;
                        break;
                    case 3:
                        OldControl.SizeScale = 0.7;
                        break;
                    case 4:
                        OldControl.SizeScale = 1;
                        break;
                    case 5:
                        OldControl.SizeScale = 1.2;
                        break;
                    case 6:
                        OldControl.SizeScale = 1.5;
                        break;
                    case 7:
                        OldControl.SizeScale = 1.7;
                        break;
                    case 8:
                        OldControl.SizeScale = 2;
                        break;
                    case 9:
                        OldControl.SizeScale = 2.5;
                        break;
                    case 10:
                        OldControl.SizeScale = 3;
                        break;
                    default:
                        break;
                }


            }
        }
        /// <summary>
        /// Returns the largest ratio at which the canvas's real size fits the given area. The area
        /// loses 10 in width and 70 in height and is divided by GetRealSize. Each ratio is rounded
        /// down to a multiple of 0.02 and raised to 0.1 if not positive, and the smaller ratio is
        /// truncated to two decimals. An area of 1010 by 770 against a real size of 2000 by 1000
        /// gives about 0.5 and 0.7, so roughly 0.5 is returned.
        /// </summary>
        private double SetOptimumSize(double width, double height)
        {
            if (CurrentControl is MyCanvasControl OldControl)
            {
                System.Windows.Size size = OldControl.GetRealSize();
                double bestWidth = (width - 10) / size.Width;
                double bestHeight = (height - 70) / size.Height;

                // Subtracting the remainder of % 0.02 snaps the ratio down onto the same 0.02 grid
                // that the wheel steps use.
                double ww = bestWidth % 0.02;

                if (ww != 0)
                {
                    bestWidth = bestWidth - ww;
                }


                double hh = bestHeight % 0.02;

                if (hh != 0)
                {
                    bestHeight = bestHeight - hh;
                }

                // An area smaller than the subtracted margins gives a ratio of 0 or less, and 0.1
                // replaces it so the canvas never gets a non-positive scale.
                if (bestWidth <= 0)
                {
                    bestWidth = 0.1;
                }
                if (bestHeight <= 0)
                {
                    bestHeight = 0.1;
                }
                // The smaller ratio wins, so neither dimension overflows the area. (int)(x * 100)
                // * 0.01 then truncates to two decimals; 0.537 becomes about 0.53.
                if (bestWidth < bestHeight)
                {
                    bestWidth = ((int)(bestWidth * 100)) * 0.01;
                    return bestWidth;
                }
                else
                {
                    bestHeight = ((int)(bestHeight * 100)) * 0.01;
                    return bestHeight;
                }
            }
            // With no canvas shown the fallback is 0.1, the same value used for non-positive
            // ratios.
            return 0.1;
        }
        /// <summary>
        /// Zoom buttons. Sign "1" adds 0.2 while the scale is below 2.8; any other sign subtracts
        /// 0.2 while the scale is above 0.2, then clamps at 0.16. From 1.0, zooming in gives 1.2,
        /// printed as 1.20, which selects Scales[5]. From 0.3, zooming out gives 0.1, raised to
        /// 0.16, which selects Scales[0].
        /// </summary>
        private void BtnChangeSizeScaleComandExcute(string sign)
        {
            if (CurrentControl is MyCanvasControl oldControl)
            {
                if (sign == "1")
                {
                    if (oldControl.SizeScale < 2.8)
                    {
                        oldControl.SizeScale = oldControl.SizeScale + 0.2;
                    }
                }
                else
                {
                    if (oldControl.SizeScale > 0.2)
                    {
                        oldControl.SizeScale = oldControl.SizeScale - 0.2;
                        if (oldControl.SizeScale <= 0.16)
                        {
                            oldControl.SizeScale = 0.16;
                        }
                    }
                }
                // The preset match runs even when the bounds blocked the step, so the combo is
                // resynced to the unchanged scale.
                switch (oldControl.SizeScale.ToString("0.00"))
                {
                    case "0.50":
                        SelectScale = Scales[2];
                        break;
                    case "0.70":
                        SelectScale = Scales[3];
                        break;
                    case "1.00":
                        SelectScale = Scales[4];
                        break;

                    case "1.20":
                        SelectScale = Scales[5];
                        break;

                    case "1.50":
                        SelectScale = Scales[6];
                        break;

                    case "1.70":
                        SelectScale = Scales[7];
                        break;
                    case "2.00":
                        SelectScale = Scales[8];
                        break;
                    case "2.50":
                        SelectScale = Scales[9];
                        break;
                    case "3.00":
                        SelectScale = Scales[10];
                        break;
                    default:
                        SelectScale = Scales[0];
                        break;
                }

            }
        }
        /// <summary>
        /// Flips the cache's TempleteLock for the current device and mirrors it to the icon and to
        /// LockProperty on the four element property view models. Only the client-side cache
        /// changes; no SDK call is made. SaveTem, DelTem, DelElement and ClearElement all return
        /// early while the lock is set.
        /// </summary>
        private void TempLockChangedExcute()
        {
            if (PublicSet.cur_device == null)
            {
                return;
            }
            SysBoxInfoCache cur_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (!cur_cache.TempleteLock)
            {
                cur_cache.TempleteLock = true;
                LockBitmapImage = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Lock.png"));
            }
            else
            {
                cur_cache.TempleteLock = false;
                LockBitmapImage = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Unlock.png"));
            }

            var windowPropertyVM = ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
            var analogPropertyVM = ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
            var digPropertyVM = ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
            var cdownPropertyVM = ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
            windowPropertyVM.LockProperty = !cur_cache.TempleteLock;
            analogPropertyVM.LockProperty = !cur_cache.TempleteLock;
            digPropertyVM.LockProperty = !cur_cache.TempleteLock;
            cdownPropertyVM.LockProperty = !cur_cache.TempleteLock;
        }
        /// <summary>
        /// Dispatches the toolbar commands by name. A current device and a MyCanvasControl on
        /// screen are required, and an unknown name does nothing. The WinLoading window is created
        /// up front but shown only on the connected import and export path.
        /// </summary>
        private void BtnCommandExcute(string CmdStr)
        {
            if (PublicSet.cur_device == null)
            {
                return;
            }
            var cur_dev_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (!(CurrentControl is MyCanvasControl control))
            {
                return;
            }
            WinLoading loading = new WinLoading(false);
            switch (CmdStr)
            {
                case "Import":
                case "Export":
                    {
                        // Import and Export share one dialog. opreate_vm.Refresh receives the
                        // command name, and SubmitSign afterwards tells whether the user
                        // confirmed.
                        WinOpreateTempleteViewModel opreate_vm;
                        WinOpreateTemplete winOpreateTemplete = new WinOpreateTemplete();
                        opreate_vm = ServiceLocator.Current.GetInstance<WinOpreateTempleteViewModel>();
                        opreate_vm.Refresh(CmdStr);
                        winOpreateTemplete.ShowDialog();
                        if (opreate_vm.SubmitSign)
                        {
                            foreach (var item in opreate_vm.SelectCustomTemps)
                            {
                                // Selected templates are marked TempleteType 1 before the merge;
                                // the offline save below also matches existing entries on type 1.
                                item.TempleteType = 1;
                            }
                            // leftToRightTemps is walked as key/value pairs into two byte arrays
                            // of equal length. The keys, narrowed to a byte, become temp_ids: the
                            // IDs sent for device export and used to purge cached elements.
                            int count = opreate_vm.leftToRightTemps.Count;
                            byte[] temp_ids = new byte[count];
                            byte[] temp_lefts = new byte[count];
                            int countflag = 0;
                            foreach (var item in opreate_vm.leftToRightTemps)
                            {
                                temp_ids[countflag] = (byte)item.Key;
                                temp_lefts[countflag] = (byte)item.Value;
                                countflag++;
                            }
                            if (cur_dev_cache.boxInfo.BoxState == (int)BoxState.Connected)
                            {
                                // Owner ties the loading window to the main window, so it stays
                                // above the main window while it is modal.
                                loading.Owner = Application.Current.MainWindow;
                                if (CmdStr == "Import")
                                {
                                    // The import payload is built on the UI thread from the chosen
                                    // file before the task starts. Only the device call and the
                                    // cache merge run on the pool thread.
                                    byte[] all_datas = XmlRWUtil.TemplatesImport(opreate_vm.leftToRightTemps, opreate_vm.TempFilePath);
                                    Task.Run(() =>
                                    {
                                        ReMsgInfo result = AuroraSDK.ImportTemplete(cur_dev_cache.boxInfo.ConKey, all_datas);
                                        if (result.Sign)
                                        {
                                            // The first count entries of SelectCustomTemps are
                                            // taken, so that list must hold at least as many
                                            // entries as leftToRightTemps. Each one replaces the
                                            // cached template with the same TempleteID, or is
                                            // appended when there is none.
                                            List<Templete> list = new List<Templete>();
                                            for (int i = 0; i < count; i++)
                                            {
                                                list.Add(opreate_vm.SelectCustomTemps[i]);
                                            }
                                            foreach (Templete item in list)
                                            {
                                                int index = cur_dev_cache.Templetes.FindIndex(s => s.TempleteID == item.TempleteID);
                                                if (index == -1)
                                                {
                                                    cur_dev_cache.Templetes.Add(item);
                                                }
                                                else
                                                {
                                                    cur_dev_cache.Templetes[index] = item;
                                                }
                                            }
                                            // Cached elements for every imported ID are removed
                                            // before the imported ones are added, so re-importing
                                            // an ID replaces its elements instead of doubling
                                            // them.
                                            for (int i = 0; i < temp_ids.Length; i++)
                                            {
                                                cur_dev_cache.Off_AllIsWins.RemoveAll(s => s.TempleteID == temp_ids[i]);
                                                cur_dev_cache.off_AllAnalogClocks.RemoveAll(s => s.TempleteID == temp_ids[i]);
                                                cur_dev_cache.off_AllDigtalClocks.RemoveAll(s => s.TempleteID == temp_ids[i]);
                                                cur_dev_cache.off_CoundDownCKocks.RemoveAll(s => s.TempleteID == temp_ids[i]);
                                            }
                                            cur_dev_cache.Off_AllIsWins.AddRange(opreate_vm.ImportSelectWins);
                                            cur_dev_cache.off_AllAnalogClocks.AddRange(opreate_vm.ImportSelectAnalog);
                                            cur_dev_cache.off_AllDigtalClocks.AddRange(opreate_vm.ImportSelectDigtal);
                                            cur_dev_cache.off_CoundDownCKocks.AddRange(opreate_vm.ImportSelectCdown);
                                            // The list view models and the loading window belong
                                            // to the UI thread, so they are refreshed and closed
                                            // through the dispatcher.
                                            DispatcherHelper.UIDispatcher.Invoke(() =>
                                            {
                                                var packet_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                                var myTempApplyViewModel = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                                                packet_vm.Refresh();
                                                myTempApplyViewModel.Refresh();
                                                loading.Close();
                                            });
                                            // Template 255 is skipped. Any other current template
                                            // is re-applied through the list view model's apply
                                            // command, which reads the template ID from the
                                            // RadioButton's Uid.
                                            if (cur_dev_cache.CurTemplete.TempleteID != 255)
                                            {
                                                DispatcherHelper.UIDispatcher.Invoke(() =>
                                                {
                                                    ServiceLocator.Current.GetInstance<TemListViewModel>().TempApplyCommandExcute(new RadioButton() { Uid = cur_dev_cache.CurTemplete.TempleteID.ToString() });
                                                });
                                            }
                                            MessageBox.Success(Application.Current.Resources["MsgTemImportSuccess"].ToString());
                                        }
                                        else
                                        {
                                            DispatcherHelper.UIDispatcher.Invoke(() =>
                                            {
                                                loading.Close();
                                            });
                                            MessageBox.Error(result.ErrorMsg);
                                        }
                                    });
                                }
                                else if (CmdStr == "Export")
                                {
                                    // With no template selected, nothing is written: the message
                                    // is shown and the handler returns before the loading dialog
                                    // opens.
                                    if (temp_ids.Length == 0)
                                    {
                                        DispatcherHelper.UIDispatcher.Invoke(() =>
                                        {
                                            loading.Close();
                                        });
                                        MessageBox.Show(Application.Current.Resources["MsgTemExportCountSuccess"].ToString());
                                        return;
                                    }
                                    Task.Run(() =>
                                    {
                                        try
                                        {
                                            // The device returns the export as a List<byte>. It is
                                            // written to TempFilePath with FileMode.Create, which
                                            // replaces any existing file.
                                            ReMsgInfo result = AuroraSDK.ExportTemplete(cur_dev_cache.boxInfo.ConKey, (byte)0, temp_ids);
                                            if (result.Sign)
                                            {
                                                byte[] data = ((List<byte>)result.Data).ToArray();
                                                using (FileStream fs = new FileStream(opreate_vm.TempFilePath, FileMode.Create))
                                                {
                                                    fs.Write(data, 0, data.Length);
                                                    fs.Flush();
                                                }
                                                MessageBox.Success(Application.Current.Resources["MsgTemExportSuccess"].ToString());
                                            }
                                            else
                                            {
                                                MessageBox.Error(result.ErrorMsg);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            MessageBox.Error(ex.Message);
                                        }
                                        finally
                                        {
                                            // finally closes the loading window after success, a
                                            // device error or an exception alike, which ends the
                                            // modal ShowDialog below.
                                            DispatcherHelper.UIDispatcher.Invoke(() =>
                                            {
                                                loading.Close();
                                            });
                                        }
                                    });
                                }
                                // ShowDialog blocks this handler until the background task closes
                                // the window. The return then keeps the offline branch below from
                                // also running.
                                loading.ShowDialog();
                                return;
                            }
                            // Reached only when the box is not connected. The import is then
                            // applied to the in-memory cache alone, and the current template is
                            // re-applied from it unless it is the pre-edition template (ID 255).
                            if (CmdStr == "Import")
                            {
                                List<Templete> list = new List<Templete>();
                                for (int i = 0; i < count; i++)
                                {
                                    list.Add(opreate_vm.SelectCustomTemps[i]);
                                }
                                foreach (Templete item in list)
                                {
                                    int index = cur_dev_cache.Templetes.FindIndex(s => s.TempleteID == item.TempleteID);
                                    if (index == -1)
                                    {
                                        cur_dev_cache.Templetes.Add(item);
                                    }
                                    else
                                    {
                                        cur_dev_cache.Templetes[index] = item;
                                    }
                                }
                                for (int i = 0; i < temp_ids.Length; i++)
                                {
                                    cur_dev_cache.Off_AllIsWins.RemoveAll(s => s.TempleteID == temp_ids[i]);
                                    cur_dev_cache.off_AllAnalogClocks.RemoveAll(s => s.TempleteID == temp_ids[i]);
                                    cur_dev_cache.off_AllDigtalClocks.RemoveAll(s => s.TempleteID == temp_ids[i]);
                                    cur_dev_cache.off_CoundDownCKocks.RemoveAll(s => s.TempleteID == temp_ids[i]);
                                }
                                cur_dev_cache.Off_AllIsWins.AddRange(opreate_vm.ImportSelectWins);
                                cur_dev_cache.off_AllAnalogClocks.AddRange(opreate_vm.ImportSelectAnalog);
                                cur_dev_cache.off_AllDigtalClocks.AddRange(opreate_vm.ImportSelectDigtal);
                                cur_dev_cache.off_CoundDownCKocks.AddRange(opreate_vm.ImportSelectCdown);
                                // Offline, the list view models are refreshed directly, since this
                                // branch runs on the UI thread without a background task.
                                var packet_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                var myTempApplyViewModel = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                                packet_vm.Refresh();
                                myTempApplyViewModel.Refresh();
                                if (cur_dev_cache.CurTemplete.TempleteID != 255)
                                {
                                    packet_vm.TempApplyCommandExcute(new RadioButton() { Uid = cur_dev_cache.CurTemplete.TempleteID.ToString() });
                                }
                                MessageBox.Success(Application.Current.Resources["MsgTemImportSuccess"].ToString());
                            }
                            else if (CmdStr == "Export")
                            {
                                // Offline export writes the chosen IDs from local data kept under
                                // the box IP. A false result shows the export error message
                                // instead of success.
                                bool result = XmlRWUtil.TemplatesExport(temp_ids, cur_dev_cache.boxInfo.BoxIP, opreate_vm.TempFilePath);
                                if (result)
                                {
                                    MessageBox.Success(Application.Current.Resources["MsgTemExportSuccess"].ToString());
                                }
                                else
                                {
                                    MessageBox.Error(Application.Current.Resources["MsgTemExportError"].ToString());
                                }
                            }
                        }
                    }

                    break;
                // Saves the canvas as a template. It is refused while the template is locked or in
                // pre-edition. After the dialog is submitted, the canvas is shrunk to 0.1,
                // captured after a delay and restored, and the template and copies of its elements
                // are stored in one of three ways: preset (Preinstall), connected, or offline.
                case "SaveTem":
                    {
                        if (cur_dev_cache == null)
                        {
                            return;
                        }
                        if (cur_dev_cache.TempleteLock)
                        {
                            return;
                        }
                        if (cur_dev_cache.PreEdition)
                        {
                            MessageBox.Warning(Application.Current.Resources["MsgTemSavePreeditingError"].ToString());
                            return;
                        }
                        WinSaveTempleteViewModel winsave_vm;
                        WinSaveTemplete winSaveTemplete = new WinSaveTemplete();
                        winsave_vm = ServiceLocator.Current.GetInstance<WinSaveTempleteViewModel>();
                        // The canvas's window-overlap result is handed to the save dialog's view
                        // model before that view model refreshes and the dialog opens.
                        winsave_vm.WinClockIsOverlap = control.GetWindowIsOverlap();
                        winsave_vm.Refresh();
                        winSaveTemplete.ShowDialog();
                        if (winsave_vm.SubmitSign)
                        {

                            if (!Preinstall)
                            {
                                // The template records the current screen grid and canvas pixel
                                // size, so it carries the layout it was saved under.
                                winsave_vm.EditTemplete.SaveScreenClounm = cur_dev_cache.SysConfig.canvasInfo.ScreenClounm;
                                winsave_vm.EditTemplete.SaveScreenRow = cur_dev_cache.SysConfig.canvasInfo.ScreenRow;
                                winsave_vm.EditTemplete.SaveValidHActivePixels = cur_dev_cache.SysConfig.canvasInfo.CanvasWidth;
                                winsave_vm.EditTemplete.SaveValidVActivePixels = cur_dev_cache.SysConfig.canvasInfo.CanvasHeight;
                                if (cur_dev_cache != null && cur_dev_cache.boxInfo.BoxState == (int)BoxState.Connected)
                                {
                                    // The zoom is saved, forced to 0.1 for the snapshot, and
                                    // restored after the capture. The pool thread first sleeps 200
                                    // ms, so the canvas can re-render at the small size before
                                    // BeginInvoke captures it on the UI thread.
                                    double TempSizeScale = control.SizeScale;
                                    control.SizeScale = 0.1;
                                    ThreadPool.QueueUserWorkItem(new WaitCallback(s1 =>
                                    {
                                        Thread.Sleep(200);
                                        control.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            // The screen position of the control's margin origin
                                            // (p1), the zero point p2, and a rectangle built from
                                            // the margin, Width and Height go to
                                            // ComUtil.CaptureImage. The returned bytes become the
                                            // template's ImgBytes.
                                            Point p = control.PointToScreen(new Point(control.Margin.Left, control.Margin.Top));
                                            System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)control.Margin.Left, (int)control.Margin.Top, (int)control.Width, (int)control.Height);
                                            System.Drawing.Point p1 = new System.Drawing.Point((int)p.X, (int)p.Y);
                                            System.Drawing.Point p2 = new System.Drawing.Point(0, 0);
                                            winsave_vm.EditTemplete.ImgBytes = ComUtil.CaptureImage(p1, p2, rect);
                                            control.SizeScale = TempSizeScale;
                                            // This second 200 ms sleep runs on the UI thread,
                                            // after the zoom is restored and before the device
                                            // save.
                                            Thread.Sleep(200);
                                            // The template is saved first. Only on success does
                                            // the snapshot upload run on a pool thread, and a
                                            // failed snapshot still lets the cache update below go
                                            // ahead.
                                            ReMsgInfo result = AuroraSDK.SaveTemplete(cur_dev_cache.boxInfo.ConKey, winsave_vm.EditTemplete);
                                            if (!result.Sign)
                                            {
                                                MessageBox.Error(result.ErrorMsg);
                                            }
                                            else
                                            {
                                                Task.Run(() =>
                                                {
                                                    // The snapshot is stored as "<TempleteID>.png", so
                                                    // template 3 uploads 3.png.
                                                    ReMsgInfo snapResult = AuroraSDK.SaveTempleteSnap(cur_dev_cache.boxInfo.ConKey, 0, winsave_vm.EditTemplete.TempleteID, $"{winsave_vm.EditTemplete.TempleteID}.png", winsave_vm.EditTemplete.ImgBytes);
                                                    if (!snapResult.Sign)
                                                    {
                                                        MessageBox.Error(snapResult.ErrorMsg);
                                                    }
                                                    DispatcherHelper.UIDispatcher.Invoke(() =>
                                                    {
                                                        TemListViewModel packet_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                                        // A new ID is appended and the list is re-sorted by
                                                        // TempleteID. An existing ID is replaced in place
                                                        // and its cached elements are purged, so the copies
                                                        // added below are then the only elements for that
                                                        // ID.
                                                        int index = cur_dev_cache.Templetes.FindIndex(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                                        if (index == -1)
                                                        {
                                                            cur_dev_cache.CurTemplete = winsave_vm.EditTemplete;

                                                            cur_dev_cache.Templetes.Add(winsave_vm.EditTemplete);
                                                            cur_dev_cache.Templetes = cur_dev_cache.Templetes.OrderBy(s => s.TempleteID).ToList();
                                                            ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().Refresh();
                                                            packet_vm.Refresh();
                                                        }
                                                        else
                                                        {
                                                            if (cur_dev_cache == null)
                                                            {
                                                                return;
                                                            }
                                                            cur_dev_cache.CurTemplete = winsave_vm.EditTemplete;
                                                            cur_dev_cache.Templetes[index] = winsave_vm.EditTemplete;
                                                            ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().Refresh();
                                                            packet_vm.Refresh();
                                                            cur_dev_cache.Off_AllIsWins.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                                            cur_dev_cache.off_AllAnalogClocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                                            cur_dev_cache.off_AllDigtalClocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                                            cur_dev_cache.off_CoundDownCKocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                                        }
                                                        // When BeenEdited is set, the element copies come
                                                        // from the canvas's PreBk lists, which
                                                        // StartPreEdition fills through SetPreBkElements,
                                                        // instead of the live canvas lists.
                                                        if (cur_dev_cache.BeenEdited)
                                                        {
                                                            for (int i = 0; i < control.PreBkiSWindows.Count; i++)
                                                            {
                                                                // Each element is cloned and restamped with the
                                                                // saved template's ID, so the cached copies do not
                                                                // share objects with the canvas.
                                                                ISWindow iSWindow = GeneralUtil_Bn.CloneWindow(control.PreBkiSWindows[i]);
                                                                iSWindow.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                                cur_dev_cache.Off_AllIsWins.Add(iSWindow);
                                                            }
                                                            for (int i = 0; i < control.PreBkAnaLogClocks.Count; i++)
                                                            {
                                                                var analogClock = (AnaLogClock)control.PreBkAnaLogClocks[i].Clone();
                                                                analogClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                                cur_dev_cache.off_AllAnalogClocks.Add(analogClock);
                                                            }
                                                            for (int i = 0; i < control.PreBkDigtalClocks.Count; i++)
                                                            {
                                                                var digtalClock = (DigtalClock)control.PreBkDigtalClocks[i].Clone();
                                                                digtalClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                                cur_dev_cache.off_AllDigtalClocks.Add(digtalClock);
                                                            }
                                                            for (int i = 0; i < control.PreBkCountdownClocks.Count; i++)
                                                            {
                                                                var countdownClock = (CountdownClock)control.PreBkCountdownClocks[i].Clone();
                                                                countdownClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                                cur_dev_cache.off_CoundDownCKocks.Add(countdownClock);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            for (int i = 0; i < control.iSWindows.Count; i++)
                                                            {
                                                                ISWindow iSWindow = GeneralUtil_Bn.CloneWindow(control.iSWindows[i]);
                                                                iSWindow.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                                cur_dev_cache.Off_AllIsWins.Add(iSWindow);
                                                            }
                                                            for (int i = 0; i < control.AnaLogClocks.Count; i++)
                                                            {
                                                                var analogClock = (AnaLogClock)control.AnaLogClocks[i].Clone();
                                                                analogClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                                cur_dev_cache.off_AllAnalogClocks.Add(analogClock);
                                                            }
                                                            for (int i = 0; i < control.DigtalClocks.Count; i++)
                                                            {
                                                                var digtalClock = (DigtalClock)control.DigtalClocks[i].Clone();
                                                                digtalClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                                cur_dev_cache.off_AllDigtalClocks.Add(digtalClock);
                                                            }
                                                            for (int i = 0; i < control.CountdownClocks.Count; i++)
                                                            {
                                                                var countdownClock = (CountdownClock)control.CountdownClocks[i].Clone();
                                                                countdownClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                                cur_dev_cache.off_CoundDownCKocks.Add(countdownClock);
                                                            }
                                                        }
                                                        // index is -1 only for a new template, which picks
                                                        // the add message over the edit message.
                                                        if (index == -1)
                                                        {
                                                            MessageBox.Success(Application.Current.Resources["MsgTemAddSuccess"].ToString());
                                                        }
                                                        else
                                                        {
                                                            MessageBox.Success(Application.Current.Resources["MsgTemEditSuccess"].ToString());
                                                        }
                                                    });
                                                });
                                            }
                                        }));
                                    }));
                                }
                                else
                                {
                                    // Offline save uses the same capture, with no device or
                                    // snapshot calls. An existing entry matches only when it has
                                    // type 1, and TemplateInfoChanhed is set to true after the
                                    // cache update.
                                    double TempSizeScale = control.SizeScale;
                                    control.SizeScale = 0.1;
                                    ThreadPool.QueueUserWorkItem(new WaitCallback(s1 =>
                                    {
                                        Thread.Sleep(200);
                                        control.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            Point p = control.PointToScreen(new Point(control.Margin.Left, control.Margin.Top));
                                            System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)control.Margin.Left, (int)control.Margin.Top, (int)control.Width, (int)control.Height);
                                            System.Drawing.Point p1 = new System.Drawing.Point((int)p.X, (int)p.Y);
                                            System.Drawing.Point p2 = new System.Drawing.Point(0, 0);
                                            winsave_vm.EditTemplete.ImgBytes = ComUtil.CaptureImage(p1, p2, rect);
                                            control.SizeScale = TempSizeScale;
                                            Thread.Sleep(200);
                                            TemListViewModel packet_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                            // Matching on both ID and type 1 keeps a preset (type
                                            // 0) entry with the same ID from being overwritten.
                                            int index = cur_dev_cache.Templetes.FindIndex(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID && s.TempleteType == 1);
                                            if (index == -1)
                                            {
                                                cur_dev_cache.Templetes.Add(winsave_vm.EditTemplete);
                                                cur_dev_cache.Templetes = cur_dev_cache.Templetes.OrderBy(s => s.TempleteID).ToList();
                                                cur_dev_cache.CurTemplete = winsave_vm.EditTemplete;
                                                ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().Refresh();
                                                packet_vm.Refresh();
                                            }
                                            else
                                            {
                                                if (cur_dev_cache == null)
                                                {
                                                    return;
                                                }
                                                cur_dev_cache.Templetes[index] = winsave_vm.EditTemplete;
                                                cur_dev_cache.CurTemplete = winsave_vm.EditTemplete;
                                                ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().Refresh();
                                                packet_vm.Refresh();
                                                cur_dev_cache.Off_AllIsWins.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                                cur_dev_cache.off_AllAnalogClocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                                cur_dev_cache.off_AllDigtalClocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                                cur_dev_cache.off_CoundDownCKocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                            }
                                            for (int i = 0; i < control.iSWindows.Count; i++)
                                            {
                                                ISWindow iSWindow = GeneralUtil_Bn.CloneWindow(control.iSWindows[i]);
                                                iSWindow.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                cur_dev_cache.Off_AllIsWins.Add(iSWindow);
                                            }
                                            for (int i = 0; i < control.AnaLogClocks.Count; i++)
                                            {
                                                var analogClock = (AnaLogClock)control.AnaLogClocks[i].Clone();
                                                analogClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                cur_dev_cache.off_AllAnalogClocks.Add(analogClock);
                                            }
                                            for (int i = 0; i < control.DigtalClocks.Count; i++)
                                            {
                                                var digtalClock = (DigtalClock)control.DigtalClocks[i].Clone();
                                                digtalClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                cur_dev_cache.off_AllDigtalClocks.Add(digtalClock);
                                            }
                                            for (int i = 0; i < control.CountdownClocks.Count; i++)
                                            {
                                                var countdownClock = (CountdownClock)control.CountdownClocks[i].Clone();
                                                countdownClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                                cur_dev_cache.off_CoundDownCKocks.Add(countdownClock);
                                            }
                                            cur_dev_cache.TemplateInfoChanhed = true;
                                            if (index == -1)
                                            {
                                                MessageBox.Success(Application.Current.Resources["MsgTemAddSuccess"].ToString());
                                            }
                                            else
                                            {
                                                MessageBox.Success(Application.Current.Resources["MsgTemEditSuccess"].ToString());
                                            }
                                        }));
                                    }));
                                }
                            }
                            else
                            {
                                // Preset save. The template becomes type 0 and its ID is raised by
                                // 16 before it is stored, so a dialog ID of 2 is saved as 18. The
                                // captured image goes to a local jpg, and the preset definition
                                // file is then rewritten.
                                winsave_vm.EditTemplete.TempleteType = 0;
                                winsave_vm.EditTemplete.TempleteID += 16;
                                winsave_vm.EditTemplete.SaveScreenClounm = cur_dev_cache.SysConfig.canvasInfo.ScreenClounm;
                                winsave_vm.EditTemplete.SaveScreenRow = cur_dev_cache.SysConfig.canvasInfo.ScreenRow;
                                winsave_vm.EditTemplete.SaveValidHActivePixels = cur_dev_cache.SysConfig.canvasInfo.CanvasWidth;
                                winsave_vm.EditTemplete.SaveValidVActivePixels = cur_dev_cache.SysConfig.canvasInfo.CanvasHeight;
                                double TempSizeScale = control.SizeScale;
                                control.SizeScale = 0.1;
                                ThreadPool.QueueUserWorkItem(new WaitCallback(s1 =>
                                {
                                    Thread.Sleep(200);
                                    control.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        Point p = control.PointToScreen(new Point(control.Margin.Left, control.Margin.Top));
                                        System.Drawing.Rectangle rect = new System.Drawing.Rectangle((int)control.Margin.Left, (int)control.Margin.Top, (int)control.Width, (int)control.Height);
                                        System.Drawing.Point p1 = new System.Drawing.Point((int)p.X, (int)p.Y);
                                        System.Drawing.Point p2 = new System.Drawing.Point(0, 0);
                                        winsave_vm.EditTemplete.ImgBytes = ComUtil.CaptureImage(p1, p2, rect);
                                        control.SizeScale = TempSizeScale;
                                        Thread.Sleep(200);
                                        // A ScreenClounm of 2 picks the "1080-" prefix and any
                                        // other value picks "2160-"; DelTem builds the same names
                                        // when it deletes a preset.
                                        if (cur_dev_cache.SysConfig.canvasInfo.ScreenClounm == 2)
                                        {
                                            XmlRWUtil.SaveBytesToImage("1080-" + winsave_vm.EditTemplete.TempleteID.ToString() + ".jpg", winsave_vm.EditTemplete.ImgBytes);
                                        }
                                        else
                                        {
                                            XmlRWUtil.SaveBytesToImage("2160-" + winsave_vm.EditTemplete.TempleteID.ToString() + ".jpg", winsave_vm.EditTemplete.ImgBytes);
                                        }
                                        TemListViewModel packet_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                        // The match requires type 0, so a custom template with the
                                        // shifted ID is left alone.
                                        int index = cur_dev_cache.Templetes.FindIndex(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID && s.TempleteType == 0);
                                        if (index == -1)
                                        {
                                            cur_dev_cache?.Templetes.Add(winsave_vm.EditTemplete);
                                            cur_dev_cache.Templetes = cur_dev_cache.Templetes.OrderBy(s => s.TempleteID).ToList();
                                        }
                                        else
                                        {
                                            if (cur_dev_cache == null)
                                            {
                                                return;
                                            }
                                            cur_dev_cache.Templetes[index] = winsave_vm.EditTemplete;
                                            cur_dev_cache.Off_AllIsWins.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                            cur_dev_cache.off_AllAnalogClocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                            cur_dev_cache.off_AllDigtalClocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                            cur_dev_cache.off_CoundDownCKocks.RemoveAll(s => s.TempleteID == winsave_vm.EditTemplete.TempleteID);
                                        }
                                        for (int i = 0; i < control.iSWindows.Count; i++)
                                        {
                                            ISWindow iSWindow = GeneralUtil_Bn.CloneWindow(control.iSWindows[i]);
                                            iSWindow.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                            cur_dev_cache.Off_AllIsWins.Add(iSWindow);
                                        }
                                        for (int i = 0; i < control.AnaLogClocks.Count; i++)
                                        {
                                            var analogClock = (AnaLogClock)control.AnaLogClocks[i].Clone();
                                            analogClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                            cur_dev_cache.off_AllAnalogClocks.Add(analogClock);
                                        }
                                        for (int i = 0; i < control.DigtalClocks.Count; i++)
                                        {
                                            var digtalClock = (DigtalClock)control.DigtalClocks[i].Clone();
                                            digtalClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                            cur_dev_cache.off_AllDigtalClocks.Add(digtalClock);
                                        }
                                        for (int i = 0; i < control.CountdownClocks.Count; i++)
                                        {
                                            var countdownClock = (CountdownClock)control.CountdownClocks[i].Clone();
                                            countdownClock.TempleteID = winsave_vm.EditTemplete.TempleteID;
                                            cur_dev_cache.off_CoundDownCKocks.Add(countdownClock);
                                        }
                                        packet_vm.Refresh();

                                        // All type-0 IDs in the cache, not just the saved one, are
                                        // gathered, so the rewritten file lists the full preset
                                        // set.
                                        List<byte> TempleteIDs = new List<byte>();
                                        for (int i = 0; i < cur_dev_cache.Templetes.Count; i++)
                                        {
                                            if (cur_dev_cache.Templetes[i].TempleteType == (byte)0)
                                            {
                                                TempleteIDs.Add(cur_dev_cache.Templetes[i].TempleteID);
                                            }
                                        }
                                        // XmlRWUtil builds the configuration for those IDs from
                                        // data kept under the box IP. It is serialized to
                                        // DefaultTemp-1080.def or DefaultTemp-2160.def in
                                        // Resources\presetTemp under the application directory,
                                        // chosen by comparing ScreenClounm with traffic_1080.
                                        RENVATEC.Aurora.Core.Entity.Aurora1600_4K Aurora = XmlRWUtil.GetSerializeObjecttemps(TempleteIDs.ToArray(), cur_dev_cache.boxInfo.BoxIP);
                                        string file = AppDomain.CurrentDomain.BaseDirectory;
                                        if (cur_dev_cache.SysConfig.canvasInfo.ScreenClounm == (int)ScreenClounm.traffic_1080)
                                        {
                                            file += @"Resources\presetTemp\DefaultTemp-1080.def";
                                        }
                                        else
                                        {
                                            file += @"Resources\presetTemp\DefaultTemp-2160.def";
                                        }
                                        if (XmlHelper.XmlSerialize(Aurora, file))
                                        {
                                            MessageBox.Success(Application.Current.Resources["MsgTemAddPresetSuccess"].ToString());
                                        }
                                        else
                                        {
                                            MessageBox.Error(Application.Current.Resources["MsgTemAddPresetError"].ToString());
                                        }
                                    }));
                                }));
                            }
                        }
                        // SubmitSign is cleared as soon as the captures are queued, before they
                        // run. A later save dialog using the same view model instance therefore
                        // starts unsubmitted.
                        winsave_vm.SubmitSign = false;
                    }
                    break;
                // Deletes the template selected in the list view model after confirmation:
                // CustomSelectTemp outside Preinstall, PresetSelectTemp inside it. It is refused
                // while locked, and a missing selection returns silently.
                case "DelTem":
                    {
                        if (cur_dev_cache == null)
                        {
                            return;
                        }
                        if (cur_dev_cache.TempleteLock)
                        {
                            return;
                        }
                        var packet_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                        if (!Preinstall)
                        {
                            if (packet_vm.CustomSelectTemp == null)
                            {
                                return;
                            }
                            MessageBoxResult res = MessageBox.Ask(Application.Current.Resources["MsgTemDelectAffirm"].ToString());
                            // Both Yes and OK count as confirmation.
                            if (res == MessageBoxResult.Yes || res == MessageBoxResult.OK)
                            {
                                int delId = packet_vm.CustomSelectTemp.TempleteID;
                                if (packet_vm.CustomSelectTemp != null)
                                {
                                    if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected)
                                    {
                                        // A connected delete asks the device first and changes the
                                        // cache only on success. The ID is narrowed to one byte
                                        // for the request.
                                        ReMsgInfo result = AuroraSDK.DeleteTemplete(cur_dev_cache?.boxInfo.ConKey, (byte)0, new byte[] { (byte)delId });
                                        if (result.Sign)
                                        {
                                            cur_dev_cache.Off_AllIsWins.RemoveAll(s => s.TempleteID == delId);
                                            cur_dev_cache.off_AllAnalogClocks.RemoveAll(s => s.TempleteID == delId);
                                            cur_dev_cache.off_AllDigtalClocks.RemoveAll(s => s.TempleteID == delId);
                                            cur_dev_cache.off_CoundDownCKocks.RemoveAll(s => s.TempleteID == delId);
                                            var packet_vm2 = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                            var myTempApplyViewModel = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                                            // The template is removed by reference to the selected
                                            // object, and then both list view models refresh.
                                            cur_dev_cache?.Templetes.Remove(packet_vm.CustomSelectTemp);
                                            packet_vm2.Refresh();
                                            myTempApplyViewModel.Refresh();
                                            // If the current template was the one removed, so that
                                            // no entry matches its ID and type any more,
                                            // CurTemplete becomes a blank Templete rather than
                                            // null.
                                            if (cur_dev_cache.CurTemplete != null)
                                            {
                                                if (cur_dev_cache?.Templetes.Find(s => s.TempleteID == cur_dev_cache.CurTemplete.TempleteID && s.TempleteType == cur_dev_cache.CurTemplete.TempleteType) == null)
                                                {
                                                    cur_dev_cache.CurTemplete = new Templete();
                                                }
                                            }
                                            MessageBox.Success(Application.Current.Resources["MsgTemDeleteSuccess"].ToString());
                                        }
                                        else
                                        {
                                            MessageBox.Error(result.ErrorMsg);
                                        }
                                    }
                                    else
                                    {
                                        // Offline delete makes the same cache changes without a
                                        // device call and also sets TemplateInfoChanhed.
                                        cur_dev_cache.Off_AllIsWins.RemoveAll(s => s.TempleteID == delId);
                                        cur_dev_cache.off_AllAnalogClocks.RemoveAll(s => s.TempleteID == delId);
                                        cur_dev_cache.off_AllDigtalClocks.RemoveAll(s => s.TempleteID == delId);
                                        cur_dev_cache.off_CoundDownCKocks.RemoveAll(s => s.TempleteID == delId);
                                        var packet_vm2 = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                        var myTempApplyViewModel = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                                        cur_dev_cache?.Templetes.Remove(packet_vm.CustomSelectTemp);
                                        packet_vm2.Refresh();
                                        myTempApplyViewModel.Refresh();
                                        cur_dev_cache.TemplateInfoChanhed = true;
                                        if (cur_dev_cache.CurTemplete != null)
                                        {
                                            if (cur_dev_cache?.Templetes.Find(s => s.TempleteID == cur_dev_cache.CurTemplete.TempleteID && s.TempleteType == cur_dev_cache.CurTemplete.TempleteType) == null)
                                            {
                                                cur_dev_cache.CurTemplete = new Templete();
                                            }
                                        }
                                        MessageBox.Success(Application.Current.Resources["MsgTemDeleteSuccess"].ToString());
                                    }
                                }
                            }
                        }
                        else
                        {
                            if (packet_vm.PresetSelectTemp == null)
                            {
                                return;
                            }
                            MessageBoxResult res = MessageBox.Ask(Application.Current.Resources["MsgTemDelectAffirm"].ToString());
                            if (res == MessageBoxResult.Yes || res == MessageBoxResult.OK)
                            {
                                int delId = packet_vm.PresetSelectTemp.TempleteID;
                                string filePath = "";
                                // The preset image name follows the same 1080- and 2160- prefix
                                // rule as the preset save.
                                if (cur_dev_cache.SysConfig.canvasInfo.ScreenClounm == 2)
                                {
                                    filePath = "1080-" + packet_vm.PresetSelectTemp.TempleteID;
                                }
                                else
                                {
                                    filePath = "2160-" + packet_vm.PresetSelectTemp.TempleteID;
                                }
                                cur_dev_cache.Off_AllIsWins.RemoveAll(s => s.TempleteID == delId);
                                cur_dev_cache.off_AllAnalogClocks.RemoveAll(s => s.TempleteID == delId);
                                cur_dev_cache.off_AllDigtalClocks.RemoveAll(s => s.TempleteID == delId);
                                cur_dev_cache.off_CoundDownCKocks.RemoveAll(s => s.TempleteID == delId);
                                var packet_vm2 = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                var myTempApplyViewModel = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                                cur_dev_cache?.Templetes.Remove(packet_vm.PresetSelectTemp);
                                packet_vm2.Refresh();
                                myTempApplyViewModel.Refresh();
                                // The preset definition file is rewritten from the type-0
                                // templates that remain, and then the matching jpg in
                                // Resources\presetTemp is deleted.
                                List<byte> TempleteIDs = new List<byte>();
                                for (int i = 0; i < cur_dev_cache.Templetes.Count; i++)
                                {
                                    if (cur_dev_cache.Templetes[i].TempleteType == (byte)0)
                                    {
                                        TempleteIDs.Add(cur_dev_cache.Templetes[i].TempleteID);
                                    }
                                }
                                RENVATEC.Aurora.Core.Entity.Aurora1600_4K Aurora = XmlRWUtil.GetSerializeObjecttemps(TempleteIDs.ToArray(), cur_dev_cache.boxInfo.BoxIP);
                                string file = AppDomain.CurrentDomain.BaseDirectory;
                                if (cur_dev_cache.SysConfig.canvasInfo.ScreenClounm == (int)ScreenClounm.traffic_1080)
                                {
                                    file += @"Resources\presetTemp\DefaultTemp-1080.def";
                                }
                                else
                                {
                                    file += @"Resources\presetTemp\DefaultTemp-2160.def";
                                }

                                XmlHelper.XmlSerialize(Aurora, file);
                                file = AppDomain.CurrentDomain.BaseDirectory + @"Resources\presetTemp\" + filePath + ".jpg";

                                XmlRWUtil.DelectFile(file);
                                MessageBox.Success(Application.Current.Resources["MsgTemDeletePresetSuccess"].ToString());
                            }
                        }
                    }
                    break;
                // Enters pre-edition only when the box is connected. It sets PreEdition, clears
                // BeenEdited, switches the buttons, and calls SetPreBkElements on the canvas,
                // whose PreBk lists SaveTem reads when BeenEdited is set. From then on DelElement
                // and ClearElement change only the canvas until Use or End pushes the edits.
                case "StartPreEdition":
                    {
                        if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected)
                        {
                            if (!cur_dev_cache.PreEdition)
                            {
                                cur_dev_cache.PreEdition = true;
                            }
                            cur_dev_cache.BeenEdited = false;
                            StartPreEdition = false;
                            UsePreEdition = true;
                            EndPreEdition = true;
                            ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().RefreshEanbled();
                            // PreEdition is true at this point, so the Visible branch is the one
                            // taken.
                            if (cur_dev_cache.PreEdition)
                            {
                                if (control != null)
                                {
                                    control.SetPreBkElements();
                                }
                                PreEditionControl = Visibility.Visible;
                            }
                            else
                            {
                                PreEditionControl = Visibility.Collapsed;
                            }
                        }
                    }
                    break;
                case "UsePreEdition":
                    {
                        // Pushing requires a connected box that is already in pre-edition.
                        if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected && cur_dev_cache.PreEdition)
                        {
                            SetUsePreEdition(control, cur_dev_cache);
                        }
                    }
                    break;
                // Leaves pre-edition. If there are unpushed edits (BeenEdited), the user is asked
                // whether to apply them: yes pushes them through SetUsePreEdition, and no reloads
                // the canvas from the device with Refresh(false), which keeps the zoom choice.
                // Either way, the flags and buttons return to the normal state afterwards.
                case "EndPreEdition":
                    {
                        if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected && cur_dev_cache.PreEdition)
                        {
                            if (cur_dev_cache.BeenEdited)
                            {
                                MessageBoxResult resMB = MessageBox.Ask(Application.Current.Resources["MsgApplyTemAsk"].ToString());
                                if (resMB == MessageBoxResult.OK || resMB == MessageBoxResult.Yes)
                                {
                                    SetUsePreEdition(control, cur_dev_cache);
                                }
                                else
                                {
                                    Refresh(false);
                                }
                            }
                        }
                        // These resets run whatever the connection state, so cur_dev_cache must
                        // not be null here.
                        cur_dev_cache.BeenEdited = false;
                        cur_dev_cache.PreEdition = false;
                        StartPreEdition = true;
                        UsePreEdition = false;
                        EndPreEdition = false;
                        ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().RefreshEanbled();
                        // PreEdition was just set to false, so this collapses the pre-edition
                        // controls every time.
                        if (cur_dev_cache.PreEdition)
                        {
                            PreEditionControl = Visibility.Visible;
                        }
                        else
                        {
                            PreEditionControl = Visibility.Collapsed;
                        }
                    }
                    break;
                // Deletes the selected element. The type of SelectElementInfo picks the SDK call.
                // Connected and outside pre-edition, the device delete must succeed before the
                // canvas changes; in pre-edition only the canvas changes. Both connected cases
                // mark the cache edited, while Offline and Connecting only remove the element from
                // the canvas.
                case "DelElement":
                    {
                        if (cur_dev_cache == null)
                        {
                            return;
                        }
                        if (cur_dev_cache.TempleteLock)
                        {
                            return;
                        }
                        if (control.SelectElementInfo == null)
                        {
                            return;
                        }
                        if (control.SelectElementInfo is MyWindowControl WinControl)
                        {
                            if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected)
                            {
                                if (!cur_dev_cache.PreEdition)
                                {
                                    ReMsgInfo result = AuroraSDK.DeleteCurTempleteWindow(cur_dev_cache?.boxInfo.ConKey, (byte)0, WinControl.CurWinInfo.WinID);
                                    if (!result.Sign)
                                    {
                                        MessageBox.Error(result.ErrorMsg);
                                        return;
                                    }
                                }
                                // false removes just the selected element; ClearElement passes
                                // true.
                                control.RemoveElement(false);
                                cur_dev_cache.SetBeenEdited(true);
                            }
                            else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Offline)
                            {
                                control.RemoveElement(false);
                            }
                            else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connecting)
                            {
                                control.RemoveElement(false);
                            }
                        }
                        else if (control.SelectElementInfo is MyAnalogClockControl AnalogControl)
                        {
                            if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected)
                            {
                                if (!cur_dev_cache.PreEdition)
                                {
                                    ReMsgInfo result = AuroraSDK.DeleteCurAnalogClock(cur_dev_cache?.boxInfo.ConKey, (byte)0, AnalogControl.CurAnaLogInfo.ClockID);
                                    if (!result.Sign)
                                    {
                                        MessageBox.Error(result.ErrorMsg);
                                        return;
                                    }
                                }
                                control.RemoveElement(false);
                                cur_dev_cache.SetBeenEdited(true);
                            }
                            else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Offline)
                            {
                                control.RemoveElement(false);
                            }
                            else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connecting)
                            {
                                control.RemoveElement(false);
                            }
                        }
                        else if (control.SelectElementInfo is MyDigtalClockControl DigtalControl)
                        {
                            // MyDigtalClockControl shows both digital and countdown clocks, so the
                            // type of its Tag decides which delete call and ClockID are used.
                            if (DigtalControl.Tag is DigtalClock)
                            {
                                DigtalClock tag = DigtalControl.Tag as DigtalClock;
                                if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected)
                                {
                                    if (!cur_dev_cache.PreEdition)
                                    {
                                        ReMsgInfo result = AuroraSDK.DeleteCurDigtalClock(cur_dev_cache?.boxInfo.ConKey, (byte)0, tag.ClockID);
                                        if (!result.Sign)
                                        {
                                            MessageBox.Error(result.ErrorMsg);
                                            return;
                                        }
                                    }
                                    control.RemoveElement(false);
                                    cur_dev_cache.SetBeenEdited(true);
                                }
                                else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Offline)
                                {
                                    control.RemoveElement(false);
                                }
                                else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connecting)
                                {
                                    control.RemoveElement(false);
                                }
                            }
                            else if (DigtalControl.Tag is CountdownClock)
                            {
                                if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected)
                                {
                                    CountdownClock tag = DigtalControl.Tag as CountdownClock;
                                    if (!cur_dev_cache.PreEdition)
                                    {
                                        ReMsgInfo result = AuroraSDK.DeleteCountdownClock(cur_dev_cache?.boxInfo.ConKey, (byte)0, tag.ClockID);
                                        if (!result.Sign)
                                        {
                                            MessageBox.Error(result.ErrorMsg);
                                            return;
                                        }
                                    }
                                    control.RemoveElement(false);
                                    cur_dev_cache.SetBeenEdited(true);
                                }
                                else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Offline)
                                {
                                    control.RemoveElement(false);
                                }
                                else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connecting)
                                {
                                    control.RemoveElement(false);
                                }
                            }
                        }
                        // The message is sent after every branch that does not return early,
                        // including one where the Tag matched neither clock type.
                        Messenger.Default.Send(string.Empty, MessageToken.ElementSizeLocationChanged);
                    }
                    break;
                // Removes every element after the null and lock checks, clearing the selection
                // first. Offline and Connecting boxes only clear the canvas, without marking the
                // cache edited.
                case "ClearElement":
                    {
                        if (cur_dev_cache == null)
                        {
                            return;
                        }
                        if (cur_dev_cache.TempleteLock)
                        {
                            return;
                        }
                        if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connected)
                        {
                            // In normal mode the device clears the template first; in pre-edition
                            // the canvas alone is cleared and marked edited, to be pushed later.
                            if (!cur_dev_cache.PreEdition)
                            {
                                ReMsgInfo result = AuroraSDK.ClearCurTempleteElement(cur_dev_cache?.boxInfo.ConKey, (byte)0);
                                if (!result.Sign)
                                {
                                    MessageBox.Error(result.ErrorMsg);
                                    return;
                                }
                            }
                            control.SelectElementInfo = null;
                            control.RemoveElement(true);
                            cur_dev_cache.SetBeenEdited(true);
                        }
                        else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Offline)
                        {
                            control.SelectElementInfo = null;
                            control.RemoveElement(true);
                        }
                        else if (cur_dev_cache?.boxInfo.BoxState == (int)BoxState.Connecting)
                        {
                            control.SelectElementInfo = null;
                            control.RemoveElement(true);
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Maps the toolbar tool name to ElementTypeEunm, falling back to CursorArrow for unknown
        /// names, and copies the result to the canvas's ElementType when a canvas is shown.
        /// </summary>
        private void BtnSelectCommandExcute(string CmdStr)
        {
            switch (CmdStr)
            {
                case "CursorArrow":
                    SelectElementType = ElementTypeEunm.CursorArrow;
                    break;

                case "ISWindow":
                    SelectElementType = ElementTypeEunm.ISWindow;
                    break;

                case "AnalogClock":
                    SelectElementType = ElementTypeEunm.AnalogClock;
                    break;

                case "DigtalClock":
                    SelectElementType = ElementTypeEunm.DigtalClock;
                    break;

                case "CountdownClock":
                    SelectElementType = ElementTypeEunm.CountdownClock;
                    break;

                default:
                    SelectElementType = ElementTypeEunm.CursorArrow;
                    break;
            }
            MyCanvasControl myCanvasControl = CurrentControl as MyCanvasControl;
            if (myCanvasControl != null)
            {
                myCanvasControl.ElementType = SelectElementType;
            }
        }
        /// <summary>
        /// Pushes the canvas's elements to the device as temporary template 255, named preedition.
        /// The canvas's own element objects are restamped with TempleteID 255 and added without
        /// cloning. The modal loading window runs a nested message loop, which lets the work posted
        /// back to the UI dispatcher run and close the window.
        /// </summary>
        private void SetUsePreEdition(MyCanvasControl control, SysBoxInfoCache cur_dev_cache)
        {
            WinLoading loadingwin = new WinLoading(false);
            loadingwin.Owner = Application.Current.MainWindow;
            Task.Run(() =>
            {
                // A throwaway cache shares SysConfig and ISources with the real one but holds only
                // the new template and these elements, so GetTempDatas serializes nothing else.
                SysBoxInfoCache sysBoxInfo = new SysBoxInfoCache();
                sysBoxInfo.SysConfig = cur_dev_cache.SysConfig;
                sysBoxInfo.ISources = cur_dev_cache.ISources;
                sysBoxInfo.Templetes = new List<Templete>();
                Templete templete = new Templete();
                templete.SaveScreenClounm = cur_dev_cache.SysConfig.canvasInfo.ScreenClounm;
                templete.SaveScreenRow = cur_dev_cache.SysConfig.canvasInfo.ScreenRow;
                templete.SaveValidHActivePixels = cur_dev_cache.SysConfig.canvasInfo.CanvasWidth;
                templete.SaveValidVActivePixels = cur_dev_cache.SysConfig.canvasInfo.CanvasHeight;
                templete.TempleteID = 255;
                templete.TempleteName = "preedition";
                templete.CanvasID = 0;
                templete.TempleteType = (byte)1;
                sysBoxInfo.Templetes.Add(templete);
                for (int i = 0; i < control.iSWindows.Count; i++)
                {
                    control.iSWindows[i].TempleteID = 255;
                    sysBoxInfo.Off_AllIsWins.Add(control.iSWindows[i]);
                }
                for (int i = 0; i < control.AnaLogClocks.Count; i++)
                {
                    control.AnaLogClocks[i].TempleteID = 255;
                    sysBoxInfo.off_AllAnalogClocks.Add(control.AnaLogClocks[i]);
                }
                for (int i = 0; i < control.DigtalClocks.Count; i++)
                {
                    control.DigtalClocks[i].TempleteID = 255;
                    sysBoxInfo.off_AllDigtalClocks.Add(control.DigtalClocks[i]);
                }
                for (int i = 0; i < control.CountdownClocks.Count; i++)
                {
                    control.CountdownClocks[i].TempleteID = 255;
                    sysBoxInfo.off_CoundDownCKocks.Add(control.CountdownClocks[i]);
                }
                // The pool hop and BeginInvoke move serialization and ApplyDefaultTemplete onto
                // the control's UI thread, where they run while loadingwin.ShowDialog below is
                // pumping messages.
                ThreadPool.QueueUserWorkItem(new WaitCallback(s1 =>
                {
                    control.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        byte[] datas = XmlRWUtil.GetTempDatas(sysBoxInfo, templete.TempleteID);
                        ReMsgInfo result = AuroraSDK.ApplyDefaultTemplete(cur_dev_cache.boxInfo.ConKey, datas);
                        // On failure the window closes and BeenEdited stays as it was, so
                        // EndPreEdition will still ask whether to apply the edits.
                        if (!result.Sign)
                        {
                            DispatcherHelper.UIDispatcher.Invoke(() =>
                            {
                                loadingwin.Close();
                            });
                            MessageBox.Error(result.ErrorMsg);
                            return;
                        }
                        // The edited flag is cleared once the device has taken the push.
                        cur_dev_cache.BeenEdited = false;
                        DispatcherHelper.UIDispatcher.Invoke(() =>
                        {
                            loadingwin.Close();
                        });
                        MessageBox.Success(Application.Current.Resources["MsgTemApplicationPreediting"].ToString());
                    }));
                }));
            });
            loadingwin.ShowDialog();
        }
        /// <summary>
        /// Forwards a window's alarm-state change to the current canvas; nothing happens when no
        /// MyCanvasControl is shown.
        /// </summary>
        public void ChangeWinAlarmState(MyWindowControl WinControl)
        {
            if (CurrentControl is MyCanvasControl OldControl)
            {
                OldControl.ChangeWinAlarmState(WinControl);
            }
        }
    }
}
