/*
 * One-byte packet check, identified by 0x0000, that holds the sum of all data bytes plus one.
 */
namespace CalvaVo.FieldSoftware.Orion.Integrity
{
    public class ChecksumIntegrityStrategy : IPacketIntegrityStrategy
    {
        public ushort Identifier
        {
            get { return 0x0000; }
        }

        public int Size
        {
            get { return 1; }
        }

        public byte[] Calculate(byte[] data)
        {
            // Only the low 8 bits survive the final cast: {0x10, 0x20} gives 0x31, and {0xFF,
            // 0x01} sums to 0x101 and so gives 0x01. Empty data gives 0x01.
            int total = 0;
            for (int i = 0; i < data.Length; i++)
            {
                total += data[i];
            }

            total++;

            return new byte[] { (byte)total };
        }

        public byte[] Read(CalvaVo.IO.StreamBase stream)
        {
            return new byte[] { stream.ReadByte() };
        }

        public void Write(CalvaVo.IO.StreamBase stream, byte[] data)
        {
            var hash = Calculate(data);
            stream.WriteByte(hash[0]);
        }
    }
}
