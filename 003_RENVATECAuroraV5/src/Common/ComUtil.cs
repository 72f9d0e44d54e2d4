/*
 * Screen capture helper. It copies an area of the screen into a bitmap of the rectangle's size and
 * returns that bitmap encoded as JPEG bytes.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace RENVATEC.AuroraV5.Common
{
    /// <summary>
    /// 通用工具
    /// </summary>
    public static class ComUtil
    {
        /// <summary>
        /// 截取屏幕区域（模板预览图），返回 JPEG 数据
        /// </summary>
        /// <param name="sourcePoint">屏幕上区域的左上角</param>
        /// <param name="destinationPoint">图片中绘制的左上角</param>
        /// <param name="selectionRectangle">区域（使用其大小）</param>
        /// <returns>JPEG 图片数据；区域为空时返回 null</returns>
        public static byte[] CaptureImage(Point sourcePoint, Point destinationPoint, Rectangle selectionRectangle)
        {
            // A zero or negative size returns null before a Bitmap is created, because the Bitmap
            // constructor rejects such sizes.
            if (selectionRectangle.Width <= 0 || selectionRectangle.Height <= 0)
                return null;

            using (Bitmap bitmap = new Bitmap(selectionRectangle.Width, selectionRectangle.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // Only the rectangle's Size is used, and its position is ignored; the two
                    // points alone decide where copying starts and where it is drawn.
                    g.CopyFromScreen(sourcePoint, destinationPoint, selectionRectangle.Size);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Jpeg);
                    return ms.ToArray();
                }
            }
        }
    }
}
