using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionRepeaterPacketListenTime : OrionRepeaterPacket
    {
        /// <summary>
        /// Reads two bytes from the stream, calling Read until both arrive; a stream that ends early
        /// leaves the missing bytes as zero.
        /// </summary>
        public OrionRepeaterPacketListenTime(Stream stream)
        {
            var bytes = new byte[2];
            int read = 0;
            while (read < bytes.Length)
            {
                int n = stream.Read(bytes, read, bytes.Length - read);
                if (n == 0) break;
                read += n;
            }
            Value = new OrionSerialRepeaterListenKeepAlivePacket(bytes);
        }

        /// <summary>
        /// The array goes to the packet constructor unchanged, with no length check here.
        /// </summary>
        public OrionRepeaterPacketListenTime(byte[] bytes)
        {
            Value = new OrionSerialRepeaterListenKeepAlivePacket(bytes);
        }

        public OrionSerialRepeaterListenKeepAlivePacket Value { get; set; }
    }
}
