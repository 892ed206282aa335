namespace System.Drawing
{
    public static class PointExtensions
    {
        /// <summary>
        /// The offset from <paramref name="other"/> to <paramref name="point"/>, as a point
        /// (MenuListBox's drag delta).
        /// </summary>
        public static Point Subtract(this Point point, Point other)
        {
            return new Point(point.X - other.X, point.Y - other.Y);
        }
    }
}
