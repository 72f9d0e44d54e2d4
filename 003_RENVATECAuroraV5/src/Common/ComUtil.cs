using System;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 通用工具
    /// </summary>
    public static class ComUtil
    {
        /// <summary>
        /// 截取屏幕区域（模板预览图）
        /// </summary>
        /// <param name="sourcePoint">屏幕上的左上角</param>
        /// <param name="destinationPoint">目标图片中的左上角</param>
        /// <param name="selectionRectangle">区域（使用其大小）</param>
        /// <returns>图片数据</returns>
        public static byte[] CaptureImage(System.Drawing.Point sourcePoint, System.Drawing.Point destinationPoint, System.Drawing.Rectangle selectionRectangle)
        {
            throw new NotImplementedException("TODO: fill");
        }
    }
}
