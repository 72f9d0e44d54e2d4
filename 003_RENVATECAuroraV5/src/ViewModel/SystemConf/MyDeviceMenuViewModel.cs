/*
 * Manages the list of devices (boxes) shown in the device menu. It loads saved boxes from
 * DeviceInfos.xml, connects them through AuroraSDK, and keeps a per-IP SysBoxInfoCache in
 * PublicSet, filled either from the device or from offline defaults. When the current device or
 * its connection changes, it refreshes the dependent view models. A background loop retries boxes
 * queued in ReConBoxInfo, while SDK events report heartbeat loss and push alarm, fan, temperature,
 * clock and UMD updates. PublicSet.cur_device, the cache dictionary and the XML file are shared
 * state, and changes to the box list are written back to the file.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.Aurora.DAL;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.MyUserControl.Temp;
using RENVATEC.AuroraV5.ViewModel.Main;
using RENVATEC.AuroraV5.ViewModel.Temp;
using RENVATEC.AuroraV5.View.SystemConfViews;
using RENVATEC.AuroraV5.ViewModel.SystemConfViews;
using RENVATEC.AuroraV5.View.UserViews;
using RENVATEC.AuroraV5.ViewModel.InputConf;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using RENVATEC.AuroraV5.ViewModel.User;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.SystemConf
{
    public class MyDeviceMenuViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for CurDevState, a copy of the current box's BoxState. It does not follow
        /// the box by itself: the code copies the value here after it changes the current box or
        /// that box's state.
        /// </summary>
        private int _CurDevState;
        private EnumberEntity _SelectLanguage;

        public int CurDevState
        {
            get { return _CurDevState; }
            set { Set(ref _CurDevState, value); }
        }

        public EnumberEntity SelectLanguage
        {
            get
            {
                // The getter creates an empty EnumberEntity when the field is null, so readers
                // never get null, even after null was assigned.
                if (_SelectLanguage == null)
                {
                    _SelectLanguage = new EnumberEntity();
                }
                return _SelectLanguage;
            }
            set
            {
                // Set is called only for a different instance; assigning the object already held
                // does nothing.
                if (!ReferenceEquals(value, _SelectLanguage))
                {
                    Set(ref _SelectLanguage, value);
                }
            }
        }

        /// <summary>
        /// Commands for the menu buttons and device radio buttons; each is assigned in the
        /// constructor to one of the private handlers below.
        /// </summary>
        public RelayCommand BtnConnectCommand { get; set; }
        public RelayCommand BtnAboutCommand { get; set; }
        public RelayCommand BtnUpdatePwdCommand { get; set; }
        public RelayCommand<RadioButton> RbSwitchCommand { get; set; }
        public RelayCommand BtnLanguageCommand { get; set; }

        /// <summary>
        /// All known boxes, in the order they were added. This collection is what every
        /// XmlSerialize call writes to DeviceInfos.xml, so any change that must survive a restart
        /// has to be followed by such a call.
        /// </summary>
        public ObservableCollection<BoxInfo> BoxInfoList { get; private set; } = new ObservableCollection<BoxInfo>();

        /// <summary>
        /// Boxes waiting to be reconnected. InitLocalData fills it, and CheckReConnect refills it
        /// when a retry fails while the box is still in state 2. It is a concurrent queue because
        /// the reconnect loop reads it from a thread pool thread.
        /// </summary>
        private ConcurrentQueue<BoxInfo> ReConBoxInfo = new ConcurrentQueue<BoxInfo>();
        /// <summary>
        /// Boxes the user deleted. CheckReConnect matches dequeued boxes against this list by IP
        /// and drops them instead of reconnecting; entries are only ever added here.
        /// </summary>
        private List<BoxInfo> DelBoxInfos = new List<BoxInfo>();
        /// <summary>
        /// Local time of the latest system-time request. The DateTime push handler adds the time
        /// elapsed since this stamp to the clock value reported by the device.
        /// </summary>
        public DateTime ReqSyscTime = DateTime.Now;

        public ObservableCollection<EnumberEntity> LanguageKinds { get; set; } = new ObservableCollection<EnumberEntity>();

        /// <summary>
        /// InitLocalData runs first and blocks in a modal loading window until saved boxes are read
        /// and connected, so the commands and message registrations below exist only after that.
        /// CheckReConnect is queued on a pool thread and loops forever.
        /// </summary>
        public MyDeviceMenuViewModel()
        {
            InitLocalData();
            BtnConnectCommand = new RelayCommand(BtnConnectCommandExcute);
            RbSwitchCommand = new RelayCommand<RadioButton>(RbSwitchCommandExcute);
            BtnAboutCommand = new RelayCommand(BtnAboutCommandExcute);
            BtnUpdatePwdCommand = new RelayCommand(BtnUpdatePwdCommandExcute);
            BtnLanguageCommand = new RelayCommand(BtnLanguageConf);
            ThreadPool.QueueUserWorkItem(CheckReConnect);
            // Messages from other views ask to add a box or delete one, or report that application
            // loading has finished.
            Messenger.Default.Register<bool>(this, MessageToken.SyncAddBoxInfo, SyncAddBoxInfo);
            Messenger.Default.Register<BoxInfo>(this, MessageToken.SyncDeleteBoxInfo, SyncDeleteBoxInfo);
            Messenger.Default.Register<bool>(this, MessageToken.IsLoadComplete, IsLoadComplete);
        }

        /// <summary>
        /// The language view model is refreshed before its modal window opens, so the dialog shows
        /// current values.
        /// </summary>
        private void BtnLanguageConf()
        {
            var win = new LanguageConfView();//系统语言
            var vm = ServiceLocator.Current.GetInstance<LanguageConfViewModel>();
            vm.Refresh();
            win.ShowDialog();
        }
        /// <summary>
        /// Refreshes the dependent view models when loading already chose a current device, then
        /// subscribes to SDK push and reconnect events. Those events are therefore not handled
        /// before this message arrives, and each further message adds another subscription of the
        /// same handlers.
        /// </summary>
        void IsLoadComplete(bool state)
        {
            if (PublicSet.cur_device != null)
            {
                var is_vm = ServiceLocator.Current.GetInstance<InputConfViewModel>();
                var sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                var treelist_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                var tempcontent_vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                var tempapply_vm = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                var audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
                is_vm.Refresh();
                treelist_vm.Refresh();
                tempapply_vm.Refresh();
                sys_vm.Refresh();
                tempcontent_vm.Refresh(true);
                audiooutput_vm.Refresh();
            }
            AuroraSDK.Evt_ReceivePushData += AuroraSDK_Evt_ReceivePushData;
            AuroraSDK.Evt_SocketReConInfo += AuroraSDK_Evt_SocketReConInfo;
        }

        /// <summary>
        /// Opens WinAddDevice modally and adds the chosen box only when the dialog left vm.Sign
        /// true. BoxInfoSelect and Sign are reset afterwards in every case, so the next opening
        /// starts without a selection.
        /// </summary>
        void SyncAddBoxInfo(bool state)
        {
            {
                var win = new WinAddDevice();
                var vm = ServiceLocator.Current.GetInstance<WinAddDeviceViewModel>();
                vm.Refresh();
                win.ShowDialog();
                if (vm.Sign)
                {
                    // Adding the first box to an empty list also calls InitObservable and
                    // SetSourceGroups on the system and audio-output view models.
                    if (BoxInfoList.Count == 0)
                    {
                        var sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                        var audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
                        sys_vm.InitObservable();
                        audiooutput_vm.SetSourceGroups();
                    }
                    // The new box starts unselected and in state 0, with the next order index and
                    // a matching name; with boxes ordered 1 and 3 it gets index 4 and the name
                    // Device4. Its offline cache is built before it joins the list, and then the
                    // file is rewritten.
                    vm.BoxInfoSelect.IsSelected = false;
                    vm.BoxInfoSelect.BoxState = 0;
                    vm.BoxInfoSelect.BoxOrderIndex = GetOrderIndex();
                    vm.BoxInfoSelect.BoxName = $"Device{vm.BoxInfoSelect.BoxOrderIndex}";
                    InitOfflineBoxData(vm.BoxInfoSelect);
                    BoxInfoList.Add(vm.BoxInfoSelect);
                    XmlHelper.XmlSerialize(BoxInfoList, StaticFileConfig.SystemConfigPath + "DeviceInfos.xml");
                }
                vm.BoxInfoSelect = null;
                vm.Sign = false;
            }
        }

        /// <summary>
        /// Deletes a box after the user confirms, in this order. The cache is fetched first, so its
        /// language file can still be found at the end. The box goes into DelBoxInfos, so a queued
        /// reconnect is dropped. A new current device is chosen, or the views are cleared. Finally
        /// the connection, cache entry and alarm rows for the IP are removed and the file is
        /// rewritten.
        /// </summary>
        void SyncDeleteBoxInfo(BoxInfo info)
        {
            if (MessageBox.Ask(Application.Current.Resources["MsgSureDeleteDevice"].ToString()) == MessageBoxResult.OK && info != null)
            {
                var sysbox_cache = PublicSet.GetBoxInfoCache(info.BoxIP);
                BoxInfoList.Remove(info);
                if (!DelBoxInfos.Contains(info))
                {
                    DelBoxInfos.Add(info);
                }
                // When boxes remain but none is selected, the one with the lowest BoxOrderIndex
                // becomes selected and current; with remaining indexes 2 and 5, index 2 is picked.
                if (BoxInfoList.Count > 0)
                {
                    if (BoxInfoList.FirstOrDefault(s => s.IsSelected) == null)
                    {
                        var boxs = BoxInfoList.OrderBy(s => s.BoxOrderIndex).ToList();
                         boxs[0].IsSelected = true;
                        PublicSet.cur_device = boxs[0];
                        CurDevState = PublicSet.cur_device.BoxState;
                    }
                }
                else
                {
                    // With no boxes left there is no current device, so the state and status bar
                    // are reset. The view model instances are fetched on a worker task, and the
                    // clearing itself runs through the UI dispatcher.
                    PublicSet.cur_device = null;
                    CurDevState = 0;
                    var msg_svm = ServiceLocator.Current.GetInstance<BottomContentViewModel>();
                    msg_svm.TxtMsg = string.Empty;
                    msg_svm.AlarmState = 0;
                    Task.Run(() =>
                    {
                        var is_vm = ServiceLocator.Current.GetInstance<InputConfViewModel>();
                        var sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                        var treelist_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                        var tempcontent_vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                        var tempapply_vm = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                        var audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
                        var winProperty_vm = ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
                        var analogProperty_vm = ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
                        var digtalProperty_vm = ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
                        var cdownProperty_vm = ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
                        DispatcherHelper.UIDispatcher.Invoke(() =>
                        {
                            is_vm.ClearRefresh();
                            sys_vm.ClearRefresh();
                            treelist_vm.ClearRefresh();
                            tempcontent_vm.ClearRefresh();
                            tempapply_vm.ClearRefreash();
                            audiooutput_vm.ClearRefresh();
                            winProperty_vm.Init();
                            analogProperty_vm.Init();
                            digtalProperty_vm.Init();
                            cdownProperty_vm.Init();
                        });
                    });
                }
                // The SDK connection for the box's key is closed only when its IP still has a
                // cache entry; otherwise both the removal and the cleanup are skipped.
                if (PublicSet.Dic_SysBoxCache.ContainsKey(info.BoxIP))
                {
                    PublicSet.Dic_SysBoxCache.Remove(info.BoxIP);
                    AuroraSDK.Aurora_CleanUp(info.ConKey);
                }
                SQLiteDBHelper.Execute("delete from AlarmInfo where DevIp=@DevIp", new { DevIp = info.BoxIP });//清除设备对应的报警记录

                // The language file is removed through the cache fetched at the start. The list
                // file is written last, so it already lacks the deleted box.
                DelectBoxInfoLanguage(sysbox_cache);
                XmlHelper.XmlSerialize(BoxInfoList, StaticFileConfig.SystemConfigPath + "DeviceInfos.xml");
            }
        }

        /// <summary>
        /// 删除设备自定义语言
        /// </summary>
        /// <param name="sysBoxInfo"></param>
        public void DelectBoxInfoLanguage(SysBoxInfoCache sysBoxInfo)
        {
            // Builds the path from SystemCulturePath, the box IP, "-2-", CustomLanguageName and
            // ".xaml". If that file exists, the App drops the language first, then the file is
            // deleted and the name cleared. A missing file changes nothing, and any exception,
            // including one from a null cache, is only logged.
            try
            {
                var language_str1 = sysBoxInfo.SysConfig.CustomLanguageName + ".xaml";
                string language_filepath = StaticFileConfig.SystemCulturePath + sysBoxInfo.boxInfo.BoxIP + "-2-" + language_str1;
                if (System.IO.File.Exists(language_filepath))
                {
                    ((App) Application.Current).DelectLang(sysBoxInfo.boxInfo.BoxIP, sysBoxInfo.SysConfig.CustomLanguageName);
                    System.IO.File.Delete(language_filepath);
                    sysBoxInfo.SysConfig.CustomLanguageName = "";
                }
            }
            catch (Exception ex)
            {
                MyLog.Logger_Error(ex);
            }
        }
        /// <summary>
        /// Reacts to SDK reconnect reports for an IP, but only while a current device exists. A
        /// count of 1 with sign false moves the box to state 2; sign true moves it back to state 1
        /// and reloads its data. Other counts only affect the status text below.
        /// </summary>
        void AuroraSDK_Evt_SocketReConInfo(int count, string ip, bool sign)
        {

            var msg_svm = ServiceLocator.Current.GetInstance<BottomContentViewModel>();
            if ((count == 1 || sign) && PublicSet.cur_device != null)
            {
                var sysboxInfo = PublicSet.GetBoxInfoCache(ip);
                if (count == 1 && !sign)//第一次心跳失败
                {
                    // The box is set to state 2; CurDevState follows only when this IP is the
                    // current device.
                    sysboxInfo.boxInfo.BoxState = 2;
                    if (PublicSet.cur_device.BoxIP.Equals(ip))
                    {
                        CurDevState = PublicSet.cur_device.BoxState;
                    }
                }
                else if (sign)
                {
                    // On recovery the box returns to state 1, the protocol version is set for its
                    // key, and the cache is rebuilt from the device. Views refresh only when this
                    // box is selected. An exception from these steps is logged, and the state
                    // stays at 1.
                    sysboxInfo.boxInfo.BoxState = 1;
                    try
                    {
                        AuroraSDK.Aurora_EditProtocalVerson(sysboxInfo.boxInfo.ConKey);
                        InitOnlineDeviceData(sysboxInfo.boxInfo);
                        if (sysboxInfo.boxInfo.IsSelected)
                        {
                            msg_svm.TxtMsg = "";
                            ServiceLocator.Current.GetInstance<FirmwareUpgradeViewModel>().FirmwareVersion = sysboxInfo.boxInfo.ShowFirmwareVersion??"";
                            Task.Run(() =>
                            {
                                var is_vm = ServiceLocator.Current.GetInstance<InputConfViewModel>();
                                var sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                                var treelist_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                var tempapply_vm = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                                var audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
                                var tempcontent_vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                                DispatcherHelper.UIDispatcher.Invoke(() =>
                                {
                                    is_vm.Refresh();
                                    treelist_vm.Refresh();
                                    tempapply_vm.Refresh();
                                    sys_vm.Refresh();
                                    audiooutput_vm.Refresh();
                                    if (PublicSet.cur_device.BoxIP.Equals(ip))
                                    {
                                        CurDevState = PublicSet.cur_device.BoxState;
                                    }
                                    tempcontent_vm.Refresh(true);
                                });
                            });
                         }
                    }
                    catch (Exception ex)
                    {
                        MyLog.Logger_Error(ex);
                    }
                }
            }
            // The status text is always rewritten with the IP and count, and then cleared when
            // sign is true or count is 0. For example, count 3 with sign false leaves the message
            // showing 3, while count 0 leaves it empty. AlarmState is reset to 0 in every case.
            msg_svm.TxtMsg = string.Format(Application.Current.Resources["MsgAlarmShowText"].ToString(), ip, count);
            msg_svm.AlarmState = 0;
            if (sign || count == 0)
            {
                msg_svm.TxtMsg = ""; 
            }

        }

        /// <summary>
        /// Dispatches SDK push data by runtime type: a non-empty alarm list, a fan list, box
        /// temperature, the device clock, or UMD info. Any other object, including an empty alarm
        /// list, matches none of the branches and has no effect. A non-null exception is only
        /// logged.
        /// </summary>
        void AuroraSDK_Evt_ReceivePushData(Exception ex, object push_info,string ip)
        {
            if (ex == null)
            {
                var msg_svm = ServiceLocator.Current.GetInstance<BottomContentViewModel>();
                var firmware_vm = ServiceLocator.Current.GetInstance<FirmwareUpgradeViewModel>();
                if (push_info is List<PushAlarmInfo> infos && infos.Count > 0)
                {
                    // The first alarm list received for an IP becomes its stored baseline. Each
                    // entry whose text passes the comma check below is written to AlarmInfo with
                    // state 1.
                    if (!PublicSet.Dic_CurSysBox_AlarmInfo.ContainsKey(ip))
                    {
                        PublicSet.Dic_CurSysBox_AlarmInfo.Add(ip, infos);
                        foreach (var info in infos)
                        {
                            // The text is the signal header followed by one resource string per
                            // raised flag. A text with no comma at all is treated as carrying no
                            // alarm: the status bar is cleared for the current device and no row
                            // is stored. Otherwise the last comma is removed before saving.
                            var txt = Application.Current.Resources["MsgSignal"].ToString() + info.ISID + ": ";
                            txt += info.PushAlarmState.AudioMissAlarm ? Application.Current.Resources["MsgAudioLost"].ToString() : "";
                            txt += info.PushAlarmState.VideoBlackAlarm ? Application.Current.Resources["MsgVideoBlack"].ToString() : "";
                            txt += info.PushAlarmState.VideoMissAlarm ? Application.Current.Resources["MsgVideoLost"].ToString() : "";
                            int index = txt.LastIndexOf(",");
                            if (index == -1)
                            {
                                if (ip == PublicSet.cur_device?.BoxIP)
                                {
                                    msg_svm.TxtMsg = string.Empty;
                                    msg_svm.AlarmState = 0;
                                }
                                continue;
                            }
                            txt = txt.Remove(index, 1);
                            SQLiteDBHelper.Execute("insert into AlarmInfo (ISID,DevIp,AlarmTime,AlarmContent,AlarmType,AlarmState) values (@ISID,@DevIp,@AlarmTime,@AlarmContent,@AlarmType,@AlarmState)",
                              new { ISID = info.ISID, DevIp = ip, AlarmTime = DateTime.Now, AlarmContent = txt, AlarmType = 0, AlarmState = 1 });
                            // Only alarms from the current device's IP reach the status bar;
                            // alarms from other IPs are still stored in the database.
                            if (ip == PublicSet.cur_device?.BoxIP)
                            {
                                msg_svm.TxtMsg = txt;
                                msg_svm.AlarmState = 1;
                            }
                        }
                    }
                    else
                    {
                        // Later lists are compared entry by entry, by ISID, with the stored
                        // baseline. After handling, the stored entry is replaced by the new one,
                        // so the next push is compared with the latest flags.
                        var boxalarms = PublicSet.Dic_CurSysBox_AlarmInfo[ip];
                        foreach (var info in infos)
                        {
                            var txt_head = Application.Current.Resources["MsgSignal"].ToString() + info.ISID + ": ";
                            string sql = "insert into AlarmInfo (ISID,DevIp,AlarmTime,AlarmContent,AlarmType,AlarmState) values (@ISID,@DevIp,@AlarmTime,@AlarmContent,@AlarmType,@AlarmState)";
                            var recore = boxalarms.FirstOrDefault((s) => s.ISID == info.ISID);
                            // A source not yet in the baseline is added to it and stored as raised
                            // only if one of its flags is set. The continue skips the replace
                            // step, since the entry was just added.
                            if (recore == null)
                            {
                                boxalarms.Add(info);
                                if (info.PushAlarmState.AudioMissAlarm || info.PushAlarmState.VideoBlackAlarm || info.PushAlarmState.VideoMissAlarm)
                                {
                                    txt_head += info.PushAlarmState.AudioMissAlarm ? Application.Current.Resources["MsgAudioLost"].ToString() : "";
                                    txt_head+= info.PushAlarmState.VideoBlackAlarm ? Application.Current.Resources["MsgVideoBlack"].ToString() : "";
                                    txt_head+= info.PushAlarmState.VideoMissAlarm ? Application.Current.Resources["MsgVideoLost"].ToString() : "";
                                    var index_l = txt_head.LastIndexOf(",");
                                    if (index_l != -1)
                                    {
                                        txt_head = txt_head.Remove(index_l, 1);
                                    }
                                    SQLiteDBHelper.Execute(sql, new {ISID = info.ISID, DevIp = ip, AlarmTime = DateTime.Now, AlarmContent = txt_head, AlarmType = 0, AlarmState = 1});
                                    if (ip == PublicSet.cur_device?.BoxIP)
                                    {
                                        msg_svm.TxtMsg = txt_head;
                                        msg_svm.AlarmState = 1;
                                    }
                                }
                                continue;
                            }
                            // Unchanged flags write nothing. When flags differ, at most one
                            // recovery message is chosen, tested in this order: black and audio
                            // both cleared, lost video and audio both cleared, lost video cleared,
                            // audio cleared, black cleared. For example, VideoMiss and AudioMiss
                            // both going from set to cleared picks MsgRecoverVideoAndAudioLost and
                            // stores it with state 0.
                            if (recore.PushAlarmState.VideoBlackAlarm != info.PushAlarmState.VideoBlackAlarm ||
                                recore.PushAlarmState.VideoMissAlarm != info.PushAlarmState.VideoMissAlarm ||
                                recore.PushAlarmState.AudioMissAlarm != info.PushAlarmState.AudioMissAlarm)
                            {
                                if (recore.PushAlarmState.VideoBlackAlarm && !info.PushAlarmState.VideoBlackAlarm &&
                                    recore.PushAlarmState.AudioMissAlarm && !info.PushAlarmState.AudioMissAlarm)
                                {
                                    txt_head += Application.Current.Resources["MsgRecoverVideoBlackAndAudioLost"].ToString();
                                    SQLiteDBHelper.Execute(sql, new { ISID = info.ISID, DevIp = ip, AlarmTime = DateTime.Now, AlarmContent = txt_head, AlarmType = 0, AlarmState = 0 });
                                    if (ip == PublicSet.cur_device?.BoxIP)
                                    {
                                        msg_svm.TxtMsg = txt_head;
                                        msg_svm.AlarmState = 0;
                                    }
                                }
                                else if (recore.PushAlarmState.VideoMissAlarm && !info.PushAlarmState.VideoMissAlarm &&
                                         recore.PushAlarmState.AudioMissAlarm && !info.PushAlarmState.AudioMissAlarm)
                                {
                                    txt_head += Application.Current.Resources["MsgRecoverVideoAndAudioLost"].ToString();
                                    SQLiteDBHelper.Execute(sql, new { ISID = info.ISID, DevIp = ip, AlarmTime = DateTime.Now, AlarmContent = txt_head, AlarmType = 0, AlarmState = 0 });
                                    if (ip == PublicSet.cur_device?.BoxIP)
                                    {
                                        msg_svm.TxtMsg = txt_head;
                                        msg_svm.AlarmState = 0;
                                    }
                                }
                                else if (recore.PushAlarmState.VideoMissAlarm && !info.PushAlarmState.VideoMissAlarm)
                                {
                                    txt_head += Application.Current.Resources["MsgRecoverVideoLost"].ToString();
                                    SQLiteDBHelper.Execute(sql, new { ISID = info.ISID, DevIp = ip, AlarmTime = DateTime.Now, AlarmContent = txt_head, AlarmType = 0, AlarmState = 0 });
                                    if (ip == PublicSet.cur_device?.BoxIP)
                                    {
                                        msg_svm.TxtMsg = txt_head;
                                        msg_svm.AlarmState = 0;
                                    }
                                }
                                else if (recore.PushAlarmState.AudioMissAlarm && !info.PushAlarmState.AudioMissAlarm)
                                {
                                    txt_head += Application.Current.Resources["MsgRecoverAudioLost"].ToString();
                                    SQLiteDBHelper.Execute(sql, new { ISID = info.ISID, DevIp = ip, AlarmTime = DateTime.Now, AlarmContent = txt_head, AlarmType = 0, AlarmState = 0 });
                                    if (ip == PublicSet.cur_device?.BoxIP)
                                    {
                                        msg_svm.TxtMsg = txt_head;
                                        msg_svm.AlarmState = 0;
                                    }
                                }
                                else if (recore.PushAlarmState.VideoBlackAlarm && !info.PushAlarmState.VideoBlackAlarm)
                                {
                                    txt_head += Application.Current.Resources["MsgRecoverVideoBlack"].ToString();
                                    SQLiteDBHelper.Execute(sql, new { ISID = info.ISID, DevIp = ip, AlarmTime = DateTime.Now, AlarmContent = txt_head, AlarmType = 0, AlarmState = 0 });
                                    if (ip == PublicSet.cur_device?.BoxIP)
                                    {
                                        msg_svm.TxtMsg = txt_head;
                                        msg_svm.AlarmState = 0;
                                    }
                                }
                                // Flags still raised are appended to txt_head, which may already
                                // hold recovery text, so the state 1 row can contain both. For
                                // example, audio recovering while video black stays set gives the
                                // audio recovery text followed by the video-black text.
                                if (info.PushAlarmState.AudioMissAlarm || info.PushAlarmState.VideoBlackAlarm || info.PushAlarmState.VideoMissAlarm)
                                {
                                    txt_head += info.PushAlarmState.AudioMissAlarm ? Application.Current.Resources["MsgAudioLost"].ToString() : "";
                                    txt_head += info.PushAlarmState.VideoBlackAlarm ? Application.Current.Resources["MsgVideoBlack"].ToString() : "";
                                    txt_head += info.PushAlarmState.VideoMissAlarm ? Application.Current.Resources["MsgVideoLost"].ToString() : "";
                                    var index_l = txt_head.LastIndexOf(",");
                                    if (index_l != -1)
                                    {
                                        txt_head = txt_head.Remove(index_l, 1);
                                    }
                                    SQLiteDBHelper.Execute(sql, new { ISID = info.ISID, DevIp = ip, AlarmTime = DateTime.Now, AlarmContent = txt_head, AlarmType = 0, AlarmState = 1 });
                                    if (ip == PublicSet.cur_device?.BoxIP)
                                    {
                                        msg_svm.TxtMsg = txt_head;
                                        msg_svm.AlarmState = 1;
                                    }
                                } 
                            }
                            // Remove and then Add replace the baseline record. This also runs when
                            // the flags were equal, so the record always becomes the latest
                            // object.
                            boxalarms.Remove(recore);
                            boxalarms.Add(info);
                        }
                    }
                    // After any alarm list, the preview's window alarm state is reset through the
                    // UI dispatcher.
                    DispatcherHelper.UIDispatcher.Invoke(() =>
                    {
                        var vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                        //重置预览控件报警状态
                        vm.ChangeWinAlarmState(null);
                    });
                }
                else
                {
                    // Fan readings are applied only for the current device's IP. FanID 0, 1 and 2
                    // map to the three fan strings; FansState 0 shows the normal text and any
                    // other value the abnormal text. Other FanIDs are ignored.
                    if (push_info is List<PushFanInfo> fanInfos)
                    {
                        if (ip == PublicSet.cur_device.BoxIP)
                        {
                            foreach (var info in fanInfos)
                            {
                                switch (info.FanID)
                                {
                                    case 0:
                                        firmware_vm.Fan1StateStr = info.FansState == 0 ? Application.Current.Resources["MsgNormal"].ToString() : Application.Current.Resources["MsgAbnormal"].ToString();
                                        break;
                                    case 1:
                                        firmware_vm.Fan2StateStr = info.FansState == 0 ? Application.Current.Resources["MsgNormal"].ToString() : Application.Current.Resources["MsgAbnormal"].ToString();
                                        break;
                                    case 2:
                                        firmware_vm.Fan3StateStr = info.FansState == 0 ? Application.Current.Resources["MsgNormal"].ToString() : Application.Current.Resources["MsgAbnormal"].ToString();
                                        break;
                                }

                            }
                        }
                    }
                    else if (push_info is PushBoxTemperature boxTemp)
                    {
                        // The value is divided by ten for display, so a BoxT of 253 shows as
                        // 25.3℃.
                        if (ip == PublicSet.cur_device.BoxIP)
                        {
                            firmware_vm.BoxT = $"{(double) boxTemp.BoxT / 10}℃";
                        }
                    }
                    else if (push_info is DateTime ds)
                    {
                        // The device clock is moved forward by the time elapsed since ReqSyscTime,
                        // and DifferentialTime is local time minus that result, in milliseconds.
                        // Example: request at T, device reports T+5 s, push handled at T+0.2 s;
                        // box_t becomes T+5.2 s and DifferentialTime is -5000. Both values are
                        // stored only when the IP has a cache entry.
                        var box_t = ds;
                         var locat_now = DateTime.Now;
                        box_t = box_t.AddMilliseconds((locat_now - ReqSyscTime).TotalMilliseconds);
                        var value = (locat_now - box_t).TotalMilliseconds;
                        if ( PublicSet.Dic_SysBoxCache.ContainsKey(ip))
                        {
                            var sysBox = PublicSet.GetBoxInfoCache(ip);
                            sysBox.SysConfig.DifferentialTime = value;
                            sysBox.SysConfig.BoxSysTime = box_t;
                        }
 
                    }
                    else if (push_info is PushStaticUMDInfo umdInfo)
                    {
                        // UMD updates use the current device's cache whatever IP sent them. The
                        // source with the matching ISID is renamed, and the window held by the
                        // property view model gets the new window name and UMD switch.
                        var cur_device = PublicSet.GetBoxInfoCache(PublicSet.cur_device?.BoxIP);
                        if (cur_device != null)
                        {
                            int index = cur_device.ISources.FindIndex(s => s.ISID == umdInfo.umd_is_id);
                            if (index != -1)
                            {
                                cur_device.ISources[index].ISName = umdInfo.umd_sourceName;
                            }
                            var vm = ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
                            var tmepvm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                            if (vm.ISWindow != null)
                            {
                                vm.ISWindow.WinName = umdInfo.umd_winName;
                                vm.ISWindow.UmdSwith = (byte)umdInfo.umd_switch;
                                // The window is cloned, and the clone is assigned after a null, so
                                // the property ends up holding a new object instead of the same
                                // one changed in place.
                                var isWin = vm.ISWindow.Clone();
                                vm.ISWindow = null;
                                vm.ISWindow = isWin;
                            }
                            var mycontrol = tmepvm.CurrentControl;
                            // Only a canvas control is updated. On the UI thread, each window
                            // control whose WinID equals umd_win_id gets the new name, and then
                            // the property panel UI is refreshed.
                            if (mycontrol is MyCanvasControl canvasControl)
                            {
                                DispatcherHelper.UIDispatcher.Invoke(() =>
                                {
                                    foreach (var children in canvasControl.thisCanvas.Children)
                                    {
                                         if (children is MyWindowControl control1 && control1.CurWinInfo.WinID == umdInfo.umd_win_id)
                                        {
                                            control1.CurWinInfo.WinName = umdInfo.umd_winName;
                                        }
                                    }
                                    vm.RefreshWIndowUI(null);
                                });

                            }
                        }
                    }
                }
            }
            else
            {
                MyLog.Logger_Error(ex.Message, LogType.Tcp);
            }
        }
        /// <summary>
        /// Each pass takes at most one queued box, tries to connect it, and then sleeps 2 s. With
        /// three boxes that keep failing in state 2, each one is retried about every 6 s. dic keeps
        /// a per-IP attempt count for the status text for as long as the thread runs.
        /// </summary>
        private void CheckReConnect(object state)
        {
            Dictionary<string, int> dic = new Dictionary<string, int>();
            while (true)
            {
                if (ReConBoxInfo.Count > 0)
                {
                    var msg_svm = ServiceLocator.Current.GetInstance<BottomContentViewModel>();
                    bool sign = ReConBoxInfo.TryDequeue(out BoxInfo box);
                    // A box the user deleted is discarded here. The continue also skips the sleep,
                    // so deleted entries are drained without delay.
                    if (DelBoxInfos.Any(s => s.BoxIP == box.BoxIP))
                    {
                        msg_svm.TxtMsg = string.Empty;
                        continue;
                    }
                    if (sign)
                    {
                        var newKey = string.Empty;
                        try
                        {
                            // The attempt count rises before connecting, so the third try for an
                            // IP shows 3 in the status message.
                            if (!dic.ContainsKey(box.BoxIP))
                            {
                                dic.Add(box.BoxIP, 1);
                            }
                            else
                            {
                                dic[box.BoxIP] = dic[box.BoxIP] + 1;
                            }
                            newKey = ConnectBoxDevice(box);
                        }
                        catch (Exception)
                        {
                            // A failed attempt clears the key and requeues the box only while its
                            // state is still 2; a box whose state changed meanwhile drops out of
                            // retrying. The status bar shows the attempt count while other boxes
                            // remain queued, and is cleared otherwise.
                            box.ConKey = string.Empty;
                            if (box.BoxState == 2)
                            {
                                ReConBoxInfo.Enqueue(box);
                            }
                            if (ReConBoxInfo.Count == 0)
                            {
                                msg_svm.TxtMsg = "";
                            }
                            else
                            {
                                msg_svm.TxtMsg = string.Format(Application.Current.Resources["MsgAlarmShowText"].ToString(), box.BoxIP, dic[box.BoxIP]);
                            }
                        }
                        // newKey stays empty when ConnectBoxDevice threw, so this block runs only
                        // after a successful connect. The box becomes state 1, the file is
                        // rewritten and the cache is rebuilt. A failure here is logged, and the
                        // box is not requeued.
                        if (newKey != "")
                        {
                            try
                            {
                                box.ConKey = newKey;
                                box.BoxState = 1;
                                CurDevState = PublicSet.cur_device.BoxState;
                                XmlHelper.XmlSerialize(BoxInfoList, StaticFileConfig.SystemConfigPath + "DeviceInfos.xml");
                                InitOnlineDeviceData(box);
                                msg_svm.TxtMsg = "";
                                // Views refresh when the current device is marked selected, which
                                // need not be the box just reconnected. Instances are fetched on a
                                // task, and the refresh itself runs back on the UI dispatcher.
                                if (PublicSet.cur_device.IsSelected)
                                {
                                    DispatcherHelper.UIDispatcher.Invoke((() =>
                                    {
                                        Task.Run(() =>
                                        {
                                            var is_vm = ServiceLocator.Current.GetInstance<InputConfViewModel>();
                                            var sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                                            var treelist_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                                            var tempcontent_vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                                            var tempapply_vm = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                                            var audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
                                            DispatcherHelper.UIDispatcher.Invoke(() =>
                                            {
                                                is_vm.Refresh();
                                                treelist_vm.Refresh();
                                                tempapply_vm.Refresh();
                                                sys_vm.Refresh();
                                                tempcontent_vm.Refresh(true);
                                                audiooutput_vm.Refresh();
                                            });
                                        });
                                    }));
                                }
                            }
                            catch (Exception ex)
                            {
                                MyLog.Logger_Error(ex, LogType.Tcp);
                            }
                        }

                    }

                }
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Toggles the current device's connection on a worker task while a modal loading window
        /// blocks the UI. When the task finishes, it closes that window through the dispatcher,
        /// which lets ShowDialog return. Nothing happens without a current device.
        /// </summary>
        private void BtnConnectCommandExcute()
        {
            if (PublicSet.cur_device == null)
            {
                return;
            }
            var loading = new WinLoading(false);
            loading.Owner = Application.Current.MainWindow;
            Task.Run(() =>
            {
                switch (PublicSet.cur_device.BoxState)
                {
                    // State 0 connects. BoxState is set to 1 before OnlineTempletesWins because
                    // that method acts only on state 1 boxes. If ConnectBoxDevice throws, the
                    // state stays 0; if a later step throws, the new state and key remain and the
                    // error is shown.
                    case 0:
                        {
                            try
                            {
                                var newKey = ConnectBoxDevice(PublicSet.cur_device);
                                PublicSet.cur_device.BoxState = 1;
                                CurDevState = PublicSet.cur_device.BoxState;
                                PublicSet.cur_device.ConKey = newKey;
                                // 离线时编辑的自定义模板先询问是否下发，再由设备的数据替换缓存
                                OnlineTempletesWins(PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP));
                                InitOnlineDeviceData(PublicSet.cur_device);
                            }
                            catch (Exception ex)
                            {
                                MessageBox.Error(ex.Message);
                            }
                            break;
                        }
                    // States 1 and 2 disconnect. An empty ConKey, as left by a failed reconnect,
                    // just sets state 0; otherwise the state resets only when Aurora_CleanUp
                    // returns true. The four element property panels are reset either way.
                    case 1:
                    case 2:
                        {
                            if (PublicSet.cur_device.ConKey == "")
                            {
                                PublicSet.cur_device.BoxState = 0;
                                CurDevState = PublicSet.cur_device.BoxState;
                            }
                            else if (AuroraSDK.Aurora_CleanUp(PublicSet.cur_device.ConKey))
                            {
                                PublicSet.cur_device.BoxState = 0;
                                CurDevState = PublicSet.cur_device.BoxState;
                                PublicSet.cur_device.ConKey = string.Empty;
                            }
                            var winProperty_vm = ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
                            var analogProperty_vm = ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
                            var digtalProperty_vm = ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
                            var cdownProperty_vm = ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
                            winProperty_vm.Init();
                            analogProperty_vm.Init();
                            digtalProperty_vm.Init();
                            cdownProperty_vm.Init();
                            break;
                        }
                }
                // Views refresh, the list file is written and the loading window closes for every
                // state, including after a failed connect.
                DispatcherHelper.UIDispatcher.Invoke(() =>
                {
                    Task.Run(() =>
                    {
                        var is_vm = ServiceLocator.Current.GetInstance<InputConfViewModel>();
                        var sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                        var treelist_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                        var tempcontent_vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                        var tempapply_vm = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                        var audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
                        DispatcherHelper.UIDispatcher.Invoke(() =>
                        {
                            is_vm.Refresh();
                            treelist_vm.Refresh();
                            tempapply_vm.Refresh();
                            sys_vm.Refresh();
                            tempcontent_vm.Refresh(true);
                            audiooutput_vm.Refresh();
                        });
                    });
                    XmlHelper.XmlSerialize(BoxInfoList, StaticFileConfig.SystemConfigPath + "DeviceInfos.xml");
                    loading.Close();
                });
            });
            loading.ShowDialog();
        }

        /// <summary>
        /// Switches the current device to the radio button's box; clicking the current box does
        /// nothing. If the user refuses to discard offline-edited elements of the box being left,
        /// the switch is cancelled and both radio states are restored.
        /// </summary>
        private void RbSwitchCommandExcute(RadioButton rb)
        {
            if (rb.DataContext is BoxInfo box)
            {
                if (PublicSet.cur_device != null)
                {
                    if (box.BoxIP == PublicSet.cur_device.BoxIP)
                    {
                        return;
                    }
                    var cur_boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                    if (!ClearTempletesWins(cur_boxInfoCache))
                    {
                        PublicSet.cur_device.IsSelected = true;
                        box.IsSelected = false;
                        return;
                    }
                }
                // The new box's cache gets TempleteLock set. For a state 1 box, the clock, fans
                // and temperature are requested, with ReqSyscTime stamped right after the clock
                // request, which the DateTime push handler needs for its offset. Other states get
                // blank readings.
                CurDevState = box.BoxState;
                PublicSet.cur_device = box;
                PublicSet.GetBoxInfoCache(box.BoxIP).TempleteLock = true;
                if (box.BoxState == 1)
                {
                    AuroraSDK.GetSystemTime(PublicSet.cur_device.ConKey);
                    ReqSyscTime = DateTime.Now;
                    AuroraSDK.GetFanInfos(PublicSet.cur_device.ConKey);
                    AuroraSDK.GetBoxTemperature(PublicSet.cur_device.ConKey);
                }
                else
                {
                    var firmware_vm = ServiceLocator.Current.GetInstance<FirmwareUpgradeViewModel>();
                    firmware_vm.BoxT = string.Empty;
                    firmware_vm.Fan1StateStr = string.Empty;
                    firmware_vm.Fan2StateStr = string.Empty;
                    firmware_vm.Fan3StateStr = string.Empty;
                }
                // The selection is persisted first. Then the dependent views refresh on the UI
                // dispatcher while the modal loading window is shown, and the same dispatcher call
                // closes the window once refreshing ends.
                XmlHelper.XmlSerialize(BoxInfoList, StaticFileConfig.SystemConfigPath + "DeviceInfos.xml");
                var win = new WinLoading(false);
                win.Owner = Application.Current.MainWindow;
                Task.Run(() =>
                {
                    var is_vm = ServiceLocator.Current.GetInstance<InputConfViewModel>();
                    var sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                    var treelist_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                    var tempcontent_vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                    var tempapply_vm = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                    var audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();
                    DispatcherHelper.UIDispatcher.Invoke(() =>
                    {
                        is_vm.Refresh();
                        treelist_vm.Refresh();
                        tempapply_vm.Refresh();
                        sys_vm.Refresh();
                        tempcontent_vm.Refresh(true);
                        audiooutput_vm.Refresh();
                        win.Close();
                    });
                });
                win.ShowDialog();
            }
        }

        private void BtnAboutCommandExcute()
        {
            var win = new AboutView();
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            win.ShowDialog();
        }

        private void BtnUpdatePwdCommandExcute()
        {
            var win = new ChangedPassView();
            win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            win.ShowDialog();
        }

        /// <summary>
        /// Loads saved boxes from DeviceInfos.xml. Reading and connecting run on a task while a
        /// modal loading window keeps the constructor waiting. When the file is missing, the list
        /// stays empty and no window is shown.
        /// </summary>
        private void InitLocalData()
        {
            string path = StaticFileConfig.SystemConfigPath + "DeviceInfos.xml";
            var winLoading = new WinLoading(false);
            winLoading.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            if (System.IO.File.Exists(path))
            {
                Task.Run(() =>
                {
                    var boxs = XmlHelper.XmlDeSerialize<List<BoxInfo>>(path);
                    // Boxes are sorted by BoxOrderIndex before being added, so the list follows
                    // their saved order indexes. Each is added through the UI dispatcher instead
                    // of directly from this task.
                    boxs.Sort((x, y) => x.BoxOrderIndex.CompareTo(y.BoxOrderIndex));
                    foreach (var box in boxs)
                    {
                        DispatcherHelper.UIDispatcher.Invoke(() =>
                        {
                            BoxInfoList.Add(box);
                        });
                        // Saved state 0 builds offline data. State 1 reconnects; on failure it is
                        // downgraded to state 2 with offline data, queued for CheckReConnect
                        // unless its IP is already queued, and the error is shown. State 2 builds
                        // offline data and is queued the same way.
                        switch (box.BoxState)
                        {
                            case 0:
                                InitOfflineBoxData(box);
                                break;
                            case 1:
                                try
                                {
                                    var newKey = ConnectBoxDevice(box);
                                    box.ConKey = newKey;
                                    box.BoxState = 1;
                                    InitOnlineDeviceData(box);
                                }
                                catch (Exception ex)
                                {
                                    box.BoxState = 2;
                                    box.ConKey = string.Empty;
                                    InitOfflineBoxData(box);
                                    if (ReConBoxInfo.FirstOrDefault(s => s.BoxIP == box.BoxIP) == null)
                                    {
                                        ReConBoxInfo.Enqueue(box);
                                    }
                                    MessageBox.Error(ex.Message);
                                }
                                break;
                            case 2:
                                InitOfflineBoxData(box);
                                if (ReConBoxInfo.FirstOrDefault(s => s.BoxIP == box.BoxIP) == null)
                                {
                                    ReConBoxInfo.Enqueue(box);
                                }
                                break;
                        }
                        // A box saved as selected becomes the current device; if several are
                        // marked, the last one in order wins.
                        if (box.IsSelected)
                        {
                            PublicSet.cur_device = box;
                            CurDevState = PublicSet.cur_device.BoxState;
                        }
                    }
                    DispatcherHelper.UIDispatcher.Invoke(() =>
                    {
                        winLoading.Close();
                    });
                });
                winLoading.ShowDialog();
            }
        }

        /// <summary>
        /// Builds or refreshes the box's cache from the device over its ConKey. Failures of
        /// sources, templates, current template, language type, canvas, audio settings or box info
        /// throw after logging and leave an existing cache partly updated. Other failures only show
        /// an error and continue. Every caller in this class catches the exceptions.
        /// </summary>
        public void InitOnlineDeviceData(BoxInfo box)
        {
            SysBoxInfoCache sysconfig;
            if (PublicSet.Dic_SysBoxCache.ContainsKey(box.BoxIP))
            {
                sysconfig = PublicSet.Dic_SysBoxCache[box.BoxIP];
            }
            else
            {
                sysconfig = new SysBoxInfoCache();
            }
            sysconfig.TemplateInfoChanhed = false;
            var msg = AuroraSDK.GetSourceInfo(box.ConKey);
            if (msg.Sign)
            {
                var list = msg.Data as List<InputSource>;
                // Sources are sorted by ISID and templates by TempleteID, so list positions follow
                // the ids.
                list.Sort((x, y) => x.ISID.CompareTo(y.ISID));
                sysconfig.ISources = list;
            }
            else
            {
                MyLog.Logger_Error(msg.ErrorMsg, LogType.Tcp);
                throw new Exception(msg.ErrorMsg);
            }
            var msg1 = AuroraSDK.GetTempletes(box.ConKey, 0);
            if (msg1.Sign)
            {
                var list = msg1.Data as List<Templete>;
                foreach (var temp in list)
                {
                    // Each template's preview snapshot is requested; arr[1] holds the image bytes
                    // as a List<byte>. A failed snapshot is logged and shown, leaves that
                    // template's ImgBytes unchanged, and the loop continues.
                    var msg_snap = AuroraSDK.GetTempleteSnap(box.ConKey, 0, temp.TempleteID);
                    if (msg_snap.Sign)
                    {
                        var arr = msg_snap.Data as object[];
                        temp.ImgBytes = (arr[1] as List<byte>)?.ToArray();
                    }
                    else
                    {
                        MyLog.Logger_Error($"error code:{msg_snap.ErrorMsg} id:{temp.TempleteID}", LogType.Tcp);
                        MessageBox.Error(msg_snap.ErrorMsg);
                    }
                }
                list.Sort((x, y) => x.TempleteID.CompareTo(y.TempleteID));
                sysconfig.Templetes = list;
            }
            else
            {
                MyLog.Logger_Error(msg1.ErrorMsg, LogType.Tcp);
                throw new Exception(msg1.ErrorMsg);
            }
            var msg2 = AuroraSDK.GetCurTemplete(box.ConKey, 0);
            if (msg2.Sign)
            {
                // A current-template id of 255 is not looked up; a placeholder Templete with id
                // 255 is stored instead, as on failure just before throwing. Other ids go through
                // Find, which yields null when no template matches.
                var temp_id = (byte)msg2.Data;
                if (temp_id != 255)
                {
                    sysconfig.CurTemplete = sysconfig.Templetes.Find((s) => s.TempleteID == temp_id);
                }
                else
                {
                    sysconfig.CurTemplete = new Templete() { TempleteID = 255 };
                }
            }
            else
            {
                MyLog.Logger_Error(msg2.ErrorMsg, LogType.Tcp);
                sysconfig.CurTemplete = new Templete() { TempleteID = 255 };
                throw new Exception(msg2.ErrorMsg);
            }
            var msgAudio_HPD = AuroraSDK.GetAudio_HPD(box.ConKey);
            if (msgAudio_HPD.Sign)
            {
                sysconfig.SysConfig.Audio_HPD = (bool)msgAudio_HPD.Data;
            }
            else
            {
                MessageBox.Error(msgAudio_HPD.ErrorMsg);
            }
            var msg3 = AuroraSDK.GetSystemLanguage(box.ConKey);
			//设置语言类型
            if (msg3.Sign)
            {
                sysconfig.SysConfig.languageType = (LanguageType)(byte) msg3.Data;
            }
            else
            {
                MyLog.Logger_Error(msg3.ErrorMsg, LogType.Tcp);
                throw new Exception(msg3.ErrorMsg);
            }
 			//读取系统语言
            var msgLanCount = AuroraSDK.GetLanguageCount(box.ConKey);
            if (msgLanCount.Sign)
            {
                if (Convert.ToByte(msgLanCount.Data) > 0)//获取语言个数，大于0，说明设备有多语言
                {
                    sysconfig.SysConfig.MultiLang = true;
                    // GetLangDicFile is called with id 2. arr[0] is the file name and arr[1] its
                    // bytes, which are saved under the box's IP. The name up to its first dot
                    // becomes CustomLanguageName, so "abc.xaml" gives "abc".
                    byte langId = 2;
                    var msgLang = AuroraSDK.GetLangDicFile(box.ConKey, langId);
                   if (msgLang.Sign)
                    {
                        var arr = msgLang.Data as object[];
                        var dicName = arr[0].ToString();
                        XmlRWUtil.SaveLanguageDic((arr[1] as List<byte>)?.ToArray(), dicName, box.BoxIP);
                        var array = dicName.Split('.');
                        sysconfig.SysConfig.CustomLanguageName = array[0];
                    }
                   else
                    {
                        MyLog.Logger_Error(msgLang.ErrorMsg, LogType.Tcp);
                        MessageBox.Error(msgLang.ErrorMsg);
                    }

                }
                else
                {
                    XmlRWUtil.DelectLanguageDic(box.BoxIP);//删除自身语言包
                }
            }
            else
            {
                MyLog.Logger_Error(msgLanCount.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msgLanCount.ErrorMsg);
            }
            var msg4 = AuroraSDK.GetSystemDataFormat(box.ConKey);
			//获取系统日期
            if (msg4.Sign)
            {
                sysconfig.SysConfig.dateFormat = (DateFormat)(byte) msg4.Data;
            }
            else
            {
                MyLog.Logger_Error(msg4.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msg4.ErrorMsg);
            }
            // ReqSyscTime is stamped right after the clock request, matching the stamp the
            // DateTime push handler uses. Here the reply is only checked for failure.
            var msg_SysTime = AuroraSDK.GetSystemTime(box.ConKey);
            ReqSyscTime = DateTime.Now;
            if (!msg_SysTime.Sign)
            {
                MyLog.Logger_Error(msg_SysTime.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msg_SysTime.ErrorMsg);
            }
            // For the temperature, fan and first-alarm-state requests, only success is checked
            // here; their data is not read in this method.
            var msg_boxtMsg = AuroraSDK.GetBoxTemperature(box.ConKey);
            if (!msg_boxtMsg.Sign)
            {
                MyLog.Logger_Error(msg_boxtMsg.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msg_boxtMsg.ErrorMsg);
            }
            var msg_fan = AuroraSDK.GetFanInfos(box.ConKey);
            if (!msg_fan.Sign)
            {
                MyLog.Logger_Error(msg_fan.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msg_fan.ErrorMsg);
            }
            var msg_btmFanMsg = AuroraSDK.GetFristAlarmState(box.ConKey);
            if (!msg_btmFanMsg.Sign)
            {
                MyLog.Logger_Error(msg_btmFanMsg.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msg_btmFanMsg.ErrorMsg);
            }
            var msg_tsl = AuroraSDK.GetTSLInfo(box.ConKey);//初始化TSL信息
            if (msg_tsl.Sign)
            {
                sysconfig.SysConfig.tsl = (TSL)msg_tsl.Data;
            }
            else
            {
                MyLog.Logger_Error(msg_tsl.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msg_tsl.ErrorMsg);
            }
            var msg_AlarmG = AuroraSDK.GetAlarmRate(box.ConKey);
            if (msg_AlarmG.Sign)
            {
                sysconfig.SysConfig.AlarmGlitter = (byte)msg_AlarmG.Data;
            }
            else
            {
                MyLog.Logger_Error(msg_AlarmG.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msg_AlarmG.ErrorMsg);
            }
            var msg_wcg = AuroraSDK.GetWCGInfo(box.ConKey);
            if (msg_wcg.Sign)
            {
                sysconfig.SysConfig.wcg = (WCG)msg_wcg.Data;
            }
            else
            {
                MyLog.Logger_Error(msg_wcg.ErrorMsg, LogType.Tcp);
                MessageBox.Error(msg_wcg.ErrorMsg);
            }
            // The canvas of output 0 is stored. Its ScreenClounm later decides which preset file
            // InitPresetTemplete loads.
            var msg_canvas = AuroraSDK.GetVideoOutInfo(box.ConKey, 0);
            if (msg_canvas.Sign)
            {
                sysconfig.SysConfig.canvasInfo = (CanvasInfo)msg_canvas.Data;
            }
            else
            {
                MyLog.Logger_Error(msg_canvas.ErrorMsg, LogType.Tcp);
                throw new Exception(msg_canvas.ErrorMsg);
            }
            var msg_audioset = AuroraSDK.GetAudioInfoService(box.ConKey);
            if (msg_audioset.Sign)
            {
                sysconfig.SysConfig.audioOutSetting = (AudioOutSetting)msg_audioset.Data;
            }
            else
            {
                MyLog.Logger_Error(msg_audioset.ErrorMsg, LogType.Tcp);
                throw new Exception(msg_audioset.ErrorMsg);
            }
            var msg_box = AuroraSDK.GetBoxInfo(box.ConKey);
            if (msg_box.Sign)
            {
                // The device's own network settings, name, type and versions overwrite the
                // BoxInfo, and ShowFirmwareVersion copies FirmwareVersion. The same object is then
                // stored as both SysConfig.box and boxInfo.
                var setting_box = (BoxInfo)msg_box.Data;
                box.BoxIP = setting_box.BoxIP;
                box.BoxGateway = setting_box.BoxGateway;
                box.BoxMask = setting_box.BoxMask;
                box.BoxName = setting_box.BoxName;
                box.BoxType = setting_box.BoxType;
                box.FirmwareVersion = setting_box.FirmwareVersion;
                box.ShowFirmwareVersion = setting_box.FirmwareVersion;
                box.ProtocalVersion = setting_box.ProtocalVersion;
                box.FPGAVersion = setting_box.FPGAVersion;
                box.KernelVersion = setting_box.KernelVersion;
                box.QtVersion = setting_box.QtVersion;
                sysconfig.SysConfig.box = box;
                sysconfig.boxInfo = box;
            }
            else
            {
                MyLog.Logger_Error(msg_box.ErrorMsg, LogType.Tcp);
                throw new Exception(msg_box.ErrorMsg);
            }
            // The cache is added only when box.BoxIP, which now comes from the device, has no
            // entry yet.
            if (!PublicSet.Dic_SysBoxCache.ContainsKey(box.BoxIP))
            {
                PublicSet.Dic_SysBoxCache.Add(box.BoxIP, sysconfig);
            }
            // InitPresetTemplete with IsCleanWins true replaces the element lists with preset ones
            // whenever it loads presets. GetTemplateElements must therefore run after it, or the
            // device's elements would be overwritten.
            InitPresetTemplete(sysconfig, true, false);
            GetTemplateElements(sysconfig);
        }
        /// <summary>
        /// For each template of type 1, fetches its windows and analog, digital and countdown
        /// clocks and appends them to the cache's lists. The first failed request shows an error
        /// and ends the whole method, keeping whatever was appended before.
        /// </summary>
        void GetTemplateElements(SysBoxInfoCache cur_dev_cache)
        {
            for (int i = 0; i < cur_dev_cache.Templetes.Count; i++)
            {
                if (cur_dev_cache.Templetes[i].TempleteType == 1)
                {
                    var msg5 = AuroraSDK.GetTempleteWindows(cur_dev_cache.boxInfo.ConKey, 0, cur_dev_cache.Templetes[i].TempleteID);
                    if (msg5.Sign)
                    {
                        cur_dev_cache.Off_AllIsWins.AddRange((List<ISWindow>)msg5.Data);
                    }
                    else
                    {
                        MessageBox.Error(msg5.ErrorMsg);
                        return;
                    }
                    var msg6 = AuroraSDK.GetTempleteAnalogClocks(cur_dev_cache.boxInfo.ConKey, 0, cur_dev_cache.Templetes[i].TempleteID);
                    if (msg6.Sign)
                    {
                        cur_dev_cache.off_AllAnalogClocks.AddRange((List<AnaLogClock>)msg6.Data);
                    }
                    else
                    {
                        MessageBox.Error(msg6.ErrorMsg);
                        return;
                    }
                    var msg7 = AuroraSDK.GetTempleteDigtalClocks(cur_dev_cache.boxInfo.ConKey, 0, cur_dev_cache.Templetes[i].TempleteID);
                    if (msg7.Sign)
                    {
                        cur_dev_cache.off_AllDigtalClocks.AddRange((List<DigtalClock>)msg7.Data);
                    }
                    else
                    {
                        MessageBox.Error(msg7.ErrorMsg);
                        return;
                    }
                    var msg8 = AuroraSDK.GetTempleteCountdownClocks(cur_dev_cache.boxInfo.ConKey, 0, cur_dev_cache.Templetes[i].TempleteID);
                    if (msg8.Sign)
                    {
                        cur_dev_cache.off_CoundDownCKocks.AddRange((List<CountdownClock>)msg8.Data);
                    }
                    else
                    {
                        MessageBox.Error(msg8.ErrorMsg);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Opens a connection to the box's IP and port. The returned string is the connection key
        /// used by later SDK calls; push and socket-error services are registered for it before it
        /// is returned. A failed start throws with the SDK's error text, so the caller gets no key.
        /// </summary>
        string ConnectBoxDevice(BoxInfo box)
        {
            var msg = AuroraSDK.Aurora_Initiate(box.BoxIP, box.BoxPort);
            if (msg.Sign)
            {
                var str = (string)msg.Data;
                AuroraSDK.Aurora_RegistPushService(str);
                AuroraSDK.Aurora_RegistPushSocketError(str);
                return str;
            }
            throw new Exception(msg.ErrorMsg);
        }

        /// <summary>
        /// Fills the box's cache with defaults for working without a connection: 16 sources with
        /// ids 0 to 15 named Source1 to Source16, and a 3840 by 1080 canvas of two screens in one
        /// row. Existing sources and templates are cleared first, SysConfig is replaced, and then
        /// presets are loaded and the cache is registered if its IP is new.
        /// </summary>
        void InitOfflineBoxData(BoxInfo box)
        {
            SysBoxInfoCache sysconfig;
            if (PublicSet.Dic_SysBoxCache.ContainsKey(box.BoxIP))
            {
                sysconfig = PublicSet.Dic_SysBoxCache[box.BoxIP];
            }
            else
            {
                sysconfig = new SysBoxInfoCache();
            }
            sysconfig.boxInfo = box;
            sysconfig.ISources.Clear();
            sysconfig.Templetes.Clear();
            for (var i = 0; i < 16; i++)
            {
                var source = new InputSource
                {
                    ISID = (byte)i,
                    ISName = $"Source{i + 1}",
                    Audiochannel = new AudioChannel { CH1_2 = true, CH3_4 = false },
                    Blackthreshold = 50,
                    ISAlarmState = new ISAlarmState
                    {
                        AudioMissAlarm = false,
                        VideoBlackAlarm = false,
                        VideoMissAlarm = false
                    },
                    ISAlarmSwitchState =
                    new ISAlarmSwitchState { VideoMissAlarm = true, VideoBlackAlarm = true, AudioMissAlarm = true },
                     SD169 = 1,
                    SourceGroupa = (SourceGroup)0,
                    UMDID =0,
                    uMDType = (UMDType)0
                };
                sysconfig.ISources.Add(source);
            }
            // The language comes from the Language table's single record; when QuerySingle returns
            // null, the default 1 is kept.
            int language = 1;
            var languageRecord = SQLiteDBHelper.QuerySingle<RENVATEC.Aurora.DAL.DataModel.Language>("select * from Language");//判断原来的语言
            if (languageRecord != null)
            {
                language = languageRecord.LangKind;
            }
                // ScreenClounm 2 here makes InitPresetTemplete load the 1080 preset file for
                // offline boxes.
                sysconfig.SysConfig = new SystemConfig
                {
                    languageType = (LanguageType)language,
                    AlarmGlitter = 1,
                    box = box,
                    BoxSysTime = DateTime.Now,
                    canvasInfo = new CanvasInfo
                    {
                        CanvasHeight = 1080,
                        CanvasID = 0,
                        CanvasName = "Aurora",
                        CanvasWidth = 3840,
                        ScreenClounm = 2,
                        ScreenCount = 2,
                        ScreenRow = 1,
                        ScreenInfos = new List<ScreenInfo>
                        {
                            new ScreenInfo
                            {
                                CanvasID = 0,
                                OutputMode = (OutputMode)1,
                                OutputResolution = Resolution.Defines[3],
                                ScreenID = 1
                            },
                            new ScreenInfo
                            {
                                CanvasID = 0,
                                OutputMode = (OutputMode)1,
                                OutputResolution = Resolution.Defines[3],
                                ScreenID = 2
                            }
                        }
                    }
                };
            InitPresetTemplete(sysconfig, true, false);
            if (!PublicSet.Dic_SysBoxCache.ContainsKey(box.BoxIP))
            {
                PublicSet.Dic_SysBoxCache.Add(box.BoxIP, sysconfig);
            }
        }

        /// <summary>
        /// The next order index is one above the highest existing one, so indexes 1, 4 and 2 give
        /// 5; an empty list gives 1.
        /// </summary>
        int GetOrderIndex()
        {
            if (BoxInfoList.Count > 0)
            {
                var index = BoxInfoList.OrderByDescending(s => s.BoxOrderIndex).ToList()[0].BoxOrderIndex + 1;
                return index;
            }
            return 1;
        }


        /// <summary>
        /// Drops templates of type 1 and every window and clock whose TempleteID is below 16. A
        /// null template list is skipped, but the four element lists must not be null.
        /// </summary>
        void RemoveTemplete(SysBoxInfoCache Device)
        {
            if (Device.Templetes != null)
            {
                Device.Templetes.RemoveAll(s => s.TempleteType == 1);
            }
            Device.Off_AllIsWins.RemoveAll(s => s.TempleteID < 16);
            Device.off_AllAnalogClocks.RemoveAll(s => s.TempleteID < 16);
            Device.off_AllDigtalClocks.RemoveAll(s => s.TempleteID < 16);
            Device.off_CoundDownCKocks.RemoveAll(s => s.TempleteID < 16);
        }

        /// <summary>
        /// Ensures the cache holds the preset (type 0) templates for its canvas. IsCleanPresetTem
        /// true first removes existing presets so they are reloaded. If any preset is still
        /// present, the method changes nothing else.
        /// </summary>
        public void InitPresetTemplete(SysBoxInfoCache SelectDevice, bool IsCleanWins = true, bool IsCleanPresetTem = false)
        {
            Aurora1600_4K aurora1600_4K;
            string path;
            if (IsCleanPresetTem)
            {
                SelectDevice.Templetes.RemoveAll(s => s.TempleteType == 0);
            }
            if (SelectDevice.Templetes.Where(s => s.TempleteType == 0).Count() <= 0)
            {
                path = AppDomain.CurrentDomain.BaseDirectory;
                // Two screen columns pick DefaultTemp-1080.def and any other count picks
                // DefaultTemp-2160.def, both under Resources\presetTemp in the application base
                // directory.
                if (SelectDevice.SysConfig.canvasInfo.ScreenClounm == 2)
                {
                    path += @"Resources\presetTemp\DefaultTemp-1080.def";

                }
                else
                {
                    path += @"Resources\presetTemp\DefaultTemp-2160.def";
                }
                aurora1600_4K = XmlHelper.XmlDeSerialize<Aurora1600_4K>(path);
                if (aurora1600_4K != null)
                {
                    // The conversion and list updates run synchronously on the application
                    // dispatcher, so callers on worker tasks wait until they finish.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        SysBoxInfoCache sbic = XmlRWUtil.GetDeviceSerializeTemps(aurora1600_4K);
                        for (int i = 0; i < sbic.Templetes.Count; i++)
                        {
                            // Loaded templates are marked type 0 and named with the
                            // LayoutPreviewSet resource plus TempleteID minus 15, so template 16
                            // is numbered 1 and template 17 is numbered 2.
                            sbic.Templetes[i].TempleteType = 0;
                            sbic.Templetes[i].TempleteName = Application.Current.Resources["LayoutPreviewSet"].ToString()+(sbic.Templetes[i].TempleteID - 15).ToString();
                        }
                        SelectDevice.Templetes.AddRange(sbic.Templetes);
                        path = AppDomain.CurrentDomain.BaseDirectory + @"Resources\presetTemp\";
                        var imageFiles = XmlRWUtil.GetFilesImaged(path);

                        // Preview images are matched by file name: a preset with id 16 takes
                        // 1080-16.jpg on a two-column canvas and 2160-16.jpg otherwise. For each
                        // file, only the first matching preset receives the bytes.
                        for (int i = imageFiles.Count - 1; i >= 0; i--)
                        {
                            if (SelectDevice.SysConfig.canvasInfo.ScreenClounm == 2)
                            {
                                for (int j = 0; j < SelectDevice.Templetes.Count; j++)
                                {
                                    if (SelectDevice.Templetes[j].TempleteType == 0)
                                    {
                                        if ((("1080-" + SelectDevice.Templetes[j].TempleteID.ToString() + ".jpg").Equals(imageFiles[i])))
                                        {
                                            var bytes = XmlRWUtil.GetImageToBytes(AppDomain.CurrentDomain.BaseDirectory + @"Resources\presetTemp\" + imageFiles[i]);
                                            SelectDevice.Templetes[j].ImgBytes = bytes;
                                            break;
                                        }
                                    }

                                }
                            }
                            else
                            {
                                for (int j = 0; j < SelectDevice.Templetes.Count; j++)
                                {
                                    if (SelectDevice.Templetes[j].TempleteType == 0)
                                    {
                                        if ((("2160-" + SelectDevice.Templetes[j].TempleteID.ToString() + ".jpg").Equals(imageFiles[i])))
                                        {
                                            var bytes = XmlRWUtil.GetImageToBytes(AppDomain.CurrentDomain.BaseDirectory + @"Resources\presetTemp\" + imageFiles[i]);
                                            SelectDevice.Templetes[j].ImgBytes = bytes;
                                            break;
                                        }
                                    }

                                }
                            }

                        }
                        // With IsCleanWins, the element lists become exactly the preset file's
                        // elements. Otherwise, elements of each type 1 template are first copied
                        // onto the preset lists, so only preset elements and those of type 1
                        // templates remain.
                        if (IsCleanWins)
                        {
                            SelectDevice.Off_AllIsWins = sbic.Off_AllIsWins;
                            SelectDevice.off_AllAnalogClocks = sbic.off_AllAnalogClocks;
                            SelectDevice.off_AllDigtalClocks = sbic.off_AllDigtalClocks;
                            SelectDevice.off_CoundDownCKocks = sbic.off_CoundDownCKocks;
                        }
                        else
                        {
                            foreach (var temp in SelectDevice.Templetes.Where(s => s.TempleteType == 1))
                            {
                                var wins = SelectDevice.Off_AllIsWins.Where(s => s.TempleteID == temp.TempleteID);
                                sbic.Off_AllIsWins.AddRange(wins);
                                var analogs = SelectDevice.off_AllAnalogClocks.Where(s => s.TempleteID == temp.TempleteID);
                                sbic.off_AllAnalogClocks.AddRange(analogs);
                                var digtals = SelectDevice.off_AllDigtalClocks.Where(s => s.TempleteID == temp.TempleteID);
                                 sbic.off_AllDigtalClocks.AddRange(digtals);
                                var downs = SelectDevice.off_CoundDownCKocks.Where(s => s.TempleteID == temp.TempleteID);
                                sbic.off_CoundDownCKocks.AddRange(downs);
                            }
                            SelectDevice.Off_AllIsWins = sbic.Off_AllIsWins;
                            SelectDevice.off_AllAnalogClocks = sbic.off_AllAnalogClocks;
                            SelectDevice.off_AllDigtalClocks = sbic.off_AllDigtalClocks;
                            SelectDevice.off_CoundDownCKocks = sbic.off_CoundDownCKocks;
                        }
                    });
                }
                else
                {
                    // When deserialization yields null, presets are dropped and all four element
                    // lists are replaced with empty ones, whatever IsCleanWins says.
                    SelectDevice.Templetes.RemoveAll(s => s.TempleteType == 0);
                    SelectDevice.Off_AllIsWins = new List<ISWindow>();
                    SelectDevice.off_AllAnalogClocks = new List<AnaLogClock>();
                    SelectDevice.off_AllDigtalClocks = new List<DigtalClock>();
                    SelectDevice.off_CoundDownCKocks = new List<CountdownClock>();
                }
            }
        }
        /// <summary>
        /// Decides whether switching away from a box may go ahead. For a box in state 0 or 2 with
        /// any window or clock in a template below 16, the user is asked. Yes or OK discards those
        /// elements through RemoveTemplete, sets TemplateInfoChanhed and allows the switch; any
        /// other answer blocks it. Boxes in other states, or without such elements, always pass.
        /// </summary>
        bool ClearTempletesWins(SysBoxInfoCache boxCache)
        {
            if (boxCache.boxInfo.BoxState == 0 || boxCache.boxInfo.BoxState == 2)
            {
                bool sign_notEmpty = false;
                for (int i = 0; i < boxCache.Off_AllIsWins.Count; i++)
                {
                    if (boxCache.Off_AllIsWins[i].TempleteID < 16)
                    {
                        sign_notEmpty = true;
                        break;
                    }
                }
                if (!sign_notEmpty)
                {
                    for (int i = 0; i < boxCache.off_AllAnalogClocks.Count; i++)
                    {
                        if (boxCache.off_AllAnalogClocks[i].TempleteID < 16)
                        {
                            sign_notEmpty = true;
                            break;
                        }
                    }
                }
                if (!sign_notEmpty)
                {
                    for (int i = 0; i < boxCache.off_AllDigtalClocks.Count; i++)
                    {
                        if (boxCache.off_AllDigtalClocks[i].TempleteID < 16)
                        {
                            sign_notEmpty = true;
                            break;
                        }
                    }
                }
                if (!sign_notEmpty)
                {
                    for (int i = 0; i < boxCache.off_CoundDownCKocks.Count; i++)
                    {
                        if (boxCache.off_CoundDownCKocks[i].TempleteID < 16)
                        {
                            sign_notEmpty = true;
                            break;
                        }
                    }
                }
                if (sign_notEmpty)
                {
                    MessageBoxResult mbr = MessageBox.Ask(Application.Current.Resources["MsgSwitchDeviceTip"].ToString());
                    if (mbr == MessageBoxResult.Yes || mbr == MessageBoxResult.OK)
                    {
                        RemoveTemplete(boxCache);
                        boxCache.TemplateInfoChanhed = true;
                        return true;
                    }
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// For a state 1 box holding windows or clocks in templates below 16, asks whether to send
        /// them to the device, naming its IP. On consent it builds a configuration of just those
        /// templates from the current device's data and uploads it with ImportTemplete. On success,
        /// the matching local type 1 templates and their elements are removed.
        /// </summary>
        void OnlineTempletesWins(SysBoxInfoCache control1)
        {
            if (control1.boxInfo.BoxState == 1)
            {
                bool sign_notEmpty = false;
                for (int i = 0; i < control1.Off_AllIsWins.Count; i++)
                {
                    if (control1.Off_AllIsWins[i].TempleteID < 16)
                    {
                        sign_notEmpty = true;
                        break;
                    }
                }
                if (!sign_notEmpty)
                {
                    for (int i = 0; i < control1.off_AllAnalogClocks.Count; i++)
                    {
                        if (control1.off_AllAnalogClocks[i].TempleteID < 16)
                        {
                            sign_notEmpty = true;
                            break;
                        }
                    }
                }
                if (!sign_notEmpty)
                {
                    for (int i = 0; i < control1.off_AllDigtalClocks.Count; i++)
                    {
                        if (control1.off_AllDigtalClocks[i].TempleteID < 16)
                        {
                            sign_notEmpty = true;
                            break;
                        }
                    }
                }
                if (!sign_notEmpty)
                {
                    for (int i = 0; i < control1.off_CoundDownCKocks.Count; i++)
                    {
                        if (control1.off_CoundDownCKocks[i].TempleteID < 16)
                        {
                            sign_notEmpty = true;
                            break;
                        }
                    }
                }
                if (sign_notEmpty)
                {
                    // With no current device there is no target to upload to, so the method
                    // returns before asking.
                    if (PublicSet.cur_device == null)
                    {
                        return;
                    }
                    var cur_boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                    MessageBoxResult mbr = MessageBox.Ask(string.Format(Application.Current.Resources["MsgApplyDeviceTip"].ToString(), control1.boxInfo.BoxIP));
                    if (mbr == MessageBoxResult.Yes || mbr == MessageBoxResult.OK)
                    {
                        // delIds holds each distinct template id below 16 once, in order of first
                        // appearance across the window, analog, digital and countdown lists. For
                        // example, windows in templates 3, 3 and 5 plus a clock in 7 give [3, 5,
                        // 7].
                        List<byte> delIds = new List<byte>();
                        for (int i = 0; i < control1.Off_AllIsWins.Count; i++)
                        {
                            if (control1.Off_AllIsWins[i].TempleteID < 16)
                            {
                                bool sign_exist = true;
                                for (int j = 0; j < delIds.Count; j++)
                                {
                                    if (control1.Off_AllIsWins[i].TempleteID == delIds[j])
                                    {
                                        sign_exist = false;
                                    }
                                }
                                if (sign_exist)
                                {
                                    delIds.Add(control1.Off_AllIsWins[i].TempleteID);
                                }
                            }
                        }
                        for (int i = 0; i < control1.off_AllAnalogClocks.Count; i++)
                        {
                            if (control1.off_AllAnalogClocks[i].TempleteID < 16)
                            {
                                bool sign_exist = true;
                                for (int j = 0; j < delIds.Count; j++)
                                {
                                    if (control1.off_AllAnalogClocks[i].TempleteID == delIds[j])
                                    {
                                        sign_exist = false;
                                    }
                                }
                                if (sign_exist)
                                {
                                    delIds.Add(control1.off_AllAnalogClocks[i].TempleteID);
                                }
                            }
                        }
                        for (int i = 0; i < control1.off_AllDigtalClocks.Count; i++)
                        {
                            if (control1.off_AllDigtalClocks[i].TempleteID < 16)
                            {
                                bool sign_exist = true;
                                for (int j = 0; j < delIds.Count; j++)
                                {
                                    if (control1.off_AllDigtalClocks[i].TempleteID == delIds[j])
                                    {
                                        sign_exist = false;
                                    }
                                }
                                if (sign_exist)
                                {
                                    delIds.Add(control1.off_AllDigtalClocks[i].TempleteID);
                                }
                            }
                        }
                        for (int i = 0; i < control1.off_CoundDownCKocks.Count; i++)
                        {
                            if (control1.off_CoundDownCKocks[i].TempleteID < 16)
                            {
                                bool sign_exist = true;
                                for (int j = 0; j < delIds.Count; j++)
                                {
                                    if (control1.off_CoundDownCKocks[i].TempleteID == delIds[j])
                                    {
                                        sign_exist = false;
                                    }
                                }
                                if (sign_exist)
                                {
                                    delIds.Add(control1.off_CoundDownCKocks[i].TempleteID);
                                }
                            }
                        }

                        var exp = AppDomain.CurrentDomain.BaseDirectory + @"Resources\presetTemp\offline.bak";
                        var aurora1600 = XmlRWUtil.GetSerializeObjecttemps(delIds.ToArray(), PublicSet.cur_device.BoxIP);
                        // Only templates of the first canvas whose Id is in delIds are kept in the
                        // upload.
                        var vsc = aurora1600.Conf.Canvases[0].Templates;
                        var downTemp = new List<Template>();
                        foreach (var video in vsc)
                        {
                            foreach (var del in delIds)
                            {
                                if (video.Id == del)
                                {
                                    downTemp.Add(video);
                                }
                            }
                        }
                        aurora1600.Conf.Canvases[0].Templates = downTemp;

                        // Serializing with a namespace set holding only an empty prefix writes the
                        // XML without the default xsi and xsd declarations. The bytes are sent
                        // using the current device's key.
                        MemoryStream stream = new MemoryStream();
                        var serial = new System.Xml.Serialization.XmlSerializer(typeof(Aurora1600_4K));
                        var nameSpace = new System.Xml.Serialization.XmlSerializerNamespaces();
                        nameSpace.Add("", "");
                        serial.Serialize(stream, aurora1600, nameSpace);
                        var bytes = stream.ToArray();
                        stream.Close();
                        var msg_import = AuroraSDK.ImportTemplete(cur_boxInfoCache.boxInfo.ConKey, bytes);
                        if (msg_import.Sign)
                        {
                            // After a successful import, each uploaded type 1 template is removed
                            // along with all its elements. The loops run backwards, so RemoveAt
                            // does not shift entries still to be checked.
                            for (int i = 0; i < delIds.Count; i++)
                            {
                                for (int j = cur_boxInfoCache.Templetes.Count - 1; j >= 0; j--)
                                {
                                    if (cur_boxInfoCache.Templetes[j].TempleteType == 1 && delIds[i] == cur_boxInfoCache.Templetes[j].TempleteID)
                                    {
                                        for (int m = cur_boxInfoCache.Off_AllIsWins.Count - 1; m >= 0; m--)
                                        {
                                            if (cur_boxInfoCache.Off_AllIsWins[m].TempleteID == delIds[i])
                                            {
                                                cur_boxInfoCache.Off_AllIsWins.RemoveAt(m);
                                            }
                                        }
                                        for (int m = cur_boxInfoCache.off_AllAnalogClocks.Count - 1; m >= 0; m--)
                                        {
                                            if (cur_boxInfoCache.off_AllAnalogClocks[m].TempleteID == delIds[i])
                                            {
                                                cur_boxInfoCache.off_AllAnalogClocks.RemoveAt(m);
                                            }
                                        }
                                        for (int m = cur_boxInfoCache.off_AllDigtalClocks.Count - 1; m >= 0; m--)
                                        {
                                            if (cur_boxInfoCache.off_AllDigtalClocks[m].TempleteID == delIds[i])
                                            {
                                                cur_boxInfoCache.off_AllDigtalClocks.RemoveAt(m);
                                            }
                                        }
                                        for (int m = cur_boxInfoCache.off_CoundDownCKocks.Count - 1; m >= 0; m--)
                                        {
                                            if (cur_boxInfoCache.off_CoundDownCKocks[m].TempleteID == delIds[i])
                                            {
                                                cur_boxInfoCache.off_CoundDownCKocks.RemoveAt(m);
                                            }
                                        }
                                        cur_boxInfoCache.Templetes.RemoveAt(j);
                                    }
                                }
                            }
                        }
                        else
                        {
                            MessageBox.Error(msg_import.ErrorMsg);
                        }
                        // The offline.bak file under presetTemp is deleted whether or not the
                        // import succeeded.
                        System.IO.File.Delete(exp);
                    }
                }
            }
        }
    }
}
