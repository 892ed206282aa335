using System;
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Native
{
    /// <summary>
    /// The imaging factory of the Windows CE imaging library. Members bind to vtable slots by
    /// declaration order; only the first slots, up to the one used, are declared.
    /// </summary>
    [ComImport]
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("327ABDA7-072B-11D3-9D7B-0000F81EF32E")]
    public interface IImagingFactory
    {
        [PreserveSig]
        uint CreateImageFromStream(IntPtr stream, out IImage image);

        [PreserveSig]
        uint CreateImageFromFile([MarshalAs(UnmanagedType.LPWStr)] string filename, out IImage image);

        [PreserveSig]
        uint CreateImageFromBuffer([MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint size, BufferDisposalFlag disposalFlag, out IImage image);
    }
}
