using System.Xml.Linq;


namespace RENVATEC.AuroraV5.MyUserControl.Temp
{
    /// <summary>
    /// The numeric values follow the display order, not the percentage, so s100 is 4 and stands for
    /// 100%. The Description attributes carry the text shown to the user.
    /// </summary>
    public enum scale
    {
        [System.ComponentModel.Description("自定义")]
        sdefault = 0,
        [System.ComponentModel.Description("最佳")]
        optimum = 1,
        [System.ComponentModel.Description("50%")]
        s50 = 2,
        [System.ComponentModel.Description("70%")]
        s70 = 3,
        [System.ComponentModel.Description("100%")]
        s100 = 4,
        [System.ComponentModel.Description("120%")]
        s120 = 5,
        [System.ComponentModel.Description("150%")]
        s150 = 6,
        [System.ComponentModel.Description("170%")]
        s170 = 7,
        [System.ComponentModel.Description("200%")]
        s200 = 8,
        [System.ComponentModel.Description("250%")]
        s250 = 9,
        [System.ComponentModel.Description("300%")]
        s300 = 10,
    }
    public enum WallModeEnum
    {
        BigScreen,
        /// <summary>
        /// duo fen shi mo shi
        /// </summary>
        MultiView, 
        Matrix, 
        
    }
    public enum Direction
    {
        /// <summary>
        /// 上
        /// </summary>
        TOP,
        /// <summary>
        /// 右
        /// </summary>
        RIGHT,
        /// <summary>
        /// 下
        /// </summary>
        BOTTOM,
        /// <summary>
        /// 左
        /// </summary>
        LEFT,
        /// <summary>
        /// 水平
        /// </summary>
        HORIZONTAl,
        /// <summary>
        /// 垂直
        /// </summary>
        VERTICAL,
        /// <summary>
        /// 中间
        /// </summary>
        CENTER,

    }
    public enum MouseLocation
    {
        /// <summary>
        /// NOTHING is -1 so that the eight compass positions can keep the values 1 to 8 clockwise
        /// from N, with 0 kept for DEFAULT.
        /// </summary>
        NOTHING = -1,//没有方向
        DEFAULT = 0,//默认
        N = 1,//正上
        NE = 2,//右上
        E = 3,//正右
        SE = 4,//右下
        S = 5,//正下
        SW = 6,//左下
        W = 7,//正左
        NW = 8,//左上
        CENTER = DEFAULT,//中间（= DEFAULT）
        MiddleMiddle = DEFAULT,//中间（= DEFAULT）
    }
    public enum MouseType
    {
        NoOps,//没操作
        Select,//创建框选择
        Creat,//创建图形
        Adjust,//拉伸图形
        Move//移动图形
    }
    /// <summary>
    /// The axis along which an element snaps: X for horizontal snapping, Y for vertical.
    /// </summary>
    public enum AdsorbStandard
    {
        /// <summary>
        /// 水平吸附
        /// </summary>
        X,
        /// <summary>
        /// 垂直方向吸附
        /// </summary>
        Y,
    }

    public enum ElementTypeEunm
    {
        /// <summary>
        /// CursorArrow is fixed at 0, and the kinds after it take 1 to 4 in the order listed, so
        /// inserting a member shifts the values of those that follow.
        /// </summary>
        CursorArrow = 0,
        ISWindow,
        AnalogClock,
        DigtalClock,
        CountdownClock,
        /// <summary>
        /// = CursorArrow（调用方使用的名称）
        /// </summary>
        Default = CursorArrow,

    }
}
