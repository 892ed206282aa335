/*
 * Reads and writes multi-byte integers over a wrapped System.IO.Stream in little-endian order,
 * least significant byte first, one byte at a time through ReadByte and WriteByte. It fills in the
 * byte-order members that StreamBase leaves abstract. Strings, raw bytes and seeking come from the
 * base class, which uses the Encoding set here. The static Create method has the shape of a
 * Func<Stream, StreamBase>, so it can be passed as a stream factory, as the Aquarius parameter
 * list does.
 */
using System.IO;
using System.Text;

namespace CalvaVo.IO
{
    public class LittleEndianStream : StreamBase
    {
        /// <summary>
        /// Defaults to ASCII for the string methods inherited from StreamBase.
        /// </summary>
        public LittleEndianStream(System.IO.Stream stream)
            : this(stream, Encoding.ASCII)
        { }

        public LittleEndianStream(System.IO.Stream stream, Encoding encoding)
        {
            BaseStream = stream;
            Encoding = encoding;
            StreamIdentifier = 0x0F;
        }

        /// <summary>
        /// Method group matching Func&lt;Stream, StreamBase&gt;; it always goes through the ASCII
        /// constructor.
        /// </summary>
        public static StreamBase Create(System.IO.Stream stream)
        {
            return new LittleEndianStream(stream);
        }

        /// <summary>
        /// Low byte first: the bytes 0x34 then 0x12 give 0x1234. Stream.ReadByte returns -1 at end
        /// of stream, and that -1 is cast and ORed in like a data byte, setting every bit it
        /// covers.
        /// </summary>
        public override short ReadInt16()
        {
            short result = (short)BaseStream.ReadByte();
            result |= (short)(BaseStream.ReadByte() << 8);
            return result;
        }

        public override ushort ReadUInt16()
        {
            ushort result = (ushort)BaseStream.ReadByte();
            result |= (ushort)(BaseStream.ReadByte() << 8);
            return result;
        }

        public override uint ReadUInt24()
        {
            uint result = (uint)BaseStream.ReadByte();
            result |= (uint)(BaseStream.ReadByte() << 8);
            result |= (uint)(BaseStream.ReadByte() << 16);
            return result;
        }

        public override int ReadInt32()
        {
            // The fourth byte shifted by 24 lands in the sign bit, so the bytes 00 00 00 80 give
            // int.MinValue.
            int result = (int)BaseStream.ReadByte();
            result |= (int)(BaseStream.ReadByte() << 8);
            result |= (int)(BaseStream.ReadByte() << 16);
            result |= (int)(BaseStream.ReadByte() << 24);
            return result;
        }

        public override uint ReadUInt32()
        {
            // Shifts happen in int, and the unchecked cast to uint keeps the bit pattern, so a top
            // byte of 0x80 or more yields a value above int.MaxValue rather than a negative one.
            uint result = (uint)BaseStream.ReadByte();
            result |= (uint)(BaseStream.ReadByte() << 8);
            result |= (uint)(BaseStream.ReadByte() << 16);
            result |= (uint)(BaseStream.ReadByte() << 24);
            return result;
        }

        public override long ReadInt64()
        {
            long result = (int)BaseStream.ReadByte();
            // Each byte is widened to long before the shift; shifting an int by 32 or more would
            // have its count masked to five bits and lose the upper bytes.
            result |= (long)BaseStream.ReadByte() << 8;
            result |= (long)BaseStream.ReadByte() << 16;
            result |= (long)BaseStream.ReadByte() << 24;
            result |= (long)BaseStream.ReadByte() << 32;
            result |= (long)BaseStream.ReadByte() << 40;
            result |= (long)BaseStream.ReadByte() << 48;
            result |= (long)BaseStream.ReadByte() << 56;
            return result;
        }

        public override ulong ReadUInt64()
        {
            ulong result = (ulong)BaseStream.ReadByte();
            result |= (ulong)BaseStream.ReadByte() << 8;
            result |= (ulong)BaseStream.ReadByte() << 16;
            result |= (ulong)BaseStream.ReadByte() << 24;
            result |= (ulong)BaseStream.ReadByte() << 32;
            result |= (ulong)BaseStream.ReadByte() << 40;
            result |= (ulong)BaseStream.ReadByte() << 48;
            result |= (ulong)BaseStream.ReadByte() << 56;
            return result;
        }

        public override StreamBase WriteInt16(short value)
        {
            // Low byte then high byte; each byte cast keeps only the lowest eight bits of the
            // shifted value. Returning this lets writes be chained.
            BaseStream.WriteByte((byte)value);
            BaseStream.WriteByte((byte)(value >> 8));
            return this;
        }

        public override StreamBase WriteUInt16(ushort value)
        {
            BaseStream.WriteByte((byte)value);
            BaseStream.WriteByte((byte)(value >> 8));
            return this;
        }

        /// <summary>
        /// Only the low three bytes are written, so 0x01ABCDEF goes out as EF CD AB and bits above
        /// 23 are dropped.
        /// </summary>
        public override StreamBase WriteUInt24(uint value)
        {
            BaseStream.WriteByte((byte)value);
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)(value >> 16));
            return this;
        }

        public override StreamBase WriteInt32(int value)
        {
            // 0x12345678 is written as 78 56 34 12; for a negative value the same code emits its
            // two's-complement bytes.
            BaseStream.WriteByte((byte)value);
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 24));
            return this;
        }

        public override StreamBase WriteUInt32(uint value)
        {
            BaseStream.WriteByte((byte)value);
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 24));
            return this;
        }

        public override StreamBase WriteInt64(long value)
        {
            BaseStream.WriteByte((byte)value);
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 24));
            BaseStream.WriteByte((byte)(value >> 32));
            BaseStream.WriteByte((byte)(value >> 40));
            BaseStream.WriteByte((byte)(value >> 48));
            BaseStream.WriteByte((byte)(value >> 56));
            return this;
        }

        public override StreamBase WriteUInt64(ulong value)
        {
            BaseStream.WriteByte((byte)value);
            BaseStream.WriteByte((byte)(value >> 8));
            BaseStream.WriteByte((byte)(value >> 16));
            BaseStream.WriteByte((byte)(value >> 24));
            BaseStream.WriteByte((byte)(value >> 32));
            BaseStream.WriteByte((byte)(value >> 40));
            BaseStream.WriteByte((byte)(value >> 48));
            BaseStream.WriteByte((byte)(value >> 56));
            return this;
        }
    }
}
