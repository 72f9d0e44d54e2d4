/*
 * Mutable width/height pair used by RECT.Size; ToString prints width first, as 1920x1080.
 */
namespace RENVATEC.Aurora.Core.Structs
{
    /// <summary>
    /// 表示矩形尺寸
    /// </summary>
    public struct SIZE
    {
        /// <summary>
        /// 宽度
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// 高度
        /// </summary>
        public int Height { get; set; }
        public SIZE( int width,  int height)
        {
            Width = width;
            Height = height;
        }
        public override string ToString()
        {
            return Width + "x" + Height;
        }
    }
}
