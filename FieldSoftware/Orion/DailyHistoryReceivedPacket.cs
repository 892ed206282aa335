using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware;

using IO = System.IO;

namespace CalvaVo.FieldSoftware.Orion {
    /// <summary>
    /// Reads packets of daily history data
    /// </summary>
    public class DailyHistoryReceivedPacket : ParsedTransceiverReceivedPacket {
        
		/// <summary>
		/// Gets the block of history for this packet
		/// </summary>
        public HistoryBlock Block { get; private set; }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="framingPacket">packet that was received from the MIU</param>
        public DailyHistoryReceivedPacket(MeFramingPacket framingPacket)
            : this(framingPacket, null) {
        }
		
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="framingPacket">packet that was received from the MIU</param>
        /// <param name="other">if not null will use other to gather enough information to parse the packet</param>
        public DailyHistoryReceivedPacket(MeFramingPacket framingPacket, DailyHistoryReceivedPacket other)
            : base(framingPacket) {
            System.IO.Stream s = framingPacket.Payload;

            // When another packet is given, no leading byte is read and its block number is
            // reused, so both packets of a pair share one block number. On an empty stream
            // ReadByte returns -1, which the cast turns into 4294967295.
            uint blockNumber = other == null ? (uint)s.ReadByte() : other.Block.BlockNumber;

            // The parser reads from the stream's current position, which is after the block number
            // byte only when no other packet was given.
            Block = new HistoryBlock(new DailyHistoryBlockParser(s), blockNumber);
        }

        /// <summary>
        /// Creates two instances of <see cref="DailyHistoryReceivedPacket"/>.
        /// One with an alternate serial number of one less
        /// than the actual, one with one more than the actual.
        /// </summary>
        /// <param name="framingPacket">packet to read</param>
        /// <returns>instance containing two packets, with the alternate serial numbers set</returns>
        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeFramingPacket framingPacket) {
            List<ParsedTransceiverReceivedPacket> result = new List<ParsedTransceiverReceivedPacket>();

            DailyHistoryReceivedPacket p = new DailyHistoryReceivedPacket(framingPacket);
            result.Add(p.AdjustSerialNumber(true));

            // Must be built after p, because it takes its block number from p.Block instead of
            // reading one.
            DailyHistoryReceivedPacket p2 = new DailyHistoryReceivedPacket(framingPacket, p);

            result.Add(p2.AdjustSerialNumber(false));
            return result;
        }
    }
}
