using System.IO;
using CalvaVo.FieldSoftware.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Builds a transceiver "transmit to endpoint" frame, laid out as FixedConfigurationCommand.Set
    /// writes it by hand: 'T', 0, length, destination serial (little endian), four zero bytes
    /// (source), message type, payload, checksum (byte sum of all before it), carriage return.
    /// The length counts destination, source, type and payload (9 + payload), as MeFramingPacket
    /// reads it back.
    /// </summary>
    public class TCommandGenerator
    {
        public TCommandGenerator(uint serialNumber, byte packetID)
        {
            SerialNumber = serialNumber;
            PacketID = packetID;
            Payload = new MemoryStream();
        }

        public uint SerialNumber { get; private set; }

        public byte PacketID { get; private set; }

        /// <summary>
        /// The bytes after the message type; commands write their data here before ToPacket.
        /// </summary>
        public Stream Payload { get; private set; }

        public byte[] ToPacket()
        {
            var payload = ((MemoryStream)Payload).ToArray();
            var stream = new RollingChecksumStream();
            stream.WriteByte(0x54); // 'T'
            stream.WriteByte(0);
            stream.WriteByte((byte)(9 + payload.Length));
            stream.WriteLittleEndian(SerialNumber);
            stream.AddPadding(0, 4);
            stream.WriteByte(PacketID);
            stream.Write(payload, 0, payload.Length);
            stream.WriteCheckSum();
            stream.WriteByte(0x0d); // '\r'
            return stream.ToArray();
        }
    }
}
