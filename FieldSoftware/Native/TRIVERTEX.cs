using System.Drawing;

namespace CalvaVo.FieldSoftware.Native
{
    /// <summary>
    /// A vertex of GradientFill: position, then 16-bit colour channels (the 8-bit value in the high
    /// byte), in the native layout.
    /// </summary>
    public struct TRIVERTEX
    {
        public int x;
        public int y;
        public ushort Red;
        public ushort Green;
        public ushort Blue;
        public ushort Alpha;

        public TRIVERTEX(int x, int y, Color color)
        {
            this.x = x;
            this.y = y;
            Red = (ushort)(color.R << 8);
            Green = (ushort)(color.G << 8);
            Blue = (ushort)(color.B << 8);
            Alpha = (ushort)(color.A << 8);
        }
    }
}
