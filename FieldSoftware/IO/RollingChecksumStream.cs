using System.IO;

namespace CalvaVo.FieldSoftware.IO
{
    /// <summary>
    /// A memory stream that keeps the byte sum of everything written to it, so a frame can be
    /// closed with its checksum: header 0xB4, length 3, type 0x01 give a checksum of 0xB8.
    /// </summary>
    public class RollingChecksumStream : MemoryStream
    {
        private byte checkSum;

        /// <summary>
        /// The low 8 bits of the sum of all bytes written so far.
        /// </summary>
        public byte CheckSum
        {
            get { return this.checkSum; }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++)
            {
                this.checkSum += buffer[i];
            }
            base.Write(buffer, offset, count);
        }

        public override void WriteByte(byte value)
        {
            this.checkSum += value;
            base.WriteByte(value);
        }

        /// <summary>
        /// Appends the checksum of the bytes written so far. The checksum byte itself then counts
        /// toward the running sum like any other byte.
        /// </summary>
        public void WriteCheckSum()
        {
            this.WriteByte(this.checkSum);
        }
    }
}
