using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Parses the second unit's result of a dual flow rate reply. It follows the first unit's
    /// result in the same payload and shares its start time, so it holds only the interval count
    /// (16 bits) and minimum, maximum and total read (32 bits each), little-endian.
    /// </summary>
    public class RFDualFlowRateResultParser : IFlowRateResultParser
    {
        private readonly Stream stream;
        private readonly DateTime startTime;

        public RFDualFlowRateResultParser(Stream stream, DateTime startTime)
        {
            this.stream = stream;
            this.startTime = startTime;
        }

        public void Parse(FlowRateResults data)
        {
            data.StartTime = this.startTime;
            data.Intervals = this.stream.ReadLittleEndianUInt16();
            data.MinimumRead = this.stream.ReadLittleEndianUInt32();
            data.MaximumRead = this.stream.ReadLittleEndianUInt32();
            data.TotalRead = this.stream.ReadLittleEndianUInt32();
        }
    }
}
