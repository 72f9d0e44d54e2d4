/*
 * Builds the list of selectable interface languages, preselects the stored choice and saves a new
 * one. The list holds two built-in entries, English and Chinese, plus one entry for each distinct
 * custom language name found in cached device configs that have MultiLang set. Refresh rebuilds
 * the list and reads the single Language row; it must run before the view is shown, because the
 * constructor adds only the built-ins. Confirming writes the selection back to that row, shows a
 * success message, sends the view's close token and shuts the application down. Cancel only sends
 * the close token.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.Aurora.DAL;
using RENVATEC.Aurora.DAL.DataModel;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using RENVATEC.HDControl.Tools;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using ComboBox = System.Windows.Controls.ComboBox;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.User
{
    public class LanguageConfViewModel : ViewModelBase
    {
        public RelayCommand<ComboBox> Rc_SelectionChangedCommand { get; set; }

        public RelayCommand Rc_SureCommand { get; set; }

        public RelayCommand Rc_CancleCommand { get; set; }

        /// <summary>
        /// The getter creates an empty entity when none is set, so SelectLanguage is never null for
        /// bindings or for SureCommandExcute.
        /// </summary>
        private EnumberEntity _SelectLanguage;
        public EnumberEntity SelectLanguage
        {
            get
            {
                if (_SelectLanguage == null)
                {
                    _SelectLanguage = new EnumberEntity();
                }
                return _SelectLanguage;
            }
            set
            {
                if (value != _SelectLanguage)
                {
                    Set(ref _SelectLanguage, value);
                }
            }
        }

        public ObservableCollection<EnumberEntity> LanguageKinds { get; set; } = new ObservableCollection<EnumberEntity>();

        public LanguageConfViewModel()
        {
            Rc_SelectionChangedCommand = new RelayCommand<ComboBox>(SelectionChangedCommandExcute);
            Rc_SureCommand = new RelayCommand(SureCommandExcute);
            Rc_CancleCommand = new RelayCommand(CancleCommandExcute);
            // This replaces the collection from the initializer with one that holds the two
            // built-ins; Refresh clears and refills it.
            LanguageKinds = new ObservableCollection<EnumberEntity>
            {
                new EnumberEntity{EnumValue=0, EnumName =ResourceHelper.GetString("LanguageEnglish"), Desction= ResourceHelper.GetString("LanguageEnglish") },
                new EnumberEntity{EnumValue=1, EnumName =ResourceHelper.GetString("LanguageChinese"), Desction=ResourceHelper.GetString("LanguageChinese") },
            };

        }

        public void Refresh()
        {
            LanguageKinds.Clear();
            LanguageKinds.Add(new EnumberEntity { EnumValue = 0, EnumName = ResourceHelper.GetString("LanguageEnglish"), Desction = ResourceHelper.GetString("LanguageEnglish") });
            LanguageKinds.Add(new EnumberEntity { EnumValue = 1, EnumName = ResourceHelper.GetString("LanguageChinese"), Desction = ResourceHelper.GetString("LanguageChinese") });

            // Custom entries are numbered from 2 because 0 and 1 belong to the built-ins. For
            // example, two devices with different custom names get values 2 and 3. Their Desction
            // holds the device IP, which is saved as LangBoxIP and matched again on the next
            // Refresh.
            int flagindex = 2;
            foreach (var item in PublicSet.Dic_SysBoxCache)
            {
                if (item.Value.SysConfig.MultiLang)
                {
                    bool isAdd = true;
                    // Entries are compared by display name, so devices that share a
                    // CustomLanguageName yield one entry, and only the first device's IP is kept.
                    foreach (var c_item in LanguageKinds)
                    {
                        if (c_item.EnumName.Equals(item.Value.SysConfig.CustomLanguageName))
                        {
                            isAdd = false;
                            break;
                        }
                    }

                    if (isAdd)
                    {
                        LanguageKinds.Add(new EnumberEntity { EnumValue = flagindex, EnumName = item.Value.SysConfig.CustomLanguageName, Desction = item.Value.boxInfo.BoxIP });
                        flagindex++;
                    }
                }
            }


            //从数据库中查询上次打开的语言种类
            int langindex = 1;
            // langindex starts at 1, so Chinese is selected when there is no row, the LangKind is
            // unknown, or a custom IP no longer matches.
            Language lang = SQLiteDBHelper.QuerySingle<Language>("select * from Language");
            if (lang != null)
            {
                // For kinds 0 and 1 the stored kind doubles as the list index, because the
                // built-ins always sit at positions 0 and 1. For kind 2 the entry is found by IP:
                // a stored IP matching the third item gives index 2.
                switch (lang.LangKind)
                {
                    case 0:
                        langindex = lang.LangKind;
                        break;
                    case 1:
                        langindex = lang.LangKind;
                        break;
                    case 2:
                        for (int i = 0; i < LanguageKinds.Count; i++)
                        {
                            if (LanguageKinds[i].Desction.Equals(lang.LangBoxIP))
                            {
                                langindex = i;
                                break;
                            }
                        }
                        break;
                }
            }

            SelectLanguage = LanguageKinds[langindex];
        }

        private void SelectionChangedCommandExcute(ComboBox cmb)
        {

        }

        private void SureCommandExcute()
        {
            //存入数据库
            Language lang = new Language();

            // Any entry with EnumValue 2 or more is stored as LangKind 2 with its IP, so its
            // position is not saved and Refresh finds it again by IP.
            switch (SelectLanguage.EnumValue)
            {
                case 0:
                    lang.LangKind = SelectLanguage.EnumValue;
                    lang.LangBoxIP = SelectLanguage.Desction;
                    lang.LangName = SelectLanguage.EnumName;
                    break;
                case 1:
                    lang.LangKind = SelectLanguage.EnumValue;
                    lang.LangBoxIP = SelectLanguage.Desction;
                    lang.LangName = SelectLanguage.EnumName;
                    break;
                default:
                    lang.LangKind = 2;
                    lang.LangBoxIP = SelectLanguage.Desction;
                    lang.LangName = SelectLanguage.EnumName;
                    break;
            }

            // Only row id=1 is updated. The login screen inserts exactly one Language row when it
            // creates a new database, so this is the row it refers to.
            SQLiteDBHelper.Execute("update Language set LangKind =@LangKind,LangBoxIP=@LangBoxIP,LangName=@LangName where id=1", lang);

            //提示
            MessageBox.Success(Application.Current.Resources["MsgLanguageSwitchSuccess"].ToString());


            // This is the same token Cancel sends. After it, the application exits, and the saved
            // language is applied when the login window loads on the next start.
            Messenger.Default.Send(true, MessageToken.LanguageConfView);

            //保存成功后退出系统
            Application.Current.Shutdown();
        }

        private void CancleCommandExcute()
        {
            Messenger.Default.Send(true, MessageToken.LanguageConfView);

        }
    }
}
