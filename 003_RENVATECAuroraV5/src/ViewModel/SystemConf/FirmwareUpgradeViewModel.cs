/*
 * Drives firmware and language uploads for the selected device. Both commands take a string
 * parameter. "Firmware", "Lang" or "Dic" picks which path a file dialog fills, and "Firmware" or
 * "Lang" picks which upload runs; any other string does nothing. Each upload checks its paths,
 * then makes its SDK calls on a worker thread behind a modal loading window. The SDK's progress
 * callbacks update the window's text through the UI dispatcher, and each result branch closes the
 * window from the UI thread. A language upload sends the dictionary file and then the font file.
 * When both succeed, it registers the dictionary with the application and sets it as the custom
 * language name in the system configuration view model.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using Microsoft.Win32;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.HDControl.Controls;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.SystemConf {
    public class FirmwareUpgradeViewModel : ViewModelBase {
        public FirmwareUpgradeViewModel() {
            // Both commands are RelayCommand<string>, so the case name arrives as the command
            // parameter from the view.
            BtnSelectFilePathCommand = new RelayCommand<string>(BtnSelectFilePathCommandExcute);
            BtnUpgradeCommand = new RelayCommand<string>(BtnUpgradeCommandExcute);
        }

        #region 绑定属性

        /// <summary>
        /// 选择文件
        /// </summary>
        public RelayCommand<string> BtnSelectFilePathCommand { get; set; }

        /// <summary>
        /// 升级
        /// </summary>
        public RelayCommand<string> BtnUpgradeCommand { get; set; }

        private string _TxtFirmwarePath = string.Empty;

        private string _TxtLangFontPath = string.Empty;

        /// <summary>
        /// Null until a font is chosen. The IsNullOrEmpty check in the Lang upload covers both null
        /// and the empty value Refresh sets. It holds the dialog's SafeFileName, the file name
        /// without folders.
        /// </summary>
        private string TxtLangFontFileName { get; set; }

        private string _TxtDicPath = string.Empty;

        private string _FirmwareVersion = string.Empty;

        private string _BoxT = string.Empty;

        private string _Fan1StateStr = string.Empty;

        private string _Fan2StateStr = string.Empty;

        private string _Fan3StateStr = string.Empty;

        private int _ProValue;

        /// <summary>
        /// 固件路径
        /// </summary>
        public string TxtFirmwarePath {
            get => _TxtFirmwarePath;
            set => Set(ref _TxtFirmwarePath, value);
        }

        /// <summary>
        /// 语言路径
        /// </summary>
        public string TxtLangFontPath {
            get => _TxtLangFontPath;
            set => Set(ref _TxtLangFontPath, value);
        }

        /// <summary>
        /// 语言路径
        /// </summary>
        public string TxtDicPath {
            get => _TxtDicPath;
            set => Set(ref _TxtDicPath, value);
        }

        public int ProValue {
            get => _ProValue;
            set => Set(ref _ProValue, value);
        }

        /// <summary>
        /// Cleared at the start of every upgrade command that finds a selected device, and by
        /// Refresh. It becomes true only after the dictionary and font uploads both succeed and the
        /// language has been registered.
        /// </summary>
        public bool UpdateDicSucceed = false;//解析语言包并更新成功

        /// <summary>
        /// 固件包版本
        /// </summary>
        public string FirmwareVersion {
            get => _FirmwareVersion;
            set => Set(ref _FirmwareVersion, value);
        }

        /// <summary>
        /// 盒子温度
        /// </summary>
        public string BoxT {
            get => _BoxT;
            set => Set(ref _BoxT, value);
        }

        /// <summary>
        /// 风扇1状态
        /// </summary>
        public string Fan1StateStr {
            get => _Fan1StateStr;
            set => Set(ref _Fan1StateStr, value);
        }

        /// <summary>
        /// 风扇2状态
        /// </summary>
        public string Fan2StateStr {
            get => _Fan2StateStr;
            set => Set(ref _Fan2StateStr, value);
        }

        /// <summary>
        /// 风扇3状态
        /// </summary>
        public string Fan3StateStr {
            get => _Fan3StateStr;
            set => Set(ref _Fan3StateStr, value);
        }

        #endregion 绑定属性

        #region 命令内容

        /// <summary>
        /// Each case sets its own filter and default extension on the same dialog, then stores the
        /// path only when the result is not false. A cancelled dialog keeps the earlier path for
        /// that case.
        /// </summary>
        private void BtnSelectFilePathCommandExcute(string SelectType) {
            OpenFileDialog dialog = new OpenFileDialog();

            switch(SelectType) {
                case "Firmware":
                    dialog.Filter = "bin文件|*.bin|所有文件|*.*";
                    dialog.Title = Application.Current.Resources["MsgFirmwareTitle"].ToString();
                    dialog.RestoreDirectory = true;
                    dialog.DefaultExt = "bin";
                    var res = dialog.ShowDialog();
                    if(res == false) return;
                    TxtFirmwarePath = dialog.FileName;
                    break;

                case "Lang":
                    dialog.Filter = "ttf文件|*.ttf|所有文件|*.*";
                    dialog.Title = Application.Current.Resources["MsgFirmwareTitle"].ToString();
                    dialog.RestoreDirectory = true;
                    dialog.DefaultExt = "ttf";
                    var res1 = dialog.ShowDialog();
                    if(res1 == false) return;
                    TxtLangFontPath = dialog.FileName;
                    // The font file name is set here together with its path and cleared with it
                    // in Refresh.
                    TxtLangFontFileName = dialog.SafeFileName;
                    break;

                case "Dic":
                    dialog.Filter = "dic文件|*.dic|所有文件|*.*";
                    dialog.Title = Application.Current.Resources["MsgFirmwareTitle"].ToString();
                    dialog.RestoreDirectory = true;
                    dialog.DefaultExt = "dic";
                    var res2 = dialog.ShowDialog();
                    if(res2 == false) return;
                    TxtDicPath = dialog.FileName;
                    break;
            }
        }

        //升级操作
        private void BtnUpgradeCommandExcute(string UpgradeType) {
            // Nothing runs without a selected device. The firmware branch addresses the device by
            // BoxIP, while the language branch uses ConKey and BoxState.
            if(PublicSet.cur_device == null) return;
            UpdateDicSucceed = false;
            SysBoxInfoCache cur_device = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            switch(UpgradeType) {
                case "Firmware":
                    if(TxtFirmwarePath == string.Empty) {
                        MessageBox.Error(Application.Current.Resources["MsgFirmwarePathCheck"].ToString(), null);
                        return;
                    }

                    // Built with true, unlike the false used by the backup and import dialogs, and
                    // centred on screen instead of owned by the main window.
                    WinLoading loadingWinFrm = new WinLoading(true);
                    loadingWinFrm.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    Task.Run(() => {
                        // If the file has been removed since it was selected, nothing is uploaded
                        // and the loading window is closed.
                        if(File.Exists(TxtFirmwarePath)) {
                            // The whole file is read into memory and passed with the device's
                            // BoxIP to FirmwareUpgrade. Each progress string from the SDK becomes
                            // the window text through the UI dispatcher.
                            byte[] bytes = File.ReadAllBytes(TxtFirmwarePath);

                            //升级
                            var rm_upg = AuroraSDK.FirmwareUpgrade(PublicSet.cur_device.BoxIP, bytes,
                                (string info) => {
                                    DispatcherHelper.UIDispatcher.Invoke(() => {
                                        loadingWinFrm.Text = info;
                                    });
                                });

                            // The window is closed before the result message is shown.
                            DispatcherHelper.UIDispatcher.Invoke(() => {
                                loadingWinFrm.Close();
                            });

                            if(rm_upg.Sign == true) {
                                MessageBox.Show(Application.Current.Resources["MsgFirmwareSucess"].ToString());
                            }
                            else {
                                MessageBox.Error(rm_upg.ErrorMsg);
                            }
                        }
                        else {
                            DispatcherHelper.UIDispatcher.Invoke(() => {
                                loadingWinFrm.Close();
                            });
                        }
                    });

                    // Blocks this handler until the worker closes the window.
                    loadingWinFrm.ShowDialog();
                    break;

                case "Lang":
                    // Needs the dictionary path and the font name. The font path is not tested on
                    // its own, because selection sets it together with the name and Refresh clears
                    // them together.
                    if(TxtDicPath == string.Empty) {
                        MessageBox.Error(Application.Current.Resources["MsgDicPathCheck"].ToString(), null);
                        return;
                    }
                    if(string.IsNullOrEmpty(TxtLangFontFileName)) {
                        MessageBox.Error(Application.Current.Resources["MsgDicFontPathCheck"].ToString(), null);
                        return;
                    }

                    WinLoading loadingWinFrmLang = new WinLoading(true);
                    loadingWinFrmLang.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                    Task.Run(() => {
                        // Language files are sent only to a device in state 1. In any other state,
                        // the window closes and no message is shown.
                        if(PublicSet.cur_device.BoxState == 1) {
                            // The dictionary goes first. The font upload starts only if the
                            // dictionary upload succeeded, and it also receives the bare font file
                            // name and reports progress into the loading window.
                            var rm_lang_dic = AuroraSDK.SaveLanguageDicFile(PublicSet.cur_device.ConKey, this.TxtDicPath);
                            if(rm_lang_dic.Sign) {
                                var rm_lang_font = AuroraSDK.SaveLanguageFontFile(PublicSet.cur_device.ConKey, this.TxtLangFontPath, this.TxtLangFontFileName, (string info) => {
                                    DispatcherHelper.UIDispatcher.Invoke(() => {
                                        loadingWinFrmLang.Text = info;
                                    });
                                });

                                if(rm_lang_font.Sign) {
                                    // The multi-language flag is set on the cached system
                                    // configuration. The dictionary name read from the file then
                                    // builds the name handed to App.AddLang: for box IP B and
                                    // dictionary name N, it is "B-2-N.xaml".
                                    cur_device.SysConfig.MultiLang = true;
                                    var lang_dic_name = XmlRWUtil.GetLanguageDic(this.TxtDicPath);
                                    var langdic_name_disk = $"{cur_device.boxInfo.BoxIP}-2-{lang_dic_name}.xaml";     //disk中文件名
                                    (Application.Current as App).AddLang(langdic_name_disk);

                                    // The same name is set as CustomLanguageName on the shared
                                    // SystemConfViewModel instance from the service locator.
                                    ServiceLocator.Current.GetInstance<SystemConfViewModel>().SysConfig.CustomLanguageName = lang_dic_name;

                                    UpdateDicSucceed = true;

                                    DispatcherHelper.UIDispatcher.Invoke(() => {
                                        loadingWinFrmLang.Close();
                                    });
                                    MessageBox.Show(Application.Current.Resources["MsgFirmwareLanguageSucess"].ToString());
                                }
                                else {
                                    DispatcherHelper.UIDispatcher.Invoke(() => {
                                        loadingWinFrmLang.Close();
                                    });
                                    MessageBox.Error(rm_lang_font.ErrorMsg);
                                }
                            }
                            else {
                                DispatcherHelper.UIDispatcher.Invoke(() => {
                                    loadingWinFrmLang.Close();
                                });
                                MessageBox.Error(rm_lang_dic.ErrorMsg);
                            }
                        }
                        else {
                            DispatcherHelper.UIDispatcher.Invoke(() => {
                                loadingWinFrmLang.Close();
                            });
                        }
                    });

                    // Blocks this handler until one branch of the worker closes the window.
                    loadingWinFrmLang.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Clears the chosen paths and reloads the version shown for the selected device. The font
        /// file name is cleared with its path, so a later "Lang" upload needs a new font selection.
        /// </summary>
        public void Refresh() {
            TxtFirmwarePath = string.Empty;
            TxtLangFontPath = string.Empty;
            TxtLangFontFileName = string.Empty;
            TxtDicPath = string.Empty;
            UpdateDicSucceed = false;

            // Without a selected device, the version text is emptied. Otherwise, the cache's
            // ShowFirmwareVersion is shown, with null turned into an empty string.
            if(PublicSet.cur_device != null) {
                SysBoxInfoCache cur_device = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

                //版本信息
                FirmwareVersion = cur_device.boxInfo.ShowFirmwareVersion ?? "";
            }
            else {
                FirmwareVersion = string.Empty;
            }
        }
    }

    #endregion 命令内容
}
