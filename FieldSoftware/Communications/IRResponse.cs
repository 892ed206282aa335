namespace CalvaVo.FieldSoftware.Communications
{
    using System.IO;
    using System.IO.Ports;

    /// <summary>
    /// Response from Infra red command
    /// </summary>
    public class IRResponse : IResponse
    {
        /// <summary>
        /// Whole received packet; the first byte is the message type and the last byte is excluded
        /// from the response stream.
        /// </summary>
        private byte[] payload;

        /// <summary>
        /// Initializes a new instance of the <see cref="IRResponse" /> class.
        /// </summary>
        /// <param name="payload">The payload.</param>
        public IRResponse(byte[] payload)
        {
            this.MessageType = payload[0];
            this.payload = payload;
        }

        /// <summary>
        /// Gets the response stream.
        /// </summary>
        /// <returns>Contents of the response</returns>
        public Stream GetResponseStream()
        {
            // Read-only view skipping the first and last bytes; a five-byte packet yields three
            // bytes.
            return new MemoryStream(this.payload, 1, this.payload.Length - 2, false);
        }

        /// <summary>
        /// Gets the type of the message.
        /// </summary>
        /// <value>
        /// The type of the message.
        /// </value>
        public byte MessageType { get; private set; }
    }
}
