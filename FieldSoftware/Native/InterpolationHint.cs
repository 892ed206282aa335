namespace CalvaVo.FieldSoftware.Native
{
	public enum InterpolationHint
	{
        /// <summary>
        /// Each later member counts up by one, so member order fixes the native values.
        /// </summary>
        InterpolationHintDefault = 0,
        InterpolationHintNearestNeighbor,

        // bilinear and pixel averaging filtering modes are the fastest
        InterpolationHintBilinear,
        InterpolationHintAveraging,

        // highest quality interpolation, extremely slow with images larger than 50x50
        InterpolationHintBicubic,
	}
} // End ns.
