/*
 * View model for a WPF screen that lists the preset templates of the current device's box. Refresh
 * reads the cached box info for the current device's box IP and keeps templates of type 1. It
 * marks the box's current template as selected, sorts the list by ID and shows the scroll arrows
 * only when at least one preset exists. RefreshEanbled turns the controls off while the box is in
 * pre-edition. The arrow commands page a ScrollViewer passed in as the command parameter, and the
 * radio button command hands applying the template to TemListViewModel.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows;
using CommonServiceLocator;
using RENVATEC.Aurora.Core.Entity;
using RENVATEC.AuroraV5.Common;

namespace RENVATEC.AuroraV5.ViewModel.Temp
{
    /// <summary>
    /// 我的预设模板应用界面
    /// </summary>
    public class MyTempApplyViewModel : ViewModelBase
    {
        public MyTempApplyViewModel()
        {
            //初始化命令
            BtnLeftCommand = new RelayCommand<ScrollViewer>(new Action<ScrollViewer>(BtnLeftCommandExcute), false);
            BtnRightCommand = new RelayCommand<ScrollViewer>(new Action<ScrollViewer>(BtnRightCommandExcute), false);
            Rb_CheckedCommand = new RelayCommand<RadioButton>(new Action<RadioButton>(Rb_CheckedCommandExcute), false);
        }

        /// <summary>
        /// 预设模板集
        /// </summary>
        public ObservableCollection<Templete> PresetTemps { get; private set; } = new ObservableCollection<Templete>();

        /// <summary>
        /// 标签指示箭头CommandPara列表
        /// </summary>
        public RelayCommand<ScrollViewer> BtnLeftCommand { get; set; }

        /// <summary>
        /// 标签指示箭头CommandPara列表
        /// </summary>
        public RelayCommand<ScrollViewer> BtnRightCommand { get; set; }

        public RelayCommand<RadioButton> Rb_CheckedCommand { get; set; }

        /// <summary>
        /// Starts false, so the controls stay disabled until RefreshEanbled finds a cached box.
        /// </summary>
        private bool _TempControlIsEnabled = false;
        /// <summary>
        /// 编辑预览 和预配置下此界面不可用。
        /// </summary>
        public bool TempControlIsEnabled
        {
            get { return _TempControlIsEnabled; }
            set
            {
                Set(ref _TempControlIsEnabled, value);
            }
        }


        /// <summary>
        /// 刷新（登录以后会组装 预设模板集 提供调用刷新）
        /// </summary>
        public void Refresh()
        {
            // Cleared first so repeated refreshes do not add the same templates twice.
            PresetTemps.Clear();
            // If no box is cached, the enabled flag keeps its previous value.
            RefreshEanbled();
            var box = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);

            if (box?.Templetes != null)
            {
                foreach (var st in box.Templetes)
                {
                    // Only templates of type 1 are shown here; all other types are skipped.
                    if (st.TempleteType == 1)
                    {
                        // The items are the same objects held in box.Templetes, so selection is
                        // reset on them each time and only the current template ends up selected.
                        st.IsSelected = false;
                        PresetTemps.Add(st);
                        // With no current template, nothing is selected. Example: IDs 3, 1, 2 with
                        // current ID 2 end up shown as 1, 2, 3 with 2 selected.
                        if (box.CurTemplete != null && st.TempleteID == box.CurTemplete.TempleteID)
                        {
                            st.IsSelected = true;
                        }
                    }
                }
            }

            // SotrList sorts in place and returns the same instance, so bindings keep the
            // collection they already hold; no property change is raised here.
            PresetTemps = SotrList(PresetTemps);

            if (PresetTemps.Count > 0)
            {
                IconVisibility = Visibility.Visible;
            }
            else
            {
                IconVisibility = Visibility.Collapsed;
            }

        }

        /// <summary>
        /// 模版已启动 重新排序
        /// </summary>
        /// <param name="templetes"></param>
        /// <returns></returns>
        private ObservableCollection<Templete> SotrList(ObservableCollection<Templete> templetes)
        {


            // Copied to a List because ObservableCollection has no Sort method.
            List<Templete> list = new List<Templete>();
            //先转到list排序
            foreach (var item in templetes)
            {
                list.Add(item);
            }
            // Ascending by TempleteID; List.Sort is not stable, so templates with equal IDs may
            // swap places.
            list.Sort((s1, s2) => s1.TempleteID.CompareTo(s2.TempleteID));
            //排序后清空原来的集合
            templetes.Clear();
            //再排序导入
            foreach (var item in list)
            {
                templetes.Add(item);
            }


            return templetes;
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void ClearRefreash()
        {
            // Leaves TempControlIsEnabled as it was.
            PresetTemps.Clear();
            IconVisibility = Visibility.Collapsed;
        }
        /// <summary>
        /// 刷新是否可以操作
        /// </summary>
        public void RefreshEanbled()
        {
            var box = PublicSet.GetBoxInfoCache(PublicSet.cur_device.BoxIP);
            if (box != null)
            {
                // A box in PreEdition makes the screen unusable.
                TempControlIsEnabled = !box.PreEdition;
            }

        }

        #region 滚动条绑定命令
        /// <summary>
        /// 往左移动命令
        /// </summary>
        /// <param name="sv"></param>
        private void BtnLeftCommandExcute(ScrollViewer sv)
        {
            // PageLeft scrolls back by one viewport width.
            sv.PageLeft();
        }
        /// <summary>
        /// 往右移动命令
        /// </summary>
        /// <param name="sv"></param>
        private void BtnRightCommandExcute(ScrollViewer sv)
        {
            sv.PageRight();
        }
        #endregion

        private Visibility _IconVisibility = Visibility.Collapsed;
        /// <summary>
        /// 前后滚动按钮 的显示状态
        /// </summary>
        public Visibility IconVisibility
        {
            get { return _IconVisibility; }
            set
            {
                Set(ref _IconVisibility, value);
            }
        }

        /// <summary>
        /// 左侧已启动或 模板显示选中状态模板应用按钮命令
        /// </summary>
        /// <param name="rb"></param>
        private void Rb_CheckedCommandExcute(RadioButton rb)
        {
            // Runs only while the pointer is over the button, so checks raised while the pointer
            // is elsewhere are ignored.
            if (rb.IsMouseOver)
            {
                // The template list view model is fetched from the service locator on each call.
                ServiceLocator.Current.GetInstance<TemListViewModel>().TempApplyCommandExcute(rb);
            }

        }
    }
}
