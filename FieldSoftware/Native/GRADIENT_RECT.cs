/*
 * Win32 GRADIENT_RECT layout: indices of the upper-left and lower-right vertices of one gradient
 * rectangle.
 */
namespace CalvaVo.FieldSoftware.Native
{
    public struct GRADIENT_RECT
    {
        public uint UpperLeft;
        public uint LowerRight;

        public GRADIENT_RECT(uint ul, uint lr)
        {
            UpperLeft = ul;
            LowerRight = lr;
        }
    }
}
