/*
 * View model for the add-device dialog. Refresh lists the local IPv4 addresses and selects the
 * first. Search asks the SDK for devices through the selected local address and keeps those in its
 * network. Add validates the chosen device's IP, mask and gateway before signalling. Add and
 * cancel both send true on the WinAddDevice token, and Sign tells the receiver which one happened.
 * The SDK search runs on a thread-pool thread while a modal loading window blocks the UI, and
 * results reach the collection through the UI dispatcher.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.HDControl.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.SystemConfViews
{
    public class WinAddDeviceViewModel : ViewModelBase
    {
        private List<ModeState> _ips;
        private ModeState _ip_select;
        private BoxInfo _BoxInfoSelect;

        public RelayCommand BtnAddDeviceCommand { get; set; }

        public RelayCommand BtnCancleDeviceCommand { get; set; }

        public RelayCommand BtnSearchDeviceCommand { get; set; }

        /// <summary>
        /// The getter creates an empty list when the field is null, so readers never get null, even
        /// after null is set.
        /// </summary>
        public List<ModeState> ips
        {
            get
            {
                if (_ips == null)
                {
                    _ips = new List<ModeState>();
                }
                return _ips;
            }
            set { Set(ref _ips, value); }
        }

        /// <summary>
        /// A null selection, as Refresh sets when there is no address, is replaced on the next read
        /// by an empty ModeState whose ModelName is null.
        /// </summary>
        public ModeState ip_select
        {
            get
            {
                if (_ip_select == null)
                {
                    _ip_select = new ModeState();
                }
                return _ip_select;
            }
            set { Set(ref _ip_select, value); }
        }



        /// <summary>
        /// Like ip_select, reading never returns null, so the null check in the add command passes
        /// on every read.
        /// </summary>
        public BoxInfo BoxInfoSelect
        {
            get
            {
                if (_BoxInfoSelect == null)
                {
                    _BoxInfoSelect = new BoxInfo();
                }
                return _BoxInfoSelect;
            }
            set
            {
                Set(ref _BoxInfoSelect, value);
            }
        }

        /// <summary>
        /// True after a successful add and false after cancel; the WinAddDevice message carries
        /// true either way.
        /// </summary>
        public bool Sign { get; set; }

        #region SystemConfigtion
        /// <summary>
        /// 系统配置--添加设备
        /// </summary>
        public ObservableCollection<BoxInfo> BoxInfoList { get; private set; } = new ObservableCollection<BoxInfo>();

        #endregion


        public WinAddDeviceViewModel()
        {
            BtnAddDeviceCommand = new RelayCommand(BtnAddDeviceCommandExcute);
            BtnCancleDeviceCommand = new RelayCommand(BtnCancleDeviceCommandExcute);
            BtnSearchDeviceCommand = new RelayCommand(BtnSearchDeviceCommandExcute);
        }

        /// <summary>
        /// Checks run in order: IP present, IP valid, mask present, mask valid, gateway present,
        /// gateway valid, the three combined by CheckNetWork, then no duplicate IP. The first
        /// failure shows its localized resource text and returns.
        /// </summary>
        private void BtnAddDeviceCommandExcute()
        {
            if (BoxInfoSelect != null)
            {
                if (string.IsNullOrEmpty(BoxInfoSelect.BoxIP))
                {
                    MessageBox.Error(Application.Current.Resources["MsgAddDeviceIpNull"].ToString());
                    return;
                }
                if (!ValidateUtil.CheckIP(BoxInfoSelect.BoxIP))
                {
                    MessageBox.Error(Application.Current.Resources["MsgAddDeviceIpError"].ToString());
                    return;
                }

                if (string.IsNullOrEmpty(BoxInfoSelect.BoxMask))
                {
                    MessageBox.Error(Application.Current.Resources["MsgAddDeviceMaskNull"].ToString());
                    return;
                }
                if (!ValidateUtil.CheckMask(BoxInfoSelect.BoxMask))
                {
                    MessageBox.Error(Application.Current.Resources["MsgAddDeviceMaskError"].ToString());
                    return;
                }
                if (string.IsNullOrEmpty(BoxInfoSelect.BoxGateway))
                {
                    MessageBox.Error(Application.Current.Resources["MsgAddDeviceGatewayNull"].ToString());
                    return;
                }
                if (!ValidateUtil.CheckIP(BoxInfoSelect.BoxGateway))
                {
                    MessageBox.Error(Application.Current.Resources["MsgAddDeviceGatewayError"].ToString());
                    return;
                }
                if (!ValidateUtil.CheckNetWork(BoxInfoSelect.BoxIP, BoxInfoSelect.BoxMask, BoxInfoSelect.BoxGateway))
                {
                    MessageBox.Error(Application.Current.Resources["MsgAddDeviceGatewayAddrError"].ToString());
                    return;
                }
                // Duplicates are detected by IP alone, as the key of Dic_SysBoxCache.
                if (PublicSet.Dic_SysBoxCache.ContainsKey(BoxInfoSelect.BoxIP))
                {
                    MessageBox.Error(Application.Current.Resources["MsgAddDeviceCommonIPError"].ToString());
                    return;
                }
                Sign = true;
                Messenger.Default.Send<bool>(true, MessageToken.WinAddDevice);
            }
        }

        private void BtnCancleDeviceCommandExcute()
        {
            Sign = false;
            Messenger.Default.Send<bool>(true, MessageToken.WinAddDevice);
        }



        /// <summary>
        /// Old results are cleared before the search so they don't mix with the new ones.
        /// </summary>
        private void BtnSearchDeviceCommandExcute()
        {
            if (ip_select != null)
            {
                BoxInfoList.Clear();
                WinLoading loading = new WinLoading(false);
                loading.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                // The SDK call runs off the UI thread so the dispatcher stays free to run the
                // modal loading window.
                ThreadPool.QueueUserWorkItem(new WaitCallback(state =>
                {
                    // ModelName holds the local IPv4 address chosen in the list.
                    ReMsgInfo reMsg = AuroraSDK.SearchDevice(ip_select.ModelName);
                    if (reMsg.Sign)
                    {
                        object obj = reMsg.Data;
                        List<BoxInfo> BoxInfos = obj as List<BoxInfo>;
                        if (BoxInfos != null)
                        {
                            DispatcherHelper.UIDispatcher.Invoke(() =>
                            {
                                foreach (BoxInfo boxInfo in BoxInfos)
                                {
                                    // Arguments are the local address, the device's mask and the
                                    // device's IP, so only devices that pass CheckNetWork against
                                    // the local address are listed.
                                    if (ValidateUtil.CheckNetWork(ip_select.ModelName, boxInfo.BoxMask, boxInfo.BoxIP))
                                    {
                                        BoxInfoList.Add(boxInfo);
                                    }
                                }
                                // Closing after the adds ends the ShowDialog call below, and the
                                // list is already filled when control returns.
                                loading.Close();
                            });
                        }
                    }
                    else
                    {
                        DispatcherHelper.UIDispatcher.Invoke(() =>
                        {
                            loading.Close();
                            MessageBox.Error(reMsg.ErrorMsg);
                        });
                    }
                }));
                // Invoke from the worker can only run once the UI thread pumps messages, which
                // ShowDialog does, so Close cannot run before the dialog opens.
                loading.ShowDialog();

            }
        }

        /// <summary>
        /// Rebuilds the address list with 1-based ids. For two local addresses, ids are 1 and 2 and
        /// the first address is selected.
        /// </summary>
        public void Refresh()
        {
            BoxInfoList.Clear();
            ips.Clear();
            List<string> listips = NetUtil.GetLocalIPv4Addresses();

            for (int i = 0; i < listips.Count; i++)
            {
                var item = new ModeState();
                item.id = (i + 1);
                item.ModelName = listips[i];
                ips.Add(item);
            }
            // With no IPv4 address ips is empty and no address is selected.
            ip_select = ips.Count > 0 ? ips[0] : null;
        }
    }
    /// <summary>
    /// Pairs a 1-based id with a name; here the name holds a local IPv4 address.
    /// </summary>
    public class ModeState
    {
        public int id { set; get; }
        public string ModelName { set; get; }
    }
}
