using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class OrionRepeaterPacketListenTime : OrionRepeaterPacket
    {
        /// <summary>
        /// Reads two bytes from the stream. The return value of Read is ignored, so a short stream
        /// leaves the missing bytes as zero.
        /// </summary>
        public OrionRepeaterPacketListenTime(Stream stream)
        {
            var bytes = new byte[2];
            stream.Read(bytes, 0, bytes.Length);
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
