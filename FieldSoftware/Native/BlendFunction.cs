/*
 * Four one-byte blend settings at fixed offsets 0 to 3, four bytes in total, passed by value to
 * AlphaBlend.
 */
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Native
{
    [StructLayout(LayoutKind.Explicit, Size = 4, CharSet = CharSet.Unicode)]
    public struct BlendFunction
    {
        [FieldOffset(0)]
        public byte BlendOp;

        [FieldOffset(1)]
        public byte BlendFlags;

        [FieldOffset(2)]
        public byte SourceConstantAlpha;

        [FieldOffset(3)]
        public byte AlphaFormat;
    }
}
