/*
 * Holds a fixed configuration record and converts it to and from its wire layout. The layout is a
 * little-endian 16-bit time slot, an interval byte, a power level byte and, for Gen2 only, an
 * emergency offset byte, making 4 or 5 bytes. ToString renders that same layout as hex.
 */
using System;
using System.IO;
using System.Linq;

using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class FixedConfiguration
    {
        public FixedConfiguration() { }

        public FixedConfiguration(Stream data, bool isGen2)
        {
            TimeSlot = (ushort)data.ReadLittleEndianUInt16();
            Interval = (byte)data.ReadByte();
            PowerLevel = (byte)data.ReadByte();
            // Assigns IsGen2 and tests it in one step, so the fifth byte is read only for Gen2
            // data.
            if (IsGen2 = isGen2)
            {
                EmergencyOffset = (byte)data.ReadByte();
            }
        }

        public FixedConfiguration(FixedConfiguration other)
        {
            TimeSlot = other.TimeSlot;
            Interval = other.Interval;
            PowerLevel = other.PowerLevel;
        }

        public ushort TimeSlot { get; set; }
        public byte Interval { get; set; }
        public byte PowerLevel {get; set;}
        public byte EmergencyOffset { get; set; }
        public bool IsGen2 { get; private set; }

        public void WriteTo(Stream data)
        {
            data.WriteLittleEndian(TimeSlot);
            data.WriteByte(Interval);
            data.WriteByte(PowerLevel);
            if (IsGen2)
            {
                data.WriteByte(EmergencyOffset);
            }
        }

        public override string ToString()
        {
            // Example: TimeSlot 0x0102, Interval 3 and PowerLevel 4 on a non-Gen2 record give
            // "02-01-03-04".
            MemoryStream stream = new MemoryStream();
            this.WriteTo(stream);
            return BitConverter.ToString(stream.ToArray());
        }
    }
}
