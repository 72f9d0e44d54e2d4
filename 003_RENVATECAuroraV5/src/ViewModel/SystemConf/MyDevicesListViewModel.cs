/*
 * Backs a device list view in which the box list is read live from the shared
 * MyDeviceMenuViewModel through the service locator. The add and delete buttons do no work here;
 * they broadcast messages through the default Messenger, and whichever listeners registered those
 * tokens open the dialog or remove the box.
 */
using CommonServiceLocator;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.HDControl.Controls;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.Properties;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.SystemConf
{
    /// <summary>
    /// 设备管理
    /// </summary>
    public class MyDevicesListViewModel : ViewModelBase
    {
        #region 属性定义
        public ObservableCollection<BoxInfo> BoxInfoList
        {
           // No local copy is kept, so changes made by the menu view model show up here, and this
           // class raises no change notice for the property.
           get { return ServiceLocator.Current.GetInstance<MyDeviceMenuViewModel>().BoxInfoList; }
        }
        public RelayCommand BtnAddDeviceCommand { get; set; }
        public RelayCommand<RadioButton> BtnDeleteDeviceCommand { get; set; }
        #endregion
        public MyDevicesListViewModel()
        {
            BtnAddDeviceCommand = new RelayCommand(BtnAddDeviceCommandExcute);
            BtnDeleteDeviceCommand = new RelayCommand<RadioButton>(BtnDeleteDeviceCommandExcute);
        }

        #region 命令事件

        public void Refresh()
        {

        }

        private void BtnDeleteDeviceCommandExcute(RadioButton rb)
        {
            // The clicked button's DataContext must be a BoxInfo; any other type throws an
            // InvalidCastException here.
            var box = (BoxInfo)rb.DataContext;
            Messenger.Default.Send(box, MessageToken.SyncDeleteBoxInfo);
        }

        private void Rb_CheckedCommandExcute(RadioButton rb)
        {
            if (MessageBox.Ask(Application.Current.Resources["MsgSwitchDeviceTip"].ToString()) == MessageBoxResult.OK)
            {
                var ci = (BoxInfo)rb.DataContext;
                ci.IsSelected = true;
            }
            else
            {
                rb.IsChecked = false;
            }
        }

        /// <summary>
        /// 添加盒子
        /// </summary>
        private void BtnAddDeviceCommandExcute()
        {
            // The payload is a fixed true, so receivers are chosen by the SyncAddBoxInfo token
            // alone.
            Messenger.Default.Send(true, MessageToken.SyncAddBoxInfo);//发送命令,弹出弹出框
        }
        #endregion
    }
}
