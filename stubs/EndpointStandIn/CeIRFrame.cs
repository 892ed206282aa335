// Stand-in for an Orion CE endpoint's IR link: framing of the CE IR protocol as the program
// builds and reads it (OrionCeIRRequest, OrionCeIRResponseReader,
// OrionCeVariableIRResponseReader, CRC16 "CE").
using System;
using System.IO;

namespace EndpointStandIn
{
    /// <summary>
    /// CE IR framing. Request: 87 CRChi CRClo T body (no length byte; a request ends when the line
    /// goes quiet). Reply: 78 CRChi CRClo data; the CRC covers the data. A Set's reply is 78 alone
    /// (the program reads 0 bytes after the header). CRC: poly 0x3D65, init 0, not reflected,
    /// final XOR FFFF.
    /// </summary>
    public static class CeIRFrame
    {
        public const byte RequestHeader = 0x87;
        public const byte ResponseHeader = 0x78;

        public static ushort Crc(byte[] data, int offset, int count)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x3D65) : (ushort)(crc << 1);
                }
            }
            return (ushort)(crc ^ 0xFFFF);
        }

        /// <summary>87, CRC of type and body (high, low), type, body: what OrionCeIRRequest sends.</summary>
        public static byte[] BuildRequest(byte type, byte[] body)
        {
            var rest = new byte[1 + (body == null ? 0 : body.Length)];
            rest[0] = type;
            if (body != null) Array.Copy(body, 0, rest, 1, body.Length);
            return Build(RequestHeader, rest);
        }

        /// <summary>78, CRC of data (high, low), data.</summary>
        public static byte[] BuildReply(byte[] data)
        {
            return Build(ResponseHeader, data);
        }

        /// <summary>The reply to a Set: the header alone.</summary>
        public static byte[] SetReply()
        {
            return new[] { ResponseHeader };
        }

        private static byte[] Build(byte header, byte[] data)
        {
            ushort crc = Crc(data, 0, data.Length);
            var ms = new MemoryStream();
            ms.WriteByte(header);
            ms.WriteByte((byte)(crc >> 8));
            ms.WriteByte((byte)crc);
            ms.Write(data, 0, data.Length);
            return ms.ToArray();
        }
    }
}
