namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Received message types the cellular-carrier commands wait for; the values are those
    /// ParsedTransceiverReceivedPacket maps to GPSCoordinatesReceivePacket and
    /// MobileConfigurationReceivedPacket.
    /// </summary>
    public enum ParsedMessageType : byte
    {
        GPSCoordinates = 0x0E,
        MobileConfiguration = 0x29,
    }
}
