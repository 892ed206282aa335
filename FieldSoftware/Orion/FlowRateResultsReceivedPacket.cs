using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    public class FlowRateResultsReceivedPacket : ParsedTransceiverReceivedPacket
    {
        /// <summary>
        /// Results dereived from FlowRate Results sent from radio module.
        /// </summary>
        public FlowRateResults FlowRateResults { get; private set; }

        /// <summary>
        /// Ctor.
        /// </summary>
        /// <param name="framingPacket">Basis for the packet data and
        /// information.</param>
        public FlowRateResultsReceivedPacket(MeFramingPacket framingPacket)
            : base(framingPacket)
        {
            // Parses a single flow rate result from the whole payload.
            this.FlowRateResults = new FlowRateResults(new RFSingleFlowRateResultParser(framingPacket.Payload));
        }

        /// <summary>
        /// Ctor for the second set of data of a dual flow rate packet.
        /// </summary>
        /// <param name="framingPacket">Two sets of data</param>
        public FlowRateResultsReceivedPacket(MeFramingPacket framingPacket, DateTime startTime)
            : base(framingPacket)
        {
            // Parses the second result of a dual packet, using the first result's start time.
            this.FlowRateResults = new FlowRateResults(new RFDualFlowRateResultParser(framingPacket.Payload, startTime));
        }

        /// <summary>
        /// Create a new instance with multiple results
        /// </summary>
        public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeFramingPacket rawPacket)
        {
            List<ParsedTransceiverReceivedPacket> results = new List<ParsedTransceiverReceivedPacket>();

            var packet1 = new FlowRateResultsReceivedPacket(rawPacket);
            // The first result is adjusted with true and the second with false, so each parsed
            // result gets its own serial number.
            results.Add(packet1.AdjustSerialNumber(true));

            // packet1 must be built first, because its start time is the input for parsing
            // packet2.
            var packet2 = new FlowRateResultsReceivedPacket(rawPacket, packet1.FlowRateResults.StartTime);
            results.Add(packet2.AdjustSerialNumber(false));

            return results;
        }
    }
}
