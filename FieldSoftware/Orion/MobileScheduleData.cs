/*
 * Holds a mobile schedule of two 16-bit values, interval then start. They are read and written
 * little-endian in that order, four bytes in all. The parameterless constructor uses interval 5
 * and start 0.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class MobileScheduleData
    {
        public MobileScheduleData()
            : this(5, 0) { }

        public MobileScheduleData(Stream stream)
        {
            this.MobileInterval = stream.ReadLittleEndianUInt16();
            this.MobileStart = stream.ReadLittleEndianUInt16();
        }

        public MobileScheduleData(ushort mobileInterval, ushort mobileStart)
        {
            this.MobileInterval = mobileInterval;
            this.MobileStart = mobileStart;
        }

        public ushort MobileInterval { get; set; }
        public ushort MobileStart { get; set; }

        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndian(this.MobileInterval);
            stream.WriteLittleEndian(this.MobileStart);
        }
    }
}
