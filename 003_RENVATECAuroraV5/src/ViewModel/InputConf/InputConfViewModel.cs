/*
 * Backs an input-source configuration grid. Refresh copies the current device's cached input
 * sources into ISources, ordered by ISID, and builds AudioTypeSources from the SourceGroup enum.
 * The two commands handle edits made in the grid, and both follow the same pattern: look up the
 * cache entry for PublicSet.cur_device, write the new value into the InputSource, and send the
 * whole source with AuroraSDK.SetSourceInfo only when the box state is CMD.CONENCTED. If the
 * returned Sign is false, they write back what was saved before the edit and show the error text.
 * Group and audio-channel changes also recompute IsSelected and broadcast the source's ISID
 * through Messenger under MessageToken.InpurSourceAudioChanged.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.Messages;
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using RENVATEC.Aurora.Core;
using RENVATEC.HDControl.Controls;
using RENVATEC.Aurora.Core.Entity;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using MessageBox = RENVATEC.HDControl.Controls.MessageBox;

namespace RENVATEC.AuroraV5.ViewModel.InputConf
{
    public class InputConfViewModel : ViewModelBase
    {
        #region 属性
        /// <summary>
        /// Backing field for ISourceSelect; it is public, so it can be read or replaced without
        /// raising PropertyChanged.
        /// </summary>
        public InputSource _ISourceSelect;
		
        public InputSource ISourceSelect
        {
            // Lazily creates an empty InputSource on first read, so bindings never see null even
            // before a row is selected.
            get{
				if (_ISourceSelect == null)
                {
                    _ISourceSelect = new InputSource();
                }

				return _ISourceSelect;
			}
            set
            {
                // MvvmLight's Set raises PropertyChanged only when the value actually changes.
                Set(() => ISourceSelect, ref _ISourceSelect, value);
            }

        }

        /// <summary>
        /// Filled by Refresh with the same InputSource objects the device cache holds, so any edit
        /// made through the grid also changes the cached entries.
        /// </summary>
        public ObservableCollection<InputSource> ISources { get; private set; } = new ObservableCollection<InputSource>();

        /// <summary>
        /// Bound to the grid's CellEditEnding event and routed to
        /// DataGridCellEditEndingCommandExcute, which dispatches on the edited column.
        /// </summary>
        public RelayCommand<DataGridCellEditEndingEventArgs> DataGridCellEditEndingCommand { get; set; }

        /// <summary>
        /// Takes the clicked CheckBox itself; Cb_CheckCommandExcute uses its Name to choose the
        /// setting and its DataContext to find the row's InputSource.
        /// </summary>
        public RelayCommand<CheckBox> Cb_CheckCommand { get; set; }

        /// <summary>
        /// Choices for the source group column, one EnumberEntity per SourceGroup value, rebuilt on
        /// every Refresh.
        /// </summary>
        public ObservableCollection<EnumberEntity> AudioTypeSources { get; private set; } = new ObservableCollection<EnumberEntity>();


        #endregion

        public InputConfViewModel()
        {
            DataGridCellEditEndingCommand = new RelayCommand<DataGridCellEditEndingEventArgs>(DataGridCellEditEndingCommandExcute);
            Cb_CheckCommand = new RelayCommand<CheckBox>(Cb_CheckCommandExcute);
        }


        /// <summary>
        /// Validates and applies one finished cell edit. The new value is read from the editing
        /// control, while the row item still holds the old value, which is saved first so it can be
        /// written back if the device rejects the change. Setting e.Cancel keeps the cell in edit
        /// mode after an invalid entry.
        /// </summary>
        private void DataGridCellEditEndingCommandExcute(DataGridCellEditEndingEventArgs e)
        {
            // Without a current device there is no cache entry to look up, so the edit is ignored.
            if (PublicSet.cur_device == null)
            {
                return;
            }
            SysBoxInfoCache box = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            InputSource inSource = (InputSource)e.Row.Item;
            // SortMemberPath is the property path the column is bound to, and each case label
            // below must match it exactly; a column whose path is not listed falls through and
            // does nothing.
            string strName = e.Column.SortMemberPath;
            // A cancelled edit (for example, Esc) leaves the row item untouched.
            if (e.EditAction == DataGridEditAction.Cancel)
            {
                return;
            }
            switch (strName)
            {
                case "ISName":
                    // Each case uses an "as" cast and breaks on null, so a column whose editing
                    // element is a different control type is skipped silently.
                    TextBox txtBox = e.EditingElement as TextBox;
                    if (txtBox == null)
                        break;
                  
                    #region 状态判读

                    //修改前判断

                    if (txtBox.Text.Trim() == "")
                    {
                        // A name that is empty or only whitespace is refused, and the cell stays
                        // in edit mode.
                        MessageBox.Error(Application.Current.Resources["MsgISNameNull"].ToString(), null);
                        e.Cancel = true;
                        return;
                    }

                    // The limit counts UTF-8 bytes, not characters: 48 ASCII letters pass, while
                    // 17 characters that take three bytes each make 51 bytes and are refused (16
                    // of them make 48 and pass).
                    if(Encoding.UTF8.GetBytes(txtBox.Text.Trim()).Length > 48)
                    {
                          MessageBox.Error(Application.Current.Resources["MsgISNameLen"].ToString(), null);
                          e.Cancel = true;
                          return;
                    }

                    // The old name is kept so the text box can be reset if the device rejects the
                    // change.
                    string strOldName = inSource.ISName;
                    //修改中属性赋值
                    inSource.ISName = txtBox.Text.Trim();
                    //修改后方法

                    if (box.boxInfo.BoxState != CMD.CONENCTED)
                        return;

                    // When the box is not connected, the method has already returned and the new
                    // name stays only in the local object.
                    ReMsgInfo info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                    if (info.Sign == false)
                    {
                        // Only the text box is reset here; inSource.ISName keeps the new name.
                        txtBox.Text = strOldName;
                        MessageBox.Error(info.ErrorMsg, null);
                    }

                    #endregion

                    break;
                case "SourceGroupa":
                    // The combo box SelectedValue is expected to be the SourceGroup as an int,
                    // which is why it is cast through int below.
                    ComboBox cboxSGroup = e.EditingElement as ComboBox;
                    if (cboxSGroup == null)
                        break;


                    // Saved so the group can be put back if SetSourceInfo fails.
                    SourceGroup SGroup = inSource.SourceGroupa;
                    
                    //修改前判断
                    if (cboxSGroup.SelectedValue == null)
                        return;

                    //修改中属性赋值
                    inSource.SourceGroupa = (SourceGroup)(int)cboxSGroup.SelectedValue;
                    //修改后方法

                    if (box.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        // The failure path below restores the group, but execution still continues
                        // to the IsSelected update and message, so listeners are notified in
                        // either case.
                        info = AuroraSDK.SetSourceInfo(box?.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            inSource.SourceGroupa = SGroup;
                            MessageBox.Error(info.ErrorMsg, null);
                        }
                    }

                    ///在群组变化的时候判断下是否是 SDI或FiberOut，是的话, 如果勾选则发送音频切换消息
                    if (inSource.SourceGroupa == SourceGroup.SDIOut1 || inSource.SourceGroupa == SourceGroup.SDIOut2||inSource.SourceGroupa==SourceGroup.FiberOut1||inSource.SourceGroupa== SourceGroup.FiberOut2)
                    {
                        // IsSelected is true only when the group is SDIOut1, SDIOut2, FiberOut1 or
                        // FiberOut2 and channel pair 1/2 is enabled; Refresh and the Cb_CH12
                        // handler use the same rule.
                        if (inSource.Audiochannel.CH1_2 == true)
                        {
                            inSource.IsSelected = true;
                        }
                        else
                        {
                            inSource.IsSelected = false;
                        }
                        // Listeners receive the ISID as a string, for example "3", and can look
                        // the source up themselves.
                        Messenger.Default.Send(inSource.ISID.ToString(), MessageToken.InpurSourceAudioChanged);
                    }
                    else
                    {
                        // Any other group clears IsSelected, and the change is still broadcast so
                        // listeners can drop the source.
                        inSource.IsSelected = false;
                        Messenger.Default.Send(inSource.ISID.ToString(), MessageToken.InpurSourceAudioChanged);
                    }
                break;
                case "uMDType":
                    ComboBox cboxUMDType = e.EditingElement as ComboBox;
                    if (cboxUMDType == null)
                        break;
                    // Saved UMD type, written back if the device rejects the new one.
                    UMDType uMDType = inSource.uMDType;
                    // The direct cast assumes the combo box always has a selected value.
                    inSource.uMDType = (UMDType)cboxUMDType.SelectedValue;
                    //修改后方法

                    if (box?.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        info = AuroraSDK.SetSourceInfo(box?.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            inSource.uMDType = uMDType;
                            MessageBox.Error(info.ErrorMsg);
                        }
                    }

                    break;
                case "UMDID":
                    TextBox txtUMDId = e.EditingElement as TextBox;
                    if (txtUMDId == null)
                        break;
                    // The old ID is kept for rollback in both the model and the text box.
                    int idOldValue = inSource.UMDID;
                    if (txtUMDId.Text.Trim() == "")
                    {
                        MessageBox.Error(Application.Current.Resources["MsgUMD_IDNull"].ToString(), null);
                        e.Cancel = true;
                        return;
                    }

                    int inUmdid;
                    // A value that is not an integer, such as "12a", is refused and keeps the cell
                    // in edit mode.
                    if (!int.TryParse(txtUMDId.Text, out inUmdid))
                    {
                        MessageBox.Error(Application.Current.Resources["MsgUMD_IDRight"].ToString(), null);
                        e.Cancel = true;
                        return;
                    }
                    // The wider range applies only when both the source's UMD type and the box's
                    // TSL protocol setting are UMD2; otherwise the limit is 0-126. For example,
                    // 200 is accepted in UMD2 mode but refused otherwise.
                    if (inSource.uMDType == UMDType.UMD2 && box.SysConfig.tsl.TSLProtocol == TSLProtocolVesion.UMD2)
                    {
                        if (inUmdid > 65534 || inUmdid < 0)
                        {
                            // The allowed range is appended to the localized message text.
                            MessageBox.Error(Application.Current.Resources["MsgUMD_IDRange"] + "0-65534", null);
                            e.Cancel = true;
                            return;
                        }
                    }
                    else
                    {
                        if (inUmdid > 126 || inUmdid < 0)
                        {
                            MessageBox.Error(Application.Current.Resources["MsgUMD_IDRange"] + "0-126", null);
                            e.Cancel = true;
                            return;
                        }
                    }
                    // Parsing again cannot fail here because TryParse has already accepted the
                    // same text.
                    inSource.UMDID = Int32.Parse(txtUMDId.Text);
                    if (box.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        // If the box is offline, the new ID stays only in the local object.
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            txtUMDId.Text = idOldValue.ToString();
                            inSource.UMDID = idOldValue;
                            MessageBox.Error(info.ErrorMsg);
                        }
                    }
                    break;
                case "ISAlarmSwitchState.VideoMissAlarm":
                    // The three alarm cases share one shape: set one flag on ISAlarmSwitchState,
                    // then send the whole source.
                    CheckBox ccheckBoxVL = e.EditingElement as CheckBox;
                    if (ccheckBoxVL == null)
                        break;
                    // Holds the ISAlarmSwitchState object that the next line modifies.
                    ISAlarmSwitchState isAlarmOldValue = inSource.ISAlarmSwitchState;

                    // The cast requires IsChecked to be true or false; a three-state null value
                    // would throw.
                    inSource.ISAlarmSwitchState.VideoMissAlarm = (bool)ccheckBoxVL.IsChecked;
                    //修改后方法

                    if (box?.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        info = AuroraSDK.SetSourceInfo(box?.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            // Reassigns the object captured before the flag was set.
                            inSource.ISAlarmSwitchState = isAlarmOldValue;
                            MessageBox.Error(info.ErrorMsg);
                        }
                    }

                    break;
                case "ISAlarmSwitchState.AudioMissAlarm":
                    CheckBox ccheckBoxAL = e.EditingElement as CheckBox;
                    if (ccheckBoxAL == null)
                        break;
                    // Holds the ISAlarmSwitchState object that the next line modifies.
                    ISAlarmSwitchState isAlarmOldValueAL = inSource.ISAlarmSwitchState;

                    inSource.ISAlarmSwitchState.AudioMissAlarm = (bool)ccheckBoxAL.IsChecked;
                    //修改后方法

                    if (box?.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        // Sent only while the box state is CMD.CONENCTED; offline, the flag stays
                        // set locally.
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            inSource.ISAlarmSwitchState = isAlarmOldValueAL;
                            MessageBox.Error(info.ErrorMsg);
                        }
                    }

                    break;
                case "ISAlarmSwitchState.VideoBlackAlarm":
                    CheckBox ccheckBoxVBL = e.EditingElement as CheckBox;
                    if (ccheckBoxVBL == null)
                        break;
                    // Holds the ISAlarmSwitchState object that the next line modifies.
                    ISAlarmSwitchState isAlarmOldValueVBL = inSource.ISAlarmSwitchState;

                    inSource.ISAlarmSwitchState.VideoBlackAlarm = (bool)ccheckBoxVBL.IsChecked;
                    //修改后方法

                    if (box?.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        // Sent only while the box state is CMD.CONENCTED; offline, the flag stays
                        // set locally.
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            inSource.ISAlarmSwitchState = isAlarmOldValueVBL;
                            MessageBox.Error(info.ErrorMsg);
                        }
                    }

                    break;
                case "Blackthreshold":
                    TextBox txtBlackthreshold = e.EditingElement as TextBox;
                    if (txtBlackthreshold == null)
                        break;
                    // Saved so the model and the text box can both be reset on failure.
                    byte blackthresholdOldValue = inSource.Blackthreshold;
                    //修改前判断

                    if (txtBlackthreshold.Text.Trim() == "")
                    {
                        MessageBox.Error(Application.Current.Resources["MsgBlackThresholdNUll"].ToString(), null);
                        e.Cancel = true;
                        return;
                    }

                    int thresholdInt;
                    // Parsed as int first so that values outside the byte range, such as 300, get
                    // the range message rather than an overflow.
                    if (!int.TryParse(txtBlackthreshold.Text, out thresholdInt))
                    {
                        MessageBox.Error(Application.Current.Resources["MsgBlackThresholdRight"].ToString(), null);
                        e.Cancel = true;
                        return;
                    }
                    // The first black threshold accepts 0-100; for example, 101 is refused and the
                    // cell stays in edit mode.
                    if (thresholdInt > 100 || thresholdInt < 0)
                    {
                        MessageBox.Error(Application.Current.Resources["MsgBlackThresholdRange"].ToString());
                        e.Cancel = true;
                        return;
                    }
                    //修改中属性赋值

                    inSource.Blackthreshold = byte.Parse(txtBlackthreshold.Text);
                    //修改后方法

                    if (box?.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            txtBlackthreshold.Text = blackthresholdOldValue.ToString();
                            inSource.Blackthreshold = blackthresholdOldValue;
                            MessageBox.Error(info.ErrorMsg);
                        }
                    }
                    break;
                case "Blackthreshold2":
                    TextBox txtBlackthreshold2 = e.EditingElement as TextBox;
                    if (txtBlackthreshold2 == null)
                        break;
                    // Saved so the model and the text box can both be reset on failure or on an
                    // older protocol.
                    byte blackthreshold2OldValue = inSource.Blackthreshold2;
                    //修改前判断

                    if (txtBlackthreshold2.Text.Trim() == "")
                    {
                        MessageBox.Error(Application.Current.Resources["MsgBlackThresholdNUll"].ToString(), null);
                        e.Cancel = true;
                        return;
                    }

                    int threshold2Int;
                    if (!int.TryParse(txtBlackthreshold2.Text, out threshold2Int))
                    {
                        MessageBox.Error(Application.Current.Resources["MsgBlackThresholdRight"].ToString(), null);
                        e.Cancel = true;
                        return;
                    }
                    // The second threshold accepts 1-255, so 0 is refused even though it fits in a
                    // byte.
                    if (threshold2Int > 255 || threshold2Int < 1)
                    {
                        MessageBox.Error(Application.Current.Resources["MsgBlackThresholdRange2"].ToString(), null);
                        e.Cancel = true;
                        return;
                    }
                    //修改中属性赋值

                    inSource.Blackthreshold2 = byte.Parse(txtBlackthreshold2.Text);
                    //修改后方法

                    if (box?.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        // The box's ProtocalVersion string is parsed with the invariant culture so
                        // "1.2" reads the same in every UI culture. Versions of 1.2 or more
                        // receive the value; for example, "1.1" takes the else branch.
                        if (double.Parse(box?.boxInfo.ProtocalVersion, System.Globalization.CultureInfo.InvariantCulture) >= 1.2)
                        {
                            info = AuroraSDK.SetSourceInfo(box?.boxInfo.ConKey, inSource);
                            if (info.Sign == false)
                            {

                                txtBlackthreshold2.Text = blackthreshold2OldValue.ToString();
                                inSource.Blackthreshold2 = blackthreshold2OldValue;
                                MessageBox.Error(info.ErrorMsg);
                            }
                        }
                        else
                        {
                            // On older protocols the edit is undone locally and the
                            // unsupported-setting message is shown, without calling the SDK.
                            txtBlackthreshold2.Text = blackthreshold2OldValue.ToString();
                            inSource.Blackthreshold2 = blackthreshold2OldValue;
                            // This rollback happens only while the box is connected; offline, the
                            // new value stays in the model.
                            MessageBox.Error(Application.Current.Resources["MsgUnAllowBlackThreshold"].ToString());
                        }
                    }
                    break;
                case "SD169":
                    CheckBox checkBoxSD169 = e.EditingElement as CheckBox;
                    // Unlike the other cases, a null editing element is handled by skipping the
                    // block instead of breaking early.
                    if (checkBoxSD169 != null)
                    {
                        byte oldValueSD169 = inSource.SD169;
                        // SD169 is stored as a byte: 1 when the checkbox is checked and 0
                        // otherwise, including the indeterminate null state.
                        inSource.SD169 = checkBoxSD169.IsChecked == true ? (byte)1 : (byte)0;
                        //修改后方法
                        if (box?.boxInfo.BoxState == CMD.CONENCTED)
                        {
                            info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                            if (info.Sign == false)
                            {
                                inSource.SD169 = oldValueSD169;
                                MessageBox.Error(info.ErrorMsg);
                            }
                        }
                    }
                    break;
            }

        }

        /// <summary>
        /// 刷新页面显示
        /// </summary>
        public void Refresh()
        {
            // Both collections are emptied first so that repeated calls do not duplicate rows.
            ISources.Clear();
            AudioTypeSources.Clear();
            
           // PublicSet.cur_device is dereferenced without a check, so Refresh must only run while
           // a device is selected.
           SysBoxInfoCache  sysCach = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (sysCach != null)
            {
                // Rows are shown in ascending ISID order, whatever order the cache holds them in.
                foreach (InputSource item in sysCach.ISources.OrderBy(s => s.ISID))
                {
                    // Same IsSelected rule as the cell-edit and checkbox handlers: true only for
                    // the SDI and fiber output groups with channels 1/2 enabled.
                    if (item.SourceGroupa == SourceGroup.SDIOut1 || item.SourceGroupa == SourceGroup.SDIOut2 || item.SourceGroupa == SourceGroup.FiberOut1 || item.SourceGroupa == SourceGroup.FiberOut2)
                    {
                        if (item.Audiochannel.CH1_2 == true)
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }
                    else
                    {
                        item.IsSelected = false;
                    }

                    // When Audio_HPD is false, every source's group is set to SDIOut1 in the
                    // shared cached object, after IsSelected has already been computed from the
                    // previous group.
                    if (sysCach.SysConfig.Audio_HPD==false)
                    {
                        item.SourceGroupa = SourceGroup.SDIOut1;
                    }

                    // The cached instance itself is added, not a copy.
                    ISources.Add(item);
                }

                // Builds the group choices by reflection over every SourceGroup value, in
                // declaration order.
                Array array = Enum.GetValues(typeof(SourceGroup));
                foreach (var item in array)
                {
                    #region 将枚举项显示为指定的名字
                    //1,创建一个枚举对象实体类
                    EnumberEntity entity = new EnumberEntity();
                    //2,通过反射得到这个枚举项里面对item具体的描述
                    object[] texts = item.GetType().GetField(item.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);
                    // A value without a DescriptionAttribute keeps the default Desction of a new
                    // EnumberEntity.
                    if (texts != null && texts.Length > 0)
                    {
                        DescriptionAttribute attribute = texts[0] as DescriptionAttribute;
                        //3,如果用的枚举项的描述的话,就将它赋值到枚举实体类对象的Desction属性里面
                        entity.Desction = attribute.Description;
                    }
                    //设置枚举实体类对象里面的EnumValue属性,
                    entity.EnumValue = Convert.ToInt32(item);
                    // EnumValue is the numeric value used for filtering below; EnumName is the
                    // identifier text.
                    entity.EnumName = item.ToString();
                    // Only zh-CN keeps the description as written; en-US and every other culture
                    // replace the fixed phrase with the InputAnalogAudio resource text.
                    switch (AuroraV5.Properties.Resources.Culture.Name)
                    {
                        case "en-US":
                            entity.Desction = entity.Desction.Replace("模拟音频", Application.Current.Resources["InputAnalogAudio"].ToString());
                            break;
                        case "zh-CN":
                            break;
                        default:
                            entity.Desction = entity.Desction.Replace("模拟音频", Application.Current.Resources["InputAnalogAudio"].ToString());
                            break;
                    }

                    // The group with value 0 is offered only when Audio_HPD is true, while every
                    // non-zero group is always offered. For example, with Audio_HPD false the list
                    // starts at value 1.
                    if (sysCach.SysConfig.Audio_HPD == true && entity.EnumValue == 0)
                    {
                        AudioTypeSources.Add(entity);
                    }
                    else if (entity.EnumValue != 0)
                    {
                        AudioTypeSources.Add(entity);
                    }

                    #endregion
                }
            }

        }


        /// <summary>
        /// u模型关闭盒子，输入源信息清空
        /// </summary>
        public void ClearRefresh()
        {
            // Only the source rows are cleared; AudioTypeSources keeps its last entries until the
            // next Refresh.
            ISources.Clear();
        }


        /// <summary>
        /// Handles checkbox clicks in the grid. The row's InputSource comes from the checkbox's
        /// DataContext and the setting is chosen by its Name. On an SDK failure, the checkbox is
        /// flipped back and the model is re-read from it, so both return to the pre-click state.
        /// </summary>
        public void Cb_CheckCommandExcute(CheckBox cb)
        {
            if (PublicSet.cur_device == null)
            {
                return;
            }
            // The cache lookup and the later box.boxInfo access assume a cache entry exists for
            // the current device's IP.
            SysBoxInfoCache box = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            InputSource inSource = (InputSource)cb.DataContext;
            string cbName = cb.Name;
            ReMsgInfo info;
            switch (cbName)
            {
                // Channels 1/2 can be changed only while channels 3/4 are off; otherwise the click
                // is undone and a message is shown.
                case "Cb_CH12":
                    if (inSource.Audiochannel.CH3_4 == false)
                    {
                        // CH1_2 is written only while connected; offline, the flag is left as it
                        // was, but IsSelected is still recomputed and the message is still sent
                        // below.
                        if (box.boxInfo.BoxState == CMD.CONENCTED)
                        {
                            inSource.Audiochannel.CH1_2 = (bool)cb.IsChecked;
                            info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                            if (info.Sign == false)
                            {
                                // Restores both the checkbox and the model, then returns before
                                // IsSelected is recomputed or listeners are notified.
                                cb.IsChecked = !(bool)cb.IsChecked;
                                inSource.Audiochannel.CH1_2 = (bool)cb.IsChecked;
                                MessageBox.Error(info.ErrorMsg);
                                return;
                            }
                        }
                        // Recomputes IsSelected from the group and the new CH1_2 value, as in
                        // Refresh.
                        if (inSource.SourceGroupa == SourceGroup.SDIOut1 || inSource.SourceGroupa == SourceGroup.SDIOut2||inSource.SourceGroupa==SourceGroup.FiberOut1||inSource.SourceGroupa==SourceGroup.FiberOut2)
                        {
                            if (inSource.Audiochannel.CH1_2 == true)
                            {
                                inSource.IsSelected = true;
                            }
                            else
                            {
                               inSource.IsSelected = false;
                            }
                        }
                        else
                        {
                            inSource.IsSelected = false;
                        }
                        // Tells listeners that this source's audio selection may have changed.
                        Messenger.Default.Send(inSource.ISID.ToString(), MessageToken.InpurSourceAudioChanged);

                    }
                    else
                    {
                        MessageBox.Error(Application.Current.Resources["MsgChannelCheck"].ToString());
                        // Flips a checked or unchecked box back; an indeterminate null value is
                        // left null.
                        cb.IsChecked = cb.IsChecked != null ? !(bool)cb.IsChecked : (bool?)null;
                    }
                    break;
                case "Cb_CH34":
                    // No check of CH1_2 is made for this pair; the flag is changed only while
                    // connected.
                    if (box.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        inSource.Audiochannel.CH3_4 = (bool)cb.IsChecked;
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            cb.IsChecked = !(bool)cb.IsChecked;
                            inSource.Audiochannel.CH3_4 = (bool)cb.IsChecked;
                            MessageBox.Error(info.ErrorMsg);
                            return;
                        }
                    }
                    // Reached on success or when offline; on SDK failure the early return skips
                    // the notification.
                    Messenger.Default.Send(inSource.ISID.ToString(), MessageToken.InpurSourceAudioChanged);
                    break;
                case "Cb_VideoLoseAlarm":
                    // For the alarm and SD169 checkboxes the model is updated before the
                    // connection check, so offline clicks still change the local object.
                    inSource.ISAlarmSwitchState.VideoMissAlarm = (bool)cb.IsChecked;
                    if (box.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            // Undoes the click in the checkbox and copies the restored state back
                            // into the flag.
                            cb.IsChecked = !(bool)cb.IsChecked;
                            inSource.ISAlarmSwitchState.VideoMissAlarm = (bool)cb.IsChecked;
                            MessageBox.Error(info.ErrorMsg);
                            return;
                        }
                    }
                    break;
                case "Cb_AudioLoseAlarm":
                    // Same pattern as the video-loss alarm, applied to AudioMissAlarm.
                    inSource.ISAlarmSwitchState.AudioMissAlarm = (bool)cb.IsChecked;
                    if (box.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            cb.IsChecked = !(bool)cb.IsChecked;
                            inSource.ISAlarmSwitchState.AudioMissAlarm = (bool)cb.IsChecked;
                            MessageBox.Error(info.ErrorMsg);
                            return;
                        }
                    }
                    break;
                case "Cb_BlackAlarm":
                    // Same pattern, applied to VideoBlackAlarm.
                    inSource.ISAlarmSwitchState.VideoBlackAlarm = (bool)cb.IsChecked;
                    if (box.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            cb.IsChecked = !(bool)cb.IsChecked;
                            inSource.ISAlarmSwitchState.VideoBlackAlarm = (bool)cb.IsChecked;
                            MessageBox.Error(info.ErrorMsg);
                            return;
                        }
                    }
                    break;
                case "Cb_SD169":
                    // Stored as 1 or 0, matching the SD169 column in the cell-edit handler.
                    inSource.SD169 = cb.IsChecked == true ? (byte)1 : (byte)0;
                    if (box.boxInfo.BoxState == CMD.CONENCTED)
                    {
                        info = AuroraSDK.SetSourceInfo(box.boxInfo.ConKey, inSource);
                        if (info.Sign == false)
                        {
                            cb.IsChecked = !(bool)cb.IsChecked;
                            // Re-derives the byte from the flipped checkbox, which restores the
                            // previous 1 or 0.
                            inSource.SD169 = (bool)cb.IsChecked == true ? (byte)1 : (byte)0;
                            MessageBox.Error(info.ErrorMsg);
                        }
                    }
                    break;

            }

        }

    }
}
