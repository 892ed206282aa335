using System;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Takes a byte array and converts the start & start+1 elements into their hex number and gives back a byte
        /// </summary>
        public static byte GetHexByteFromStringHexByteArray(this byte[] bytes, int start)
        {
            byte temp1 = bytes[start];
            byte temp2 = bytes[start + 1];

            // Only bytes from '0' to 'F' pass, so lowercase hex digits throw. The array must hold
            // at least start+2 bytes, or indexing throws.
            if ((temp1 < (byte)'0') || (temp2 < (byte)'0') || (temp1 > (byte)'F') || (temp2 > (byte)'F'))
                throw new ApplicationException("ASCII Hex number out of range");

            // Letters map as 'A' (65) minus 55 = 10. After that the value is below 48, so the next
            // subtraction is skipped.
            if (temp1 >= (byte)'@')
                temp1 -= 55;
            if (temp1 >= (byte)'0')
                temp1 -= 48;

            if (temp2 >= (byte)'@')
                temp2 -= 55;
            if (temp2 >= (byte)'0')
                temp2 -= 48;

            // High nibble, then low nibble. For example, "3A" gives 3<<4 + 10 = 0x3A.
            return (byte)(((byte)(temp1 << 4)) + ((byte)temp2));
        }

        /// <summary>
        /// Takes a byte array and converts its first and second element into their hex number and gives back a byte
        /// </summary>
        public static byte GetHexByteFromStringHexByteArray(this byte[] bytes)
        {
            return GetHexByteFromStringHexByteArray(bytes, 0);
        }

        /// <summary>
        /// Takes a sub-array from an array
        /// </summary>
        public static byte[] SubArray(this byte[] bytes, int start, int length)
        {
            // If start+length runs past the end of the source, the loop stops early and the
            // trailing bytes of the result stay zero.
            byte[] returnValue = new byte[length];

            int j = 0;
            for (int i = start; ((i < bytes.Length) && (i < (start + length))); i++)
            {
                returnValue[j++] = bytes[i];
            }

            return returnValue;
        }

        public static byte[] IntToLittleEndianByteArray(this int number)
        {
            // The most significant byte comes first in the array.
            return new byte[]
                       {
                           (byte) (number >> 24),
                           (byte) (number >> 16),
                           (byte) (number >> 8),
                           (byte) (number)
                       };
        }
    }
}
