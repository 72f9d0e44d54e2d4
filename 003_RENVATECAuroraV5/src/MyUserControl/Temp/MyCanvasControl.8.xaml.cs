using RENVATEC.Aurora.Core.Entity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// MyCanvasControl 的交互逻辑：重叠判断、元素创建与初始化、尺寸计算、辅助线。
    /// The members the other pieces call and no other piece defines.
    /// </summary>
    public partial class MyCanvasControl : UserControl
    {
        #region 重叠判断

        /// <summary>
        /// 判断画布上所有元素是否重叠，并设置各元素的 WarningOverlap
        /// </summary>
        public void VerdictWindowsOverlap(string str)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 两个区域是否重叠
        /// </summary>
        private bool VerdictOverlap(Rect rect1, Rect rect2)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 画布上是否有重叠的元素
        /// </summary>
        public bool GetWindowIsOverlap()
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 超出画布范围的时钟
        /// </summary>
        private List<object> GetbeyondLimitClock()
        {
            throw new NotImplementedException("TODO: fill");
        }

        #endregion

        #region 元素

        /// <summary>
        /// 列表中最小的未使用的元素ID
        /// </summary>
        public int GetOrderIndex<T>(T list)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 根据元素集合（iSWindows、AnaLogClocks、DigtalClocks、CountdownClocks）创建画布上的元素控件
        /// </summary>
        private void InitMyElement()
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 清空画布上的元素及元素集合
        /// </summary>
        public void InitNullElemnt()
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 保存元素集合的副本（预编辑）
        /// </summary>
        public void SetPreBkElements()
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 按当前的元素类型（ElementType）在区域中创建元素
        /// </summary>
        /// <param name="rect">界面区域</param>
        /// <param name="realRect">实际区域（墙体坐标）</param>
        private void CreatElement(Rect rect, Rect realRect)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 记录当前选中元素的信息（OldElementInfo）
        /// </summary>
        private void SetOldElement()
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 把选中的元素推送到属性面板
        /// </summary>
        public void RefreshElementProperty()
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 窗口大小改变后，更新窗口的标尺线
        /// </summary>
        public void ChangedWindowLines(MyWindowControl myWindow)
        {
            throw new NotImplementedException("TODO: fill");
        }

        #endregion

        #region 尺寸计算

        /// <summary>
        /// 拖动边框时新的区域
        /// </summary>
        private Rect SetNewSizechange(double x, double y, MouseLocation location, Rect rect)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 拖动边框时新的宽或高
        /// </summary>
        private Rect SetNewWindowHorW(double x, double y, MouseLocation location, Rect rect)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 限制区域不小于最小值、不超出画布
        /// </summary>
        private Rect MinZero(Rect rect, Rect originalRect)
        {
            throw new NotImplementedException("TODO: fill");
        }

        /// <summary>
        /// 限制区域不小于最小值、不超出画布，并保持宽高比例
        /// </summary>
        private Rect MinZeroAdjust(Rect rect, Rect originalRect, MouseLocation location, double scale, bool keepScale = true)
        {
            throw new NotImplementedException("TODO: fill");
        }

        #endregion

        #region 辅助线

        /// <summary>
        /// 绘制区域的吸附辅助线（虚线）
        /// </summary>
        private void CreatImaginaryLine(Rect rect)
        {
            throw new NotImplementedException("TODO: fill");
        }

        #endregion
    }
}
