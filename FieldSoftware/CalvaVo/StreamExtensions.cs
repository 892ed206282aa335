using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;

namespace CalvaVo
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Writes padValue length times; a zero or negative length writes nothing.
        /// </summary>
        public static void AddPadding(this Stream stream, byte padValue, int length)
        {
            for (int i = 0; i < length; i++)
            {
                stream.WriteByte(padValue);
            }
        }
        public static bool NotAtEnd(this Stream stream)
        {
            return stream.Position < stream.Length;
        }

        /// <summary>
        /// Reads an ASCIIZ string from the stream.
        /// </summary>
        /// <param name="stream">A Stream instance to read from.</param>
        /// <returns>A string read from the stream.</returns>
        public static string ReadString(this Stream stream, Encoding encoding)
        {
            MemoryStream ms = new MemoryStream();

            byte n = 0x02;

            // n starts non-zero so the loop runs at least once; it stops after the terminator or
            // at the end of the stream, so a string with no terminator is still returned.
            while (stream.NotAtEnd() && n != 0x00)
            {
                n = (byte)stream.ReadByte();
                ms.WriteByte(n);
            }
            byte[] result = ms.ToArray();
            // The terminator byte is copied into the buffer and then removed here, along with any
            // other NUL characters.
            string d = encoding.GetString(result, 0, result.Length).Replace("\0", string.Empty);
            return d;
        }

        /// <summary>
        /// Write a string to the stream including an ASCIIZ terminator but NO string-length preamble.
        /// </summary>
        /// <param name="stream">A Stream instance to write to.</param>
        /// <param name="value">The string to write.</param>
        public static void WriteString(this Stream stream, string value, Encoding encoding)
        {
            // Appends the terminator before encoding, so the encoding decides how many zero bytes
            // it takes up (one in ASCII, two in UTF-16).
            StringBuilder builder = new StringBuilder(value).Append('\0');

            value = builder.ToString();

            byte[] encoded = encoding.GetBytes(value);

            stream.Write(encoded, 0, encoded.Length);
        }
    }
}
