namespace CalvaVo.IO
{
    /// <summary>
    /// Byte order marks a stream identifies itself with (the endian byte of an Aquarius packet).
    /// </summary>
    public enum StreamType : byte
    {
        LittleEndian = 0x0F,
        BigEndian = 0xF0,
    }
}
