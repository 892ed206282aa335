/*
 * Parses a received framed packet whose payload is a count byte followed by that many ping detail
 * records.
 */
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Shell;

namespace CalvaVo.FieldSoftware.Orion
{
    public class EnhancedGatewayPingReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public EnhancedGatewayPingReceivedPacket(MeFramingPacket rawPacket) : base(rawPacket)
        {
            Responses = new List<NetworkPingDetail>();

            var stream = rawPacket.Payload;

            var pairCount = stream.ReadByte();

            // A zero count leaves Responses empty; every detail shares the stream and the packet's
            // receive time.
            for (int index = 0; index < pairCount; ++index)
                Responses.Add(new NetworkPingDetail(stream, rawPacket.PacketReceived));
        }

        public IList<NetworkPingDetail> Responses { get; private set; }
    }
}
