/*
 * Whole-image alpha byte bounds: zero is fully transparent and 255 is fully opaque.
 */
namespace CalvaVo.FieldSoftware.Native
{
	public enum SourceConstantAlpha : byte
	{
		Transparent = 0x00,
		Opaque = 0xFF
	}
} // End ns.
