using System;
using System.Text;
using System.IO;

namespace CalvaVo.IO
{
    /// <summary>
    /// The big endian stream for read/writing values to a stream in big endian
    /// (network) byte order.
    /// </summary>
    public class BigEndianStream : StreamBase
    {
        /// <summary>
        /// Creates a new instance of <c>BigEndianStream</c>.
        /// </summary>
        /// <param name="stream">The base stream to read/write</param>
        public BigEndianStream(Stream stream)
            : this(stream, Encoding.ASCII)
        { }

        /// <summary>
        /// Creates a new instance of <c>BigEndianStream</c>.
        /// </summary>
        /// <param name="stream">The base stream to read/write.</param>
        /// <param name="encoding">The encoding for said stream</param>
        public BigEndianStream(Stream stream, Encoding encoding)
        {
            // The stream's identifier tag marks the byte order in use.
            BaseStream = stream;
            Encoding = encoding;
            StreamIdentifier = (byte)StreamType.BigEndian;
        }

        /// <summary>
        /// Returns a new instance of big endian stream in an IO Factory way.
        /// </summary>
        /// <param name="stream">The base stream to read/write</param>
        public static StreamBase Create(Stream stream)
        { return new BigEndianStream(stream); }

        /// <summary>
        /// Read a big-endian bit Int16 from the base stream
        /// </summary>
        public override Int16 ReadInt16()
        {
            // At end of stream, ReadByte returns -1, so the result becomes all ones and is not
            // reported as an error.
            Int16 val = (Int16)(BaseStream.ReadByte() << 8);
            val |= (Int16)BaseStream.ReadByte();
            return val;
        }

        /// <summary>
        /// Reads a big-endian bit UInt16 from the base stream
        /// </summary>
        public override UInt16 ReadUInt16()
        {
            UInt16 val = (UInt16)(BaseStream.ReadByte() << 8);
            val |= (UInt16)BaseStream.ReadByte();
            return val;
        }

        /// <summary>
        /// Reads a 24-bit unsigned value from the stream.
        /// </summary>
        public override UInt32 ReadUInt24()
        {
            // Three bytes, high byte first: 01 02 03 gives 0x010203.
            UInt32 val = (UInt32)BaseStream.ReadByte() << 16;
            val |= (UInt32)BaseStream.ReadByte() << 8;
            val |= (UInt32)BaseStream.ReadByte();
            return val;
        }

        /// <summary>
        /// Read a big-endian bit Int32 from the base stream
        /// </summary>
        public override Int32 ReadInt32()
        {
            // A sign carried in from a -1 end-of-stream byte would set every high bit.
            Int32 val = BaseStream.ReadByte() << 24;
            val |= BaseStream.ReadByte() << 16;
            val |= BaseStream.ReadByte() << 8;
            val |= BaseStream.ReadByte();
            return val;
        }

        /// <summary>
        /// Read a big-endian bit UInt32 from the base stream
        /// </summary>
        public override UInt32 ReadUInt32()
        {
            UInt32 val = (UInt32)BaseStream.ReadByte() << 24;
            val |= (UInt32)BaseStream.ReadByte() << 16;
            val |= (UInt32)BaseStream.ReadByte() << 8;
            val |= (UInt32)BaseStream.ReadByte();
            return val;
        }

        /// <summary>
        /// Read a big-endian bit Int64 from the base stream
        /// </summary>
        public override Int64 ReadInt64()
        {
            Int64 val = (Int64)BaseStream.ReadByte() << 56;
            val |= (Int64)BaseStream.ReadByte() << 48;
            val |= (Int64)BaseStream.ReadByte() << 40;
            val |= (Int64)BaseStream.ReadByte() << 32;
            val |= (Int64)BaseStream.ReadByte() << 24;
            val |= (Int64)BaseStream.ReadByte() << 16;
            val |= (Int64)BaseStream.ReadByte() << 8;
            // A -1 from ReadByte sign-extends here and sets all 64 bits.
            val |= BaseStream.ReadByte(); 

            return val;
        }

        /// <summary>
        /// Read a big-endian bit UInt64 from the base stream
        /// </summary>
        public override UInt64 ReadUInt64()
        {
            UInt64 val = (UInt64)BaseStream.ReadByte() << 56;
            val |= (UInt64)BaseStream.ReadByte() << 48;
            val |= (UInt64)BaseStream.ReadByte() << 40;
            val |= (UInt64)BaseStream.ReadByte() << 32;
            val |= (UInt64)BaseStream.ReadByte() << 24;
            val |= (UInt64)BaseStream.ReadByte() << 16;
            val |= (UInt64)BaseStream.ReadByte() << 8;
            val |= (UInt64)BaseStream.ReadByte();
            return val;
        }

        /// <summary>
        /// Writes a big-endian bit Int16 to the stream
        /// </summary>
        public override StreamBase WriteInt16(Int16 value)
        {
            // Writes high byte first: 0x1234 is written as 12 34.
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)value);

            return this;
        }

        /// <summary>
        /// Writes a big-endian bit UInt16 to the stream
        /// </summary>
        public override StreamBase WriteUInt16(UInt16 value)
        {
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)value);
            return this;
        }

        /// <summary>
        /// Writes a 24-bit unsigned value to the stream.
        /// </summary>
        public override StreamBase WriteUInt24(UInt32 value)
        {
            // Only the low 24 bits are written; anything above bit 23 is dropped without an error.
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)value);
            return this;
        }

        /// <summary>
        /// Writes a big-endian bit Int32 to the stream
        /// </summary>
        public override StreamBase WriteInt32(Int32 value)
        {
            BaseStream.WriteByte((byte)(value >> 24));
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)value);
            return this;
        }

        /// <summary>
        /// Writes a big-endian bit UInt32 to the stream
        /// </summary>
        public override StreamBase WriteUInt32(UInt32 value)
        {
            BaseStream.WriteByte((byte)(value >> 24));
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)value);
            return this;
        }

        /// <summary>
        /// Writes a big-endian bit Int64 to the stream
        /// </summary>
        public override StreamBase WriteInt64(Int64 value)
        {
            BaseStream.WriteByte((byte)(value >> 56));
            BaseStream.WriteByte((byte)(value >> 48));
            BaseStream.WriteByte((byte)(value >> 40));
            BaseStream.WriteByte((byte)(value >> 32));
            BaseStream.WriteByte((byte)(value >> 24));
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)value);
            return this;
        }

        /// <summary>
        /// Writes a big-endian bit UInt64 to the stream
        /// </summary>
        public override StreamBase WriteUInt64(UInt64 value)
        {
            BaseStream.WriteByte((byte)(value >> 56));
            BaseStream.WriteByte((byte)(value >> 48));
            BaseStream.WriteByte((byte)(value >> 40));
            BaseStream.WriteByte((byte)(value >> 32));
            BaseStream.WriteByte((byte)(value >> 24));
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)value);
            return this;
        }
    }
}
