/*
 * Says whether a fix was chosen automatically, manually, or is unknown.
 */
namespace CalvaVo.FieldSoftware.Communications
{
    internal enum FixSelection
    {
        Unknown,
        Auto,
        Manual
    }
}
