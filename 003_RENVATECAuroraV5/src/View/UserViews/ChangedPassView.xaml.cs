/*
 * Dialog that changes the password of the user known to the login view model. The OK handler
 * checks the three password boxes, verifies the old password against a UserInfo row, stores the
 * DES-encrypted new password and then clears the remembered-login flag. A message box, with text
 * looked up by resource key, reports each outcome.
 */
using CommonServiceLocator;
using RENVATEC.Aurora.DAL;
using RENVATEC.Aurora.DAL.DataModel;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.ViewModel.User;
using RENVATEC.HDControl.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Window = RENVATEC.HDControl.Controls.Window;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.View.UserViews
{
    /// <summary>
    /// ChangedPassView.xaml 的交互逻辑
    /// </summary>
    public partial class ChangedPassView : Window
    {
        public ChangedPassView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Account name used by the lookup. It is "admin" until the Loaded handler overwrites it
        /// with the logged-in user's name.
        /// </summary>
        private string TxtUserName = "admin";

        private void BlurWindow_Loaded(object sender, RoutedEventArgs e)
        {
            WinLoginViewModel winLoginViewModel = ServiceLocator.Current.GetInstance<WinLoginViewModel>();
            TxtUserName = winLoginViewModel.cur_user.UserName;
        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(oldPassword.Password))
            {
                MessageBox.Error(Application.Current.Resources["MsgOldPassIsNullError"].ToString(), null);
                return;
            }
            if (string.IsNullOrEmpty(newPassword.Password))
            {
                MessageBox.Error(Application.Current.Resources["MsgNewPassIsNullError"].ToString(), null);
                return;
            }
            if (string.IsNullOrEmpty(verityPassword.Password))
            {
                MessageBox.Error(Application.Current.Resources["MsgNotarizePassIsNullError"].ToString(), null);
                return;
            }
            // Reached only when all three boxes are non-empty. A mismatch shows the same message
            // key as an empty confirmation box.
            if (newPassword.Password != verityPassword.Password)
            {
                MessageBox.Error(Application.Current.Resources["MsgNotarizePassIsNullError"].ToString(), null);
                return;
            }
            // The old password is checked by encrypting it and matching both name and ciphertext.
            // A null result means no row matched, which leads to the old-password error.
            UserInfo userInfo = SQLiteDBHelper.QuerySingle<UserInfo>("select id,UserName,UserPwd from UserInfo WHERE UserName=@UserName and UserPwd=@UserPwd", new
            {
                UserName = TxtUserName,
                UserPwd = DESHelper.Encrypt(oldPassword.Password)
            });
            if (null != userInfo)
            {
                // A count above zero means at least one row changed. Updating by id touches only
                // the row found above.
                if (SQLiteDBHelper.Execute("update UserInfo set UserPwd=@UserPwd where id=@id", new
                {
                    UserPwd = DESHelper.Encrypt(newPassword.Password),
                    id = userInfo.id
                }) > 0)
                {
                    // After the new password is stored, the remembered-login flag in row 1 of
                    // RemUserInfo is cleared. If this update changes no row, the error message
                    // appears even though the password has already been changed.
                    if (SQLiteDBHelper.Execute("update RemUserInfo set IsRember=0 where id=1", null) > 0)
                    {
                        MessageBox.Show(Application.Current.Resources["MsgChangedPassIsNullSuccess"].ToString(), null);
                    }
                    else
                    {
                        MessageBox.Error(Application.Current.Resources["MsgChangedPassIsNullError"].ToString(), null);
                    }
                }
                else
                {
                    MessageBox.Error(Application.Current.Resources["MsgChangedPassIsNullError"].ToString(), null);
                }
            }
            else
            {
                MessageBox.Error(Application.Current.Resources["MsgOldPassError"].ToString(), null);
            }
        }

        private void CloseBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
