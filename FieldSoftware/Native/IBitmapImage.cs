/*
 * Binds a COM interface by its GUID that reports a bitmap's size and pixel format and locks its
 * pixels. The BitmapData that LockBits fills goes back to UnlockBits. PreserveSig makes each call
 * return the raw result code rather than throw. Slots follow declaration order.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Native
{
    [ComImport]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown )]
    [Guid("327ABDAA-072B-11D3-9D7B-0000F81EF32E")]
    public interface IBitmapImage
    {
        [PreserveSig]
        uint GetSize(out Size size);

        [PreserveSig]
        uint GetPixelFormatID(out PixelFormatID pixelFormat);

        [PreserveSig]
        uint LockBits(ref Rectangle rect, uint flags, PixelFormatID pixelFormat, out BitmapData lockedBitmapData);

        [PreserveSig]
        uint UnlockBits(ref BitmapData lockedBitmapData);

        //----------------------------do not change order
        [PreserveSig]
        uint GetPalette();

        [PreserveSig]
        uint SetPalette();
    }
}
