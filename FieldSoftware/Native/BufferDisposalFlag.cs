/*
 * Choices for releasing a buffer: none, GlobalFree, CoTaskMemFree or unmapping a view.
 */
namespace CalvaVo.FieldSoftware.Native
{
    public enum BufferDisposalFlag
    {
        BufferDisposalFlagNone,
        BufferDisposalFlagGlobalFree,
        BufferDisposalFlagCoTaskMemFree,
        BufferDisposalFlagUnmapView
    }
} // End ns.
