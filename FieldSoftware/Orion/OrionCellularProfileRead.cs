/*
 * Parses a 24-byte little-endian cellular profile record. The fields are timestamp, full reading,
 * meter status, endpoint status, signed temperature, maximum and minimum. Endpoint status bits
 * then add entries to the inherited Statuses list, which the base class's Tamper, Leak and
 * ReverseFlow properties read from.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    using IOStream = System.IO.Stream;

    public class OrionCellularProfileRead : OrionProfileRead
    {
        public OrionCellularProfileRead(IOStream stream)
        {
            // Fields are read in wire order, so moving any call shifts every later field.
            this.ReadingDate = OrionCellularTime.ToOrionCellularTime(stream.ReadLittleEndianUInt32());
            this.FullReading = stream.ReadLittleEndianUInt32();
            this.RawMeterStatus = stream.ReadLittleEndianUInt32();
            this.EndpointStatus = stream.ReadLittleEndianUInt16();
            // The raw signed value is scaled by ten, so a raw 23 becomes 230 and a raw -5 becomes
            // -50.
            this.Temperature = stream.ReadLittleEndianInt16() * 10;
            this.Maximum = stream.ReadLittleEndianUInt32();
            this.Minimum = stream.ReadLittleEndianUInt32();

            // Each set bit appends one indicator, highest bit first. Bit 0x40 and the upper byte
            // map to nothing. For example, 0x91 adds Tamper, ReverseFlow and EncoderEmptyPipe, so
            // the inherited Tamper and ReverseFlow properties then return true.
            if ((this.EndpointStatus & 0x80) == 0x80)
                this.Statuses.Add(StatusIndicator.Tamper);
            if ((this.EndpointStatus & 0x20) == 0x20)
                this.Statuses.Add(StatusIndicator.Leak);
            if ((this.EndpointStatus & 0x10) == 0x10)
                this.Statuses.Add(StatusIndicator.ReverseFlow);
            if ((this.EndpointStatus & 0x08) == 0x08)
                this.Statuses.Add(StatusIndicator.NoUsage);
            if ((this.EndpointStatus & 0x04) == 0x04)
                this.Statuses.Add(StatusIndicator.EncoderEndOfLife);
            if ((this.EndpointStatus & 0x02) == 0x02)
                this.Statuses.Add(StatusIndicator.EncoderTemperature);
            if ((this.EndpointStatus & 0x01) == 0x01)
                this.Statuses.Add(StatusIndicator.EncoderEmptyPipe);
        }

        public ushort EndpointStatus { get; set; }
        public uint Maximum { get; set; }
        public uint Minimum { get; set; }
        public uint RawMeterStatus { get; set; }
        public int Temperature { get; set; }
    }
}
