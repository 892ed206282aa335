namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Message types of the fixed configuration and extended status exchanges. The received
    /// values are those ParsedTransceiverReceivedPacket maps to the matching packet classes
    /// (7 and 55 fixed configuration; 8, 24, 56 and 72 extended status). The request values have
    /// no source in the program; they are chosen among the numbers no other message uses, and the
    /// transceiver stand-in uses the same ones.
    /// </summary>
    public enum TransceiverMessageTypes : byte
    {
        FCConfigurationReceived = 0x07,
        ExtendedStatusReceived = 0x08,
        ExtendedStatusReceivedGen2 = 0x18,
        ExtendedStatusReceivedGen3 = 0x38,
        ExtendedStatusReceivedGen4 = 0x48,
        FCConfigSetGen2Response = 0x37,
        ExtendedStatusRequest = 0x30,
        FCConfigurationRequest = 0x32,
        FCConfigurationSet = 0x3A,
        FCConfigSetGen2 = 0x6A,
    }
}
