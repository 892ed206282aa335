// Stand-in for an Orion cellular V5 (LTE) endpoint's IR link: the Aquarius packet framing as the
// program builds and reads it (Aquarius/AquariusPacketBuilder, AquariusFramingPacket,
// AquariusSerialPacketSession, Integrity/*IntegrityStrategy, CRC16 "CE" / CRC32 "Aquarius").
using System;
using System.Collections.Generic;
using System.IO;

namespace EndpointStandIn
{
    /// <summary>The three integrity kinds, by their identifier in bits 12..14 of the length word.</summary>
    public enum V5Integrity : ushort
    {
        Checksum = 0x0000,
        Crc16 = 0x1000,
        Crc32 = 0x2000,
    }

    /// <summary>One TLV parameter: key, value bytes (the length is Value.Length).</summary>
    public class V5Parameter
    {
        public V5Parameter(ushort key, byte[] value)
        {
            this.Key = key;
            this.Value = value ?? new byte[0];
        }

        public ushort Key { get; private set; }

        public byte[] Value { get; private set; }

        public override string ToString()
        {
            return "0x" + this.Key.ToString("X") + (this.Value.Length > 0 ? "=" + MeEndpointState.Hex(this.Value) : "");
        }
    }

    /// <summary>A parsed packet.</summary>
    public class V5Packet
    {
        public bool LittleEndian { get; set; }
        public bool FullMode { get; set; }
        public V5Integrity Integrity { get; set; }
        /// <summary>False when the received integrity value differs from the calculated one.</summary>
        public bool IntegrityValid { get; set; }
        /// <summary>False when a parameter runs past the end of the payload.</summary>
        public bool ParametersValid { get; set; }
        public List<V5Parameter> Parameters { get; set; }
        public byte[] Raw { get; set; }
    }

    /// <summary>
    /// Aquarius framing: A5, endian byte (0F little, F0 big endian; the byte order of everything
    /// after it), u16 length word (bit 15 set = full mode with two-byte keys and lengths, clear =
    /// light mode with one-byte ones; bits 12..14 the integrity kind; bits 0..11 the payload length
    /// plus the integrity size), the payload (key, length, value ...), then the integrity value
    /// calculated over every byte before it: checksum = (byte sum + 1) as one byte, CRC16 "CE"
    /// (poly 3D65, init 0, xorout FFFF, not reflected) as u16, CRC32 (the standard reflected
    /// EDB88320, init and xorout FFFFFFFF) as u32, both in the packet's byte order.
    /// </summary>
    public static class V5Frame
    {
        public const byte Header = 0xA5;
        public const byte LittleEndianMark = 0x0F;
        public const byte BigEndianMark = 0xF0;

        public static int IntegritySize(V5Integrity kind)
        {
            switch (kind)
            {
                case V5Integrity.Checksum: return 1;
                case V5Integrity.Crc16: return 2;
                case V5Integrity.Crc32: return 4;
                default: return -1;
            }
        }

        public static uint Calculate(V5Integrity kind, byte[] data, int count)
        {
            switch (kind)
            {
                case V5Integrity.Checksum:
                    int sum = 0;
                    for (int i = 0; i < count; i++) sum += data[i];
                    return (byte)(sum + 1);
                case V5Integrity.Crc16:
                    ushort crc16 = 0;
                    for (int i = 0; i < count; i++)
                    {
                        crc16 ^= (ushort)(data[i] << 8);
                        for (int bit = 0; bit < 8; bit++)
                            crc16 = (crc16 & 0x8000) != 0 ? (ushort)((crc16 << 1) ^ 0x3D65) : (ushort)(crc16 << 1);
                    }
                    return (ushort)(crc16 ^ 0xFFFF);
                case V5Integrity.Crc32:
                    uint crc32 = 0xFFFFFFFF;
                    for (int i = 0; i < count; i++)
                    {
                        crc32 ^= data[i];
                        for (int bit = 0; bit < 8; bit++)
                            crc32 = (crc32 & 1) != 0 ? (crc32 >> 1) ^ 0xEDB88320 : crc32 >> 1;
                    }
                    return crc32 ^ 0xFFFFFFFF;
                default:
                    throw new ArgumentException("integrity");
            }
        }

        public static void WriteNumber(Stream stream, uint value, int size, bool littleEndian)
        {
            for (int i = 0; i < size; i++)
            {
                int shift = littleEndian ? 8 * i : 8 * (size - 1 - i);
                stream.WriteByte((byte)(value >> shift));
            }
        }

        public static uint ReadNumber(byte[] data, int offset, int size, bool littleEndian)
        {
            uint value = 0;
            for (int i = 0; i < size; i++)
            {
                int shift = littleEndian ? 8 * i : 8 * (size - 1 - i);
                value |= (uint)data[offset + i] << shift;
            }
            return value;
        }

        /// <summary>Builds a whole packet.</summary>
        public static byte[] Build(IEnumerable<V5Parameter> parameters, V5Integrity integrity, bool littleEndian, bool fullMode)
        {
            int fieldSize = fullMode ? 2 : 1;
            var payload = new MemoryStream();
            foreach (var parameter in parameters)
            {
                WriteNumber(payload, parameter.Key, fieldSize, littleEndian);
                WriteNumber(payload, (uint)parameter.Value.Length, fieldSize, littleEndian);
                payload.Write(parameter.Value, 0, parameter.Value.Length);
            }
            int length = (int)payload.Length + IntegritySize(integrity);
            if (length > 0xFFF) throw new ArgumentException("packet too long: " + length);

            var packet = new MemoryStream();
            packet.WriteByte(Header);
            packet.WriteByte(littleEndian ? LittleEndianMark : BigEndianMark);
            WriteNumber(packet, (uint)((fullMode ? 0x8000 : 0) | (ushort)integrity | length), 2, littleEndian);
            var body = payload.ToArray();
            packet.Write(body, 0, body.Length);
            var bytes = packet.ToArray();
            WriteNumber(packet, Calculate(integrity, bytes, bytes.Length), IntegritySize(integrity), littleEndian);
            return packet.ToArray();
        }

        /// <summary>
        /// Parses a packet from its first four bytes (A5, endian byte, length word) and the rest
        /// (length bytes). Returns null when the endian byte or the integrity kind is unknown.
        /// </summary>
        public static V5Packet Parse(byte[] frame)
        {
            if (frame.Length < 4 || frame[0] != Header) return null;
            bool little;
            if (frame[1] == LittleEndianMark) little = true;
            else if (frame[1] == BigEndianMark) little = false;
            else return null;
            ushort word = (ushort)ReadNumber(frame, 2, 2, little);
            var kind = (V5Integrity)(word & 0x7000);
            int size = IntegritySize(kind);
            int length = word & 0xFFF;
            if (size < 0 || length < size || frame.Length != 4 + length) return null;

            var packet = new V5Packet
            {
                LittleEndian = little,
                FullMode = (word & 0x8000) != 0,
                Integrity = kind,
                Raw = frame,
                Parameters = new List<V5Parameter>(),
                ParametersValid = true,
            };
            int end = frame.Length - size;
            packet.IntegrityValid = ReadNumber(frame, end, size, little) == Calculate(kind, frame, end);

            int fieldSize = packet.FullMode ? 2 : 1;
            int position = 4;
            while (position < end)
            {
                if (position + 2 * fieldSize > end) { packet.ParametersValid = false; break; }
                ushort key = (ushort)ReadNumber(frame, position, fieldSize, little);
                int valueLength = (int)ReadNumber(frame, position + fieldSize, fieldSize, little);
                position += 2 * fieldSize;
                if (position + valueLength > end) { packet.ParametersValid = false; break; }
                var value = new byte[valueLength];
                Array.Copy(frame, position, value, 0, valueLength);
                packet.Parameters.Add(new V5Parameter(key, value));
                position += valueLength;
            }
            return packet;
        }

        /// <summary>
        /// The extended reply to the cellular wake-up (zeros, then 95) that
        /// OrionCellularWakeupSender waits for: 4B, u16 LE length 3, 00, type 02, checksum (low
        /// byte of the sum of all bytes before it), as ExtendedIRResponseReader reads it.
        /// </summary>
        public static byte[] WakeUpReply()
        {
            var reply = new byte[] { 0x4B, 0x03, 0x00, 0x00, 0x02, 0x00 };
            reply[5] = MeIRFrame.Checksum(reply, 0, 5);
            return reply;
        }
    }
}
