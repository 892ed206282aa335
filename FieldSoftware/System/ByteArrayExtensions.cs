using System;

namespace System
{
    public static class ByteArrayExtensions
    {
        public static uint ReadBigEndianUInt24(this byte[] data, int index)
        {
            // Checks assume a non-negative index; a negative index fails with
            // IndexOutOfRangeException on access.
            if(data.Length < 3) throw new ArgumentException("data");
            if(index + 3 > data.Length) throw new ArgumentOutOfRangeException("index");
            // Most significant byte first: bytes 0x01, 0x02, 0x03 give 0x010203.
            uint value = (uint)data[index++] << 16;
            value |= (uint)data[index++] << 8;
            value |= data[index++];
            return value;
        }

        public static uint ReadBigEndianUInt32(this byte[] data, int index)
        {
            if (data.Length < 4) throw new ArgumentException("data");
            if (index + 4 > data.Length) throw new ArgumentOutOfRangeException("index");
            uint value = (uint)data[index++] << 24;
            value |= (uint)data[index++] << 16;
            value |= (uint)data[index++] << 8;
            value |= data[index++];
            return value;
        }

        /// <summary>
        /// Reads a bit field of length bits starting at bit position, counted from the least
        /// significant bit; the field must fit within one byte.
        /// </summary>
        public static byte ReadData(this byte[] data, int index, byte position, byte length)
        {
            if (position > 7) throw new ArgumentOutOfRangeException("position");
            if (length < 1 || position + length > 8) throw new ArgumentOutOfRangeException("length");
            // Mask of length ones; length 3 gives 2^3-1 = 7, binary 111.
            byte mask = (byte)(Math.Pow(2, length) - 1);
            // For byte 0xB4 with position 2 and length 3, (0xB4 >> 2) & 7 gives 5.
            return (byte)((data[index] >> position) & mask);
        }

        public static bool ReadFlag(this byte[] data, int index, byte position)
        {
            return data[index].IsBitSet(position);
        }

        /// <summary>
        /// Least significant byte first: bytes 0x01, 0x02, 0x03 give 0x030201.
        /// </summary>
        public static uint ReadLittleEndianUInt24(this byte[] data, int index)
        {
            if (data.Length < 3) throw new ArgumentException("data");
            if (index + 3 > data.Length) throw new ArgumentOutOfRangeException("index");
            uint value = (uint)data[index++];
            value |= (uint)data[index++] << 8;
            value |= (uint)data[index++] << 16;
            return value;
        }

        public static ushort ReadLittleEndianUInt16(this byte[] data, int index)
        {
            if (data == null)
			{
                throw new ArgumentNullException("data");
            }

			// Needs two bytes from index; unlike the other readers this one also rejects a
			// negative index.
			if (index < 0 || index + 2 > data.Length)
			{
                throw new ArgumentOutOfRangeException("index");
            }

            return (ushort)(data[index] | (data[index + 1]) << 8);
        }

        public static uint ReadLittleEndianUInt32(this byte[] data, int index)
        {
            if (data.Length < 4) throw new ArgumentException("data");
            if (index + 4 > data.Length) throw new ArgumentOutOfRangeException("index");
            uint value = (uint)data[index++];
            value |= ((uint)data[index++]) << 8;
            value |= ((uint)data[index++]) << 16;
            value |= ((uint)data[index++]) << 24;
            return value;
        }

        /// <summary>
        /// Writes the low length bits of value into the field at position, leaving the other bits
        /// of the byte unchanged.
        /// </summary>
        public static void SetData(this byte[] data, int index, byte position, byte length, byte value)
        {
            if (position > 7) throw new ArgumentOutOfRangeException("position");
            if (length < 1 || position + length > 8) throw new ArgumentOutOfRangeException("length");
            byte mask = (byte)(Math.Pow(2, length) - 1);
            // Clears the field, then ORs in the masked value; with byte 0xFF, position 2, length 3
            // and value 5, result is 0xF7.
            data[index] = (byte)((data[index] & ~(mask << position)) | ((value & mask) << position));
        }

        /// <summary>
        /// Sets or clears one bit; position 0 is the least significant bit.
        /// </summary>
        public static void SetFlag(this byte[] data, int index, byte position, bool value)
        {
            if (position > 7) throw new ArgumentOutOfRangeException("position");

            int mask = 1 << position;
            if (value)
            {
                data[index] |= (byte)mask;
            }
            else
            {
                data[index] &= (byte)~mask;
            }
        }

        /// <summary>Writes an UInt32 to a byte array in big-endian order.</summary>
        /// <param name="data">The target byte array.</param>
        /// <param name="index">The start position within the buffer.</param>
        /// <param name="value">The value to write</param>
        public static void WriteBigEndian(this byte[] data, int index, uint value)
        {
            if (data.Length < 4) throw new ArgumentException("data");
            if (index + 4 > data.Length) throw new ArgumentOutOfRangeException("index");
            data[index++] = (byte)(value >> 24);
            data[index++] = (byte)(value >> 16);
            data[index++] = (byte)(value >> 8);
            data[index++] = (byte)(value);
        }

        /// <summary>Writes an UInt16 to a byte array in big-endian order.</summary>
        /// <param name="data">The target byte array.</param>
        /// <param name="index">The start position within the buffer.</param>
        /// <param name="value">The value to write</param>
        public static void WriteBigLittleEndian(this byte[] data, int index, ushort value)
        {
            if (data.Length < 2) throw new ArgumentException("data");
            if (index + 2 > data.Length) throw new ArgumentOutOfRangeException("index");
            data[index++] = (byte)(value >> 8);
            data[index++] = (byte)(value);
        }

        /// <summary>Writes an UInt24 to a byte array in big-endian order.</summary>
        /// <param name="data">The target byte array.</param>
        /// <param name="index">The start position within the buffer.</param>
        /// <param name="value">The value to write</param>
        public static void WriteBigEndianUInt24(this byte[] data, int index, uint value)
        {
            if (data.Length < 3) throw new ArgumentException("data");
            if (index + 3 > data.Length) throw new ArgumentOutOfRangeException("index");
            data[index++] = (byte)(value >> 16);
            data[index++] = (byte)(value >> 8);
            data[index++] = (byte)(value);
        }

        /// <summary>Writes an UInt16 to a byte array in little-endian order.</summary>
        /// <param name="data">The target byte array.</param>
        /// <param name="index">The start position within the buffer.</param>
        /// <param name="value">The value to write</param>
        public static void WriteLittleEndian(this byte[] data, int index, ushort value)
        {
            if (data.Length < 2) throw new ArgumentException("data");
            if (index + 2 > data.Length) throw new ArgumentOutOfRangeException("index");
            data[index++] = (byte)(value);
            data[index++] = (byte)(value >> 8);
        }

        /// <summary>Writes an UInt32 to a byte array in little-endian order.</summary>
        /// <param name="data">The target byte array.</param>
        /// <param name="index">The start position within the buffer.</param>
        /// <param name="value">The value to write</param>
        public static void WriteLittleEndian(this byte[] data, int index, uint value)
        {
            if (data.Length < 4) throw new ArgumentException("data");
            if (index + 4 > data.Length) throw new ArgumentOutOfRangeException("index");
            data[index++] = (byte)(value);
            data[index++] = (byte)(value >> 8);
            data[index++] = (byte)(value >> 16);
            data[index++] = (byte)(value >> 24);
        }

        /// <summary>Writes an UInt24 to a byte array in little-endian order.</summary>
        /// <param name="data">The target byte array.</param>
        /// <param name="index">The start position within the buffer.</param>
        /// <param name="value">The value to write</param>
        public static void WriteLittleEndianUInt24(this byte[] data, int index, uint value)
        {
            if (data.Length < 3) throw new ArgumentException("data");
            if (index + 3 > data.Length) throw new ArgumentOutOfRangeException("index");
            data[index++] = (byte)(value);
            data[index++] = (byte)(value >> 8);
            data[index++] = (byte)(value >> 16);
        }
    }
}
