/*
 * Drives the login window. On load, if the SysDB file is missing, it creates the file, its four
 * tables, the default users with DES-encrypted passwords, one unremembered RemUserInfo row, and a
 * Language row chosen from DefaultCfg.ini. If the file exists, it prefills remembered credentials.
 * In both cases it then applies the stored language to the resource culture, two config helpers
 * and the App. Login checks the inputs, matches name plus encrypted password against UserInfo,
 * updates the RemUserInfo row id=1, sends the close token and opens MainWindow modally. The load
 * command has to run before login, because it is what creates the database on first start.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight;
using RENVATEC.AuroraV5.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using RENVATEC.Aurora.DAL.DataModel;
using RENVATEC.Aurora.Core;
using System.Windows;
using RENVATEC.AuroraV5.Messages;
using GalaSoft.MvvmLight.Messaging;
using ComboBox = System.Windows.Controls.ComboBox;
using RENVATEC.Aurora.DAL;
using RENVATEC.HDControl.Tools;
using RENVATEC.HDControl.Controls;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.User
{
    public class WinLoginViewModel : ViewModelBase
    {

        /// <summary>
        /// Defaults to "admin". On load, when the database already exists, it is replaced by the
        /// remembered name or cleared; on first start it stays "admin".
        /// </summary>
        private string _TxtUserName = "admin";
        public string TxtUserName
        {
            get
            {
                return _TxtUserName;
            }
            set
            {
                Set(ref _TxtUserName, value);
            }
        }

        private bool _RememberPwd = false;

        public bool RememberPwd
        {
            get
            {
                return _RememberPwd;
            }
            set
            {
                Set(ref _RememberPwd, value);
            }
        }


        /// <summary>
        /// Set only after a successful credential match, and it holds the UserInfo row read back
        /// from the database.
        /// </summary>
        public UserInfo cur_user { get; private set; }

        public RelayCommand<PasswordBox> BtnLoginCommand { get; set; }

        public RelayCommand<PasswordBox> WinLoadCommand { get; set; }

        public WinLoginViewModel()
        {
            BtnLoginCommand = new RelayCommand<PasswordBox>(BtnLoginCommandExcute);
            WinLoadCommand = new RelayCommand<PasswordBox>(WinLoadCommandExcute);
        }

        /// <summary>
        /// The PasswordBox itself is passed in because WPF's PasswordBox.Password is not a bindable
        /// dependency property.
        /// </summary>
        private void WinLoadCommandExcute(PasswordBox pwd)
        {
            #region 检查本地数据库文件是否存在
            // The name is appended directly, with no separator inserted, so SystemBasePath must
            // already end with one.
            string Files_DBpath = StaticFileConfig.SystemBasePath + @"SysDB";
            //当数据库文件不存在时候 创建新的数据库文件及新建表相关表
            if (!System.IO.File.Exists(Files_DBpath))
            {
                SQLiteDBHelper.NewDbFile(Files_DBpath);
                //创建表
                string usertb_str = @"CREATE TABLE UserInfo (id integer PRIMARY KEY autoincrement not null,UserName varchar(50),UserPwd varchar(50))";
                string alartmtb_str = @"CREATE TABLE AlarmInfo (id integer PRIMARY KEY autoincrement not null,ISID  integer,AlarmTime datetime ,AlarmContent varchar(5000) ,DevIp  varchar(100),AlarmState integer,AlarmType integer)";
                string remuser_str = @"CREATE TABLE RemUserInfo (id integer PRIMARY KEY autoincrement not null,RemUserName varchar(50) ,LoginTime datetime,LoginValidity int,IsRember int)";
                // These columns match what the language screen later updates in row id=1.
                string lang_str = @"CREATE TABLE Language (id integer PRIMARY KEY autoincrement not null,LangBoxIP varchar(50),LangName varchar(50),LangKind int)";
                SQLiteDBHelper.NewTable(usertb_str);
                SQLiteDBHelper.NewTable(alartmtb_str);
                SQLiteDBHelper.NewTable(remuser_str);
                SQLiteDBHelper.NewTable(lang_str);

                //添加默认用户
                string sql = "insert into UserInfo (UserName,UserPwd) values (?,?)";
                // Passwords are stored as DESHelper.Encrypt output. Login encrypts the typed
                // password and compares it with the stored value, so both sides must use the same
                // encryption.
                List<UserInfo> user_list = new List<UserInfo>
                {
                    new UserInfo { UserName="admin", UserPwd=DESHelper.Encrypt("<ADMIN_PASSWORD>") },
                    new UserInfo { UserName="administrator", UserPwd= DESHelper.Encrypt("<ADMINISTRATOR_PASSWORD>") },
                    new UserInfo { UserName="renvatec", UserPwd= DESHelper.Encrypt("<DEFAULT_USER_PASSWORD>") }
                };
                SQLiteDBHelper.Execute(sql, user_list);

                //初始化一行记住用户记录
                SQLiteDBHelper.Execute("insert into RemUserInfo (LoginValidity,IsRember) values (@LoginValidity,@IsRember)", new { LoginValidity = 30, IsRember = 0 });
                // The RemUserInfo row inserted just above is row id=1 of a fresh table, which
                // login later updates; it starts with IsRember 0 and LoginValidity 30.
                INIFile iniConfigHelper = new INIFile(Path.Combine(StaticFileConfig.SystemCulturePath, "DefaultCfg.ini"));
                string iniLanguage = iniConfigHelper.IniReadValue("Language", "Language");

                // Only the exact value "English" gives LangKind 0. Any other value, including an
                // empty or missing entry, gives Chinese (1).
                if (iniLanguage == "English")
                {
                    SQLiteDBHelper.Execute("insert into Language (LangKind) values (0)");
                    ((App)App.Current).UpdateLang(new Language() { LangKind = 0 });
                }
                else
                {
                    SQLiteDBHelper.Execute("insert into Language (LangKind) values (1)");
                    ((App)App.Current).UpdateLang(new Language() { LangKind = 1 });
                }
            }
            else
            {
                // The RemUserInfo row decides whether the fields are prefilled.
                RemUserInfo remuserConfig = SQLiteDBHelper.QuerySingle<RemUserInfo>("select * from RemUserInfo");

                //上次登录记住密码
                if (remuserConfig?.IsRember == 1)
                {
                    UserInfo rem_user = SQLiteDBHelper.QuerySingle<UserInfo>("select id,UserName,UserPwd from UserInfo WHERE UserName=@UserName",
                                                                            new { UserName =remuserConfig.RemUserName });
                    // If the remembered name no longer exists in UserInfo, the fields keep their
                    // current values.
                    if (rem_user != null)
                    {
                        TxtUserName = rem_user.UserName;
                        RememberPwd = true;
                        // The stored password is decrypted into the box, so the next login
                        // re-encrypts it and matches the stored value.
                        pwd.Password = DESHelper.Decrypt(rem_user.UserPwd);
                    }
                }
                else
                {
                    //上次登录没有记住密码
                    TxtUserName = string.Empty;
                    pwd.Password = string.Empty;
                }
            }


            //读取当前语言类型并切换
            var cur_lang = SQLiteDBHelper.QuerySingle<Language>("select * from Language");
            // This runs in both branches; on first start it reads the row just inserted. Every
            // custom language (kind 2) maps to ko-kr whichever device it came from. Any other
            // value leaves the cultures unchanged, but the row is still passed to UpdateLang.
            switch (cur_lang.LangKind)
            {
                case 0:
                    // The same culture is set in three places so that resource lookups, the
                    // control library and the core library all agree.
                    Properties.Resources.Culture = new System.Globalization.CultureInfo("en-US");
                    RENVATEC.HDControl.Tools.ConfigHelper.Instance.SetLang("en-US");
                    RENVATEC.Aurora.Core.ConfigHelper.Lang = "en-US";
                    break;
                case 1:
                    Properties.Resources.Culture = new System.Globalization.CultureInfo("zh-CN");
                    RENVATEC.HDControl.Tools.ConfigHelper.Instance.SetLang("zh-CN");
                    RENVATEC.Aurora.Core.ConfigHelper.Lang = "zh-CN";
                    break;
                case 2:
                    Properties.Resources.Culture = new System.Globalization.CultureInfo("ko-kr");
                    RENVATEC.HDControl.Tools.ConfigHelper.Instance.SetLang("ko-kr");
                    RENVATEC.Aurora.Core.ConfigHelper.Lang = "ko-kr";
                    break;
            }

            ((App)App.Current).UpdateLang(cur_lang);

            #endregion
        }

        private void BtnLoginCommandExcute(PasswordBox pwd)
        {
            //检测数据合法性
            if (string.IsNullOrEmpty(TxtUserName))
            {
                MessageBox.Error(Application.Current.Resources["MsgLoginUserNameNull"].ToString());
                return;
            }
            // An empty name or password is rejected before any database query.
            if (string.IsNullOrEmpty(pwd.Password))
            {
                MessageBox.Error(Application.Current.Resources["MsgLoginPwdNull"].ToString());
                return;
            }

            //验证登录
            //从数据库中查询用户及密码
            UserInfo login_user = SQLiteDBHelper.QuerySingle<UserInfo>("select id,UserName,UserPwd from UserInfo WHERE UserName=@UserName and UserPwd=@UserPwd",
                                                                       new { UserName = TxtUserName, UserPwd = DESHelper.Encrypt(pwd.Password) });
            // A row is returned only when both name and encrypted password match; a null result is
            // reported as wrong credentials.
            if (login_user != null)
            {
                //设置当前系统登录用户
                cur_user = login_user;

                //维护记住密码
                if (RememberPwd == true)
                {
                    // A result of 0 or less counts as failure. Login then stops with an error even
                    // though the credentials matched and cur_user is already set.
                    if (SQLiteDBHelper.Execute("update RemUserInfo set RemUserName=@RemUserName,LoginTime=@LoginTime,IsRember=1 where id=1", new { RemUserName =login_user.UserName, LoginTime = DateTime.Now }) <= 0)
                    {
                        MessageBox.Error(Application.Current.Resources["MsgLoginRemberPwdError"].ToString());
                        return;
                    }
                }
                else
                {
                    // Only IsRember is cleared and RemUserName is kept; on the next load, IsRember
                    // 0 clears both fields.
                    if (SQLiteDBHelper.Execute("update RemUserInfo set IsRember=0 where id=1") <= 0)
                    {
                        MessageBox.Error(Application.Current.Resources["MsgLoginRemberPwdError"].ToString());
                        return;
                    }
                }


                // The main window is created first, then the login window is told to close, and
                // ShowDialog blocks here until the main window closes.
                MainWindow mainWindow = new MainWindow();

                //通知窗口关闭
                Messenger.Default.Send(true, MessageToken.WinLogin);
                //启动主窗
                mainWindow.ShowDialog();
            }
            else
            {
                MessageBox.Error(Application.Current.Resources["MsgLoginUserNamePwdError"].ToString());
                return;
            }
        }


    }
}
