using System.IO;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The gateways an endpoint heard in discovery mode (message type 66): a count byte, then one
    /// 32-bit little endian gateway serial number per gateway.
    /// </summary>
    public class DiscoveryModeGatewaysHeardReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public DiscoveryModeGatewaysHeardReceivedPacket(MeFramingPacket rawPacket)
            : base(rawPacket)
        {
            Gateways = new List<uint>();
            var stream = rawPacket.Payload;
            var count = stream.ReadByte();
            for (int index = 0; index < count && stream.Length - stream.Position >= 4; index++)
            {
                Gateways.Add(stream.ReadLittleEndianUInt32());
            }
        }

        public IList<uint> Gateways { get; private set; }
    }
}
