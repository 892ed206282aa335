/*
 * Flag byte marking that the source bitmap carries per-pixel alpha.
 */
namespace CalvaVo.FieldSoftware.Native
{
	public enum AlphaFormat : byte
	{
		AC_SRC_ALPHA = 0x1
	}
} // End ns.
