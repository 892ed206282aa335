/*
 * Packet integrity check, identified by 0x2000, that uses a 4-byte CRC32 computed with
 * CRC32.Create("Aquarius").
 */
using System;
using System.Text;

namespace CalvaVo.FieldSoftware.Orion.Integrity
{
    public class CRC32IntegrityStrategy : IPacketIntegrityStrategy
    {
        public ushort Identifier
        {
            get { return 0x2000; }
        }

        public int Size
        {
            get { return 4; }
        }

        public byte[] Calculate(byte[] data)
        {
            return CRC32.Create("Aquarius").ComputeHash(data);
        }

        /// <summary>
        /// Read and Write both pass the value through BitConverter, so on a given machine the bytes
        /// come back in the order they were produced.
        /// </summary>
        public byte[] Read(CalvaVo.IO.StreamBase stream)
        {
            uint a = stream.ReadUInt32();
            
            return BitConverter.GetBytes(a);
        }

        public void Write(CalvaVo.IO.StreamBase stream, byte[] data)
        {
            var hash = Calculate(data);
            stream.WriteUInt32(BitConverter.ToUInt32(hash, 0));
        }
    }
}
