namespace CalvaVo.FieldSoftware.Native
{
	public enum BlendFlags : byte
	{
		/// <summary>
		/// The native blend descriptor requires this flags field to be zero.
		/// </summary>
		Zero = 0
	}
} // End ns.
