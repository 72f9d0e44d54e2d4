/*
 * Code-behind for a WPF Grid whose image buttons in sp switch the main window content. A click is
 * refused with an error message while the current device's cached box info has PreEdition set.
 * Otherwise every ImageButton in sp is greyed, the clicked one turns white, and its Tag text is
 * sent through the MVVM Light Messenger under the MainWindowContent token.
 */
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using GalaSoft.MvvmLight.Messaging;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.MyUserControl.Main
{
    /// <summary>
    /// Interaction logic for NoUserContent.xaml
    /// </summary>
    public partial class NoUserContent : Grid
    {
        public NoUserContent()
        {
            InitializeComponent();
        }

        private void ButtonConfig_OnClick(object sender, RoutedEventArgs e)
        {

        }

        private void ImageButton_Click(object sender, RoutedEventArgs e)
        {
            // With no current device or no cache entry for its BoxIP, the click goes ahead.
            if (PublicSet.cur_device != null)
            {
                SysBoxInfoCache cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
                if (cache != null)
                {
                    if (cache.PreEdition == true)
                    {
                        MessageBox.Error(Application.Current.Resources["MsgTemListPresetState"].ToString());
                        return;
                    }
                }
            }
            // Grey every ImageButton first so only the clicked one stays highlighted; other
            // children are skipped.
            foreach (var item in sp.Children)
            {
                ImageButton btn = item as ImageButton;
                if (btn != null)
                {
                    btn.Foreground = new SolidColorBrush(Color.FromRgb(142, 142, 142));
                }
            }
            ImageButton button = sender as ImageButton;
            button.Foreground = Brushes.White;
            // The Tag string is the message payload for receivers registered with this token.
            Messenger.Default.Send(button.Tag.ToString(), MessageToken.MainWindowContent);
        }
    }
}
