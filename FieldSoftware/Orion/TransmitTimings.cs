/*
 * Holds a time slot and four interval values, read from or written to a stream as five
 * little-endian 32-bit fields, 20 bytes in all. OrionCellularTime converts the slot between
 * DateTime and the device's 32-bit time form in both directions.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    public class TransmitTimings
    {
        public TransmitTimings() { }

        public TransmitTimings(Stream data)
        {
            // The first field is a device time value rather than a plain count, so it is converted
            // to DateTime before it is stored.
            TimeSlot = OrionCellularTime.ToOrionCellularTime(data.ReadLittleEndianUInt32());
            Interval = data.ReadLittleEndianUInt32();
            RetryInterval = data.ReadLittleEndianUInt32();
            InitialInterval = data.ReadLittleEndianUInt32();
            TransmitPingInterval = data.ReadLittleEndianUInt32();
        }

        public DateTime TimeSlot { get; set; }

        public uint Interval { get; set; }

        public uint RetryInterval { get; set; }

        public uint InitialInterval { get; set; }

        public uint TransmitPingInterval { get; set; }

        public void WriteTo(Stream stream)
        {
            stream.WriteLittleEndian(OrionCellularTime.FormatOrionCellularTime(TimeSlot));
            stream.WriteLittleEndian(Interval);
            stream.WriteLittleEndian(RetryInterval);
            stream.WriteLittleEndian(InitialInterval);
            stream.WriteLittleEndian(TransmitPingInterval);
        }
    }
}
