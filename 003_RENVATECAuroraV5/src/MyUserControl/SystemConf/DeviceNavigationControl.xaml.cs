/*
 * Shows a scrollable strip of device buttons, and keeps one device selected. Each button is
 * followed by a vertical divider, and both carry the device's BoxInfo in their Tag. The strip is
 * built from the saved device list at construction. Messenger messages then add, remove, select or
 * refresh devices, and every lookup matches devices by BoxIP. Selecting a device, by click or by
 * message, shows its name and IP in white, puts the others back to name only, and sets the state
 * button's image from the selected BoxState; a click also broadcasts the chosen IP.
 */
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.View.UserViews;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RENVATEC.AuroraV5.MyUserControl.SystemConf
{
    /// <summary>
    /// DeviceNavigationControl.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceNavigationControl : UserControl
    {
        /// <summary>
        /// Holds the devices read from the config file, in display order. The add and delete
        /// handlers below change only the panel's children, not this list.
        /// </summary>
        List<BoxInfo> BoxInfos = new List<BoxInfo>();
        public DeviceNavigationControl()
        {
            InitializeComponent();
            this.InitLocalData();          
            // Each token is tied to a handler below. The handlers find buttons by BoxIP, so they
            // act on whatever InitLocalData and later add messages have put in the panel.
            Messenger.Default.Register<string>(this, MessageToken.SyncSwithchMenu, this.SyncSwithchMenu);
            Messenger.Default.Register<BoxInfo>(this, MessageToken.SyncAddBoxInfo, this.SyncAddBoxInfo);
            Messenger.Default.Register<BoxInfo>(this, MessageToken.SyncDeleteBoxInfo, this.SyncDeleteBoxInfo);
            Messenger.Default.Register<BoxInfo>(this, MessageToken.SyncChangeBoxState, this.SyncChangeBoxState);
        }

        private void InitLocalData()
        {
            var configFile = StaticFileConfig.SystemConfigPath + "DeviceInfos.xml";
            // If the file is missing, BoxInfos stays empty and the strip starts with no buttons.
            if (System.IO.File.Exists(configFile))
            {
                BoxInfos = XmlHelper.XmlDeSerialize<List<BoxInfo>>(configFile);
                // Sorts ascending by BoxOrderIndex so the panel follows that order; for example,
                // indexes 3, 1, 2 give buttons in the order 1, 2, 3.
                BoxInfos.Sort((x, y) => { return x.BoxOrderIndex.CompareTo(y.BoxOrderIndex); });
                foreach (var item in BoxInfos)
                {
                    // Each button starts unselected, showing its name only in the unselected
                    // colour. Its Tag holds the BoxInfo that every handler reads back to match by
                    // BoxIP.
                    ImageButton Chk_device = new ImageButton();
                    Chk_device.ImageSize = 0;
                    Chk_device.Click += new RoutedEventHandler(Control_device_Click);
                    Chk_device.Foreground = new SolidColorBrush(Color.FromRgb(194, 2, 0));
                    Chk_device.Content = item.BoxName;
                    Chk_device.Tag = item;
                    this.SpDevices.Children.Add(Chk_device);

                    HDControl.Controls.Divider div = new HDControl.Controls.Divider();
                    div.LineStrokeThickness = 1;
                    div.Orientation = System.Windows.Controls.Orientation.Vertical;
                    div.Margin = new Thickness(0, 0, 0, 0);
                    div.LineStroke = new SolidColorBrush(Color.FromRgb(100, 100, 100));
                    // The divider carries the same BoxInfo so SyncDeleteBoxInfo can find it and
                    // remove it together with its button.
                    div.Tag = item;
                    this.SpDevices.Children.Add(div);
                }
            }
        }

        /// <summary>
        /// Handles SyncSwithchMenu by selecting the device whose BoxIP equals the given IP, the
        /// same way a click does but without sending SyncSwithchDevice. If no button matches, every
        /// device is deselected and the state image keeps its last value.
        /// </summary>
        private void SyncSwithchMenu(string BoxIp)
        {
            foreach (var item in this.SpDevices.Children)
            {
                var imgBtn = item as ImageButton;
                if (imgBtn != null)
                {
                    var curr = (BoxInfo)imgBtn.Tag;
                    if (curr.BoxIP == BoxIp)
                    {
                        imgBtn.Content = curr.BoxName + "-" + curr.BoxIP;
                        imgBtn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                        // BoxState 1 shows the online image, while 0 and 2 show the offline image;
                        // any other value leaves the image as it was.
                        switch (curr.BoxState)
                        {
                            case 0:
                                Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline.png"));
                                break;
                            case 1:
                                Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Online.png"));
                                break;
                            case 2:
                                Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline.png"));
                                break;

                        }
                        curr.IsSelected = true;
                    }
                    else
                    {
                        curr.IsSelected = false;
                        imgBtn.Content = curr.BoxName;
                        imgBtn.Foreground = new SolidColorBrush(Color.FromRgb(194, 2, 0));
                    }
                }
            }
        }

        /// <summary>
        /// Adds the new device's button and divider at the end of the strip, unselected, whatever
        /// its BoxOrderIndex is.
        /// </summary>
        private void SyncAddBoxInfo(BoxInfo box)
        {
            ImageButton Chk_device = new ImageButton();
            Chk_device.ImageSize = 0;
            Chk_device.Click += new RoutedEventHandler(Control_device_Click);
            Chk_device.Foreground = new SolidColorBrush(Color.FromRgb(194, 2, 0));
            Chk_device.Content = box.BoxName;
            Chk_device.Tag = box;
            this.SpDevices.Children.Add(Chk_device);

            HDControl.Controls.Divider div = new HDControl.Controls.Divider();
            div.LineStrokeThickness = 1;
            div.Orientation = System.Windows.Controls.Orientation.Vertical;
            div.Margin = new Thickness(0, 0, 0, 0);
            div.LineStroke = new SolidColorBrush(Color.FromRgb(100, 100, 100));
            div.Tag = box;
            this.SpDevices.Children.Add(div);
        }

        /// <summary>
        /// Scans all children and keeps the last button and the last divider whose BoxIP matches,
        /// then removes that pair. With duplicate IPs, the earlier matches stay in the strip.
        /// </summary>
        private void SyncDeleteBoxInfo(BoxInfo box)
        {
            ImageButton BoxBtn = null;
            HDControl.Controls.Divider boxDiv = null;
            foreach (var item in this.SpDevices.Children)
            {
                var btn = item as ImageButton;
                if (btn != null)
                {
                    var bBox = btn.Tag as BoxInfo;
                    if (bBox != null && bBox.BoxIP == box.BoxIP)
                    {
                        BoxBtn = btn;
                    }
                }
                var div = item as HDControl.Controls.Divider;
                if (div != null)
                {
                    var bBox = div.Tag as BoxInfo;
                    if (bBox != null && bBox.BoxIP == box.BoxIP)
                    {
                        boxDiv = div;
                    }
                }
            }
            this.SpDevices.Children.Remove(BoxBtn);
            this.SpDevices.Children.Remove(boxDiv);
        }

        private void SyncChangeBoxState(BoxInfo box)
        {
            // Queues the work on the control's dispatcher, so the panel is only touched on its UI
            // thread, whichever thread sent the message.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                foreach (var item in this.SpDevices.Children)
                {
                    var btn = item as ImageButton;
                    if (btn != null)
                    {
                        var bBox = (BoxInfo)btn.Tag;
                        if (bBox.BoxIP == box.BoxIP)
                        {
                            // The incoming BoxInfo replaces the button's Tag and takes over the
                            // old object's IsSelected, so the selection survives the refresh. The
                            // divider keeps the old object, which still matches by BoxIP when
                            // deleting.
                            btn.Tag = box;
                            box.IsSelected = bBox.IsSelected;
                            // Only a selected device changes the state image; a change to any
                            // other device updates just its Tag. The return stops the scan at the
                            // first button with this IP.
                            if (box.IsSelected)
                                switch (box.BoxState)
                                {
                                    case 0:
                                        Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline.png"));
                                        break;
                                    case 1:
                                        Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Online.png"));
                                        break;
                                    case 2:
                                        Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline.png"));
                                        break;

                                }
                            return;
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Marks the clicked device selected and every other button unselected. For the match, it
        /// also sends the device's BoxIP with SyncSwithchDevice so listeners elsewhere can switch
        /// to it.
        /// </summary>
        private void Control_device_Click(object sender, RoutedEventArgs e)
        {
            var box = (BoxInfo)(sender as ImageButton).Tag;
            foreach (var item in this.SpDevices.Children)
            {
                var imgBtn = item as ImageButton;
                if (imgBtn != null)
                {
                    var curr = (BoxInfo)imgBtn.Tag;
                    if (box.BoxIP == curr.BoxIP)
                    {
                        imgBtn.Content = curr.BoxName + "-" + curr.BoxIP;
                        imgBtn.Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                        curr.IsSelected = true;
                        // Uses the same state-to-image mapping as SyncSwithchMenu, so a click and
                        // a menu message give the same display.
                        switch (curr.BoxState)
                        {
                            case 0:
                                Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline.png"));
                                break;
                            case 1:
                                Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Online.png"));
                                break;
                            case 2:
                                Btn_BoxState.ImageSource = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Offline.png"));
                                break;

                        }
                        Messenger.Default.Send(curr.BoxIP, MessageToken.SyncSwithchDevice);
                    }
                    else
                    {
                        curr.IsSelected = false;
                        imgBtn.Content = curr.BoxName;
                        imgBtn.Foreground = new SolidColorBrush(Color.FromRgb(194, 2, 0));
                    }
                }
            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Opens the about dialog modally, centred on screen; ShowDialog blocks this handler
            // until the window closes.
            Window aboutWindow = new AboutView();
            aboutWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            aboutWindow.ShowDialog();
        }

        private void MenuItem_Click_1(object sender, RoutedEventArgs e)
        {
            // Follows the same modal, centred pattern for the password-change dialog.
            Window changePassWindow = new ChangedPassView();
            changePassWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            changePassWindow.ShowDialog();
        }

        private void MenuItem_Click_2(object sender, RoutedEventArgs e)
        {

        }

        private void btnMenu_Click(object sender, RoutedEventArgs e)
        {
            // Anchors the shared context menu directly below the menu button and opens it on a
            // normal click.
            contextMenu.PlacementTarget = this.btnMenu;
            contextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            contextMenu.IsOpen = true;
        }

        private void btnMenu_Initialized(object sender, EventArgs e)
        {
            // Clearing ContextMenu stops a right-click from opening the menu, so btnMenu_Click is
            // what opens it.
            btnMenu.ContextMenu = null;
        }

        private void Btn_BoxState_Click(object sender, RoutedEventArgs e)
        {
            // Sends true under ConClick; what happens next is decided by that message's receivers.
            Messenger.Default.Send(true, MessageToken.ConClick);
        }

        private void Btn_Left_Click(object sender, RoutedEventArgs e)
        {
              // Moves the scroll viewer sv one page left; Btn_Right_Click does the same to the
              // right.
              this.sv.PageLeft();
        }

        private void Btn_Right_Click(object sender, RoutedEventArgs e)
        {
            this.sv.PageRight();
        }
    }
}
