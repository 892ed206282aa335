namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The GPS position an endpoint reports (message type 14): latitude then longitude, six bytes
    /// each, as GPSCoordinates reads them.
    /// </summary>
    public class GPSCoordinatesReceivePacket : ParsedTransceiverReceivedPacket
    {
        public GPSCoordinatesReceivePacket(MeFramingPacket rawPacket)
            : base(rawPacket)
        {
            Coordinates = new GPSCoordinates(rawPacket.Payload);
        }

        public GPSCoordinates Coordinates { get; private set; }
    }
}
