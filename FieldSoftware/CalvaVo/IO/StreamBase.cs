/*
 * Wraps a System.IO.Stream with operations that do not depend on byte order: raw bytes, single
 * bytes, strings in the configured Encoding, and seeking. Subclasses supply the multi-byte integer
 * reads and writes. Write and Seek return the instance so calls can be chained. A subclass
 * constructor must set BaseStream and Encoding, because every member here uses them.
 */
using System;
using System.Text;

namespace CalvaVo.IO
{
    public abstract class StreamBase
    {
        public System.IO.Stream BaseStream { get; protected set; }
        public Encoding Encoding { get; protected set; }
        public byte StreamIdentifier { get; protected set; }

        public bool HasData(int length)
        {
            // True when length more bytes remain after the current position, e.g. Position 10 and
            // Length 12 give true for 2 and false for 3; the stream must support Position and
            // Length.
            return BaseStream.Position + length <= BaseStream.Length;
        }

        public int GetStringLength(string value)
        {
            // Byte count of value plus a trailing NUL character in the stream's Encoding, so "ABC"
            // under ASCII gives 4.
            return Encoding.GetByteCount(value + '\0');
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            return BaseStream.Read(buffer, offset, count);
        }

        public byte[] Read(int count)
        {
            // The array is always count bytes long and the count Read returns is ignored, so bytes
            // past a short read stay zero.
            var result = new byte[count];
            Read(result, 0, count);
            return result;
        }

        public byte ReadByte()
        {
            return (byte)BaseStream.ReadByte();
        }

        public ushort ReadUInt16(ushort size)
        {
            // Size 1 reads one byte widened to ushort; size 2 uses the subclass's byte order; any
            // other size throws ArgumentOutOfRangeException.
            if (size == 1) return ReadByte();
            else if (size == 2) return ReadUInt16();
            else throw new System.ArgumentOutOfRangeException("size has to be a value of 1 or 2 bytes");
        }

        public string ReadString()
        {
            return BaseStream.ReadString(Encoding);
        }

        public StreamBase Seek(long offset)
        {
            // Moves relative to the current position, unlike the two-argument overload.
            BaseStream.Seek(offset, System.IO.SeekOrigin.Current);
            return this;
        }

        public StreamBase Seek(long offset, System.IO.SeekOrigin origin)
        {
            BaseStream.Seek(offset, origin);
            return this;
        }

        public StreamBase SeekToBeginning()
        {
            BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
            return this;
        }

        public StreamBase Write(byte[] data)
        {
            BaseStream.Write(data, 0, data.Length);
            return this;
        }

        public StreamBase Write(byte[] data, int offset, int count)
        {
            BaseStream.Write(data, offset, count);
            return this;
        }

        public StreamBase WriteByte(byte value)
        {
            BaseStream.WriteByte(value);
            return this;
        }

        public StreamBase WriteString(string value)
        {
            BaseStream.WriteString(value, Encoding);
            return this;
        }

        public StreamBase WriteString(string value, int length)
        {
            BaseStream.WriteString(value.Truncate(length), Encoding);
            return this;
        }

        /// <summary>
        /// Each subclass fixes the byte order; LittleEndianStream puts the least significant byte
        /// first.
        /// </summary>
        public abstract short ReadInt16();
        public abstract ushort ReadUInt16();
        public abstract uint ReadUInt24();
        public abstract int ReadInt32();
        public abstract uint ReadUInt32();
        public abstract long ReadInt64();
        public abstract ulong ReadUInt64();

        public abstract StreamBase WriteInt16(short value);
        public abstract StreamBase WriteUInt16(ushort value);
        public abstract StreamBase WriteUInt24(uint value);
        public abstract StreamBase WriteInt32(int value);
        public abstract StreamBase WriteUInt32(uint value);
        public abstract StreamBase WriteInt64(long value);
        public abstract StreamBase WriteUInt64(ulong value);
    }
}
