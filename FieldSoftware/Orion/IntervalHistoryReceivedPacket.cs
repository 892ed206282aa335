/*
 * Turns an interval history packet into a parsed history block, and CreateDual makes two packets
 * from one framing packet that share a block number. A block number is read only from the payload
 * of the first packet; the second copies it from that first packet.
 */
using System.IO;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Orion.MeIRCommands;

namespace CalvaVo.FieldSoftware.Orion
{
    public class IntervalHistoryReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public IntervalHistoryReceivedPacket(MeFramingPacket framingPacket)
            : this(framingPacket, null) { }

        protected IntervalHistoryReceivedPacket(MeFramingPacket framingPacket, IntervalHistoryReceivedPacket other)
            : base(framingPacket)
        {
            var stream = framingPacket.Payload;
            // The block number is read before the parser is built, because the parser reads from
            // the same stream that follows it.
            var blockNumber = other == null
                ? (IsGen2 ? stream.ReadLittleEndianUInt16() : (uint)stream.ReadByte())
                : other.Block.BlockNumber;

            Block = new HistoryBlock(new IntervalHistoryBlockParser(stream), blockNumber);
        }

        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeFramingPacket framingPacket)
        {
            var list = new List<ParsedTransceiverReceivedPacket>();
            var primaryReport = new IntervalHistoryReceivedPacket(framingPacket);
            list.Add(primaryReport.AdjustSerialNumber(true));
            // This needs the primary packet to exist already, since it supplies the block number.
            list.Add(new IntervalHistoryReceivedPacket(framingPacket, primaryReport).AdjustSerialNumber(false));
            return list;
        }

        public HistoryBlock Block { get; private set; }

        /// <summary>
        /// Picks a two-byte little-endian block number instead of a single byte.
        /// </summary>
        public bool IsGen2 { get { return (MessageType == 0x39) || (MessageType == 0x49); } }
    }
}
