/*
 * A view model behind a device's system settings page: network address, name, language, date
 * format, TSL and serial link settings, output resolution and link mode, wide colour gamut, alarm
 * rate and the device clock. Every edit follows one pattern: when the device is online, a copy of
 * the new value is sent through AuroraSDK first; on success it is written into the cached
 * SystemConfig, and on failure the bound selection is rolled back. Refresh copies the cached
 * configuration into the bound properties and must run after InitObservable has filled the option
 * lists it indexes. A half-second timer keeps a displayed device clock running from a stored
 * offset against local time. The InitSign flag is shared by Refresh, the rollbacks and the event
 * handlers, so that setting a property in code is not treated as a user edit.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.Aurora.Core;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.MyUserControl.Temp;
using RENVATEC.AuroraV5.Properties;
using RENVATEC.AuroraV5.View.SystemConfViews;
using RENVATEC.AuroraV5.ViewModel.InputConf;
using RENVATEC.AuroraV5.ViewModel.Temp;
using RENVATEC.HDControl.Controls;
using RENVATEC.HDControl.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;

using Timer = System.Timers.Timer;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;
namespace RENVATEC.AuroraV5.ViewModel.SystemConf
{
    /// <summary>
    /// Bound commands and the properties they read share the state of one selected device,
    /// PublicSet.cur_device, so most handlers return early when no device is selected. Rollbacks
    /// after a failed device call set InitSign to false around the property change so the combo box
    /// or radio handlers it triggers return at once instead of sending the old value back to the
    /// device.
    /// </summary>
    public class SystemConfViewModel : ViewModelBase
    {


        public RelayCommand BtnExportCommand { get; set; }//设备系统备份
        public RelayCommand BtnImportCommand { get; set; }//导入配置
        public RelayCommand BtnResetCommand { get; set; }//恢复出厂设置
        public RelayCommand BtnPpgradeCommand { get; set; }//固件升级
        public RelayCommand BtnUpdateBoxCommand { get; set; }//更新设备信息
        /// <summary>
        /// The parameterised commands get the sending control itself, and their handlers branch on
        /// the control's Name, so renaming a control in XAML silently turns its handler into a
        /// no-op.
        /// </summary>
        public RelayCommand<TextBox> TxtLostFocusCommand { get; set; }//修改文本
        public RelayCommand<string> Rb_CheckedCommand { get; set; }//禁用HD和UHD的输出
        public RelayCommand<ComboBox> Cmb_SelectionChangedCommand { get; set; }
        public RelayCommand BtnSetTimeCommand { get; set; }//设置时间
        public RelayCommand BtnDelectLanguage { get; set; }//删除自定义语言模块功能

        //设备是否在线
        private bool _boxOnline = false;
        //设备是否在线
        public bool BoxOnline { get { return _boxOnline; } set { Set(ref _boxOnline, value); } }
        private SystemConfig _SysConfig;
        /// <summary>
        /// When a device is selected, each read fetches the cache entry for its current BoxIP and
        /// returns that entry's SystemConfig object, so SysConfig and sysBoxInfo.SysConfig used
        /// elsewhere in this class are the same object and writes through either one land in the
        /// cache.
        /// </summary>
        public SystemConfig SysConfig
        {
            get
            {
                // With no device selected, a placeholder SystemConfig is created once through the
                // private setter, which raises PropertyChanged; ClearRefresh sets it back to null
                // so the next read builds a fresh one.
                if (PublicSet.cur_device == null)
                {
                    if (_SysConfig == null)
                    {
                        SysConfig = new SystemConfig();
                    }
                    return _SysConfig;
                }
                // No null check follows, so this getter relies on the cache holding an entry under
                // the selected device's current IP; BtnUpdateBoxCommandExcute re-keys that entry
                // when the IP changes.
                SysBoxInfoCache sysBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                _SysConfig = sysBoxInfo.SysConfig;
                return _SysConfig;
            }
            private set { Set(ref _SysConfig, value); }
        }
        #region 设备网络
        private string txt_ip = string.Empty;
        /// <summary>
        /// IP地址
        /// </summary>
        public string Txt_IP { get { return txt_ip; } set { Set(ref txt_ip, value); } }
        private string txt_name = string.Empty;
        /// <summary>
        /// 设备名称
        /// </summary>
        public string Txt_Name { get { return txt_name; } set { Set(ref txt_name, value); } }
        private string txt_mask = string.Empty;
        /// <summary>
        /// 子网掩码
        /// </summary>
        public string Txt_Mask { get { return txt_mask; } set { Set(ref txt_mask, value); } }
        private string txt_gateway = string.Empty;
        /// <summary>
        /// 网关
        /// </summary>
        public string Txt_Gateway { get { return txt_gateway; } set { Set(ref txt_gateway, value); } }
        private string _TSLPort = string.Empty;
        /// <summary>
        /// TSL端口台号
        /// </summary>
        public string TSLPort { get { return _TSLPort; } set { Set(ref _TSLPort, value); } }

        #endregion
        #region 语言选择
        /// <summary>
        /// Entries are built as English, Chinese, Custom, and Refresh, DelectLanguage and the
        /// language rollback index this list by the numeric LanguageType value, so the order must
        /// match those values.
        /// </summary>
        public ObservableCollection<LanguageBindObj> LanguageBindObjs
        {
            get
            {
                if (_LanguageBindObjs == null)
                {
                    _LanguageBindObjs = new ObservableCollection<LanguageBindObj>();
                }
                return _LanguageBindObjs;
            }
            set { Set(ref _LanguageBindObjs, value); }
        }
        private ObservableCollection<LanguageBindObj> _LanguageBindObjs;
        public LanguageBindObj _SelectLanguageObj;
        public LanguageBindObj SelectLanguageObj
        {
            get
            {
                if (_SelectLanguageObj == null)
                {
                    _SelectLanguageObj = new LanguageBindObj();
                }
                return _SelectLanguageObj;
            }
            set
            {
                if (value != _SelectLanguageObj)
                {
                    Set(ref _SelectLanguageObj, value);
                }
            }
        }
        #endregion

        #region 时间制式选择
        public List<EnumberEntity> DataFormates
        {
            get
            {
                if (_DataFormates == null)
                {
                    _DataFormates = new List<EnumberEntity>();
                }
                return _DataFormates;
            }
            set { Set(ref _DataFormates, value); }
        }
        private List<EnumberEntity> _DataFormates;
        private EnumberEntity _SelectDataFormate;
        /// <summary>
        /// 当前选中时间制式
        /// </summary>
        public EnumberEntity SelectDataFormate
        {
            get
            {
                if (_SelectDataFormate == null)
                {
                    _SelectDataFormate = new EnumberEntity();
                }
                return _SelectDataFormate;
            }
            set
            {
                if (value != _SelectDataFormate)
                {
                    Set(ref _SelectDataFormate, value);
                    // The format string is chosen from the selected entry's numeric value: 0 gives
                    // year first, 1 month first and 2 day first, all with a 24-hour time; any
                    // other value leaves the previous format in place.
                    switch (SelectDataFormate.EnumValue)
                    {
                        case 0:
                            SetDataFormate = "yyyy-MM-dd HH:mm:ss";
                            break;
                        case 1:
                            SetDataFormate = "MM-dd-yyyy HH:mm:ss";
                            break;
                        case 2:
                            SetDataFormate = "dd-MM-yyyy HH:mm:ss";
                            break;
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// 计算设备时间格式
        /// </summary>
        private string _SetDataFormate = "yyyy-MM-dd HH:mm:ss";
        /// <summary>
        /// The timer, Refresh, SelectDateTime and BtnSetTimeCommandExcute all format the displayed
        /// device time with this string, so a new date format shows up on the next half-second
        /// tick.
        /// </summary>
        public string SetDataFormate
        {
            get
            {
                return _SetDataFormate;
            }
            set { Set(ref _SetDataFormate, value); }
        }
        #endregion

        #region TSL参数选择

        public List<EnumberEntity> TslKinds
        {
            get
            {
                if (_TslKinds == null)
                {
                    _TslKinds = new List<EnumberEntity>();
                }
                return _TslKinds;
            }
            set { Set(ref _TslKinds, value); }
        }
        public List<EnumberEntity> _TslKinds;
        private EnumberEntity _SelectTslKind;
        /// <summary>
        /// 当前TSL模式
        /// </summary>
        public EnumberEntity SelectTslKind
        {
            get
            {
                if (_SelectTslKind == null)
                {
                    _SelectTslKind = new EnumberEntity();
                }
                return _SelectTslKind;
            }
            set
            {
                if (value != _SelectTslKind)
                {
                    Set(ref _SelectTslKind, value);
                }
            }
        }

        /// <summary>
        /// Refresh and the TSL combo box handler keep these two flags opposite: the RS422 protocol
        /// shows the port field and hides the baud rate, and every other protocol does the reverse.
        /// </summary>
        private Visibility _TSLPortVisibility = Visibility.Collapsed;
        /// <summary>
        /// TSL端口的可见性
        /// </summary>
        public Visibility TSLPortVisibility
        {
            get
            {
                return _TSLPortVisibility;
            }
            set { Set(ref _TSLPortVisibility, value); }
        }
        private Visibility _TSLBaudRateVisibility = Visibility.Collapsed;
        /// <summary>
        /// 波特率的可见性
        /// </summary>
        public Visibility TSLBaudRateVisibility
        {
            get
            {
                return _TSLBaudRateVisibility;
            }
            set { Set(ref _TSLBaudRateVisibility, value); }
        }

        /// <summary>
        /// Both serial lists come from EnumHelper.EnumToList and are indexed by the stored enum's
        /// numeric value in Refresh and in the rollbacks, so list position must equal enum value.
        /// </summary>
        public List<EnumberEntity> ComBaudRateKinds
        {
            get
            {
                if (_ComBaudRateKinds == null)
                {
                    _ComBaudRateKinds = new List<EnumberEntity>();
                }
                return _ComBaudRateKinds;
            }
            set { Set(ref _ComBaudRateKinds, value); }
        }
        public List<EnumberEntity> _ComBaudRateKinds;
        private EnumberEntity _SelectComBaudRateKind;
        /// <summary>
        /// 串口横饿速率
        /// </summary>
        public EnumberEntity SelectComBaudRateKind
        {
            get
            {
                if (_SelectComBaudRateKind == null)
                {
                    _SelectComBaudRateKind = new EnumberEntity();
                }
                return _SelectComBaudRateKind;
            }
            set
            {
                if (_SelectComBaudRateKind != value)
                {
                    Set(ref _SelectComBaudRateKind, value);
                }
            }
        }
        public List<EnumberEntity> ComParityKinds
        {
            get
            {
                if (_ComParityKinds == null)
                {
                    _ComParityKinds = new List<EnumberEntity>();
                }
                return _ComParityKinds;
            }
            set { Set(ref _ComParityKinds, value); }
        }
        public List<EnumberEntity> _ComParityKinds;
        private EnumberEntity _SelectComParityKind;
        /// <summary>
        /// 校验方式
        /// </summary>
        public EnumberEntity SelectComParityKind
        {
            get
            {
                if (_SelectComParityKind == null)
                {
                    _SelectComParityKind = new EnumberEntity();
                }
                return _SelectComParityKind;
            }
            set
            {
                if (_SelectComParityKind != value)
                {
                    Set(ref _SelectComParityKind, value);
                }
            }
        }
        #endregion

        #region 分辨率
        /// <summary>
        /// The list is cleared and refilled from Resolution.Defines in InitObservable, and
        /// ClearRefresh leaves it untouched; Refresh looks entries up by ID rather than by
        /// position.
        /// </summary>
        public List<Resolution> ResolutionKinds
        {
            get
            {
                if (_ResolutionKinds == null)
                {
                    _ResolutionKinds = new List<Resolution>();
                }
                return _ResolutionKinds;
            }
            set { Set(ref _ResolutionKinds, value); }
        }
        private List<Resolution> _ResolutionKinds;
        private Resolution _SelectResolution;
        /// <summary>
        /// 分辨率
        /// </summary>
        public Resolution SelectResolution
        {
            get
            {
                return _SelectResolution;
            }
            set
            {
                if (_SelectResolution != value)
                {
                    Set(ref _SelectResolution, value);
                    //设置高清显示
                    if (SelectResolution.HActivePixels > 1080 && SelectResolution.VActivePixels > 1080)
                    {
                        UHD_Visibility = Visibility.Visible;  
                        HD_Visibility = Visibility.Collapsed;
                        // Within the UHD branch the 4K option is enabled only at 50 Hz or more:
                        // 3840x2160 at 60 enables it, at 30 it stays visible but disabled.
                        if (SelectResolution.RefreshRate >= 50)
                        {
                            UHD_Enabled = true;
                        }
                        else
                        {
                            UHD_Enabled = false;
                        }
                    }
                    else
                    {
                        UHD_Visibility = Visibility.Collapsed;
                        HD_Visibility = Visibility.Visible;
                        UHD_Enabled = false;
                    }
                }
            }
        }
        #endregion

        #region 紧急播出参数调控
        /// <summary>
        /// InitObservable fills this list with four entries whose values are 1 to 4, and
        /// SysConfig.AlarmGlitter is matched against EnumValue rather than used as an index.
        /// </summary>
        public List<EnumberEntity> AlarmGlitterKinds
        {
            get
            {
                if (_AlarmGlitterKinds == null)
                {
                    _AlarmGlitterKinds = new List<EnumberEntity>();
                }
                return _AlarmGlitterKinds;
            }
            set { Set(ref _AlarmGlitterKinds, value); }
        }
        public List<EnumberEntity> _AlarmGlitterKinds;
        private EnumberEntity _SelectAlarmGlitter;
        /// <summary>
        /// 紧急插播
        /// </summary>
        public EnumberEntity SelectAlarmGlitter
        {
            get
            {
                return _SelectAlarmGlitter;
            }
            set
            {
                if (_SelectAlarmGlitter != value)
                {
                    Set(ref _SelectAlarmGlitter, value);
                }
            }
        }
        #endregion
        #region HD和UHD切换是HD和UHD都要隐藏一个
        /// <summary>
        /// The HD and UHD groups start collapsed, and SelectResolution's setter shows exactly one
        /// of them.
        /// </summary>
        private Visibility _UHD_Visibility = Visibility.Collapsed;
        private bool _UHD_Enabled = true;
        public Visibility UHD_Visibility
        {
            get { return _UHD_Visibility; }
            set
            {
                Set(ref _UHD_Visibility, value);
            }
        }
        public bool UHD_Enabled
        {
            get
            {
                return _UHD_Enabled;
            }
            set
            {
                Set(ref _UHD_Enabled, value);
            }
        }

        private Visibility _HD_Visibility = Visibility.Collapsed;
        public Visibility HD_Visibility
        {
            get { return _HD_Visibility; }
            set
            {
                Set(ref _HD_Visibility, value);
            }
        }
        #endregion
        /// <summary>
        /// UHD输出模式
        /// </summary>
        private UHDOutPut _uhd = UHDOutPut.V1;
        /// <summary>
        /// UHD输出模式
        /// </summary>
        public UHDOutPut uhd { get { return _uhd; } set { Set(ref _uhd, value); } }
        /// <summary>
        /// HD输出模式
        /// </summary>
        private HDOutPut _hd = HDOutPut.DUAL_LINK;
        /// <summary>
        /// HD输出模式
        /// </summary>
        public HDOutPut hd { get { return _hd; } set { Set(ref _hd, value); } }
        /// <summary>
        /// These two gamut properties are two-way bound, and Rb_CheckedCommandExcute reads them
        /// when the HDWCGSET or UHDWCGSET radio group fires.
        /// </summary>
        public WCGType _hd_wcg;
        /// <summary>
        /// HD WCG
        /// </summary>
        public WCGType hd_wcg { get { return _hd_wcg; } set { Set(ref _hd_wcg, value); } }
        public WCGType _uhd_wcg;
        /// <summary>
        /// UHD WCG
        /// </summary>
        public WCGType uhd_wcg { get { return _uhd_wcg; } set { Set(ref _uhd_wcg, value); } }

        #region 当前系统时间
        private string _ViewDateTime = string.Empty;
        /// <summary>  
        /// 当前时间  
        /// </summary>  
        public string ViewDateTime
        {
            get
            {
                return _ViewDateTime;
            }
            set
            {
                Set(ref _ViewDateTime, value);
            }
        }
        /// <summary>
        /// The picked date is sent to the device and then turned into a stored offset against local
        /// time, which drives what the timer shows.
        /// </summary>
        private DateTime _SelectDateTime = DateTime.Now;
        /// <summary>  
        /// 选择日期  
        /// </summary>  
        public DateTime SelectDateTime
        {
            get
            {
                return _SelectDateTime;
            }
            set
            {
                Set(ref _SelectDateTime, value);
                //发送请求修改某个系统时间
                if (PublicSet.cur_device != null && InitSign)
                {
                    //在线可以下发 不在线则只保存在本地
                    if (SysConfig.box.BoxState == 1)
                    {
                        // Only an online device receives the time; offline, the new time is kept
                        // only in the local cache.
                        ReMsgInfo rmi = AuroraSDK.SetSystemTime(SysConfig.box.ConKey, _SelectDateTime);
                        if (!rmi.Sign)
                        {
                            MessageBox.Error(rmi.ErrorMsg);
                            return;
                        }
                    }
                    SysConfig.BoxSysTime = _SelectDateTime;
                    // The offset is local time minus the picked time in milliseconds. Example:
                    // picking 10:00:00 while the PC shows 10:05:00 stores 300000, and a timer tick
                    // at 10:06:00 then shows 10:01:00.
                    SysConfig.DifferentialTime = (DateTime.Now - _SelectDateTime).TotalMilliseconds;
                    //记录当前时间差
                    ViewDateTime = _SelectDateTime.ToString(SetDataFormate);
                }
            }
        }

        #endregion
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so the
        /// tick handler writes bound properties from that thread.
        /// </summary>
        Timer BoxTimeTimer;

        /// <summary>
        /// InitSign is false while Refresh or ClearRefresh loads values and during rollbacks, and
        /// the handlers for selection changes, radio buttons and the date picker do nothing while
        /// it is false. IsDelectLang, declared below, is true only while DelectLanguage runs and
        /// makes the language combo box handler return at once.
        /// </summary>
        private bool InitSign = false;
        /// <summary>
        /// 是否为删除语言操作
        /// </summary>
        private bool IsDelectLang = false;

        /// <summary>
        /// Wires every command to its handler, starts the clock timer and builds the option lists,
        /// so the lists exist before any Refresh indexes them.
        /// </summary>
        public SystemConfViewModel()
        {
            BtnExportCommand = new RelayCommand(BtnExportCommandExcute);
            BtnImportCommand = new RelayCommand(BtnImportCommandExcute);
            BtnResetCommand = new RelayCommand(BtnResetCommandExcute);
            BtnPpgradeCommand = new RelayCommand(BtnPpgradeCommandExcute);
            BtnUpdateBoxCommand = new RelayCommand(BtnUpdateBoxCommandExcute);

            //禁止掉一些改变 
            TxtLostFocusCommand = new RelayCommand<TextBox>(TxtLostFocusCommandExcute);
            Rb_CheckedCommand = new RelayCommand<string>(Rb_CheckedCommandExcute);
            Cmb_SelectionChangedCommand = new RelayCommand<ComboBox>(Cmb_SelectionChangedCommandExcute);

            BtnDelectLanguage = new RelayCommand(DelectLanguage);
            BtnSetTimeCommand = new RelayCommand(BtnSetTimeCommandExcute);
            // The field is always null in a new instance, so this block always runs and creates
            // one timer per view model; it ticks every 500 ms, repeats and starts at once.
            if (BoxTimeTimer == null)
            {
                BoxTimeTimer = new Timer();
                BoxTimeTimer.Interval = 500;
                BoxTimeTimer.AutoReset = true;
                BoxTimeTimer.Enabled = true;
                BoxTimeTimer.Elapsed += SysTimeTimer_Elapsed;
                BoxTimeTimer.Start();
            }
            // InitObservable fills the option lists that Refresh indexes; Refresh throws if it
            // runs while these lists are empty.
            InitObservable();
        }
        /// <summary>
        ///删除自定义语言模块
        /// </summary> 
        public void DelectLanguage()
        {
            // Set first so that the language combo box change caused further down does not send
            // its own SetSystemLanguage call.
            IsDelectLang = true;
            // When the device is online, it must accept the delete first. On failure, nothing
            // local changes, and the flag is cleared.
            if (SysConfig.box.BoxState == 1)
            {
                ReMsgInfo remi = AuroraSDK.DelectCustomLanguage(SysConfig.box.ConKey, (int)LanguageModuleType.SYSTEM);
                if (!remi.Sign)
                {
                    IsDelectLang = false;
                    MessageBox.Error(remi.ErrorMsg);
                    return;
                }
            }
            // Reads the cache entry for the selected device without a null check on cur_device;
            // the button is only reachable while a device is shown.
            var sysBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            MyDeviceMenuViewModel sender = ServiceLocator.Current.GetInstance<MyDeviceMenuViewModel>();
            // MyDeviceMenuViewModel is asked to drop the custom language data held for this
            // device's cache entry before the flags below are cleared.
            sender.DelectBoxInfoLanguage(sysBoxInfo);
            SysConfig.MultiLang = false;// 关掉多模块
            SysConfig.CustomLanguageName = "";
            sysBoxInfo.SysConfig.MultiLang = false;// 关掉多模块
            sysBoxInfo.SysConfig.CustomLanguageName = "";
            // If the device was running the custom language, it is switched to English, on the
            // device first when online; a failed switch leaves the custom language type stored and
            // returns without a message.
            if (sysBoxInfo.SysConfig.languageType == LanguageType.CUSTOM)
            {
                if (SysConfig.box.BoxState == 1)
                {
                    ReMsgInfo remi = AuroraSDK.SetSystemLanguage(SysConfig.box.ConKey, (byte)LanguageType.ENGLISH);//模拟下设置英文 同步
                    if (!remi.Sign)
                    {
                        IsDelectLang = false;
                        return;
                    }
                }
                SysConfig.languageType = LanguageType.ENGLISH;
                sysBoxInfo.SysConfig.languageType = LanguageType.ENGLISH;
                // Refresh below reselects the entry from the stored language type, so this
                // selection is transient.
                SelectLanguageObj = LanguageBindObjs[1];
            }

            // Refresh runs while IsDelectLang is still true, so the selection it makes is not sent
            // to the device; the flag is cleared only after it returns.
            Refresh();
            IsDelectLang = false;
        }
        /// <summary>
        /// Rebuilds the three-entry language list with the custom entry visible and renamed to the
        /// device's custom language name. It returns without changing the list when no device is
        /// selected or the device has no cache entry.
        /// </summary>
        public void RefreshCustomLanguahe()
        {
            if (PublicSet.cur_device == null) { return; }
            var sysBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (sysBoxInfo == null) { return; }
            LanguageBindObjs = new ObservableCollection<LanguageBindObj>() {
                new LanguageBindObj(){ visibility=Visibility.Collapsed,
                    enumberEntity=new EnumberEntity(){ EnumValue=(int)LanguageType.ENGLISH,EnumName=ResourceHelper.GetString("LanguageEnglish"),Desction=ResourceHelper.GetString("LanguageEnglish")}
                },
                new LanguageBindObj(){visibility=Visibility.Collapsed,
                    enumberEntity=new EnumberEntity(){ EnumValue=(int)LanguageType.CHINESE,EnumName=ResourceHelper.GetString("LanguageChinese"),Desction=ResourceHelper.GetString("LanguageChinese")}
                }, new LanguageBindObj(){visibility=Visibility.Visible,
                    enumberEntity=new EnumberEntity(){ EnumValue=(int)LanguageType.CUSTOM,EnumName=ResourceHelper.GetString("LanguageCustom"),Desction=ResourceHelper.GetString("LanguageCustom") }
                },
            };
            // A null name keeps the resource text for the custom entry; an empty string, as
            // DelectLanguage stores, replaces it.
            if (this.SysConfig.CustomLanguageName != null)
            {
                LanguageBindObjs[2].enumberEntity.Desction = this.SysConfig.CustomLanguageName;
                LanguageBindObjs[2].enumberEntity.EnumName = this.SysConfig.CustomLanguageName;
            }
        }

        /// <summary>
        /// Counts timer ticks since the last device time request; at 500 ms per tick, 28800 ticks
        /// is four hours.
        /// </summary>
        int timer = 0;
        /// <summary>
        /// Each tick recomputes the displayed device time from local time minus the stored offset,
        /// so the clock keeps running between device reads. After 28800 ticks it also asks the
        /// device for its time again and resets the counter.
        /// </summary>
        private void SysTimeTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (PublicSet.cur_device == null) { return; }
            //假如时间连续跑了28800次（4个小时）就重新去获取设备时间,避免与设备的时间差别太远
            if (timer >= 28800)
            {
                // The GetSystemTime result is not read here; the request time is stored on
                // MyDeviceMenuViewModel.ReqSyscTime and the counter restarts from zero.
                MyDeviceMenuViewModel myDeviceMenuViewModel = ServiceLocator.Current.GetInstance<MyDeviceMenuViewModel>();
                AuroraSDK.GetSystemTime(SysConfig.box.ConKey);
                myDeviceMenuViewModel.ReqSyscTime = DateTime.Now;
                timer = 0;
            }
            // Subtracting the stored offset gives the device time. Example: an offset of 300000 ms
            // at local 12:00:00 gives 11:55:00; a negative offset puts the device ahead of local
            // time.
            SysConfig.BoxSysTime = DateTime.Now.AddMilliseconds(-SysConfig.DifferentialTime);
            ViewDateTime = SysConfig.BoxSysTime.ToString(SetDataFormate);
            Console.WriteLine(string.Format("时间:{0} {1}---dif_value:{2}", SysConfig.BoxSysTime, SysConfig.BoxSysTime.Millisecond, SysConfig.DifferentialTime));
            // Other view models registered for MessageToken.DateTimeChanged are told on each tick;
            // the payload is an empty string and only the token matters.
            Messenger.Default.Send<string>("", MessageToken.DateTimeChanged);
            timer++;
        }
        #region 刷新数据
        /// <summary>
        /// Copies the selected device's cached configuration into every bound property. The option
        /// lists must already be filled by InitObservable, because most selections are taken by
        /// indexing them with a stored enum value. InitSign is held false for the whole load so the
        /// setters and the handlers they trigger do not send anything to the device.
        /// </summary>
        public void Refresh()
        {
            if (PublicSet.cur_device == null) { return; }
            var sysBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // Turned off before any bound property changes, and turned back on only as the last
            // step, so an exception in between leaves the handlers disabled.
            InitSign = false;
            int index = 0;
            #region 设置语言
            index = (byte)SysConfig.languageType;
            // With multiple languages on, the list is rebuilt with the named custom entry;
            // otherwise the custom entry is removed so only English and Chinese can be chosen.
            if (SysConfig.MultiLang)
            {
                RefreshCustomLanguahe();
            }
            else
            {
                index = (int)LanguageType.CUSTOM;
                var obj = LanguageBindObjs.FirstOrDefault(s => s.enumberEntity.EnumValue == index);
                if (obj != null)
                {
                    LanguageBindObjs.Remove(obj);
                }
                index = (byte)this.SysConfig.languageType;
            }
            // When the stored type points past the end of the list, for example at the custom
            // entry after it was removed, English is selected instead of throwing.
            if (LanguageBindObjs.Count - 1 < index)
            {
                index = (int)LanguageType.ENGLISH;
            }
            SelectLanguageObj = LanguageBindObjs[index];
            #endregion
            // BoxOnline drives the UI only; the handlers check SysConfig.box.BoxState directly.
            BoxOnline = SysConfig.box.BoxState == (int)BoxState.ONLINE;
            #region 时间制式设置
            index = (byte)SysConfig.dateFormat;
            // DataFormates is indexed by the stored DateFormat value, and the setter also sets the
            // format string used for the displayed time below.
            SelectDataFormate = DataFormates[index];
            #endregion
            #region TSL类型选择
            index = (byte)SysConfig.tsl.TSLProtocol;
            SelectTslKind = TslKinds[index];
            // Same visibility rule as the TSL combo box handler.
            if (SelectTslKind.EnumValue == (int)TSLProtocolVesion.RS422)
            {
                TSLPortVisibility = Visibility.Visible;
                TSLBaudRateVisibility = Visibility.Collapsed;
            }
            else
            {
                TSLPortVisibility = Visibility.Collapsed;
                TSLBaudRateVisibility = Visibility.Visible;
            }

            index = (byte)SysConfig.tsl.comBaudRate;
            SelectComBaudRateKind = ComBaudRateKinds[index];
            index = (byte)SysConfig.tsl.comParity;
            SelectComParityKind = ComParityKinds[index];
            #endregion
            #region 分辨率
            // The first screen's output resolution stands for the whole canvas, because every
            // layout written by this class uses one resolution for all screens.
            index = (byte)SysConfig.canvasInfo.ScreenInfos[0].OutputResolution.ID;
            Resolution r = ResolutionKinds.SingleOrDefault(s => s.ID == index);
            SelectResolution = r == null ? ResolutionKinds[0] : r;
            // This threshold is wider than the one in SelectResolution's setter: only above 1920
            // by 1080 is the UHD mode read back, from the first screen's output mode; otherwise
            // the HD link mode follows the screen count, 2 or more meaning dual link.
            if (SelectResolution.HActivePixels > 1920 && SelectResolution.VActivePixels > 1080)
            {
                uhd = SysConfig.canvasInfo.ScreenInfos[0].OutputMode == OutputMode.FOUR_K ? UHDOutPut.V4 : UHDOutPut.V1;
            }
            else
            {
                if (SysConfig.canvasInfo.ScreenCount >= 2)
                {
                    hd = HDOutPut.DUAL_LINK;
                }
                else
                {
                    hd = HDOutPut.SINGLE_LINK;
                }
            }
            hd_wcg = SysConfig.wcg.hd_wcgType;
            uhd_wcg = SysConfig.wcg.uhd_wcgType;
            #endregion

            #region 紧急播出时长
            // The stored alarm value is looked up by EnumValue; a value outside 1 to 4 falls back
            // to the first entry.
            index = AlarmGlitterKinds.FindIndex(s => s.EnumValue == SysConfig.AlarmGlitter);
            if (index != -1)
            {
                SelectAlarmGlitter = AlarmGlitterKinds[index];
            }
            else
            {
                SelectAlarmGlitter = AlarmGlitterKinds[0];
            }
            #endregion

            TSLPort = SysConfig.tsl.Port.ToString();
            ViewDateTime = SysConfig.BoxSysTime.ToString(SetDataFormate);
            #region 网络信息
            Txt_Name = SysConfig.box.BoxName;
            Txt_IP = SysConfig.box.BoxIP;
            Txt_Mask = SysConfig.box.BoxMask;
            Txt_Gateway = SysConfig.box.BoxGateway;
            #endregion
            // Last step, so the handlers react only to user changes made after loading.
            InitSign = true;
        }
        /// <summary>
        /// Empties the bound state when no device is shown. All option lists except ResolutionKinds
        /// are replaced with empty ones, so InitObservable must run again before the next Refresh.
        /// </summary>
        public void ClearRefresh()
        {
            InitSign = false;
            // Through the private setter; the next read creates a fresh placeholder while no
            // device is selected, or returns the cache entry once one is.
            SysConfig = null;
            LanguageBindObjs = new ObservableCollection<LanguageBindObj>();
            DataFormates = new List<EnumberEntity>();
            TslKinds = new List<EnumberEntity>();
            ComBaudRateKinds = new List<EnumberEntity>();
            ComParityKinds = new List<EnumberEntity>();
            AlarmGlitterKinds = new List<EnumberEntity>();
            SelectLanguageObj = null;
            BoxOnline = false;
            SelectDataFormate = null;
            SelectTslKind = null;
            SelectComBaudRateKind = null;
            SelectComParityKind = null;
            SelectAlarmGlitter = null;
            TSLPort = "";
            ViewDateTime = null;
            // Handlers are turned back on although the lists are empty, which keeps InitSign true
            // as it is after construction.
            InitSign = true;
        }
        #endregion
        /// <summary>
        /// 初始化前台数据
        /// </summary>
        public void InitObservable()
        {
            // The existing lists are emptied before being replaced, so a view still bound to an
            // old instance also sees it empty.
            LanguageBindObjs.Clear();
            DataFormates.Clear();
            TslKinds.Clear();
            ComBaudRateKinds.Clear();
            ComParityKinds.Clear();
            ResolutionKinds.Clear();
            AlarmGlitterKinds.Clear();

            // The custom entry starts visible with the resource name; RefreshCustomLanguahe below
            // renames it when a device is selected.
            LanguageBindObjs = new ObservableCollection<LanguageBindObj>() {
                new LanguageBindObj(){ visibility=Visibility.Collapsed,
                    enumberEntity=new EnumberEntity(){ EnumValue=(int)LanguageType.ENGLISH,EnumName=ResourceHelper.GetString("LanguageEnglish"),Desction=ResourceHelper.GetString("LanguageEnglish")}
                },
                new LanguageBindObj(){visibility=Visibility.Collapsed,
                    enumberEntity=new EnumberEntity(){ EnumValue=(int)LanguageType.CHINESE,EnumName=ResourceHelper.GetString("LanguageChinese"),Desction=ResourceHelper.GetString("LanguageChinese")}
                }, new LanguageBindObj(){visibility=Visibility.Visible,
                    enumberEntity=new EnumberEntity(){ EnumValue=(int)LanguageType.CUSTOM,EnumName=ResourceHelper.GetString("LanguageCustom"),Desction=ResourceHelper.GetString("LanguageCustom") }
                },
            };
            // Does nothing when no device or cache entry exists, so the default list above stays
            // in place at startup.
            RefreshCustomLanguahe();
            DataFormates = EnumHelper.EnumToList<DateFormat>();

            TslKinds = EnumHelper.EnumToList<TSLProtocolVesion>();
            ComBaudRateKinds = EnumHelper.EnumToList<ComBaudRate>();
            ComParityKinds = EnumHelper.EnumToList<ComParity>();
            //region 分辨率初始化
            foreach (Resolution model in Resolution.Defines)
            {
                // Filled in place, so the collection instance bound to the view stays the same.
                ResolutionKinds.Add(model);
            }

            // Builds four alarm entries with values 1 to 4; the label puts the number before the
            // SysLevel resource text for the zh-CN culture and after it otherwise, for example "1
            // <SysLevel>" against "<SysLevel> 1".
            for (int i = 0; i < 4; i++)
            {
                EnumberEntity data = new EnumberEntity();
                data.EnumValue = i + 1;
                // The culture comes from Properties.Resources.Culture, so that property must be
                // set before this runs.
                switch (Properties.Resources.Culture.Name)
                {
                    case "zh-CN":
                        data.Desction = $"{i + 1} {Application.Current.Resources["SysLevel"]}";
                        break;
                    default:
                        data.Desction = $"{Application.Current.Resources["SysLevel"]} {i + 1}";
                        break;
                }
                AlarmGlitterKinds.Add(data);
            }
        }
        #region 按钮事件
        /// <summary>
        /// Opens the firmware upgrade dialog modally after loading its view model, and reloads this
        /// page only when that view model reports UpdateDicSucceed afterwards.
        /// </summary>
        private void BtnPpgradeCommandExcute()
        {
            FirmwareUpgradeView firmware = new FirmwareUpgradeView();
            FirmwareUpgradeViewModel fwvm = ServiceLocator.Current.GetInstance<FirmwareUpgradeViewModel>();
            fwvm.Refresh();
            firmware.ShowDialog();
            if (fwvm.UpdateDicSucceed)
            {
                Refresh();
            }
        }
        /// <summary>
        /// Opens the backup dialog modally after its view model has loaded the current device data;
        /// nothing on this page changes afterwards.
        /// </summary>
        private void BtnExportCommandExcute()
        {
            DeviceBackupView deviceBackupView = new DeviceBackupView();
            DeviceBackupViewModel deviceBackupViewModel = ServiceLocator.Current.GetInstance<DeviceBackupViewModel>();
            deviceBackupViewModel.Refresh();
            deviceBackupView.ShowDialog();
        }
        /// <summary>
        /// Opens the import dialog modally after refreshing its view model; this page is not
        /// refreshed when it closes.
        /// </summary>
        private void BtnImportCommandExcute()
        {
            DeviceImportView importView = new DeviceImportView();
            DeviceImportViewModel importVM = ServiceLocator.Current.GetInstance<DeviceImportViewModel>();
            importVM.Refresh();
            importView.ShowDialog();
        }
        /// <summary>
        /// Factory reset runs only after confirmation and only for an online device; offline, the
        /// user just sees a message. On success the device data is reloaded, then the dependent
        /// view models are refreshed on the UI thread while a modal loading window blocks the UI.
        /// </summary>
        private void BtnResetCommandExcute()
        {
            if (PublicSet.cur_device == null) return;
            if (MessageBox.Ask(Application.Current.Resources["MsgSureResetDevice"].ToString()) == MessageBoxResult.OK)
            {
                if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                {
                    // The loading window is created before the reset call so the background task
                    // can close it once it is shown.
                    WinLoading loadingwin = new WinLoading(false);
                    loadingwin.Owner = Application.Current.MainWindow;
                    // A failed reset returns before any data is reloaded or the loading window is
                    // shown.
                    ReMsgInfo remsg = AuroraSDK.RestFactory(SysConfig.box.ConKey);
                    if (!remsg.Sign)
                    {
                        MessageBox.Error(remsg.ErrorMsg);
                        return;
                    }
                    //由于初始化6个节目需要的时间较长,增加这句代码提升用户体验
                    ServiceLocator.Current.GetInstance<MyDeviceMenuViewModel>().InitOnlineDeviceData(PublicSet.cur_device);
                    // The background task resolves the view models, then hands the refreshes to
                    // the UI dispatcher. Invoke can only run once ShowDialog below is pumping
                    // messages, so the closure's Close call ends that dialog and lets this method
                    // continue to the success message.
                    Task.Run(() =>
                    {
                        InputConfViewModel is_vm = ServiceLocator.Current.GetInstance<InputConfViewModel>();
                        SystemConfViewModel sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                        TemListViewModel treelist_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                        TempContentViewModel tempcontent_vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                        MyTempApplyViewModel tempapply_vm = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                        AudioOutputControlModel audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
                        // Refresh order matters to the bound views: input configuration, the
                        // template tree, applied templates, this page, template content and audio
                        // output, then the loading window closes.
                        DispatcherHelper.UIDispatcher.Invoke(() =>
                        {
                            is_vm.Refresh();
                            treelist_vm.Refresh();
                            tempapply_vm.Refresh();
                            sys_vm.Refresh();
                            tempcontent_vm.Refresh(true);
                            audiooutput_vm.Refresh();
                            loadingwin.Close();
                        });
                    });
                    // Blocks here in a nested message loop until the dispatched closure closes the
                    // window.
                    loadingwin.ShowDialog();
                    MessageBox.Success(Application.Current.Resources["MsgSuccessResetDevice"].ToString());
                }
                else
                {
                    MessageBox.Success(Application.Current.Resources["MsgOffineNotResetDevice"].ToString());
                }
            }
        }
        /// <summary>
        /// 更新设备信息  跟发送命令号
        /// </summary>
        private void BtnUpdateBoxCommandExcute()
        {
            #region 判断合法性
            // Validates the edited IP, mask and gateway, each step returning with its own message:
            // each must be a well-formed address, they must fit together as one network, and the
            // new IP must not already be a cache key for another device.
            SysBoxInfoCache sysBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // The cache entry is fetched before validation so the failure branch further down can
            // restore the text fields from it.
            if (!GeneralUtil_Bn.IsCorrectIP(Txt_IP))
            {
                MessageBox.Error(Application.Current.Resources["MsgSysIpError"].ToString());
                return;
            }
            if (!GeneralUtil_Bn.IsCorrectIP(Txt_Mask))
            {
                MessageBox.Error(Application.Current.Resources["MsgSysMaskError"].ToString());
                return;
            }
            if (!GeneralUtil_Bn.IsCorrectIP(Txt_Gateway))
            {
                MessageBox.Error(Application.Current.Resources["MsgSysGatewayError"].ToString());
                return;
            }
            // CheckNetWork looks at the three values together, after each one has passed the
            // format check on its own.
            if (!ValidateUtil.CheckNetWork(Txt_IP, Txt_Mask, Txt_Gateway))
            {
                MessageBox.Error(Application.Current.Resources["MsgAddDeviceGatewayAddrError"].ToString());
                return;
            }
            // Rejects an IP that is already a cache key for another device. The device's own
            // current IP is allowed.
            if (Txt_IP != PublicSet.cur_device.BoxIP && PublicSet.Dic_SysBoxCache.ContainsKey(Txt_IP))
            {
                MessageBox.Error(Application.Current.Resources["MsgSysCommonIPError"].ToString());
                return;
            }
            // Online, the device must accept the new settings before the cache changes; offline,
            // only the cache is updated.
            if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
            {
                #region 在线直接设置设备网络
                ReMsgInfo remsg = AuroraSDK.SetBoxNetwork(SysConfig.box.ConKey, Txt_IP, Txt_Mask, Txt_Gateway);
                if (remsg.Sign)
                {
                    // The cache dictionary is keyed by IP, so the entry is removed under the old
                    // key and added again under the new one; when the IP is unchanged, Remove
                    // followed by Add keeps one entry.
                    PublicSet.Dic_SysBoxCache.Remove(PublicSet.cur_device.BoxIP);
                    
                    sysBoxInfo.boxInfo.BoxIP = Txt_IP;
                    sysBoxInfo.boxInfo.BoxMask = Txt_Mask;
                    sysBoxInfo.boxInfo.BoxGateway = Txt_Gateway;
                    PublicSet.Dic_SysBoxCache.Add(Txt_IP, sysBoxInfo);
                    // Called after the cache has been re-keyed and the entry holds the new
                    // address.
                    AuroraSDK.Aurora_EditNetWork(SysConfig.box.ConKey, SysConfig.box.BoxIP);
                }
                else
                {
                    // On a device error the text boxes are restored from the cached values, which
                    // have not changed yet.
                    Txt_IP = sysBoxInfo.boxInfo.BoxIP;
                    Txt_Mask = sysBoxInfo.boxInfo.BoxMask;
                    Txt_Gateway = sysBoxInfo.boxInfo.BoxGateway ;
                   
                    MessageBox.Error(remsg.ErrorMsg);
                    return;
                }
                #endregion
            }
            else
            {
                // Offline branch: the same re-keying without any device call.
                PublicSet.Dic_SysBoxCache.Remove(PublicSet.cur_device.BoxIP);
                sysBoxInfo.boxInfo.BoxIP = Txt_IP;
                sysBoxInfo.boxInfo.BoxMask = Txt_Mask;
                sysBoxInfo.boxInfo.BoxGateway = Txt_Gateway;
                PublicSet.Dic_SysBoxCache.Add(Txt_IP, sysBoxInfo);
            }
            #region 修改设备网络
            MyDeviceMenuViewModel sender = ServiceLocator.Current.GetInstance<MyDeviceMenuViewModel>();
            // Writes MyDeviceMenuViewModel's whole device list to DeviceInfos.xml in the system
            // config folder, so the new address is on disk before the success message.
            RENVATEC.Aurora.Core.XmlHelper.XmlSerialize(sender.BoxInfoList, StaticFileConfig.SystemConfigPath + "DeviceInfos.xml");
            #endregion

            #endregion
            MessageBox.Success(Application.Current.Resources["MsgSysSuccess"].ToString());
        }

        #endregion

        #region 文本框
        /// <summary>
        /// TSL端口 1、设备名称
        /// </summary>
        /// <param name="txt"></param>
        private void TxtLostFocusCommandExcute(TextBox txt)
        {
            // Runs when a text box loses focus and picks the field by control Name; any other name
            // does nothing. Both cases push the value to an online device first and write it to
            // SysConfig only on success.
            if (PublicSet.cur_device == null) { return; }
            switch (txt.Name)
            {
                case "txt_BoxName":
                    #region 设备名称
                    // The name is trimmed before every check and before storing, so
                    // only-whitespace is rejected and the stored name has no outer spaces.
                    if (Txt_Name.Trim() == "")
                    {
                        MessageBox.Error(Application.Current.Resources["MsgSysBoxNameError"].ToString());
                        return;
                    }
                    // The limit is 48 UTF-8 bytes, not characters: 48 ASCII letters pass, while 16
                    // Chinese characters at three bytes each make exactly 48 and 17 make 51 and
                    // are rejected.
                    if (Encoding.UTF8.GetBytes(Txt_Name.Trim()).Length > 48)
                    {
                        MessageBox.Error(Application.Current.Resources["MsgSysBoxNameLenError"].ToString());
                        return;
                    }
                    if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                    {
                        ReMsgInfo remi = AuroraSDK.SetBoxName(SysConfig.box.ConKey, Txt_Name.Trim());
                        if (!remi.Sign)
                        {
                            MessageBox.Error(remi.ErrorMsg);
                            Txt_Name = SysConfig.box.BoxName;
                            return;
                        }
                    }
                    // Reached when offline or after the device accepted the name.
                    SysConfig.box.BoxName = Txt_Name.Trim();
                    #endregion
                    break;
                case "txt_TSLPort":
                    #region TSL端口
                    int tsl_port;
                    // A non-numeric port shows an error and leaves the text as typed; no range is
                    // checked here.
                    if (int.TryParse(TSLPort, out tsl_port))
                    {
                        if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                        {
                            // A clone carries the new port, so the stored TSL settings stay
                            // unchanged if the device rejects it.
                            TSL tsl = SysConfig.tsl.Clone();
                            tsl.Port = tsl_port;
                            ReMsgInfo remi = AuroraSDK.SetBoxTSLInfo(SysConfig.box.ConKey, tsl);
                            if (!remi.Sign)
                            {
                                MessageBox.Error(remi.ErrorMsg);
                                TSLPort = SysConfig.tsl.Port.ToString();
                                return;
                            }
                        }
                        SysConfig.tsl.Port = tsl_port;
                    }
                    else
                    {
                        // Only text that int.TryParse rejects reaches here; the stored port keeps
                        // its old value.
                        MessageBox.Error(Application.Current.Resources["MsgSysTslPortError"].ToString());
                    }
                    #endregion
                    break;
                default:
                    break;
            }
        }

        #endregion
        #region 设备时间设置
        /// <summary>
        /// 设置时间
        /// </summary>
        private void BtnSetTimeCommandExcute()
        {
            // Sends the PC's current time to the device and resets the stored offset, so the
            // displayed device clock follows local time from here on.
            if (PublicSet.cur_device != null)
            {
                //时间默认发送系统当前时间
                DateTime setTime = DateTime.Now;
                if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                {
                    // Offline, no call is made and the local time is taken as the device time.
                    ReMsgInfo rmi = AuroraSDK.SetSystemTime(SysConfig.box.ConKey, setTime);
                    if (!rmi.Sign)
                    {
                        MessageBox.Error(rmi.ErrorMsg);
                        return;
                    }
                }
                // The offset is the time spent since setTime was taken, mostly the SDK call, so it
                // stays near zero and the shown device time trails local time by only that much.
                SysConfig.DifferentialTime = (DateTime.Now - setTime).TotalMilliseconds;
                SysConfig.BoxSysTime = setTime;
                ViewDateTime = setTime.ToString(SetDataFormate);
            }
        }
        #endregion
        #region 单选按钮组
        //具有风险
        private void Rb_CheckedCommandExcute(string SetType)
        {
            // Radio buttons fire while Refresh sets hd, uhd and the gamut values; this guard stops
            // those events from being sent back to the device.
            if (!InitSign) { return; }
            if (PublicSet.cur_device == null) { return; }
            TempContentViewModel tempContentVM = ServiceLocator.Current.GetInstance<TempContentViewModel>();
            // Every branch edits a clone of the canvas, so SysConfig changes only after the device
            // accepts the new layout or the device is offline.
            CanvasInfo canvasInfo = SysConfig.canvasInfo.Clone();
            #region HD设置
            if (SetType == "HDSET")
            {
                switch (hd)
                {
                    case HDOutPut.SINGLE_LINK:
                        // Single link: one screen, and the canvas equals the selected resolution.
                        canvasInfo.CanvasHeight = SelectResolution.VActivePixels;
                        canvasInfo.CanvasWidth = SelectResolution.HActivePixels;
                        canvasInfo.ScreenCount = 1;
                        canvasInfo.ScreenClounm = 1;
                        canvasInfo.ScreenRow = 1;
                        canvasInfo.ScreenInfos = new List<ScreenInfo>() {
                                        new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.HD,ScreenID=0,OutputResolution=SelectResolution},
                                    };
                        break;
                    case HDOutPut.DUAL_LINK:
                        canvasInfo.CanvasHeight = SelectResolution.VActivePixels;
                        // Dual link puts two screens side by side: 1920x1080 gives a 3840x1080
                        // canvas in two columns and one row, both screens at the same resolution.
                        canvasInfo.CanvasWidth = SelectResolution.HActivePixels * 2;
                        canvasInfo.ScreenCount = 2;
                        canvasInfo.ScreenClounm = 2;
                        canvasInfo.ScreenRow = 1;
                        canvasInfo.ScreenInfos = new List<ScreenInfo>() {
                            new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.HD,ScreenID=0,OutputResolution=SelectResolution},
                            new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.HD,ScreenID=1,OutputResolution=SelectResolution},//画布一不能修改数据
                        };
                        break;
                    default:
                        break;
                }
                // Each branch follows the same order: device first when online, then SysConfig,
                // then the open canvas editor.
                if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                {
                    ReMsgInfo remi = AuroraSDK.SetVideoOutInfo(SysConfig.box.ConKey, canvasInfo);
                    if (!remi.Sign)
                    {
                        InitSign = false;
                        hd = hd == HDOutPut.DUAL_LINK ? HDOutPut.DUAL_LINK : HDOutPut.SINGLE_LINK;
                        MessageBox.Error(remi.ErrorMsg);
                        InitSign = true;
                        return;
                    }
                }
                // After this assignment SysConfig.canvasInfo is the clone, and the canvas editor
                // below reads its rows, columns and resolution from it.
                SysConfig.canvasInfo = canvasInfo;
                #region 设置当前画布大小
                // Only an open MyCanvasControl is resized; other editors in TempContentViewModel
                // are left as they are.
                if (tempContentVM.CurrentControl is MyCanvasControl currentCanvas)
                {
                    currentCanvas.MyRow = SysConfig.canvasInfo.ScreenRow;
                    currentCanvas.MyCol = SysConfig.canvasInfo.ScreenClounm;
                    currentCanvas.StrRelution = SysConfig.canvasInfo.ScreenInfos[0].OutputResolution.ToString();
                    currentCanvas.Refresh();
                }
                #endregion
                MessageBox.Success(Application.Current.Resources["MsgSysSuccess"].ToString());
                return;
            }
            #endregion

            #region UHD设置
            if (SetType == "UHDSET")
            {
                switch (uhd)
                {
                    // UHD modes keep the canvas size and grid from the clone and only replace the
                    // single screen entry; V1 sends it as an HD output, V4 as a 4K output.
                    case UHDOutPut.V1:
                        canvasInfo.ScreenCount = 1;
                        canvasInfo.ScreenInfos = new List<ScreenInfo>() {
                        new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.HD,ScreenID=0,OutputResolution=SelectResolution},
                    };
                        break;
                    case UHDOutPut.V4:
                        canvasInfo.ScreenCount = 1;
                        canvasInfo.ScreenInfos = new List<ScreenInfo>() {
                        new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.FOUR_K,ScreenID=0,OutputResolution=SelectResolution},
                    };
                        break;
                    default:
                        break;
                }
                if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                {
                    ReMsgInfo remi = AuroraSDK.SetVideoOutInfo(SysConfig.box.ConKey, canvasInfo);
                    if (!remi.Sign)
                    {
                        InitSign = false;
                        // On failure the bound mode is switched to the other of V1 and V4 with
                        // InitSign off, so the resulting radio change does not call the device
                        // again.
                        uhd = uhd == UHDOutPut.V4 ? UHDOutPut.V1 : UHDOutPut.V4;
                        MessageBox.Error(remi.ErrorMsg);
                        InitSign = true;
                        return;
                    }
                }
                // Reached after the device accepted the layout, or directly when offline.
                SysConfig.canvasInfo = canvasInfo;
                #region 设置当前画布大小
                if (tempContentVM.CurrentControl is MyCanvasControl currentCanvas)
                {
                    currentCanvas.MyRow = SysConfig.canvasInfo.ScreenRow;
                    currentCanvas.MyCol = SysConfig.canvasInfo.ScreenClounm;
                    currentCanvas.StrRelution = SysConfig.canvasInfo.ScreenInfos[0].OutputResolution.ToString();
                    currentCanvas.Refresh();
                }
                #endregion
                MessageBox.Success(Application.Current.Resources["MsgSysSuccess"].ToString());
                return;
            }
            #endregion

            #region hd_wcg设置
            if (SetType == "HDWCGSET")
            {
                // The gamut is sent as the byte value of WCGType (the SDK reads it back by the same
                // cast). The other output keeps its stored gamut.
                byte hd = (byte)hd_wcg;
                byte uhd = (byte)SysConfig.wcg.uhd_wcgType;
                if (SysConfig.box.BoxState == (int)BoxState.ONLINE) //在线进行设置
                {
                    ReMsgInfo remi = AuroraSDK.SetWCGInfo(SysConfig.box.ConKey, hd, uhd);
                    if (!remi.Sign)
                    {
                        hd_wcg = SysConfig.wcg.hd_wcgType;
                        MessageBox.Error(remi.ErrorMsg);
                        return;
                    }
                }
                // Inside this block the locals hd and uhd hide the properties of the same name;
                // the stored type is rebuilt from the byte that was sent.
                SysConfig.wcg.hd_wcgType = (WCGType)hd;
                MessageBox.Success(Application.Current.Resources["MsgSysWCGSuccess"].ToString());
                return;

            }
            #endregion

            #region uhd_wcg设置
            if (SetType == "UHDWCGSET")
            {
                // Mirror of the HD case: the stored HD gamut is sent with the new UHD value, and
                // the locals again hide the hd and uhd properties.
                byte hd = (byte)SysConfig.wcg.hd_wcgType;
                byte uhd = (byte)uhd_wcg;
                if (SysConfig.box.BoxState == (int)BoxState.ONLINE) //在线进行设置
                {
                    ReMsgInfo remi = AuroraSDK.SetWCGInfo(SysConfig.box.ConKey, hd, uhd);
                    if (!remi.Sign)
                    {
                        InitSign = false;
                        uhd_wcg = SysConfig.wcg.uhd_wcgType;
                        MessageBox.Error(remi.ErrorMsg);
                        InitSign = true;
                        return;
                    }
                }
                SysConfig.wcg.uhd_wcgType = (WCGType)uhd;
                MessageBox.Success(Application.Current.Resources["MsgSysWCGSuccess"].ToString());
                return;

            }
            #endregion
        }

        #endregion
        #region 下来菜单
        private void Cmb_SelectionChangedCommandExcute(ComboBox cmb)
        {
            // Combo boxes raise SelectionChanged when Refresh or a rollback sets their selection;
            // InitSign turns those into no-ops so only user choices reach the device.
            if (!InitSign) { return; }
            if (PublicSet.cur_device == null) { return; }
            // The cache entry looked up here holds the same SystemConfig object that SysConfig
            // returns, so writes through sysBoxInfo.SysConfig and through SysConfig are
            // equivalent.
            SysBoxInfoCache sysBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            switch (cmb.Name)
            {
                case "cmb_lanauge":
                    #region 语言设置
                    // Set only while DelectLanguage runs, which makes its own language calls and
                    // updates the stored type itself.
                    if (IsDelectLang)
                    {
                        return;
                    }
                    if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                    {
                        // The selected entry's numeric value is sent as the language byte.
                        ReMsgInfo remi = AuroraSDK.SetSystemLanguage(SysConfig.box.ConKey, (byte)SelectLanguageObj.enumberEntity.EnumValue);
                        if (!remi.Sign)
                        {
                            InitSign = false;
                            // The rollback indexes the list by the stored LanguageType value,
                            // which relies on list positions matching those values.
                            SelectLanguageObj = LanguageBindObjs[(int)SysConfig.languageType];
                            MessageBox.Error(remi.ErrorMsg);
                            InitSign = true;
                            return;
                        }
                    }
                    // Stored after the device accepted the language or when offline.
                    sysBoxInfo.SysConfig.languageType = (LanguageType)SelectLanguageObj.enumberEntity.EnumValue;
                    #endregion
                    break;
                case "cmb_dateformate":
                    #region 第一部分
                    if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                    {
                        ReMsgInfo remi = AuroraSDK.SetSystemDateFormat(SysConfig.box.ConKey, (byte)SelectDataFormate.EnumValue);
                        if (!remi.Sign)
                        {
                            InitSign = false;
                            // Rollback selects the list entry for the stored format again.
                            SelectDataFormate = DataFormates[(int)SysConfig.dateFormat];
                            MessageBox.Error(remi.ErrorMsg);
                            InitSign = true;
                            return;
                        }
                    }
                    // The selected numeric value is stored as the DateFormat, matching the byte
                    // just sent.
                    SysConfig.dateFormat = (DateFormat)SelectDataFormate.EnumValue;
                    #endregion
                    break;
                case "cmb_tsl":
                    #region TSL类型选择
                    // Visibility changes as soon as the protocol is chosen, before the device
                    // call.
                    if (SelectTslKind.EnumValue == (int)TSLProtocolVesion.RS422)
                    {
                        TSLPortVisibility = Visibility.Visible;
                        TSLBaudRateVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        TSLPortVisibility = Visibility.Collapsed;
                        TSLBaudRateVisibility = Visibility.Visible;
                    }
                    // Protocol, baud rate and parity all go through a clone of the TSL settings,
                    // so the device always gets the full TSL structure while SysConfig.tsl is
                    // replaced only after success.
                    TSL tsl = SysConfig.tsl.Clone();
                    tsl.TSLProtocol = (TSLProtocolVesion)SelectTslKind.EnumValue;
                    if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                    {
                        ReMsgInfo remi = AuroraSDK.SetBoxTSLInfo(SysConfig.box.ConKey, tsl);
                        if (!remi.Sign)
                        {
                            InitSign = false;
                            SelectTslKind = TslKinds[(int)SysConfig.tsl.TSLProtocol];
                            MessageBox.Error(remi.ErrorMsg);
                            InitSign = true;
                            return;
                        }
                    }
                    SysConfig.tsl = tsl;
                    #endregion
                    break;
                case "cmb_Baud":
                    // Same clone-send-commit order as the protocol case, for the baud rate.
                    TSL tsl_2 = SysConfig.tsl.Clone();
                    tsl_2.comBaudRate = (ComBaudRate)SelectComBaudRateKind.EnumValue;
                    if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                    {
                        ReMsgInfo remi = AuroraSDK.SetBoxTSLInfo(SysConfig.box.ConKey, tsl_2);
                        if (!remi.Sign)
                        {
                            InitSign = false;
                            SelectComBaudRateKind = ComBaudRateKinds[(int)SysConfig.tsl.comBaudRate];
                            MessageBox.Error(remi.ErrorMsg);
                            InitSign = true;
                            return;
                        }
                    }
                    SysConfig.tsl = tsl_2;
                    break;
                case "cmb_parity":
                    // Same clone-send-commit order, for the parity setting.
                    TSL tsl_3 = SysConfig.tsl.Clone();
                    tsl_3.comParity = (ComParity)SelectComParityKind.EnumValue;
                    if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                    {
                        ReMsgInfo remi = AuroraSDK.SetBoxTSLInfo(SysConfig.box.ConKey, tsl_3);
                        if (!remi.Sign)
                        {
                            InitSign = false;
                            SelectComParityKind = ComParityKinds[(int)SysConfig.tsl.comParity];
                            MessageBox.Error(remi.ErrorMsg);
                            InitSign = true;
                            return;
                        }
                    }
                    SysConfig.tsl = tsl_3;
                    break;
                case "cmb_Resolution":
                    // The new layout is built on a clone of the canvas; which branch runs depends
                    // on the selected resolution.
                    CanvasInfo canvasInfo = SysConfig.canvasInfo.Clone();
                    #region 分辨率处理
                    //HD 分辨率会让输出模式改变
                    if (SelectResolution.HActivePixels <= 1920 && SelectResolution.VActivePixels <= 1080)//H不为4K
                    {
                        #region 第二套 根据HD输出来控制
                        // Up to 1920 by 1080 the current HD link mode decides the layout, as in
                        // the HDSET radio handler: one screen, or two side by side with the canvas
                        // width doubled.
                        switch (hd)
                        {
                            case HDOutPut.SINGLE_LINK:
                                canvasInfo.CanvasHeight = SelectResolution.VActivePixels;
                                canvasInfo.CanvasWidth = SelectResolution.HActivePixels;
                                canvasInfo.ScreenCount = 1;
                                canvasInfo.ScreenClounm = 1;
                                canvasInfo.ScreenRow = 1;
                                canvasInfo.ScreenInfos = new List<ScreenInfo>() {
                                                            new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.HD,ScreenID=0,OutputResolution=SelectResolution},
                                                        };
                                break;
                            case HDOutPut.DUAL_LINK:
                                canvasInfo.CanvasHeight = SelectResolution.VActivePixels;
                                canvasInfo.CanvasWidth = SelectResolution.HActivePixels * 2;
                                canvasInfo.ScreenCount = 2;
                                canvasInfo.ScreenClounm = 2;
                                canvasInfo.ScreenRow = 1;
                                canvasInfo.ScreenInfos = new List<ScreenInfo>() {
                            new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.HD,ScreenID=0,OutputResolution=SelectResolution},
                            new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.HD,ScreenID=1,OutputResolution=SelectResolution},
                        };
                                break;
                            default:
                                break;
                        }
                        #endregion
                    }
                    else if (SelectResolution.HActivePixels > 1920 && SelectResolution.VActivePixels > 1080)//UHD为4K
                    {
                        // Above 1920 by 1080 the canvas is one screen at the full resolution. A
                        // resolution that is wider than 1920 but no taller than 1080, or the
                        // reverse, matches neither branch and the clone is sent unchanged.
                        canvasInfo.CanvasHeight = SelectResolution.VActivePixels;
                        canvasInfo.CanvasWidth = SelectResolution.HActivePixels;
                        canvasInfo.ScreenCount = 1;
                        canvasInfo.ScreenClounm = 1;
                        canvasInfo.ScreenRow = 1;

                        #region 自适应分辨率 如果分辨率为60以下的均不可以设置为4K输出
                        // Below 50 Hz the mode is forced to V1 before the switch, with InitSign
                        // off so the bound radio button's event does not send a separate request;
                        // for example 3840x2160 at 30 always goes out as an HD-mode screen.
                        if (SelectResolution.RefreshRate < 50)
                        {
                            InitSign = false;
                            uhd = UHDOutPut.V1;
                            InitSign = true;
                        }
                        #endregion
                        // V1 and V4 differ only in the screen's output mode, HD or FOUR_K.
                        switch (uhd)
                        {
                            case UHDOutPut.V1://UHD1
                                canvasInfo.ScreenInfos = new List<ScreenInfo>() {
                            new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.HD,ScreenID=0,OutputResolution=SelectResolution},
                        };
                                break;
                            case UHDOutPut.V4://UHD4
                                canvasInfo.ScreenInfos = new List<ScreenInfo>() {
                            new ScreenInfo(){CanvasID=0,OutputMode=OutputMode.FOUR_K,ScreenID=0,OutputResolution=SelectResolution},
                        };
                                break;
                            default:
                                break;
                        }
                    }
                    #endregion

                    TempContentViewModel tempContentVM = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                    if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                    {
                        // Offline, the layout goes straight into the cache without a device call.
                        ReMsgInfo remi = AuroraSDK.SetVideoOutInfo(SysConfig.box.ConKey, canvasInfo);
                        if (!remi.Sign)
                        {
                            InitSign = false;
                            // The selection is reset to the first screen's stored resolution, with
                            // InitSign off so this handler does not run again.
                            SelectResolution = sysBoxInfo.SysConfig.canvasInfo.ScreenInfos[0].OutputResolution;
                            MessageBox.Error(remi.ErrorMsg);
                            InitSign = true;
                            return;
                        }
                    }
                    // After storing the canvas, MyDeviceMenuViewModel rebuilds the device's preset
                    // templates for the new layout and the template list reloads, before the open
                    // canvas editor is resized.
                    sysBoxInfo.SysConfig.canvasInfo = canvasInfo;
                    TemListViewModel TemListVM = ServiceLocator.Current.GetInstance<TemListViewModel>();
                    MyDeviceMenuViewModel sender = ServiceLocator.Current.GetInstance<MyDeviceMenuViewModel>();
                    // The two flags are passed straight through to InitPresetTemplete as they are
                    // written here.
                    sender.InitPresetTemplete(sysBoxInfo, false, true);
                    TemListVM.Refresh();
                    #region 设置当前画布大小
                    // Uses the new canvasInfo directly, which is now the same object as the cached
                    // one.
                    if (tempContentVM.CurrentControl is MyCanvasControl currentCanvas)
                    {
                        currentCanvas.MyRow = canvasInfo.ScreenRow;
                        currentCanvas.MyCol = canvasInfo.ScreenClounm;
                        currentCanvas.StrRelution = canvasInfo.ScreenInfos[0].OutputResolution.ToString();
                        currentCanvas.Refresh();
                    }
                    #endregion
                    MessageBox.Success(Application.Current.Resources["MsgSysSuccess"].ToString());
                    break;
                case "cmb_glint":
                    #region 紧急区时长部分
                    if (SysConfig.box.BoxState == (int)BoxState.ONLINE)
                    {
                        ReMsgInfo remi = AuroraSDK.SetAlarmRate(SysConfig.box.ConKey, (byte)SelectAlarmGlitter.EnumValue);
                        if (!remi.Sign)
                        {
                            InitSign = false;
                            // The rollback finds the stored alarm value by EnumValue and falls
                            // back to the first entry, as Refresh does.
                            SelectAlarmGlitter = AlarmGlitterKinds.Find(s => s.EnumValue == SysConfig.AlarmGlitter) ?? AlarmGlitterKinds[0];
                            MessageBox.Error(remi.ErrorMsg);
                            InitSign = true;
                            return;
                        }
                    }
                    // The byte sent to the device is the value stored in SysConfig.
                    SysConfig.AlarmGlitter = (byte)SelectAlarmGlitter.EnumValue;
                    #endregion
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Scales every window and clock from one canvas height to another, first in the open
        /// canvas editor and then in every canvas-type template of the selected device, and finally
        /// asks the four property panels to reload. Sizes and positions are truncated to int after
        /// scaling.
        /// </summary>
        private void RefreshResolutionAdaptive(int UpdateCanvasHeight, int OriginalCanvasHeight)
        {
            SysBoxInfoCache sysBoxInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            TempContentViewModel tempContentVM = ServiceLocator.Current.GetInstance<TempContentViewModel>();
            #region 刷新画布

            // The editor's scale is the original height over the new height: with 1080 and 2160
            // the rate is 0.5, so a window at left 400 with width 800 ends up at left 200 with
            // width 400.
            double rate = (double)OriginalCanvasHeight / (double)UpdateCanvasHeight;
            MyCanvasControl currentCanvas = tempContentVM.CurrentControl as MyCanvasControl;
            if (currentCanvas != null)
            {
                // Windows, analog, digital and countdown clocks each have their own list and all
                // are scaled by the same rate.
                for (int i = 0; i < currentCanvas.iSWindows.Count; i++)
                {
                    currentCanvas.iSWindows[i].WinLeft = (int)(currentCanvas.iSWindows[i].WinLeft * rate);
                    currentCanvas.iSWindows[i].WinTop = (int)(currentCanvas.iSWindows[i].WinTop * rate);
                    currentCanvas.iSWindows[i].WinWidth = (int)(currentCanvas.iSWindows[i].WinWidth * rate);
                    currentCanvas.iSWindows[i].WinHeight = (int)(currentCanvas.iSWindows[i].WinHeight * rate);
                }
                for (int i = 0; i <  currentCanvas.AnaLogClocks.Count; i++)
                {
                    currentCanvas.AnaLogClocks[i].ClockLeft = (int)(currentCanvas.AnaLogClocks[i].ClockLeft * rate);
                    currentCanvas.AnaLogClocks[i].ClockTop = (int)(currentCanvas.AnaLogClocks[i].ClockTop * rate);
                    currentCanvas.AnaLogClocks[i].ClockWidth = (int)(currentCanvas.AnaLogClocks[i].ClockWidth * rate);
                    currentCanvas.AnaLogClocks[i].ClockHeight = (int)(currentCanvas.AnaLogClocks[i].ClockHeight * rate);
                }
                for (int i = 0; i < currentCanvas.DigtalClocks.Count; i++)
                {
                    currentCanvas.DigtalClocks[i].ClockLeft = (int)(currentCanvas.DigtalClocks[i].ClockLeft * rate);
                    currentCanvas.DigtalClocks[i].ClockTop = (int)(currentCanvas.DigtalClocks[i].ClockTop * rate);
                    currentCanvas.DigtalClocks[i].ClockWidth = (int)(currentCanvas.DigtalClocks[i].ClockWidth * rate);
                    currentCanvas.DigtalClocks[i].ClockHeight = (int)(currentCanvas.DigtalClocks[i].ClockHeight * rate);
                }
                for (int i = 0; i < currentCanvas.CountdownClocks.Count; i++)
                {
                    currentCanvas.CountdownClocks[i].ClockLeft = (int)(currentCanvas.CountdownClocks[i].ClockLeft * rate);
                    currentCanvas.CountdownClocks[i].ClockTop = (int)(currentCanvas.CountdownClocks[i].ClockTop * rate);
                    currentCanvas.CountdownClocks[i].ClockWidth = (int)(currentCanvas.CountdownClocks[i].ClockWidth * rate);
                    currentCanvas.CountdownClocks[i].ClockHeight = (int)(currentCanvas.CountdownClocks[i].ClockHeight * rate);
                }
                currentCanvas.Refresh();
            }
            #endregion

            #region 刷新模板
            // Templates get their own rate because each stores the canvas height it was saved
            // with.
            for (int i = 0; i < sysBoxInfo.Templetes.Count; i++)
            {
                Templete templete = sysBoxInfo.Templetes[i];
                // The rate is computed from the template's saved height before that height is
                // overwritten on the next lines.
                rate = (double)templete.SaveValidVActivePixels / (double)UpdateCanvasHeight;
                // The saved size is reset to the cached canvas size, so the cache must already
                // hold the new canvas before this method runs.
                templete.SaveValidHActivePixels = sysBoxInfo.SysConfig.canvasInfo.CanvasWidth;
                templete.SaveValidVActivePixels = sysBoxInfo.SysConfig.canvasInfo.CanvasHeight;
                #region 窗口
                for (int j = 0; j < sysBoxInfo.Off_AllIsWins.Count; j++)
                {
                    ISWindow w = sysBoxInfo.Off_AllIsWins[j];
                    // Items belong to a template by TempleteID, and only templates of the Canvas
                    // type are scaled; all of the device's windows and clocks are checked for
                    // every template.
                    if (templete.TempleteType == (int)TempleteType.Canvas && w.TempleteID == templete.TempleteID)
                    {
                        w.WinLeft = (int)(w.WinLeft * rate);
                        w.WinTop = (int)(w.WinTop * rate);
                        w.WinWidth = (int)(w.WinWidth * rate);
                        w.WinHeight = (int)(w.WinHeight * rate);

                    }
                }
                #endregion


                #region 时钟
                //模拟时钟
                for (int j = 0; j < sysBoxInfo.off_AllAnalogClocks.Count; j++)
                {
                    AnaLogClock anaLogClock = sysBoxInfo.off_AllAnalogClocks[j];
                    if (templete.TempleteType == (int)TempleteType.Canvas && anaLogClock.TempleteID == templete.TempleteID)
                    {
                        anaLogClock.ClockLeft = (int)(anaLogClock.ClockLeft * rate);
                        anaLogClock.ClockTop = (int)(anaLogClock.ClockTop * rate);
                        anaLogClock.ClockWidth = (int)(anaLogClock.ClockWidth * rate);
                        anaLogClock.ClockHeight = (int)(anaLogClock.ClockHeight * rate);
                    }
                }
                //数字时钟
                for (int j = 0; j < sysBoxInfo.off_AllDigtalClocks.Count; j++)
                {
                    DigtalClock digtalClock = sysBoxInfo.off_AllDigtalClocks[j];
                    if (templete.TempleteType == (int)TempleteType.Canvas && digtalClock.TempleteID == templete.TempleteID)
                    {
                        digtalClock.ClockLeft = (int)(digtalClock.ClockLeft * rate);
                        digtalClock.ClockTop = (int)(digtalClock.ClockTop * rate);
                        digtalClock.ClockWidth = (int)(digtalClock.ClockWidth * rate);
                        digtalClock.ClockHeight = (int)(digtalClock.ClockHeight * rate);
                    }
                }
                //倒计时
                for (int j = 0; j < sysBoxInfo.off_CoundDownCKocks.Count; j++)
                {
                    CountdownClock countdownClock = sysBoxInfo.off_CoundDownCKocks[j];
                    if (templete.TempleteType == (int)TempleteType.Canvas && countdownClock.TempleteID == templete.TempleteID)
                    {
                        countdownClock.ClockLeft = (int)(countdownClock.ClockLeft * rate);
                        countdownClock.ClockTop = (int)(countdownClock.ClockTop * rate);
                        countdownClock.ClockWidth = (int)(countdownClock.ClockWidth * rate);
                        countdownClock.ClockHeight = (int)(countdownClock.ClockHeight * rate);
                    }
                }
                #endregion
            }
            #endregion
            // The property panels are reloaded last so they show the scaled values rather than the
            // old ones.
            MyWindowPropertyViewModel myWindowPropertyViewModel = ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
            MyAnalogClockPropertyViewModel myAnalogClockPropertyViewModel = ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
            MyDigtalClockPropertyViewModel myDigtalClockPropertyViewModel = ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
            MyCdownPropertyViewModel myCdownPropertyViewModel = ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
            myWindowPropertyViewModel.RefreshWindow();
            myAnalogClockPropertyViewModel.RefreshClock();
            myDigtalClockPropertyViewModel.RefreshClock();
            myCdownPropertyViewModel.RefreshClock();
        }

        /// <summary>
        /// 1V1 1V2 4V1 刷新  且发生在改变行列的时候
        /// </summary>
        private void RefreshResolution2Link()
        {

        }
        #endregion
        
    }
}
