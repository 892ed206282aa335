/*
 * Describes a locked pixel region that IBitmapImage.LockBits fills and UnlockBits takes back.
 */
using System;

namespace CalvaVo.FieldSoftware.Native
{
	public struct BitmapData
	{
		public uint Width;
		public uint Height;
		public int Stride;
		public PixelFormatID PixelFormat;
		public IntPtr Scan0;
		public IntPtr Reserved;
	}
} // End ns.
