using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Parses the IR flow rate study reply: start time (Orion ME time), interval count (16 bits),
    /// then minimum, maximum and total read (32 bits each), all little-endian.
    /// </summary>
    public class IRFlowRateResultParser : IFlowRateResultParser
    {
        private readonly Stream stream;

        public IRFlowRateResultParser(Stream stream)
        {
            this.stream = stream;
        }

        public void Parse(FlowRateResults data)
        {
            data.StartTime = this.stream.ReadLittleEndianUInt32().ToOrionMeTime();
            data.Intervals = this.stream.ReadLittleEndianUInt16();
            data.MinimumRead = this.stream.ReadLittleEndianUInt32();
            data.MaximumRead = this.stream.ReadLittleEndianUInt32();
            data.TotalRead = this.stream.ReadLittleEndianUInt32();
        }
    }
}
