namespace RENVATEC.Aurora.Core.Structs
{
    /// <summary>
    /// 表示坐标点
    /// </summary>
    public struct POINT
    {
        /// <summary>
        /// 横坐标
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// 纵坐标
        /// </summary>
        public int Y { get; set; }
        public POINT(int x, int y)
        {
            X = x;
            Y = y;
        }
        /// <summary>
        /// Prints as "10,20".
        /// </summary>
        public override string ToString()
        {
            return X + "," + Y;
        }
    }
}
