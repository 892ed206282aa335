using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Native
{
    /// <summary>
    /// Members bind to vtable slots by declaration order, so the order must match the native
    /// interface exactly.
    /// </summary>
    [ComImport]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown )]
    [Guid("327ABDA9-072B-11D3-9D7B-0000F81EF32E")]
    public interface IImage
    {
        //all interface methods must be declared as preservesig.
        [PreserveSig]
        uint GetPhysicalDimension(out Size size);

        //May be more than one pixel format in the image. First format is always the 
        //native one.
        [PreserveSig]
        uint GetImageInfo(out ImageInfo info);

        [PreserveSig]
        uint SetImageFlags(uint flags);

        //draw specifies that the image should do its own drawing.
        //specifies a circular buffer that we should post a drawImageFunc to
        //whenever we need to draw.
        [PreserveSig]
        uint Draw(IntPtr hdc, ref Rectangle dstRect, IntPtr NULL);

        [PreserveSig]
        uint PushIntoSink();

        [PreserveSig]
        uint GetThumbnail(uint thumbWidth, uint thumbHeight, out IImage thumbImage);
    }

    /// <summary>
    /// The layout must match the native structure; the four uint fields together hold a 16-byte
    /// format GUID.
    /// </summary>
    public struct ImageInfo
    {
        public uint GuidPart1;
        public uint GuidPart2;
        public uint GuidPart3;
        public uint GuidPart4;

        public PixelFormatID pixelFormat; //native pixel format of image
        public uint Width; //width and height in pixels of image
        public uint Height;
        public uint TileWidth; //width and height in pixels of image tiles if present
        public uint TileHeight;

        /// <summary>
        /// These are doubles, so the structure size depends on them staying double.
        /// </summary>
        public double Xdpi; //X pixels per inch of image (e.g. 72 dpi)
        public double Ydpi; //Y pixels per inch of image

        public uint Flags;
    }
} // End ns.
