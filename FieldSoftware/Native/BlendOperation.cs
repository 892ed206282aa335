/*
 * Blend operation byte; source-over is its one defined value.
 */
namespace CalvaVo.FieldSoftware.Native
{
	public enum BlendOperation : byte
	{
		AC_SRC_OVER = 0x00
	}
} // End ns.
