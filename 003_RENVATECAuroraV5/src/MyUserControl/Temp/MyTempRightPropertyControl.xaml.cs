/*
 * Shows the property editor for whichever design element a message names, and keeps the element's
 * current values as defaults in a cache for the current device. The constructor subscribes two
 * handlers on the MvvmLight default messenger. Both handlers check the element's exact runtime
 * type, refresh the matching view model from the service locator and show only that element's
 * editor panel. ElementPropertyChanged also stores the element's settings in the device's
 * SysBoxInfoCache through SetDefault, while ElementDefaultPropertyChanged only updates the panels.
 * A MyRect selection switches to the canvas tab instead.
 */
using CommonServiceLocator;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.AuroraV5.ViewModel.Temp;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyTempRightPropertyControl.xaml 的交互逻辑
    /// </summary>
    public partial class MyTempRightPropertyControl : UserControl
    {
        /// <summary>
        /// Both registrations use this control as the recipient, so messages sent with either token
        /// reach this instance once InitializeComponent has created the named tabs and panels.
        /// </summary>
        public MyTempRightPropertyControl()
        {
            InitializeComponent();
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, MessageToken.ElementPropertyChanged, ElementPropertyChanged);
            GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<object>(this, MessageToken.ElementDefaultPropertyChanged, ElementDefaultPropertyChanged);
        }


        /// <summary>
        /// Handles the ElementPropertyChanged message. The payload must be non-null, because
        /// GetType is called on it directly. The checks compare exact types, so a subclass of one
        /// of these controls matches no branch.
        /// </summary>
        private void ElementPropertyChanged(object o)
        {
            // With no current device there is no BoxIP to look up a cache for, so the message is
            // ignored and the tabs and panels stay as they are.
            if (PublicSet.cur_device == null)
            {
                return;
            }
            // The element tab is selected before any type check. A payload that matches no branch
            // still leaves this tab selected with the panels unchanged, and only the MyRect branch
            // undoes it.
            this.tab_canvas.IsSelected = false;
            this.tab_element.IsSelected = true;
            // The cache is looked up by the current device's BoxIP, so defaults are kept per
            // device.
            SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (o.GetType() == typeof(MyWindowControl))
            {
                ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>().Refresh((MyWindowControl)o);
                // A null or empty protocol version counts as "1.0". Because double.Parse uses the
                // invariant culture, "1.5" reads as 1.5 whatever the UI culture is, and text that
                // is not a number makes it throw.
                string protoVersion = PublicSet.cur_device == null ? "1.0" : PublicSet.cur_device.ProtocalVersion;
                if (string.IsNullOrEmpty(protoVersion))
                    protoVersion = "1.0";
                // For version 1.5 or higher, all three UMD switches are shown and rows 14 and 15
                // get 32 pixels each. For example, "1.4" gives 1.4, which is below 1.5, so the
                // else branch runs.
                if (double.Parse(protoVersion, CultureInfo.InvariantCulture) >= 1.5)
                {
                    this.control_win.cb_umd_switch.Visibility = System.Windows.Visibility.Visible;
                    this.control_win.cb_umd_name_switch.Visibility = System.Windows.Visibility.Visible;
                    this.control_win.cb_umd_source_switch.Visibility = System.Windows.Visibility.Visible;
                    this.control_win.row14.Height = new System.Windows.GridLength(32);
                    this.control_win.row15.Height = new System.Windows.GridLength(32);
                }
                else
                {
                    // Below 1.5 only the main UMD switch stays visible. Rows 14 and 15 are set to
                    // height 0, so the hidden name and source switches also take up no space.
                    this.control_win.cb_umd_switch.Visibility = System.Windows.Visibility.Visible;
                    this.control_win.cb_umd_name_switch.Visibility = System.Windows.Visibility.Hidden;
                    this.control_win.cb_umd_source_switch.Visibility = System.Windows.Visibility.Hidden;
                    this.control_win.row14.Height = new System.Windows.GridLength(0);
                    this.control_win.row15.Height = new System.Windows.GridLength(0);
                }
                // The window's default is stored as the value returned by
                // GeneralUtil_Bn.CloneWindow on CurWinInfo. The clock branches store their info
                // object or Tag as it is.
                cache.SetDefault(GeneralUtil_Bn.CloneWindow((o as MyWindowControl).CurWinInfo));
                // Only one editor panel is visible at a time. Each branch sets all four panels
                // explicitly, so the previous selection's panel is always hidden.
                this.control_win.Visibility = Visibility.Visible;
                control_AnalogClock.Visibility = Visibility.Hidden;
                control_DigtalClock.Visibility = Visibility.Hidden;
                control_CountdownClock.Visibility = Visibility.Hidden;
                return;
            }
            else if (o.GetType() == typeof(MyAnalogClockControl))
            {
                // The analog clock's default is its CurAnaLogInfo.
                ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>().Refresh(o as MyAnalogClockControl);
                cache.SetDefault((o as MyAnalogClockControl).CurAnaLogInfo);
                this.control_win.Visibility = Visibility.Hidden;
                control_AnalogClock.Visibility = Visibility.Visible;
                control_DigtalClock.Visibility = Visibility.Hidden;
                control_CountdownClock.Visibility = Visibility.Hidden;
                return;
            }
            else if (o.GetType() == typeof(MyDigtalClockControl))
            {
                MyDigtalClockControl temp = o as MyDigtalClockControl;
                // MyDigtalClockControl is used for both digital and countdown clocks, and the
                // entity type in its Tag decides which view model and panel are used. If the Tag
                // is neither type, nothing is refreshed or stored and the panels keep their
                // previous visibility.
                if ((temp.Tag as Aurora.Core.Entity.DigtalClock) != null)
                {
                    ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>().Refresh(o as MyDigtalClockControl);
                    cache.SetDefault((o as MyDigtalClockControl).Tag);
                    this.control_win.Visibility = Visibility.Hidden;
                    control_AnalogClock.Visibility = Visibility.Hidden;
                    control_DigtalClock.Visibility = Visibility.Visible;
                    control_CountdownClock.Visibility = Visibility.Hidden;
                    return;
                }
                else if ((temp.Tag as Aurora.Core.Entity.CountdownClock) != null)
                {
                    // Countdown clocks refresh MyCdownPropertyViewModel but are still passed as
                    // MyDigtalClockControl. Their default is the Tag entity itself.
                    ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>().Refresh(o as MyDigtalClockControl);
                    cache.SetDefault((o as MyDigtalClockControl).Tag);
                    this.control_win.Visibility = Visibility.Hidden;
                    control_AnalogClock.Visibility = Visibility.Hidden;
                    control_DigtalClock.Visibility = Visibility.Hidden;
                    control_CountdownClock.Visibility = Visibility.Visible;
                    return;
                }
            }
            else if (o.GetType() == typeof(MyRect))
            {
                // Selecting a rectangle reverses the tab selection made at the start, which brings
                // the canvas tab forward. No view model is refreshed and no default is stored.
                tab_canvas.IsSelected = true;
                tab_element.IsSelected = false;
            }

        }
        
        /// <summary>
        /// Handles the ElementDefaultPropertyChanged message. It uses the same device check, tab
        /// selection, type dispatch and protocol version rule as ElementPropertyChanged, but never
        /// calls SetDefault, so the cached defaults stay as they were.
        /// </summary>
        private void ElementDefaultPropertyChanged(object o)
        {
            if (PublicSet.cur_device == null)
            {
                return;
            }
            this.tab_canvas.IsSelected = false;
            this.tab_element.IsSelected = true;
            SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (o.GetType() == typeof(MyWindowControl))
            {
                ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>().Refresh((MyWindowControl)o);
                string protoVersion = PublicSet.cur_device == null ? "1.0" : PublicSet.cur_device.ProtocalVersion;
                if (string.IsNullOrEmpty(protoVersion))
                    protoVersion = "1.0";
                // This uses the same 1.5 threshold as ElementPropertyChanged, so both handlers
                // give the window panel the same layout for a given device.
                if (double.Parse(protoVersion, CultureInfo.InvariantCulture) >= 1.5)
                {
                    this.control_win.cb_umd_switch.Visibility = System.Windows.Visibility.Visible;
                    this.control_win.cb_umd_name_switch.Visibility = System.Windows.Visibility.Visible;
                    this.control_win.cb_umd_source_switch.Visibility = System.Windows.Visibility.Visible;
                    this.control_win.row14.Height = new System.Windows.GridLength(32);
                    this.control_win.row15.Height = new System.Windows.GridLength(32);
                }
                else
                {
                    this.control_win.cb_umd_switch.Visibility = System.Windows.Visibility.Visible;
                    this.control_win.cb_umd_name_switch.Visibility = System.Windows.Visibility.Hidden;
                    this.control_win.cb_umd_source_switch.Visibility = System.Windows.Visibility.Hidden;
                    this.control_win.row14.Height = new System.Windows.GridLength(0);
                    this.control_win.row15.Height = new System.Windows.GridLength(0);
                }
                this.control_win.Visibility = Visibility.Visible;
                control_AnalogClock.Visibility = Visibility.Hidden;
                control_DigtalClock.Visibility = Visibility.Hidden;
                control_CountdownClock.Visibility = Visibility.Hidden;
                return;
            }
            else if (o.GetType() == typeof(MyAnalogClockControl))
            {
                ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>().Refresh(o as MyAnalogClockControl);
                this.control_win.Visibility = Visibility.Hidden;
                control_AnalogClock.Visibility = Visibility.Visible;
                control_DigtalClock.Visibility = Visibility.Hidden;
                control_CountdownClock.Visibility = Visibility.Hidden;
                return;
            }
            else if (o.GetType() == typeof(MyDigtalClockControl))
            {
                // The Tag decides between the digital and countdown editors here too, and a Tag of
                // any other type leaves the panels unchanged.
                MyDigtalClockControl temp = o as MyDigtalClockControl;
                if ((temp.Tag as Aurora.Core.Entity.DigtalClock) != null)
                {
                    ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>().Refresh(o as MyDigtalClockControl);
                    this.control_win.Visibility = Visibility.Hidden;
                    control_AnalogClock.Visibility = Visibility.Hidden;
                    control_DigtalClock.Visibility = Visibility.Visible;
                    control_CountdownClock.Visibility = Visibility.Hidden;
                    return;
                }
                else if ((temp.Tag as Aurora.Core.Entity.CountdownClock) != null)
                {
                    ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>().Refresh(o as MyDigtalClockControl);
                    this.control_win.Visibility = Visibility.Hidden;
                    control_AnalogClock.Visibility = Visibility.Hidden;
                    control_DigtalClock.Visibility = Visibility.Hidden;
                    control_CountdownClock.Visibility = Visibility.Visible;
                    return;
                }
            }
            else if (o.GetType() == typeof(MyRect))
            {
                // As in ElementPropertyChanged, a rectangle switches back to the canvas tab.
                tab_canvas.IsSelected = true;
                tab_element.IsSelected = false;
            }
        }
    }
}
