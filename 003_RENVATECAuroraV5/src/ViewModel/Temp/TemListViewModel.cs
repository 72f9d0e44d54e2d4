/*
 * Backs a template list view for the current device. It splits the device cache's templates into
 * preset (type 0) and custom (type 1) collections, tracks which template is selected, and lets the
 * user switch to, apply or rename one. Template IDs below 16 go down the custom path and all
 * others down the preset path. A custom switch either asks an online box (BoxState 1) for the
 * template's layout and hands the parsed result to TempContentViewModel, or rebuilds the shared
 * canvas from the cached offline elements. A preset switch rebuilds the canvas from clones of the
 * cached elements and, when online, also sends the preset data. Refresh fills the collections and
 * holds commswitch false while doing so, which makes both switch methods return early.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Threading;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.HDControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    public class TemListViewModel : ViewModelBase
    {
        #region field
        /// <summary>
        /// Has no initializer, so it starts at Visibility's default, Visible, while _ViewVisibility
        /// starts Collapsed; the list is therefore shown first.
        /// </summary>
        private Visibility _ListVisibility;
        private Aurora.Core.Entity.Templete _CustomSelectTemp;
        private Aurora.Core.Entity.Templete _PresetSelectTemp;
        #endregion
        #region prop
        public Visibility ViewVisibility { get => _ViewVisibility; set => Set(ref _ViewVisibility, value); }
        public Visibility ListVisibility { get => _ListVisibility; set => Set(ref _ListVisibility, value); }
        /// <summary>
        /// Custom and preset selections are kept mutually exclusive: assigning a non-null custom
        /// template clears PresetSelectTemp, and the preset setter does the reverse. Assigning null
        /// clears only this side.
        /// </summary>
        public Aurora.Core.Entity.Templete CustomSelectTemp { get => _CustomSelectTemp; set { Set(ref _CustomSelectTemp, value); if (_CustomSelectTemp != null) this.PresetSelectTemp = null; } }
        public Aurora.Core.Entity.Templete PresetSelectTemp { get => _PresetSelectTemp; set { Set(ref _PresetSelectTemp, value); if (_PresetSelectTemp != null) this.CustomSelectTemp = null; } }
        public RelayCommand<TreeView> SelectedItemChangedCommand { get; set; }
        public RelayCommand<Button> SwitchTempleteCommand { get; set; }
        public RelayCommand<string> BtnSelectCommand { get; set; }
        public RelayCommand<RadioButton> Rb_CheckedCommand { get; set; }
        public RelayCommand<RadioButton> TempApplyCommand { get; set; }
        public RelayCommand<DataGridCellEditEndingEventArgs> CellEditEndingTempleteCommand { get; set; }
        #endregion
        #region ObservableCollection
        public ObservableCollection<ISourceKinds> ISources { get; private set; } = new ObservableCollection<ISourceKinds>();
        public ObservableCollection<Templete> PresetTemps { get; private set; } = new ObservableCollection<Templete>();
        public ObservableCollection<Templete> CustomTemps { get; private set; } = new ObservableCollection<Templete>();
        #endregion
        #region commom Property
        /// <summary>
        /// Gate for SwitchTemplete and SwitchPresetTemplete. Refresh sets it false while it
        /// repopulates the collections and sets it back to true at the end.
        /// </summary>
        bool commswitch = true;
        #endregion
        public TemListViewModel()
        {
            SelectedItemChangedCommand = new RelayCommand<TreeView>(SelectedItemChangedCommandExcute);
            SwitchTempleteCommand = new RelayCommand<Button>(SwitchTempleteCommandExcute);
            BtnSelectCommand = new RelayCommand<string>(BtnSelectCommandExcute);
            Rb_CheckedCommand = new RelayCommand<RadioButton>(Rb_CheckedCommandExcute);
            TempApplyCommand = new RelayCommand<RadioButton>(TempApplyCommandExcute);
            CellEditEndingTempleteCommand = new RelayCommand<DataGridCellEditEndingEventArgs>(CellEditEndingTempleteExcute);
        }

        /// <summary>
        /// Remembers the last InputSource picked in the source tree. Selecting a node of any other
        /// type, such as an ISourceKinds group, leaves the previous value in place.
        /// </summary>
        private void SelectedItemChangedCommandExcute(TreeView tv)
        {
            if (tv.SelectedItem is InputSource mtem)
                this.tree_selectISource = mtem;

        }

        #region prop
        private Visibility _ViewVisibility = Visibility.Collapsed;
        /// <summary>
        /// Starts as an empty InputSource instead of null, so readers get an object even before
        /// anything has been picked in the tree.
        /// </summary>
        public InputSource tree_selectISource { get; private set; } = new InputSource();
        #endregion

        /// <summary>
        /// Toggles between the list and the preview layout. The two visibilities are always set as
        /// opposite values; any other string leaves both unchanged.
        /// </summary>
        private void BtnSelectCommandExcute(string ViewModel)
        {
            switch (ViewModel)
            {
                case "list":
                    this.ViewVisibility = Visibility.Collapsed;
                    this.ListVisibility = Visibility.Visible;
                    break;
                case "view":
                    this.ViewVisibility = Visibility.Visible;
                    this.ListVisibility = Visibility.Collapsed;
                    break;

            }
        }

        /// <summary>
        /// Only updates the selection properties from the radio button's Uid. It does not switch
        /// the device template, unlike TempApplyCommandExcute, which reads the same Uid.
        /// </summary>
        private void Rb_CheckedCommandExcute(RadioButton radio)
        {
            // int.Parse throws FormatException if the Uid is not a number. Example: Uid "3" gives
            // 3 and goes to CustomTemps, while Uid "16" goes to PresetTemps.
            int tem_id = int.Parse(radio.Uid);
            // IDs 0 to 15 are treated as custom templates; 16 and above are treated as preset
            // templates. If no template with that ID is found, the current selection is left as it
            // was.
            if (tem_id < 16)
            {
                var custom_temp = this.CustomTemps.FirstOrDefault(s => s.TempleteID == tem_id);
                if (custom_temp != null)
                {
                    this.PresetSelectTemp = null;
                    this.CustomSelectTemp = custom_temp;
                }
            }
            else
            {
                var Preset_temp = this.PresetTemps.FirstOrDefault(s => s.TempleteID == tem_id);
                if (Preset_temp != null)
                {
                    this.CustomSelectTemp = null;
                    this.PresetSelectTemp = Preset_temp;
                }
            }
        }

        /// <summary>
        /// Handles a click on a template button whose DataContext is a Templete. It blocks the
        /// action in preset-edit mode, moves the IsSelected marks and selection properties to the
        /// chosen template, then runs the custom or preset switch.
        /// </summary>
        private void SwitchTempleteCommandExcute(Button btn)
        {
            // The command runs only while the pointer is over the button; any other trigger is
            // ignored.
            if (!btn.IsMouseOver)
                return;
            if (!(btn.DataContext is Templete templete))
                return;
            if (PublicSet.cur_device == null)
                return;
            var cacheInfo = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // PreEdition blocks every switch with an error message, so the device's template
            // cannot change while preset editing is active.
            if (cacheInfo.PreEdition)
            {
                HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgTemListPresetState"].ToString());
                return;
            }
            Byte temp_id = templete.TempleteID;
            // Before the custom template is marked, every preset's IsSelected is cleared.
            // SwitchTemplete is still called when the ID is missing from CustomTemps.
            if (temp_id < 16)
            {
                foreach (var item in this.PresetTemps)
                {
                    item.IsSelected = false;
                }
                var custom_temp = this.CustomTemps.FirstOrDefault(s => s.TempleteID == temp_id);
                if (custom_temp != null)
                {
                    custom_temp.IsSelected = true;
                    this.PresetSelectTemp = null;
                    this.CustomSelectTemp = custom_temp;
                }
                this.SwitchTemplete(temp_id);
            }
            else
            {
                // Mirror of the custom branch: every custom mark is cleared and the preset with
                // this ID is marked before the preset switch.
                foreach (var item in this.CustomTemps)
                {
                    item.IsSelected = false;
                }
                var Preset_temp = this.PresetTemps.FirstOrDefault(s => s.TempleteID == temp_id);
                if (Preset_temp != null)
                {
                    Preset_temp.IsSelected = true;
                    this.CustomSelectTemp = null;
                    this.PresetSelectTemp = Preset_temp;
                }
                this.SwitchPresetTemplete(temp_id);
            }
            // Setting IsSelected to false and then to true forces a real transition of the value,
            // so a setter that notifies only on change still raises it for the custom template.
            // For a preset ID this lookup normally finds nothing.
            var temp = this.CustomTemps.FirstOrDefault(s => s.TempleteID == temp_id);

            if (temp != null)
            {
                temp.IsSelected = false;
                temp.IsSelected = true;
            }
        }

        /// <summary>
        /// Switches to a custom template and marks it as the cache's CurTemplete. When the box is
        /// online, the layout comes from the device; otherwise the canvas is rebuilt from the
        /// offline element lists filtered by TempleteID. Both paths end by setting TempleteLock and
        /// refreshing lock-related state.
        /// </summary>
        private void SwitchTemplete(Byte temp_id)
        {
            // Returns while Refresh is repopulating, so selection changes made during a reload
            // never reach the device or the canvas.
            if (!commswitch)
                return;
            if (PublicSet.cur_device == null)
                return;
            var cur_dev_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (cur_dev_cache.boxInfo.BoxState == 1)//在线切换
            {
                // The loading window is modal and owned by the main window. It is closed from the
                // background task through the UI dispatcher once the SDK call ends.
                WinLoading loadingwin = new WinLoading(false) { Owner = Application.Current.MainWindow };
                List<Byte> all_datas = new List<byte>();
                Task.Run(() =>
                {
                    try
                    {
                        // Runs off the UI thread. On success, reMsg.Data is expected to be a
                        // List<byte> holding the template's XML; the meaning of the two zero
                        // arguments is not shown here.
                        var reMsg = AuroraSDK.SwitchTemplete(cur_dev_cache.boxInfo.ConKey, 0, temp_id, 0);
                        if (reMsg.Sign)
                        {
                            all_datas = reMsg.Data as List<Byte>;
                            // Deserializing the XML and updating view models must run on the UI
                            // thread, so this is marshalled through the dispatcher.
                            DispatcherHelper.UIDispatcher.Invoke(() =>
                            {
                                // A null result means the bytes did not deserialize into an
                                // Aurora1600_4K. In that case only an error is shown and
                                // CurTemplete stays unchanged.
                                var domin = XmlHelper.XmlDeSerialize<Aurora1600_4K>(all_datas.ToArray());
                                if (domin != null)
                                {
                                    CommonServiceLocator.ServiceLocator.Current.GetInstance<TempContentViewModel>().SwitchTemplete(domin);

                                    // Scans the whole list without breaking, so if several custom
                                    // templates share this ID, the last one found becomes
                                    // CurTemplete.
                                    for (int i = 0; i < cur_dev_cache.Templetes.Count; i++)
                                    {
                                        if (cur_dev_cache.Templetes[i].TempleteID == temp_id && cur_dev_cache.Templetes[i].TempleteType == 1)
                                        {
                                            cur_dev_cache.CurTemplete = cur_dev_cache.Templetes[i];
                                        }
                                    }
                                }
                                else
                                {
                                    HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgTemListXmlPraseError"].ToString());
                                }
                            });
                        }
                        else
                        {
                            HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                        }
                    }
                    finally
                    {
                        // Placed in finally so that the modal loading window is closed even when
                        // the SDK call or the parsing throws.
                        DispatcherHelper.UIDispatcher.Invoke(() =>
                        {
                            loadingwin.Close();
                        });
                    }
                });
                // ShowDialog blocks here but keeps pumping dispatcher work. That is how the task's
                // Invoke calls, the parse and the Close, get to run before this method continues.
                loadingwin.ShowDialog();
            }
            else
            {//本地缓存切换
                // Offline path. The four property panels are reset with Init so that none keeps
                // editing an element from the previous template.
                var tempContent = CommonServiceLocator.ServiceLocator.Current.GetInstance<TempContentViewModel>();
                var winvm = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
                var analogClockVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
                var digtalClockVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
                var countdownClockVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
                winvm.Init();
                analogClockVM.Init();
                digtalClockVM.Init();
                countdownClockVM.Init();

                // If the current content control is not a MyCanvasControl, nothing is rebuilt and
                // CurTemplete is not updated, but the lock is still set below.
                if (tempContent.CurrentControl is MyUserControl.Temp.MyCanvasControl mybucerctl)
                {
                    mybucerctl.iSWindows.Clear();
                    mybucerctl.AnaLogClocks.Clear();
                    mybucerctl.DigtalClocks.Clear();
                    mybucerctl.CountdownClocks.Clear();
                    for (int i = 0; i < cur_dev_cache.Templetes.Count; i++)
                    {
                        if (cur_dev_cache.Templetes[i].TempleteID == temp_id && cur_dev_cache.Templetes[i].TempleteType == 1)
                        {
                            cur_dev_cache.CurTemplete = cur_dev_cache.Templetes[i];
                        }
                    }
                    // Adds the cached entries themselves, not clones as the preset path does. Each
                    // collection is filled only with elements whose TempleteID equals temp_id.
                    for (int i = 0; i < cur_dev_cache.Off_AllIsWins.Count; i++)
                    {
                        if (cur_dev_cache.Off_AllIsWins[i].TempleteID == temp_id)
                        {
                            mybucerctl.iSWindows.Add(cur_dev_cache.Off_AllIsWins[i]);
                        }
                    }
                    for (int i = 0; i < cur_dev_cache.off_AllAnalogClocks.Count; i++)
                    {
                        if (cur_dev_cache.off_AllAnalogClocks[i].TempleteID == temp_id)
                        {
                            mybucerctl.AnaLogClocks.Add(cur_dev_cache.off_AllAnalogClocks[i]);
                        }
                    }
                    for (int i = 0; i < cur_dev_cache.off_AllDigtalClocks.Count; i++)
                    {
                        if (cur_dev_cache.off_AllDigtalClocks[i].TempleteID == temp_id)
                        {
                            mybucerctl.DigtalClocks.Add(cur_dev_cache.off_AllDigtalClocks[i]);
                        }
                    }
                    for (int i = 0; i < cur_dev_cache.off_CoundDownCKocks.Count; i++)
                    {
                        if (cur_dev_cache.off_CoundDownCKocks[i].TempleteID == temp_id)
                        {
                            mybucerctl.CountdownClocks.Add(cur_dev_cache.off_CoundDownCKocks[i]);
                        }
                    }
                    // Fills in empty elements and redraws once all four collections have been
                    // rebuilt.
                    mybucerctl.InitNullElemnt();
                    mybucerctl.Refresh();
                }
            }
            // Runs on both paths and after the online task has finished, because ShowDialog
            // returns only after the task closes the window.
            cur_dev_cache.TempleteLock = true;
            CommonServiceLocator.ServiceLocator.Current.GetInstance<TempContentViewModel>().RefreshLockRelated();
        }

        /// <summary>
        /// Switches the canvas to a preset template, which is built from clones of the cached
        /// elements. When the box is online and not in preset-edit mode, it also sends the preset's
        /// data to the device. Unlike SwitchTemplete, it does not change CurTemplete.
        /// </summary>
        private void SwitchPresetTemplete(Byte temp_id)
        {
            if (PublicSet.cur_device == null)
                return;
            if (!commswitch)
                return;
            var cur_dev_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // Clears the custom selection directly, in case this runs without the preset selection
            // having been set first.
            this.CustomSelectTemp = null;
            var tempContent = CommonServiceLocator.ServiceLocator.Current.GetInstance<TempContentViewModel>();
            var winvm = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyWindowPropertyViewModel>();
            var analogClockVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyAnalogClockPropertyViewModel>();
            var digtalClockVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyDigtalClockPropertyViewModel>();
            var countdownClockVM = CommonServiceLocator.ServiceLocator.Current.GetInstance<MyCdownPropertyViewModel>();
            winvm.Init();
            analogClockVM.Init();
            digtalClockVM.Init();
            countdownClockVM.Init();

            if (tempContent.CurrentControl is MyUserControl.Temp.MyCanvasControl mybucerctl)
            {
                if (mybucerctl != null)
                {
                    mybucerctl.iSWindows.Clear();
                    mybucerctl.AnaLogClocks.Clear();
                    mybucerctl.DigtalClocks.Clear();
                    mybucerctl.CountdownClocks.Clear();
                    // scally is fixed at 1.0, so each product below equals the original value
                    // truncated to an int. The results are written back into the cache before the
                    // element is cloned.
                    double scally = 1.0;
                    for (int i = 0; i < cur_dev_cache.Off_AllIsWins.Count; i++)
                    {
                        if (cur_dev_cache.Off_AllIsWins[i].TempleteID == temp_id)
                        {
                            cur_dev_cache.Off_AllIsWins[i].WinLeft = (int)(cur_dev_cache.Off_AllIsWins[i].WinLeft * scally);
                            cur_dev_cache.Off_AllIsWins[i].WinTop = (int)(cur_dev_cache.Off_AllIsWins[i].WinTop * scally);
                            cur_dev_cache.Off_AllIsWins[i].WinWidth = (int)(cur_dev_cache.Off_AllIsWins[i].WinWidth * scally);
                            cur_dev_cache.Off_AllIsWins[i].WinHeight = (int)(cur_dev_cache.Off_AllIsWins[i].WinHeight * scally);

                            // Clones go onto the canvas, so edits made there do not change the
                            // cached offline elements.
                            mybucerctl.iSWindows.Add(GeneralUtil_Bn.CloneWindow(cur_dev_cache.Off_AllIsWins[i]));
                        }
                    }
                    for (int i = 0; i < cur_dev_cache.off_AllAnalogClocks.Count; i++)
                    {
                        if (cur_dev_cache.off_AllAnalogClocks[i].TempleteID == temp_id)
                        {
                            cur_dev_cache.off_AllAnalogClocks[i].ClockLeft = (int)(cur_dev_cache.off_AllAnalogClocks[i].ClockLeft * scally);
                            cur_dev_cache.off_AllAnalogClocks[i].ClockTop = (int)(cur_dev_cache.off_AllAnalogClocks[i].ClockTop * scally);
                            cur_dev_cache.off_AllAnalogClocks[i].ClockWidth = (int)(cur_dev_cache.off_AllAnalogClocks[i].ClockWidth * scally);
                            cur_dev_cache.off_AllAnalogClocks[i].ClockHeight = (int)(cur_dev_cache.off_AllAnalogClocks[i].ClockHeight * scally);

                            mybucerctl.AnaLogClocks.Add((AnaLogClock)cur_dev_cache.off_AllAnalogClocks[i].Clone());
                        }
                    }
                    for (int i = 0; i < cur_dev_cache.off_AllDigtalClocks.Count; i++)
                    {
                        if (cur_dev_cache.off_AllDigtalClocks[i].TempleteID == temp_id)
                        {
                            cur_dev_cache.off_AllDigtalClocks[i].ClockLeft = (int)(cur_dev_cache.off_AllDigtalClocks[i].ClockLeft * scally);
                            cur_dev_cache.off_AllDigtalClocks[i].ClockTop = (int)(cur_dev_cache.off_AllDigtalClocks[i].ClockTop * scally);
                            cur_dev_cache.off_AllDigtalClocks[i].ClockWidth = (int)(cur_dev_cache.off_AllDigtalClocks[i].ClockWidth * scally);
                            cur_dev_cache.off_AllDigtalClocks[i].ClockHeight = (int)(cur_dev_cache.off_AllDigtalClocks[i].ClockHeight * scally);

                            mybucerctl.DigtalClocks.Add((DigtalClock)cur_dev_cache.off_AllDigtalClocks[i].Clone());
                        }
                    }
                    for (int i = 0; i < cur_dev_cache.off_CoundDownCKocks.Count; i++)
                    {
                        if (cur_dev_cache.off_CoundDownCKocks[i].TempleteID == temp_id)
                        {
                            cur_dev_cache.off_CoundDownCKocks[i].ClockLeft = (int)(cur_dev_cache.off_CoundDownCKocks[i].ClockLeft * scally);
                            cur_dev_cache.off_CoundDownCKocks[i].ClockTop = (int)(cur_dev_cache.off_CoundDownCKocks[i].ClockTop * scally);
                            cur_dev_cache.off_CoundDownCKocks[i].ClockWidth = (int)(cur_dev_cache.off_CoundDownCKocks[i].ClockWidth * scally);
                            cur_dev_cache.off_CoundDownCKocks[i].ClockHeight = (int)(cur_dev_cache.off_CoundDownCKocks[i].ClockHeight * scally);

                            mybucerctl.CountdownClocks.Add((CountdownClock)cur_dev_cache.off_CoundDownCKocks[i].Clone());
                        }
                    }
                    mybucerctl.InitNullElemnt();
                    mybucerctl.Refresh();

                    // The preset is pushed to the device only when the box is online (BoxState 1)
                    // and not in preset-edit mode; otherwise the switch is canvas-only.
                    if (cur_dev_cache.boxInfo.BoxState == 1 && !cur_dev_cache.PreEdition)
                    {
                        WinLoading loadingwin = new WinLoading(false) { Owner = Application.Current.MainWindow };
                        // Reads the preset's bytes on the UI thread before the task starts; only
                        // the SDK call runs in the background.
                        byte[] all_datas = XmlRWUtil.GetPresetTempDatas(cur_dev_cache.boxInfo.BoxIP, temp_id);
                        // No try/finally here: if ApplyDefaultTemplete throws, the Close call is
                        // skipped.
                        Task.Run(() =>
                        {
                            var reMsg = AuroraSDK.ApplyDefaultTemplete(cur_dev_cache.boxInfo.ConKey, all_datas);
                            if (!reMsg.Sign)
                                HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                            DispatcherHelper.UIDispatcher.Invoke(() =>
                            {
                                loadingwin.Close();
                            });
                        });
                        loadingwin.ShowDialog();
                    }
                }
            }
            // The lock and the lock refresh run even when the content control is not a canvas and
            // nothing was rebuilt.
            cur_dev_cache.TempleteLock = true;
            tempContent.RefreshLockRelated();
        }
        /// <summary>
        /// Commits a template rename typed into the grid's TempleteName column. The edited text is
        /// checked for empty, unchanged and duplicate names, reverting the TextBox on failure. It
        /// then applies the name according to the box state, through the device when online or
        /// locally otherwise.
        /// </summary>
        private void CellEditEndingTempleteExcute(DataGridCellEditEndingEventArgs e)
        {
            var selectDevCache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            var newTemp = (Templete)e.Row.Item;
            // The clone carries the new name to the SDK call, so the bound template keeps its old
            // name until the device accepts the change.
            var backUp = newTemp.Clone();
            if (e.Column.SortMemberPath == "TempleteName")
            {
                if (e.EditingElement is TextBox TextBox)
                {
                    // An empty name is rejected by putting the old name back in the editor and
                    // showing an error.
                    if (TextBox.Text == "")
                    {
                        TextBox.Text = newTemp.TempleteName;
                        HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgTemNameNullError"].ToString());
                        return;
                    }
                    else if (TextBox.Text.Equals(newTemp.TempleteName))
                    {
                        return;
                    }
                    else
                    {
                        // Names are compared case-sensitively against every template in the device
                        // cache, both preset and custom. The template's own unchanged name was
                        // already handled above.
                        for (int i = 0; i < selectDevCache.Templetes.Count; i++)
                        {
                            if (selectDevCache.Templetes[i].TempleteName.Equals(TextBox.Text))
                            {
                                TextBox.Text = newTemp.TempleteName;
                                HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgTemNameCommonError"].ToString());
                                return;
                            }
                        }
                        backUp.TempleteName = TextBox.Text;
                        // Only state 1 renames through the device. States 0 and 2 rename locally,
                        // and any other state leaves the name unchanged without a message.
                        switch (selectDevCache?.boxInfo.BoxState)
                        {
                            case 1:
                                // On success, the local name is updated and MyTempApplyViewModel
                                // is refreshed so that other views show it; on failure, the editor
                                // is reverted and the SDK error is shown.
                                var reMsg = AuroraSDK.SetTempleteNameService(selectDevCache.boxInfo.ConKey, 0, backUp.TempleteID, backUp.TempleteName);
                                if (reMsg.Sign)
                                {
                                    newTemp.TempleteName = TextBox.Text;
                                    CommonServiceLocator.ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().Refresh();
                                }
                                else
                                {
                                    TextBox.Text = newTemp.TempleteName;
                                    HDControl.Controls.MessageBox.Error(reMsg.ErrorMsg);
                                }
                                break;
                            case 0:
                                newTemp.TempleteName = TextBox.Text;
                                CommonServiceLocator.ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().Refresh();
                                break;
                            case 2:
                                newTemp.TempleteName = TextBox.Text;
                                CommonServiceLocator.ServiceLocator.Current.GetInstance<MyTempApplyViewModel>().Refresh();
                                break;
                            default:
                                break;
                        }



                    }

                }
            }
        }
        /// <summary>
        /// Same selection and switch logic as SwitchTempleteCommandExcute, but the template ID
        /// comes from the radio button's Uid. There is no pointer check and no final IsSelected
        /// toggle.
        /// </summary>
        public void TempApplyCommandExcute(RadioButton radio)
        {
            if (PublicSet.cur_device == null)
                return;
            var cur_dev_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (cur_dev_cache.PreEdition)
            {
                HDControl.Controls.MessageBox.Error(Application.Current.Resources["MsgTemListPresetState"].ToString());
                return;
            }
            // Byte.Parse throws on a Uid that is not numeric or lies outside 0 to 255. Example:
            // Uid "20" gives 20, which is at least 16, so the preset branch runs.
            Byte temp_id = Byte.Parse(radio.Uid);
            if (temp_id < 16)
            {
                foreach (var item in this.PresetTemps)
                {
                    item.IsSelected = false;
                }
                var custom_temp = this.CustomTemps.FirstOrDefault(s => s.TempleteID == temp_id);
                if (custom_temp != null)
                {
                    custom_temp.IsSelected = true;
                    this.PresetSelectTemp = null;
                    this.CustomSelectTemp = custom_temp;
                }
                this.SwitchTemplete(temp_id);
            }
            else
            {
                foreach (var item in this.CustomTemps)
                {
                    item.IsSelected = false;
                }
                var Preset_temp = this.PresetTemps.FirstOrDefault(s => s.TempleteID == temp_id);
                if (Preset_temp != null)
                {
                    Preset_temp.IsSelected = true;
                    this.CustomSelectTemp = null;
                    this.PresetSelectTemp = Preset_temp;
                }

                this.SwitchPresetTemplete(temp_id);
            }
        }

        /// <summary>
        /// Rebuilds all three collections from the current device's cache. Custom templates are
        /// re-marked so that only the cached CurTemplete shows as selected.
        /// </summary>
        public void Refresh()
        {
            if (PublicSet.cur_device == null)
                return;
            // Clearing and refilling the bound collections can cause selection changes in the
            // view; muting commswitch keeps those changes from triggering a template switch.
            this.commswitch = false;
            this.ISources.Clear();
            this.PresetTemps.Clear();
            this.CustomTemps.Clear();
            var cur_dev_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            // All input sources go into a single group with ISID 0, sorted by ISID, and its name
            // comes from the LayoutSignal resource.
            this.ISources.Add(
                      new ISourceKinds()
                      {
                          ISID = 0,
                          ISName = Application.Current.Resources["LayoutSignal"] as string,
                          InputSources = cur_dev_cache.ISources.OrderBy(s => s.ISID).ToList()
                      });

            foreach (var item in cur_dev_cache.Templetes)
            {
                // Templates of type 0 are added as presets and type 1 as custom; any other type is
                // left out of both lists. Preset IsSelected values are left as they were.
                if (item.TempleteType == 0)
                {
                    this.PresetTemps.Add(item);
                }
                if (item.TempleteType == 1)
                {
                    item.IsSelected = false;
                    this.CustomTemps.Add(item);
                    // Matching is by ID only. Example: if CurTemplete has ID 3, the custom
                    // template with ID 3 is marked selected and every other custom template is
                    // unmarked.
                    if (cur_dev_cache.CurTemplete != null && item.TempleteID == cur_dev_cache.CurTemplete.TempleteID)
                    {
                        item.IsSelected = true;
                    }
                }
            }
            // SotrList sorts in place and returns the same instance, so these assignments keep the
            // collections already bound to the view.
            CustomTemps = SotrList(CustomTemps);
            PresetTemps = SotrList(PresetTemps);
            this.commswitch = true;
        }
        /// <summary>
        /// Sorts the given collection by TempleteID in ascending order. It copies the items to a
        /// list, sorts that list, then clears and refills the original collection, which raises a
        /// Reset followed by one Add per item.
        /// </summary>
        private ObservableCollection<Templete> SotrList(ObservableCollection<Templete> templetes)
        {
            List<Templete> list = new List<Templete>();
            foreach (var item in templetes)
            {
                list.Add(item);
            }
            list.Sort((s1, s2) => { return s1.TempleteID.CompareTo(s2.TempleteID); });
            templetes.Clear();
            foreach (var item in list)
            {
                templetes.Add(item);
            }
            return templetes;
        }
        /// <summary>
        /// Empties the three collections only; the selections, visibilities and commswitch keep
        /// their values.
        /// </summary>
        public void ClearRefresh()
        {
            this.ISources.Clear();
            this.PresetTemps.Clear();
            this.CustomTemps.Clear();
        }
    }
}
