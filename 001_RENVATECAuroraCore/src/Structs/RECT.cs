/*
 * Mutable rectangle stored as left, top, width and height. Right and Bottom are derived; Size and
 * Location read or replace two fields at once through SIZE and POINT. As a struct it is copied on
 * assignment, so changing a copy leaves the original alone. Equals and GetHashCode use the four
 * stored values.
 */
using System.Drawing;

namespace RENVATEC.Aurora.Core.Structs
{
    /// <summary>
    /// 表示矩形尺寸
    /// </summary>
    public struct RECT
    {
        public RECT(int left,int top,int width,int height)
        {  
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }
        public RECT(POINT location,SIZE size)
        {
            Left = location.X;
            Top = location.Y;
            Width = size.Width;
            Height = size.Height;
        }

        /// <summary>
        ///右坐标
        /// </summary>
        public int Right
        {
            get
            {
                // Left 10 and Width 300 give 310.
                return Left + Width;
            }
        }

        /// <summary>
        /// 下坐标
        /// </summary>
        public int Bottom
        {
            get
            {
                return Top + Height;
            }
        }

        /// <summary>
        /// 获取或设置一个尺寸
        /// </summary>
        public SIZE Size
        {
            get
            {
                // Returns a new SIZE; changing it does not alter this rectangle, but the setter
                // does.
                return new SIZE(Width, Height);
            }
            set
            {
                Width = value.Width;
                Height = value.Height;
            }
        }

        /// <summary>
        /// 获取或设置当前矩形位置 
        /// </summary>
        public POINT Location
        {
            get
            {
                return new POINT(Left, Top);
            }
            set
            {
                Left = value.X;
                Top = value.Y;
            }
        }

        /// <summary>
        /// 判断矩形尺寸是否非法
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // Since Right is Left + Width, this holds when Left, Width and Height are 0; Top
                // is not tested, so (0,5,0,0) counts as empty.
                return
                     Left == 0 &&
                     Right == 0 &&
                     Width == 0 &&
                    Height == 0;
            }
        }

        public System.Drawing.Rectangle ToRectangle()
        {
            return new System.Drawing.Rectangle(this.Left, this.Top, this.Width, this.Height);
        }

        /// <summary>
        /// 获取或设置左坐标
        /// </summary>
        public int Left { get;  set; }

        /// <summary>
        /// 获取或设置上坐标
        /// </summary>
        public int Top { get;  set; }

        /// <summary>
        /// 获取或设置宽度
        /// </summary>
        public int Width { get;  set; }

        /// <summary>
        /// 获取或设置高度
        /// </summary>
        public int Height { get;  set; }

        public override bool Equals(object obj)
        {
            if (!(obj is RECT)) return false;
            RECT rect = (RECT)obj;
            return rect.Left == this.Left &&
                rect.Width == this.Width &&
                rect.Top == this.Top &&
                rect.Height == this.Height;
        }

        public override int GetHashCode()
        {
            // Weighted sum that wraps on overflow in the default unchecked context; (1,2,3,4)
            // gives 193. Rectangles Equals accepts hash alike.
            return this.Left * 31 + this.Width * 23 + this.Height * 17 + this.Top * 9 + 7;
        }

        public override string ToString()
        {
            // (10,20,300,200) prints as [10,20|300x200].
            return "[" + Left + "," + Top + "|" + Width + "x" + Height + "]";
        }
    }
}
