using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Parses a flow rate study result heard over the radio. The layout is the IR reply's
    /// (IRFlowRateResultParser): start time (Orion ME time), interval count (16 bits), then
    /// minimum, maximum and total read (32 bits each), all little-endian.
    /// </summary>
    public class RFSingleFlowRateResultParser : IFlowRateResultParser
    {
        private readonly Stream stream;

        public RFSingleFlowRateResultParser(Stream stream)
        {
            this.stream = stream;
        }

        public void Parse(FlowRateResults data)
        {
            new IRFlowRateResultParser(this.stream).Parse(data);
        }
    }
}
