namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Endpoint request types sent through TCommandGenerator that have no number in their command
    /// class. GPSCoordinates has no source in the program; it is chosen among the unused numbers
    /// (the transceiver stand-in uses the same).
    /// </summary>
    public enum CommandType : byte
    {
        GPSCoordinates = 0x2C,
        IntervalHistory = 0x2D,
    }
}
