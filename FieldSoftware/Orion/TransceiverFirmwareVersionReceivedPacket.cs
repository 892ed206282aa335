/*
 * Parses a transceiver firmware version reply from its payload: a major byte, a minor byte, two
 * skipped bytes, then available memory as a little-endian 32-bit value.
 */
using System.IO;

using CalvaVo.IO;


namespace CalvaVo.FieldSoftware.Orion
{
    public class TransceiverFirmwareVersionReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public TransceiverFirmwareVersionReceivedPacket(MeFramingPacket rawPacket) : base (rawPacket)
        {
            Stream payload = rawPacket.Payload;
            MajorVersion = (byte)payload.ReadByte();
            MinorVersion = (byte)payload.ReadByte();

            payload.Seek(2, SeekOrigin.Current);
            AvaliableMemory = payload.ReadLittleEndianUInt32();
        }
        
        public byte MajorVersion { get; set; }
        public byte MinorVersion { get; set; }
        public uint AvaliableMemory { get; set; }

        public override string ToString()
        {
            // The major byte is shown as the character with that code and the minor as a number;
            // for example, 65 and 3 give "A.3".
            return ((char)MajorVersion) + "." + MinorVersion.ToString();
        }
    }
}
