namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// 窗口显示比例（ISWindow.DisplayMode 的取值）
    /// </summary>
    public enum DisplayMode
    {
        /// <summary>
        /// 4:3（高 = 宽 × 0.75）
        /// </summary>
        Normal = 0,
        /// <summary>
        /// 16:9（高 = 宽 × 0.5625）
        /// </summary>
        Wide = 1,
        /// <summary>
        /// 自由比例
        /// </summary>
        Free = 2,
    }
}
