/*
 * Position fix quality codes, with DGps pinned explicitly to 2.
 */
namespace CalvaVo.FieldSoftware.Communications
{
    internal enum FixQuality
    {
        Unknown,
        Gps,
        DGps = 2
    }
}
