namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// One byte status of an Orion CE endpoint; its low three bits are the endpoint type.
    /// </summary>
    public class CeStatus : Status
    {
        public CeStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
        }

        /// <summary>
        /// The serial number of the endpoint whose message carried this status, once the message
        /// has been read to the end (MobileMessageReceivedPacket).
        /// </summary>
        public uint SerialNumber { get; private set; }

        public void UpdateFromSerialNumber(uint serialNumber)
        {
            SerialNumber = serialNumber;
        }
    }
}
