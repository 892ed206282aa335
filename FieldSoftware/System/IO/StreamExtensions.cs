using System.Text;

namespace System.IO
{
    /// <summary>
    /// Little-endian numbers and length-limited strings on plain streams, as the endpoint
    /// protocols lay them out. Reads past the end of the stream throw EndOfStreamException.
    /// </summary>
    public static class StreamExtensions
    {
        /// <summary>
        /// Copies the whole of source into destination, from its first byte whatever its current
        /// position, so a request body that was just written is sent in full.
        /// </summary>
        public static void CopyTo(Stream source, Stream destination)
        {
            if (source.CanSeek)
            {
                source.Seek(0, SeekOrigin.Begin);
            }
            var buffer = new byte[4096];
            int count;
            while ((count = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                destination.Write(buffer, 0, count);
            }
        }

        private static byte ReadByteOrThrow(Stream stream)
        {
            var value = stream.ReadByte();
            if (value == -1)
            {
                throw new EndOfStreamException();
            }
            return (byte)value;
        }

        public static ushort ReadLittleEndianUInt16(this Stream stream)
        {
            // Least significant byte first: 0x34, 0x12 give 0x1234.
            int value = ReadByteOrThrow(stream);
            value |= ReadByteOrThrow(stream) << 8;
            return (ushort)value;
        }

        public static short ReadLittleEndianInt16(this Stream stream)
        {
            return (short)ReadLittleEndianUInt16(stream);
        }

        public static uint ReadLittleEndianUInt24(this Stream stream)
        {
            uint value = ReadByteOrThrow(stream);
            value |= (uint)ReadByteOrThrow(stream) << 8;
            value |= (uint)ReadByteOrThrow(stream) << 16;
            return value;
        }

        public static uint ReadLittleEndianUInt32(this Stream stream)
        {
            uint value = ReadByteOrThrow(stream);
            value |= (uint)ReadByteOrThrow(stream) << 8;
            value |= (uint)ReadByteOrThrow(stream) << 16;
            value |= (uint)ReadByteOrThrow(stream) << 24;
            return value;
        }

        public static int ReadLittleEndianInt32(this Stream stream)
        {
            return (int)ReadLittleEndianUInt32(stream);
        }

        public static void WriteLittleEndian(this Stream stream, short value)
        {
            WriteLittleEndian(stream, (ushort)value);
        }

        public static void WriteLittleEndian(this Stream stream, ushort value)
        {
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
        }

        public static void WriteLittleEndian(this Stream stream, int value)
        {
            WriteLittleEndian(stream, (uint)value);
        }

        public static void WriteLittleEndian(this Stream stream, uint value)
        {
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)(value >> 16));
            stream.WriteByte((byte)(value >> 24));
        }

        /// <summary>
        /// Writes the low three bytes of value, least significant first; the top byte is dropped.
        /// </summary>
        public static void WriteLittleEndianUInt24(this Stream stream, uint value)
        {
            stream.WriteByte((byte)value);
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)(value >> 16));
        }

        /// <summary>
        /// Reads a zero-terminated string to its terminator or the end of the stream.
        /// </summary>
        public static string ReadVarstring(this Stream stream, Encoding encoding)
        {
            return ReadVarstring(stream, int.MaxValue, encoding);
        }

        /// <summary>
        /// Reads a zero-terminated string of at most maxLength characters: reading stops after the
        /// terminator, at the end of the stream, or after maxLength bytes and the terminator that
        /// follows them, which is the layout WriteVarstring produces.
        /// </summary>
        public static string ReadVarstring(this Stream stream, int maxLength, Encoding encoding)
        {
            var buffer = new MemoryStream();
            int value;
            while ((value = stream.ReadByte()) > 0)
            {
                if (buffer.Length == maxLength)
                {
                    // A full-length string still carries its terminator; anything else is not
                    // part of this field, so it is put back.
                    if (stream.CanSeek)
                    {
                        stream.Seek(-1, SeekOrigin.Current);
                    }
                    break;
                }
                buffer.WriteByte((byte)value);
            }
            var bytes = buffer.ToArray();
            return encoding.GetString(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes value cut to maxLength bytes, then a zero terminator.
        /// </summary>
        public static void WriteVarstring(this Stream stream, string value, int maxLength, Encoding encoding)
        {
            var bytes = encoding.GetBytes(value ?? string.Empty);
            stream.Write(bytes, 0, Math.Min(bytes.Length, Math.Max(maxLength, 0)));
            stream.WriteByte(0);
        }
    }
}
