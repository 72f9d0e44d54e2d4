/*
 * Prepares the save-template dialog. Refresh fills CustomTemps with 16 blank slots, IDs 0 to 15,
 * and lays the box's stored templates over them; TempContentViewModel.Preinstall decides whether
 * custom or preinstalled ones are used. Picking a slot copies it into EditTemplete, which the save
 * command checks before sending the WinSaveTemplete message. Cancel sends the same message, and
 * SubmitSign tells the listener which button closed the dialog.
 */
using RENVATEC.Aurora.Core;
using RENVATEC.AuroraV5.Common;
using System.Linq;
using System.Text;
using System.Windows;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Command;
using System.Collections.ObjectModel;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Messages;
using System.Windows.Controls;
using RENVATEC.HDControl.Controls;
using CommonServiceLocator;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    public class WinSaveTempleteViewModel : ViewModelBase
    {
        /// <summary>
        /// Set to true only after every save check passes; the listener reads it to tell save from
        /// cancel.
        /// </summary>
        public bool SubmitSign = false;
        /// <summary>
        /// When true, saving first asks for confirmation, and answering Cancel aborts the save.
        /// </summary>
        public bool WinClockIsOverlap;
        public RelayCommand BtnSaveCommand { get; set; }
        public RelayCommand BtnCancleCommand { get; set; }

        private Templete _SelectTemplete;
        public Templete SelectTemplete
        {
            get
            {
                return _SelectTemplete;
            }
            set
            {
                // Null is ignored, so the previous selection and EditTemplete both stay.
                if (value != null)
                {
                    Set(ref _SelectTemplete, value);

                    // ID 255 is the placeholder set by Refresh; it becomes the selection without
                    // producing an EditTemplete.
                    if (SelectTemplete.TempleteID != 255)
                        EditTemplete = SelectTemplete.Clone();
                }
            }
        }

        private Templete _EditTemplete;
        /// <summary>
        /// 当前选中的用户自定义模板
        /// </summary>
        public Templete EditTemplete
        {
            get { return _EditTemplete; }
            set
            {               
                Set(ref _EditTemplete, value);
            }
        }
        /// <summary>
        /// 自定义模板集合
        /// </summary>
        public ObservableCollection<Templete> CustomTemps { get; private set; } = new ObservableCollection<Templete>();

        public WinSaveTempleteViewModel()
        {
            BtnSaveCommand = new RelayCommand(BtnSaveCommandExcute);
            BtnCancleCommand = new RelayCommand(BtnCancleCommandExcute);
        }

        /// <summary>
        /// Checks run in this order: overlap confirmation, a selected template, a non-empty name,
        /// an ID from 0 to 15, and a name of at most 48 UTF-8 bytes. The first failing check shows
        /// its message and returns.
        /// </summary>
        private void BtnSaveCommandExcute()
        {
            if (WinClockIsOverlap)
            {
                if (MessageBox.Ask(Application.Current.Resources["MsgWinSaveTemError"].ToString()) == System.Windows.MessageBoxResult.Cancel)
                {
                    return;
                }
            }

            if (EditTemplete == null)
            {
                return;
            }

            if (EditTemplete.TempleteName == string.Empty)
            {
                MessageBox.Error(Application.Current.Resources["MsgWinTemNameNullError"].ToString());
                return;
            }

            if (EditTemplete.TempleteID > 15 || EditTemplete.TempleteID < 0)
            {
                MessageBox.Error(Application.Current.Resources["MsgWinTemIndexError"].ToString());
                return;
            }

            // Counts bytes, not characters: 16 characters of 3 UTF-8 bytes each make 48 and pass,
            // while 17 make 51 and are rejected.
            if (Encoding.UTF8.GetBytes(EditTemplete.TempleteName).Length > 48)
            {
                MessageBox.Error(Application.Current.Resources["MsgTemNameLenMoreError"].ToString());
                return;
            }

            SubmitSign = true;
            Messenger.Default.Send<bool>(true, MessageToken.WinSaveTemplete);
        }

        private void BtnCancleCommandExcute()
        {
            Messenger.Default.Send<bool>(true, MessageToken.WinSaveTemplete);
        }

        /// <summary>
        /// 刷新 WinSaveTempleteViewModel 中的数据值
        /// </summary>
        public void Refresh()
        {
            SysBoxInfoCache boxInfoCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            CustomTemps.Clear();
            // Cleared so that no template from an earlier opening can be saved.
            EditTemplete = null;

            if (!ServiceLocator.Current.GetInstance<TempContentViewModel>().Preinstall) //自定义模板
            {
                // Placeholder selection with ID 255; its setter does not fill EditTemplete.
                SelectTemplete = new Templete() { TempleteID = 255 };

                //初始化自定义模板
                for (int i = 0; i < 16; i++)
                {
                    Templete s = new Templete()
                    {
                        TempleteID = (byte)i,
                        TempleteType = (byte)TempleteTypes.Custom,
                        TempleteName = "",
                    };
                    CustomTemps.Add(s);
                }

                // With no cache for the device, nothing is laid over the slots and all 16 stay
                // blank. Otherwise each stored custom template replaces the slot with its ID.
                foreach (var t in boxInfoCache?.Templetes ?? Enumerable.Empty<Templete>())
                {
                    if (t.TempleteType == (byte)TempleteTypes.Custom)
                    {
                        for (int i = 0; i < CustomTemps.Count; i++)
                        {
                             // A stored ID outside 0 to 15 matches no slot and is left out.
                             if (CustomTemps[i].TempleteID == t.TempleteID)
                                CustomTemps[i] = t;
                        }
                    }
                }

            }
            else   //预设模板
            {
                SelectTemplete = new Templete() { TempleteID = 255 };

                //初始化自定义模板
                for (int i = 0; i < 16; i++)
                {
                    Templete s = new Templete()
                    {
                        TempleteID = (byte)i,
                        TempleteType = (byte)TempleteTypes.Custom,
                        TempleteName = "",
                    };
                    CustomTemps.Add(s);
                }

                foreach (var t in boxInfoCache?.Templetes ?? Enumerable.Empty<Templete>())
                {
                    if (t.TempleteType == (byte)TempleteTypes.Preinstall)
                    {
                        // The clone is what gets shifted, so the cached template keeps its own ID.
                        var temp = t.Clone();
                        // Shifts the preinstalled ID down by 16 to find its slot; for example, ID
                        // 18 goes to slot 2.
                        temp.TempleteID -= 16;

                        for (int i = 0; i < CustomTemps.Count; i++)
                        {
                            if (CustomTemps[i].TempleteID == temp.TempleteID)
                                CustomTemps[i] = temp;
                        }

                    }
                }
            }

            CustomTemps.OrderBy(s => s.TempleteID);
        }
    }
}
