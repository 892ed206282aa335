namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The fixed network configuration an endpoint reports (message type 7, or 55 for Gen2, whose
    /// configuration carries the emergency offset as a fifth byte).
    /// </summary>
    public class FixedConfigurationReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public FixedConfigurationReceivedPacket(MeFramingPacket rawPacket)
            : base(rawPacket)
        {
            Configuration = new FixedConfiguration(rawPacket.Payload, MessageType == (byte)TransceiverMessageTypes.FCConfigSetGen2Response);
        }

        public FixedConfiguration Configuration { get; private set; }
    }
}
