namespace RENVATEC.AuroraV5.Messages
{
    /// <summary>
    /// MvvmLight Messenger 的消息标识（token）。
    /// Every token is a distinct string (its own name), so Register/Send pairs match by Equals.
    /// Messenger delivers a message only to receivers registered with the same payload type.
    /// </summary>
    public static class MessageToken
    {
        #region 窗体关闭（bool）

        /// <summary>登录窗体关闭（bool）</summary>
        public static readonly string WinLogin = nameof(WinLogin);

        /// <summary>界面语言设置窗体关闭（bool）</summary>
        public static readonly string LanguageConfView = nameof(LanguageConfView);

        /// <summary>添加设备窗体关闭（bool）</summary>
        public static readonly string WinAddDevice = nameof(WinAddDevice);

        /// <summary>设备备份窗体关闭（bool）</summary>
        public static readonly string DeviceBackupView = nameof(DeviceBackupView);

        /// <summary>设备导入窗体关闭（bool）</summary>
        public static readonly string DeviceImportView = nameof(DeviceImportView);

        /// <summary>模板导入导出窗体关闭（bool）</summary>
        public static readonly string WinOpreateTemplete = nameof(WinOpreateTemplete);

        /// <summary>保存模板窗体关闭（bool）</summary>
        public static readonly string WinSaveTemplete = nameof(WinSaveTemplete);

        /// <summary>窗口分割窗体关闭（bool）</summary>
        public static readonly string WinSplitClose = nameof(WinSplitClose);

        #endregion

        #region 设备

        /// <summary>设备列表新增设备</summary>
        public static readonly string SyncAddBoxInfo = nameof(SyncAddBoxInfo);

        /// <summary>设备列表删除设备（BoxInfo）</summary>
        public static readonly string SyncDeleteBoxInfo = nameof(SyncDeleteBoxInfo);

        /// <summary>设备状态改变（BoxInfo）</summary>
        public static readonly string SyncChangeBoxState = nameof(SyncChangeBoxState);

        /// <summary>切换菜单（string）</summary>
        public static readonly string SyncSwithchMenu = nameof(SyncSwithchMenu);

        /// <summary>切换当前设备（string，设备IP）</summary>
        public static readonly string SyncSwithchDevice = nameof(SyncSwithchDevice);

        /// <summary>连接/断开当前设备（bool）</summary>
        public static readonly string ConClick = nameof(ConClick);

        /// <summary>主界面已加载完成（bool）</summary>
        public static readonly string IsLoadComplete = nameof(IsLoadComplete);

        /// <summary>主界面切换页面（string，按钮的 Tag）</summary>
        public static readonly string MainWindowContent = nameof(MainWindowContent);

        #endregion

        #region 画布/模板

        /// <summary>刷新设备画布（SysBoxInfoCache）</summary>
        public static readonly string RefreshBoxCanvas = nameof(RefreshBoxCanvas);

        /// <summary>选中元素改变，刷新属性面板（object，元素控件）</summary>
        public static readonly string ElementPropertyChanged = nameof(ElementPropertyChanged);

        /// <summary>恢复属性面板默认值（object）</summary>
        public static readonly string ElementDefaultPropertyChanged = nameof(ElementDefaultPropertyChanged);

        /// <summary>元素大小或位置改变（string）</summary>
        public static readonly string ElementSizeLocationChanged = nameof(ElementSizeLocationChanged);

        /// <summary>输入源音频改变（string，输入源ID）</summary>
        public static readonly string InpurSourceAudioChanged = nameof(InpurSourceAudioChanged);

        /// <summary>复制/粘贴/删除（string："C"/"V"/"D"）</summary>
        public static readonly string CopyAndPaste = nameof(CopyAndPaste);

        /// <summary>画布辅助线改变（string）</summary>
        public static readonly string CanvasLinesChanged = nameof(CanvasLinesChanged);

        /// <summary>设备时间改变（string）</summary>
        public static readonly string DateTimeChanged = nameof(DateTimeChanged);

        #endregion
    }
}
