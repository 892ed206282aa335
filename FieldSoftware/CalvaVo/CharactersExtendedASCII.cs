namespace CalvaVo
{
    /// <summary>
    /// Named control characters used to close transceiver frames.
    /// </summary>
    public static class Characters
    {
        public enum ExtendedASCII : byte
        {
            LineFeed = 0x0A,
            CarriageReturn = 0x0D,
        }
    }
}
