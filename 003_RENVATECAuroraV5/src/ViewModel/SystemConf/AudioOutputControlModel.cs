/*
 * Backs the audio output panel by holding the current box's cached audio output setting as
 * bindable properties. Refresh loads that setting, and the commands write user changes back into
 * the same object and send it to the box through AuroraSDK.SetAudioInfoService when the box state
 * is 1. The source list has 32 entries, two per source group, so each group and channel pair maps
 * to one index. The switchCtr flag gates the change commands, and Refresh is what opens it. Volume
 * changes are queued on a chained task, while mute toggles and source changes are sent on the
 * calling thread.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using RENVATEC.Aurora.Core;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;
using RENVATEC.AuroraV5.MyUserControl.CustomControl;
using RENVATEC.HDControl.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace RENVATEC.AuroraV5.ViewModel.SystemConf
{
    public class AudioOutputControlModel : ViewModelBase
    {
        // 音频输出通道
        #region 属性
        // 音频源组
        public ObservableCollection<EnumberEntity> SourceGroups { get; set; } = new ObservableCollection<EnumberEntity>();
        #endregion
        /// <summary>
        /// Bound to the source combo box; the two button commands step its selection, and this
        /// command applies the selected entry to the setting.
        /// </summary>
        public RelayCommand<ComboBox> SourceGroupsChangedCommand { get; set; }
        public RelayCommand<ComboBox> BtnLeftCommand { get; set; }
        public RelayCommand<ComboBox> BtnRightCommand { get; set; }
        public RelayCommand SourceVolumeChangedCommand { get; set; }
        public RelayCommand<ImageButton> BtnVolumeControlCommand { get; set; }
        public RelayCommand<ImageButton> ValueChangedCommand { get; set; }

        /// <summary>
        /// Gate checked by every command except the two arrow buttons. It is false while Refresh,
        /// ClearRefresh or a mute toggle is changing bound values, so any of those commands invoked
        /// meanwhile return early.
        /// </summary>
        bool switchCtr = false;
        /// <summary>
        /// Cache entry for the selected device. After Refresh, AudioOutSetting is the setting
        /// object inside this entry, so editing AudioOutSetting also changes the cache.
        /// </summary>
        private SysBoxInfoCache cur_dev_cache;

        public AudioOutputControlModel()
        {
            SetSourceGroups();
            SourceGroupsChangedCommand = new RelayCommand<ComboBox>(SourceGroupsChangedExcute);
            BtnLeftCommand = new RelayCommand<ComboBox>(BtnLeftCommandExcute);
            BtnRightCommand = new RelayCommand<ComboBox>(BtnRightCommandExcute);
            SourceVolumeChangedCommand = new RelayCommand(SourceVolumeChangedExcute);
            BtnVolumeControlCommand = new RelayCommand<ImageButton>(BtnVolumeControlExcute);
            ValueChangedCommand = new RelayCommand<ImageButton>(ValueChangedExcute);
        }

        /// <summary>
        /// Indexes SourceGroups directly, so the list must be filled first; after ClearRefresh,
        /// SetSourceGroups has to run again before this.
        /// </summary>
        public void Refresh()
        {
            switchCtr = false;
            // Forgets the volume remembered for unmuting, so it cannot carry over from the
            // previously shown device.
            volume = 0;
            cur_dev_cache = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

            AudioOutSetting = cur_dev_cache.SysConfig.audioOutSetting;

            // Index is group × 2, plus 1 when channels 1-2 are off; for example, group 3 on
            // channels 3-4 gives 7, the entry named 4-2.
            var audio = (int)cur_dev_cache.SysConfig.audioOutSetting.sourceGroup;
            if (cur_dev_cache.SysConfig.audioOutSetting.audioChannel.CH1_2)
                audio = audio * 2;
            else audio = audio * 2 + 1;

            if (audio != -1)
                SelectSource = SourceGroups[audio];

            AudioOutValue = AudioOutSetting.volume;

            // A stored volume of zero counts as muted.
            if (AudioOutSetting.volume == 0)
            {
                ismute = true;
            }
            else
            {
                ismute = false;
            }
            ChangedAudioOutImaged((int)AudioOutSetting.volume);
            switchCtr = true;
        }
        /// <summary>
        /// Leaves the gate closed; only the next Refresh opens it again.
        /// </summary>
        public void ClearRefresh()
        {
            switchCtr = false;
            SourceGroups.Clear();
            AudioOutSetting = null;
            AudioOutValue = 0;
            SelectSource = null;
        }
        /// <summary>
        /// Builds 32 entries whose EnumValue equals their position, so a list index, its EnumValue
        /// and group × 2 + channel offset always agree.
        /// </summary>
        public void SetSourceGroups()
        {
            SourceGroups.Clear();
            SourceGroups.Add(new EnumberEntity() { EnumValue = 0, EnumName = "1-1", Desction = "1-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 1, EnumName = "1-2", Desction = "1-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 2, EnumName = "2-1", Desction = "2-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 3, EnumName = "2-2", Desction = "2-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 4, EnumName = "3-1", Desction = "3-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 5, EnumName = "3-2", Desction = "3-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 6, EnumName = "4-1", Desction = "4-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 7, EnumName = "4-2", Desction = "4-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 8, EnumName = "5-1", Desction = "5-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 9, EnumName = "5-2", Desction = "5-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 10, EnumName = "6-1", Desction = "6-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 11, EnumName = "6-2", Desction = "6-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 12, EnumName = "7-1", Desction = "7-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 13, EnumName = "7-2", Desction = "7-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 14, EnumName = "8-1", Desction = "8-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 15, EnumName = "8-2", Desction = "8-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 16, EnumName = "9-1", Desction = "9-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 17, EnumName = "9-2", Desction = "9-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 18, EnumName = "10-1", Desction = "10-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 19, EnumName = "10-2", Desction = "10-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 20, EnumName = "11-1", Desction = "11-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 21, EnumName = "11-2", Desction = "11-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 22, EnumName = "12-1", Desction = "12-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 23, EnumName = "12-2", Desction = "12-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 24, EnumName = "13-1", Desction = "13-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 25, EnumName = "13-2", Desction = "13-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 26, EnumName = "14-1", Desction = "14-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 27, EnumName = "14-2", Desction = "14-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 28, EnumName = "15-1", Desction = "15-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 29, EnumName = "15-2", Desction = "15-2" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 30, EnumName = "16-1", Desction = "16-1" });
            SourceGroups.Add(new EnumberEntity() { EnumValue = 31, EnumName = "16-2", Desction = "16-2" });
        }

        private EnumberEntity _SelectSource;
        public EnumberEntity SelectSource
        {
            get
            {
                return _SelectSource;
            }
            set
            {
                Set(ref _SelectSource, value);
            }
        }
        private AudioOutSetting _AudioOutSetting;
        public AudioOutSetting AudioOutSetting
        {
            get
            {
                return _AudioOutSetting;
            }
            set
            {
                Set(ref _AudioOutSetting, value);
            }
        }
        /// <summary>
        /// Slider-bound volume. It is cast to byte before it reaches AudioOutSetting, so only
        /// values from 0 to 255 keep their meaning.
        /// </summary>
        private int _AudioOutValue;

        public int AudioOutValue
        {
            get
            {
                return _AudioOutValue;
            }
            set
            {
                Set(ref _AudioOutValue, value);
            }
        }
        /// <summary>
        /// Speaker icon; in this class only the two ChangedAudioOutImaged overloads write it.
        /// </summary>
        private BitmapImage _BitmapImage;
        public BitmapImage BitmapImage_Volume
        {
            get
            {
                return _BitmapImage;
            }
            set
            {
                Set(ref _BitmapImage, value);
            }
        }
        #region 控件事件
        /// <summary>
        /// Moves the selection one step up and stops at the first entry; it does not check
        /// switchCtr.
        /// </summary>
        private void BtnLeftCommandExcute(ComboBox comboBox)
        {
            if (comboBox.SelectedIndex > 0)
            {
                comboBox.SelectedIndex--;
            }
        }

        /// <summary>
        /// Stops at the last entry, index SourceGroups.Count - 1, which is 31.
        /// </summary>
        private void BtnRightCommandExcute(ComboBox comboBox)
        {
            if (comboBox.SelectedIndex < SourceGroups.Count - 1)
            {
                comboBox.SelectedIndex++;
            }
        }
        /// <summary>
        /// Volume restored on unmute. The mute toggle stores the pre-mute volume here, and
        /// SourceVolumeChangedExcute stores every slider value here.
        /// </summary>
        private int volume = 0;
        /// <summary>
        /// True when the output counts as muted; both icon methods keep it in step with the image
        /// they show.
        /// </summary>
        private bool ismute = false;
        /// <summary>The last volume send; the next one runs after it, so the box ends at the last value.</summary>
        private Task volumeSend = Task.CompletedTask;
        /// <summary>
        /// Toggles mute. When unmuted, the current volume is saved and 0 is applied; when muted,
        /// the saved volume is applied. Trace: at volume 40 the first press saves 40, applies 0 and
        /// shows the mute icon; the second press restores 40.
        /// </summary>
        private void BtnVolumeControlExcute(ImageButton button)
        {
            if (!switchCtr)
                return;
            switchCtr = false;
            // Starts from the slider value, so the unmuted branch saves what the user currently
            // sees.
            AudioOutSetting.volume = (byte)AudioOutValue;
            if (ismute)
            {
                // A saved volume of 0, as right after Refresh, leaves the output at 0.
                if (volume != 0)
                {
                    AudioOutSetting.volume =(byte) volume;
                    AudioOutValue = AudioOutSetting.volume;
                }
                else
                {
                    AudioOutSetting.volume = 0;
                    AudioOutValue = AudioOutSetting.volume;
                }
            }
            else
            {
                // Reads the volume before the next line zeroes it.
                volume = AudioOutSetting.Clone().volume;
                AudioOutSetting.volume = 0;
                AudioOutValue = AudioOutSetting.volume;
            }
            // The parameterless overload flips both the icon and ismute. It therefore turns the
            // pre-toggle state into the new one and must run exactly once per toggle.
            ChangedAudioOutImaged();
            Console.WriteLine("volume="+ AudioOutSetting.volume.ToString());
            // Sends only when a device cache exists and its box state is 1; otherwise the change
            // stays only in the cached setting.
            if (cur_dev_cache != null && cur_dev_cache.boxInfo.BoxState == 1)
            {
                var ret = AuroraSDK.SetAudioInfoService(cur_dev_cache.boxInfo.ConKey, AudioOutSetting);
                if (!ret.Sign)
                {
                    MessageBox.Error(ret.ErrorMsg);
                }
            }

            // MvvmLight's Set raises PropertyChanged only when the value differs, and the cache
            // holds the same instance. Clearing first makes the reassignment a change, so bindings
            // re-read the edited setting.
            AudioOutSetting = null;
            AudioOutSetting = cur_dev_cache.SysConfig.audioOutSetting;
            switchCtr = true;
        }

        /// <summary>
        /// Toggle form: shows the image opposite to the current ismute, then inverts ismute,
        /// without looking at the volume.
        /// </summary>
        private void ChangedAudioOutImaged()
        {
            if (ismute)
            {
                BitmapImage_Volume = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Audio.png"));
                ismute = false;
            }
            else
            {
                BitmapImage_Volume = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AudioMute.png"));
                ismute = true;
            }
        }
        /// <summary>
        /// Volume form: 0 shows the mute image and sets ismute; any other value shows the speaker
        /// image and clears it.
        /// </summary>
        private void ChangedAudioOutImaged(int volume)
        {
            if (volume == 0)
            {
                BitmapImage_Volume = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/AudioMute.png"));
                ismute = true;
            }
            else
            {
                BitmapImage_Volume = new BitmapImage(new Uri("pack://application:,,,/RENVATEC.AuroraV5;component/Resources/images/Audio.png"));
                ismute = false;
            }
        }

        /// <summary>
        /// Even EnumValue selects channels 1-2 and odd selects 3-4; the group is EnumValue divided
        /// by 2, rounded down. Example: 5 gives channels 3-4 and group 2. If the send fails, the
        /// old channels and group are restored and the matching entry is reselected.
        /// </summary>
        private void SourceGroupsChangedExcute(ComboBox comboBox)
        {
            if (!switchCtr)
                return;

            // Snapshot taken first, because AudioOutSetting is edited in place below.
            var oldAudioOutSetting = AudioOutSetting.Clone();
            if (SelectSource.EnumValue % 2 == 0)
            {
                AudioOutSetting.audioChannel.CH1_2 = true;
                AudioOutSetting.audioChannel.CH3_4 = false;
                AudioOutSetting.sourceGroup = (SourceGroup)(SelectSource.EnumValue / 2);
            }
            else
            {
                AudioOutSetting.audioChannel.CH1_2 = false;
                AudioOutSetting.audioChannel.CH3_4 = true;
                AudioOutSetting.sourceGroup = (SourceGroup)((SelectSource.EnumValue - 1) / 2);
            }

            if (cur_dev_cache != null && cur_dev_cache.boxInfo.BoxState == 1)
            {
                var ret = AuroraSDK.SetAudioInfoService(cur_dev_cache.boxInfo.ConKey, AudioOutSetting);
                if (!ret.Sign)
                {
                    AudioOutSetting.audioChannel.CH1_2 = oldAudioOutSetting.audioChannel.CH1_2;
                    AudioOutSetting.audioChannel.CH3_4 = oldAudioOutSetting.audioChannel.CH3_4;
                    AudioOutSetting.sourceGroup = oldAudioOutSetting.sourceGroup;

                    int audio = (int)oldAudioOutSetting.sourceGroup;
                    if (oldAudioOutSetting.audioChannel.CH1_2)
                        audio = audio * 2;
                    else audio = audio * 2 + 1;

                    // Uses the same index rule as Refresh to reselect the entry that matches the
                    // restored setting.
                    SelectSource = SourceGroups[audio];

                    MessageBox.Error(ret.ErrorMsg);
                }
            }
        }

        /// <summary>
        /// Redraws the icon from the stored volume; a null setting, as after ClearRefresh, is
        /// skipped.
        /// </summary>
        private void ValueChangedExcute(ImageButton button)
        {
            if (!switchCtr)
                return;
            if (AudioOutSetting != null)
            {
                ChangedAudioOutImaged((int)AudioOutSetting.volume);
            }
        }

        /// <summary>
        /// 音频输出控制器音量
        /// </summary>
        private void SourceVolumeChangedExcute()
        {
            if (!switchCtr)
                return;

            // Writes the slider value into the shared setting before the copy below is taken, so
            // the queued send carries it.
            AudioOutSetting.volume = (byte)AudioOutValue;
            if (cur_dev_cache != null && cur_dev_cache.boxInfo.BoxState == 1)
            {
                // Sent on a worker thread so the slider does not stall while the box replies; the
                // task sends a copy of the settings taken now, after the sends before it.
                string conKey = cur_dev_cache.boxInfo.ConKey;
                AudioOutSetting setting = AudioOutSetting.Clone();
                // ContinueWith starts the new send after the previous one finishes, whether it
                // succeeded or threw, and volumeSend becomes the new tail of the chain.
                volumeSend = volumeSend.ContinueWith(t =>
                {
                    var ret = AuroraSDK.SetAudioInfoService(conKey, setting);
                    if (!ret.Sign)
                    {
                        MessageBox.Error(ret.ErrorMsg);
                    }
                });

            }
            // Every slider move, including a move to 0, becomes the volume that a later unmute
            // restores.
            volume = AudioOutSetting.volume;
            ChangedAudioOutImaged((int)AudioOutSetting.volume);
        }
        #endregion
    }
}
