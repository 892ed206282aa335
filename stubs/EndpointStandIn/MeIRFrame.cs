// Stand-in for an Orion ME endpoint's IR link: framing of the ME IR protocol as the program
// builds and reads it (IRRequest/IRResponseReader, OrionMeWakeUpSender).
using System.IO;

namespace EndpointStandIn
{
    /// <summary>
    /// ME IR framing. Request: B4 L T body CS; reply: 4B L T body CS. L = len(body) + 2 (it counts
    /// T and CS), CS = low byte of the sum of every byte before it. Wake-up: zeros, then 95; the
    /// reply is a frame of type 00 with an empty body.
    /// </summary>
    public static class MeIRFrame
    {
        public const byte RequestHeader = 0xB4;
        public const byte ResponseHeader = 0x4B;
        public const byte WakeUpByte = 0x95;
        public const byte WakeUpReplyType = 0x00;

        public static byte Checksum(byte[] data, int offset, int count)
        {
            int sum = 0;
            for (int i = offset; i < offset + count; i++)
            {
                sum += data[i];
            }
            return (byte)sum;
        }

        /// <summary>Builds header, length, type, body and checksum.</summary>
        public static byte[] Build(byte header, byte type, byte[] body)
        {
            if (body == null)
            {
                body = new byte[0];
            }
            var ms = new MemoryStream();
            ms.WriteByte(header);
            ms.WriteByte((byte)(body.Length + 2));
            ms.WriteByte(type);
            ms.Write(body, 0, body.Length);
            var bytes = ms.ToArray();
            ms.WriteByte(Checksum(bytes, 0, bytes.Length));
            return ms.ToArray();
        }

        public static byte[] BuildReply(byte type, byte[] body)
        {
            return Build(ResponseHeader, type, body);
        }
    }
}
