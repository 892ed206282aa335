/*
 * Writes a key to a StreamBase as either one byte or two, as chosen by the caller's size, and
 * returns the stream so that calls can be chained.
 */
namespace CalvaVo.IO
{
    using System;

    public static class StreamBaseExtensions
    {
        public static StreamBase WriteKey(this StreamBase stream, int size, UInt16 data)
        {
            if (size == 1)
            {
                // A one-byte key keeps only the low eight bits, so 0x1234 is written as 0x34.
                stream.WriteByte((byte)data);
            }
            else if (size == 2)
            {
                stream.WriteUInt16(data);
            }
            else
            {
                throw new ArgumentOutOfRangeException("size has to be a value of 1 or 2 bytes");
            }

            return stream;
        }
    }
}
