using System.Collections.Generic;
using System.Linq;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// One profile frame as OrionCeIRCommunications collects it: the read number it starts at,
    /// its reads, and for a frame that failed its CRC the number of reads the gap is thought to
    /// hold, which a retry asks for again.
    /// </summary>
    public class CeProfileFrame
    {
        public CeProfileFrame()
        {
            Reads = Enumerable.Empty<OrionProfileRead>();
        }

        public ushort StartReadingnumber { get; set; }

        public int EstimatedLength { get; set; }

        public bool IsValid { get; set; }

        public IEnumerable<OrionProfileRead> Reads { get; set; }

        /// <summary>
        /// The number of reads in the frame.
        /// </summary>
        public int Length
        {
            get { return Reads.Count(); }
        }
    }
}
