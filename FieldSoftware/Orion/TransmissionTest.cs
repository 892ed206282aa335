/*
 * Serializes test settings as five bytes: test type, channel, timeout low byte then high byte, and
 * power level.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class TransmissionTest
    {
        public TXTest TransmitTest { get; set; }
        public byte Channel { get; set; }
        public ushort Timeout { get; set; }
        public PowerLevel Powerlevel { get; set; }

        public void WriteTo(Stream stream)
        {
            stream.WriteByte((byte)TransmitTest);
            stream.WriteByte(Channel);
            // A timeout of 500 (0x01F4) is written as 0xF4 then 0x01.
            stream.WriteLittleEndian(Timeout);
            stream.WriteByte((byte)Powerlevel);
        }
    }
}
