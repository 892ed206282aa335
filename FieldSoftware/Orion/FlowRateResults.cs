using System;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Results of a flow rate study: the number of intervals studied, the smallest, largest and
    /// total read over them, and when the study started. The parser fills them in from the
    /// endpoint's reply.
    /// </summary>
    public class FlowRateResults
    {
        public FlowRateResults(IFlowRateResultParser parser)
        {
            if (parser == null)
                throw new ArgumentNullException("parser");

            parser.Parse(this);
        }

        /// <summary>
        /// Endpoint the results came from; the endpoint does not send it, callers set it.
        /// </summary>
        public uint SerialNumber { get; set; }
        public ushort Intervals { get; set; }
        public uint MinimumRead { get; set; }
        public uint MaximumRead { get; set; }
        public uint TotalRead { get; set; }
        public DateTime StartTime { get; set; }
    }
}
