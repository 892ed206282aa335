namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Passed (as a byte) as the answering message type of ITransceiverProtocol.SendCommand by the
    /// cellular-carrier commands. Those commands are sent to the transceiver like any other
    /// endpoint command, so they wait for the same transceiver acknowledgement (0xFE).
    /// </summary>
    public enum MobileCarrierType : byte
    {
        Cellular = 0xFE,
    }
}
