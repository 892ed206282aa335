namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The adaptor byte of a cellular channel configuration (ChannelConfiguration,
    /// SetAdaptorType). Only "not specified" is known; other codes pass through as numbers.
    /// </summary>
    public enum EncoderAdaptorType : byte
    {
        NotSpecified = 0x00,
    }
}
