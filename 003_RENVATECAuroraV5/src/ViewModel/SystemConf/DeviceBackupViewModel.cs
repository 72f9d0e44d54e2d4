/*
 * Saves chosen parts of the selected device's configuration to a file the user picks. The user
 * sets a save path, ticks any of three section flags and confirms. If the device cache reports
 * state 1, the sections are fetched from the device through the SDK on a worker thread behind a
 * modal loading window and written as raw bytes. Otherwise XmlRWUtil exports them from local data,
 * keyed by box IP. Confirm and cancel both end by sending true on the DeviceBackupView token.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using RENVATEC.Aurora.Core;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.HDControl.Controls;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.SystemConf {
    public class DeviceBackupViewModel : ViewModelBase {
        public DeviceBackupViewModel() {
            BtnSelectFilePathCommand = new RelayCommand(BtnSelectFilePathCommandExcute);

            BtnSureCommand = new RelayCommand(BtnSureCommandExcute);

            BtnCancleCommand = new RelayCommand(BtnCancleCommandExcute);
        }

        #region 绑定属性

        private string _TxtFilePath = string.Empty;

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

        #region 命令

        /// <summary>
        /// 选择文件
        /// </summary>
        public RelayCommand BtnSelectFilePathCommand { get; set; }

        /// <summary>
        /// 确定
        /// </summary>
        public RelayCommand BtnSureCommand { get; set; }

        /// <summary>
        /// 取消
        /// </summary>
        public RelayCommand BtnCancleCommand { get; set; }

        #region 命令内容

        /// <summary>
        /// Returns early only when the dialog result is false, which keeps the previous path. No
        /// file is created here; the path is written only on confirm.
        /// </summary>
        private void BtnSelectFilePathCommandExcute() {
            SaveFileDialog dialog = new SaveFileDialog {
                Filter = "bac文件|*.bac|所有文件|*.*",
                Title = Application.Current.Resources["WindowDialogTitle"].ToString(),
                FileName = "Backup"
            };
            var res = dialog.ShowDialog();
            if(res == false) return;
            TxtFilePath = dialog.FileName.Trim();
        }

        /// <summary>
        /// With these values, a confirm stops at the empty-path check.
        /// </summary>
        public void Refresh() {
            TxtFilePath = string.Empty;
            this.cb_inputset = false;
            this.cb_tempset = false;
            this.cb_sys_set = false;
        }

        /// <summary>
        /// A missing device exits without a message. An empty path is reported before an empty
        /// section choice. The cache entry looked up by BoxIP decides the branch through
        /// boxInfo.BoxState.
        /// </summary>
        private void BtnSureCommandExcute() {
            if(PublicSet.cur_device == null) return;
            SysBoxInfoCache cur_dev_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if(TxtFilePath == "") {
                MessageBox.Error(Application.Current.Resources["MsgDeviceSavePath"].ToString(), null);
                return;
            }

            if(cb_inputset == false && cb_sys_set == false && cb_tempset == false) {
                MessageBox.Error(Application.Current.Resources["MsgDeviceChooseType"].ToString(), null);
                return;
            }

            //设备在线 下载
            if(cur_dev_cache.boxInfo.BoxState == 1) {
                WinLoading loadingwin = new WinLoading(false) { Owner = Application.Current.MainWindow };

                // The flags are copied to bytes (1 if ticked, 0 if not) on the UI thread before
                // the worker starts, so later checkbox changes cannot reach the export. For
                // example, system and template ticked give is_sys=1, is_isset=0, is_layout=1.
                byte is_sys = cb_sys_set ? (byte)1 : (byte)0;
                byte is_isset = cb_inputset ? (byte)1 : (byte)0;
                byte is_layout = cb_tempset ? (byte)1 : (byte)0;

                List<byte> all_datas = new List<byte>();
                Task.Run(() => {
                    try {
                        // On success, rm.Data is cast to List<byte> and written in one call.
                        // FileMode.Create replaces any file already at the path.
                        var rm = AuroraSDK.ExportSystemConfigService(cur_dev_cache.boxInfo.ConKey, is_sys, is_isset, is_layout);
                        if(rm.Sign) {
                            all_datas = (List<byte>)rm.Data;

                            using(FileStream fs = new FileStream(TxtFilePath, FileMode.Create)) {
                                fs.Write(all_datas.ToArray(), 0, all_datas.Count);
                                fs.Flush();
                            }

                            MessageBox.Success(Application.Current.Resources["MsgDeviceExportSuccess"].ToString(), null);
                        }
                        else {
                            MessageBox.Error(rm.ErrorMsg, null);
                        }
                    }
                    catch(Exception ex) {
                        MessageBox.Error(ex.Message, null);
                    }
                    finally {
                        // The finally block clears the path and closes the window after success,
                        // SDK failure or any exception above, so the ShowDialog call below
                        // returns.
                        DispatcherHelper.UIDispatcher.Invoke(() => {
                            TxtFilePath = "";
                            loadingwin.Close();
                        });
                    }
                });

                // Blocks this handler until the worker closes the window, so the code after the
                // if/else runs only once the export is over.
                loadingwin.ShowDialog();
            }
            //设备离线 读取文件
            else {
                // Any state other than 1 comes here, and the bool the exporter returns chooses the
                // message.
                if(XmlRWUtil.SysBoxInfoExport(cb_inputset, cb_tempset, cb_sys_set, cur_dev_cache.boxInfo.BoxIP, TxtFilePath)) {
                    MessageBox.Success(Application.Current.Resources["MsgDeviceExportSuccess"].ToString(), null);
                }
                else {
                    MessageBox.Error(Application.Current.Resources["MsgDeviceExportError"].ToString(), null);
                }
            }

            TxtFilePath = "";
            // Sent whether the export succeeded or failed; the cancel handler sends the same
            // message.
            Messenger.Default.Send<bool>(true, MessageToken.DeviceBackupView);
        }

        private void BtnCancleCommandExcute() {
            Messenger.Default.Send<bool>(true, MessageToken.DeviceBackupView);
        }

        #endregion 命令内容

        #endregion 命令
    }
}
