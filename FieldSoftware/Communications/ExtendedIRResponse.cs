namespace CalvaVo.FieldSoftware.Communications
{
    using System.IO;

    /// <summary>
    /// Response to an extended IR request. The payload is what ExtendedIRResponseReader returns:
    /// the zero byte, the message type, the body and the checksum.
    /// </summary>
    public class ExtendedIRResponse : IResponse
    {
        private byte[] payload;

        public ExtendedIRResponse(byte[] payload)
        {
            this.payload = payload;
            this.MessageType = payload[1];
        }

        /// <summary>
        /// The body alone, between the message type and the checksum.
        /// </summary>
        public Stream GetResponseStream()
        {
            return new MemoryStream(this.payload, 2, this.payload.Length - 3, false);
        }

        public byte MessageType { get; private set; }
    }
}
