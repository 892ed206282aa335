/*
 * Pixel format codes pack a format index in the low byte, bits per pixel in the second byte, and
 * property flags from bit 16 up. Size and traits can be read back by masking.
 */
namespace CalvaVo.FieldSoftware.Native
{
	public enum PixelFormatID
	{
		PixelFormatIndexed      = 0x00010000, // Indexes into a palette
		PixelFormatGDI          = 0x00020000, // Is a GDI-supported format
		PixelFormatAlpha        = 0x00040000, // Has an alpha component
		PixelFormatPAlpha       = 0x00080000, // Pre-multiplied alpha
		PixelFormatExtended     = 0x00100000, // Extended color 16 bits/channel
		PixelFormatCanonical    = 0x00200000, // Canonical format

		/// <summary>
		/// Undefined and DontCare share zero, so they can't be told apart.
		/// </summary>
		PixelFormatUndefined    = 0,
		PixelFormatDontCare     = 0,

		PixelFormat1bppIndexed  = (1 | ( 1 << 8) | PixelFormatIndexed | PixelFormatGDI),
		PixelFormat4bppIndexed  = (2 | ( 4 << 8) | PixelFormatIndexed | PixelFormatGDI),
		PixelFormat8bppIndexed  = (3 | ( 8 << 8) | PixelFormatIndexed | PixelFormatGDI),
		PixelFormat16bppRGB555  = (5 | (16 << 8) | PixelFormatGDI),
		PixelFormat16bppRGB565  = (6 | (16 << 8) | PixelFormatGDI),
		PixelFormat16bppARGB1555= (7 | (16 << 8) | PixelFormatAlpha | PixelFormatGDI),
		/// <summary>
		/// Example: 8 | (24 &lt;&lt; 8) | 0x20000 gives 0x00021808, and (value &gt;&gt; 8) &amp;
		/// 0xFF recovers 24.
		/// </summary>
		PixelFormat24bppRGB     = (8 | (24 << 8) | PixelFormatGDI),
		PixelFormat32bppRGB     = (9 | (32 << 8) | PixelFormatGDI),
		PixelFormat32bppARGB    = (10| (32 << 8) | PixelFormatAlpha | PixelFormatGDI | PixelFormatCanonical),
		PixelFormat32bppPARGB   =(11 | (32 << 8) | PixelFormatAlpha | PixelFormatPAlpha | PixelFormatGDI),
		PixelFormat48bppRGB     = (12 | (48 << 8) | PixelFormatExtended),
		PixelFormat64bppARGB    = (13 | (64 << 8) | PixelFormatAlpha  | PixelFormatCanonical | PixelFormatExtended),
		PixelFormat64bppPARGB   = (14 | (64 << 8) | PixelFormatAlpha  | PixelFormatPAlpha | PixelFormatExtended),
		/// <summary>
		/// Max is one past the highest index, 14, not a full packed code.
		/// </summary>
		PixelFormatMax          = 15
	}
} // End ns.
