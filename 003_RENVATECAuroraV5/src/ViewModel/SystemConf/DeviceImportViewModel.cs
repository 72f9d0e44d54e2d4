/*
 * Loads a backup file into the selected device's configuration. Choosing a file asks XmlRWUtil
 * which of three sections the file supports and stores the answer in the Import* flags, while the
 * cb_* flags hold what the user ticks. After the device, path and choice checks, a device in state
 * 1 first receives the chosen sections through the SDK on a worker thread. Only after the device
 * accepts them is the same file applied to local data. In any other state, only local data is
 * changed. Each successful import refreshes six other view models, and the dialog is closed by
 * sending true on the DeviceImportView token.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using RENVATEC.Aurora.Core;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.ViewModel.InputConf;
using RENVATEC.AuroraV5.ViewModel.Temp;
using RENVATEC.HDControl.Controls;
using System;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.SystemConf {
    public class DeviceImportViewModel : ViewModelBase {
        public DeviceImportViewModel() {
            BtnSelectFilePathCommand = new RelayCommand(BtnSelectFilePathCommandExcute);
            BtnSureCommand = new RelayCommand(BtnSureCommandExcute);
            BtnCancleCommand = new RelayCommand(BtnCancleCommandExcute);
        }

        #region 绑定属性

        private string _TxtFilePath = string.Empty;

        /// <summary>
        /// The Import* flags come from the chosen file and are separate from the cb_* flags.
        /// Nothing in this class checks the user's choice against them.
        /// </summary>
        private bool _ImportInput;

        private bool _ImportTemps;

        private bool _ImportSystem;

        private bool _cb_inputset;

        private bool _cb_tempset;

        private bool _cb_sys_set;

        /// <summary>
        /// 文件路径
        /// </summary>
        public string TxtFilePath {
            get => _TxtFilePath;
            set => Set(ref _TxtFilePath, value);
        }

        public bool ImportInput {
            get => _ImportInput;
            set => Set(ref _ImportInput, value);
        }

        public bool ImportTemps {
            get => _ImportTemps;
            set => Set(ref _ImportTemps, value);
        }

        public bool ImportSystem {
            get => _ImportSystem;
            set => Set(ref _ImportSystem, value);
        }

        /// <summary>
        /// 信源配置
        /// </summary>
        public bool cb_inputset {
            get => _cb_inputset;
            set => Set(ref _cb_inputset, value);
        }

        /// <summary>
        /// 模板配置
        /// </summary>
        public bool cb_tempset {
            get => _cb_tempset;
            set => Set(ref _cb_tempset, value);
        }

        /// <summary>
        /// 系统配置
        /// </summary>
        public bool cb_sys_set {
            get => _cb_sys_set;
            set => Set(ref _cb_sys_set, value);
        }

        #endregion 绑定属性

        #region 绑定命令

        /// <summary>
        /// 选择文件
        /// </summary>
        public RelayCommand BtnSelectFilePathCommand { get; set; }

        /// <summary>
        /// 确认
        /// </summary>
        public RelayCommand BtnSureCommand { get; set; }

        /// <summary>
        /// 取消
        /// </summary>
        public RelayCommand BtnCancleCommand { get; set; }

        #endregion 绑定命令

        #region 命令内容

        private void BtnSelectFilePathCommandExcute() {
            OpenFileDialog dialog = new OpenFileDialog {
                Filter = "bac文件|*.bac|所有文件|*.*",
                Title = Application.Current.Resources["WindowImportDialogTitle"].ToString(),
                RestoreDirectory = true,
                DefaultExt = "bac",
            };
            var res = dialog.ShowDialog();
            if(res == false) return;
            TxtFilePath = dialog.FileName.Trim();

            // The tuple order is input, templates, system, matching the three assignments on the
            // next line.
            var (i, t, s) = XmlRWUtil.GetImportSupportType(TxtFilePath);
            ImportInput = i; ImportTemps = t; ImportSystem = s;
        }

        /// <summary>
        /// Checks run in order: selected device (silent exit), non-empty path, then at least one
        /// ticked section.
        /// </summary>
        private void BtnSureCommandExcute() {
            if(PublicSet.cur_device == null) return;
            SysBoxInfoCache cur_dev_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if(TxtFilePath == string.Empty) {
                MessageBox.Error(Application.Current.Resources["MsgDeviceImportPath"].ToString(), null);
                return;
            }

            if(cb_inputset == false && cb_sys_set == false && cb_tempset == false) {
                MessageBox.Error(Application.Current.Resources["MsgDeviceImportChooseType"].ToString(), null);
                return;
            }

            //设备在线 刷写到设备
            if(cur_dev_cache.boxInfo.BoxState == 1) {
                WinLoading loadingwin = new WinLoading(false) { Owner = Application.Current.MainWindow };

                // Built on the UI thread before the worker starts, so an exception from building
                // it is raised here, before the loading window is shown.
                var all_datas = XmlRWUtil.SysBoxImportOnline(cb_inputset, cb_tempset, cb_sys_set, TxtFilePath);

                Task.Run(() => {
                    var rm = AuroraSDK.ImportSystemConfigService(cur_dev_cache.boxInfo.ConKey, all_datas);

                    // On refusal, the message joins the localized prefix with rm.ErrorMsg. The
                    // window is closed so that ShowDialog returns, and local data is left as it
                    // was.
                    if(rm.Sign == false) {
                        MessageBox.Error($"{ Application.Current.Resources["MsgDeviceImportError"]}:{rm.ErrorMsg}", null);
                        DispatcherHelper.UIDispatcher.Invoke(() => {
                            loadingwin.Close();
                        });
                        return;
                    }
                    else {
                        // Success work runs on the UI thread. Local data is rewritten only after
                        // the device has accepted the same sections.
                        DispatcherHelper.UIDispatcher.Invoke(() => {

                            // When templates were imported, the cached current template is
                            // replaced by a new Templete whose only set field is TempleteID 255.
                            if(cb_tempset) {
                                cur_dev_cache.CurTemplete = new Aurora.Core.Entity.Templete {
                                    TempleteID = 255
                                };
                            }

                            XmlRWUtil.SysBoxImportOffline(cb_inputset, cb_tempset, cb_sys_set, cur_dev_cache.boxInfo.BoxIP, TxtFilePath);

                            // Returns at once; the other view models refresh later.
                            RefreshAll();
                            loadingwin.Close();
                            TxtFilePath = "";
                            MessageBox.Success(Application.Current.Resources["MsgDeviceImportSuccess"].ToString(), null);
                        });
                        return;
                    }
                });
                // Blocks until a worker branch closes the window, so the token below is sent only
                // after the device call has finished.
                loadingwin.ShowDialog();
            }
            //设备离线 更改本地配置文件内容
            else {
                // No SDK call is made here. The success message is shown without reading any
                // result from the local import.
                XmlRWUtil.SysBoxImportOffline(cb_inputset, cb_tempset, cb_sys_set, cur_dev_cache.boxInfo.BoxIP, TxtFilePath);
                RefreshAll();
                TxtFilePath = "";
                MessageBox.Success(Application.Current.Resources["MsgDeviceImportSuccess"].ToString(), null);
            }

            Messenger.Default.Send<bool>(true, MessageToken.DeviceImportView);
        }

        /// <summary>
        /// Resolves six view models from the service locator on a worker thread, then refreshes
        /// them all in one UI-thread Invoke. The template content view model gets Refresh(true).
        /// Callers do not wait for it.
        /// </summary>
        private void RefreshAll() {
            Task.Run(() => {
                var is_vm = ServiceLocator.Current.GetInstance<InputConfViewModel>();
                var sys_vm = ServiceLocator.Current.GetInstance<SystemConfViewModel>();
                var treelist_vm = ServiceLocator.Current.GetInstance<TemListViewModel>();
                var tempcontent_vm = ServiceLocator.Current.GetInstance<TempContentViewModel>();
                var tempapply_vm = ServiceLocator.Current.GetInstance<MyTempApplyViewModel>();
                var audiooutput_vm = ServiceLocator.Current.GetInstance<AudioOutputControlModel>();

                DispatcherHelper.UIDispatcher.Invoke(() => {
                    is_vm.Refresh();
                    treelist_vm.Refresh();
                    tempapply_vm.Refresh();
                    sys_vm.Refresh();
                    tempcontent_vm.Refresh(true);
                    audiooutput_vm.Refresh();
                });
            });
        }

        private void BtnCancleCommandExcute() {
            Messenger.Default.Send<bool>(true, MessageToken.DeviceImportView);
        }

        #endregion 命令内容

        /// <summary>
        /// Clears the support flags as well, so they stay false until a new file is chosen.
        /// </summary>
        public void Refresh() {
            TxtFilePath = string.Empty;
            this.cb_inputset = false;
            this.cb_tempset = false;
            this.cb_sys_set = false;
            ImportInput = false;
            ImportTemps = false;
            ImportSystem = false;
        }
    }
}
