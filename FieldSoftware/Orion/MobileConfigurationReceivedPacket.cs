namespace CalvaVo.FieldSoftware.Orion
{
    using System.IO;

    /// <summary>
    /// Represents a received MobileConfiguration packet from the ME Transceiver .
    /// </summary>
    public class MobileConfigurationReceivedPacket : ParsedTransceiverReceivedPacket
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MobileConfigurationReceivedPacket"/> class.
        /// </summary>
        /// <param name="framingPacket">The framing packet.</param>
        public MobileConfigurationReceivedPacket(MeFramingPacket framingPacket)
            : base(framingPacket)
        {
            // The whole payload is handed to MobileConfiguration, which decides how much of it to
            // read.
            Stream stream = framingPacket.Payload;
            this.MobileConfiguration = new MobileConfiguration(stream);
        }

        public MobileConfiguration MobileConfiguration { get; private set; }
    }
}
