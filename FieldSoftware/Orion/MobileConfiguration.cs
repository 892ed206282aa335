/*
 * Holds a mobile reading configuration and converts it to and from its wire layout. That layout is
 * a 4-byte little-endian endpoint time, interval byte, 2-byte little-endian schedule start, then
 * backup time, mobile interval and power level bytes. The stream constructor reads fields in the
 * same order WriteTo writes them, and ToArray and ToString both serialize through WriteTo, so a
 * layout change must be made in the constructor and WriteTo together.
 */
using System;
using System.IO;
using System.Linq;

namespace CalvaVo.FieldSoftware.Orion
{
    public class MobileConfiguration
    {
        public MobileConfiguration()
        {
        }

        /// <summary>
        /// The array is wrapped in a MemoryStream and parsed by the stream constructor.
        /// </summary>
        public MobileConfiguration(byte[] data) : this(new MemoryStream(data))
        {
        }

        public MobileConfiguration(Stream stream)
        {
            // The raw 32-bit value is converted through ToOrionMeTime into the nullable date.
            this.EndpointPreviousDateTime = stream.ReadLittleEndianUInt32().ToOrionMeTime();
            this.Interval = (byte)stream.ReadByte();
            this.MobileScheduleStart = stream.ReadLittleEndianUInt16();
            this.MobileBackupTime = (byte)stream.ReadByte();
            this.MobileInterval = (byte)stream.ReadByte();
            this.MobilePowerLevel = (byte)stream.ReadByte();
        }

        public byte Interval { get; set; }
        public byte MobileBackupTime { get; set; }
        public byte MobileInterval { get; set; }
        public byte MobilePowerLevel { get; set; }

        public ushort MobileScheduleStart { get; set; }
        public DateTime? EndpointPreviousDateTime { get; set; }

        public void WriteTo(Stream stream)
        {
            // A missing time is written as four padding bytes so the later fields stay at the same
            // offsets.
            if (EndpointPreviousDateTime.HasValue)
                stream.WriteLittleEndian(this.EndpointPreviousDateTime.FormatOrionMeTime());
            else
                stream.AddPadding(0, 4);
            
            stream.WriteByte(this.Interval);
            stream.WriteLittleEndian(this.MobileScheduleStart);
            stream.WriteByte(this.MobileBackupTime);
            stream.WriteByte(this.MobileInterval);
            stream.WriteByte(this.MobilePowerLevel);
        }

        public override string ToString()
        {
            // Shows the serialized bytes as dash-separated hex pairs, for example "0A-1E".
            return BitConverter.ToString(this.ToArray());
        }

        public byte[] ToArray()
        {
            MemoryStream config = new MemoryStream();
            this.WriteTo(config);
            config.Seek(0x00, SeekOrigin.Begin);
            return config.ToArray();
        }
    }
}
