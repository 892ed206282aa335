/*
 * Supplies a two-byte CRC16 check, identified as 0x1000, computed over the packet data and read
 * from or written to a StreamBase as a UInt16.
 */
using System.IO;
using CalvaVo.IO;
using System;

namespace CalvaVo.FieldSoftware.Orion.Integrity
{
  public class CRC16IntegrityStrategy : IPacketIntegrityStrategy
  {
    public ushort Identifier
    {
      get { return 0x1000; }
    }

    public int Size
    {
      get { return 2; }
    }

    public byte[] Calculate(byte[] data)
    {
        return CRC16.Create("CE").ComputeHash(data);
    }

    public byte[] Read(StreamBase stream)
    {
      ushort value = stream.ReadUInt16();
      // Write packs Calculate's bytes with ToUInt16 and this unpacks them with GetBytes, so both
      // use the same machine byte order.
      return BitConverter.GetBytes(value);

    }

    public void Write(StreamBase stream, byte[] data)
    {
      byte[] result = Calculate(data);
      stream.WriteUInt16(BitConverter.ToUInt16(result, 0));
    }
  }
}
