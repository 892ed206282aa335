namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Subclass that represents a parsed keep alive message.
    /// </summary>
    public class KeepAliveReceivedPacket : ParsedTransceiverReceivedPacket
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="KeepAliveReceivedPacket"/> class.
        /// </summary>
        /// <param name="framingPacket">The framing packet.</param>
        public KeepAliveReceivedPacket(KeepAliveFramingPacket framingPacket)
            : base(framingPacket)
        {
        }
    }
}
