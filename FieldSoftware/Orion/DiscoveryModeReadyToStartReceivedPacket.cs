/*
 * Parses a received framed packet whose payload carries a single countdown byte.
 */
using CalvaVo.FieldSoftware.Shell;

namespace CalvaVo.FieldSoftware.Orion
{
    public class DiscoveryModeReadyToStartReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public DiscoveryModeReadyToStartReceivedPacket(MeFramingPacket framingPacket) : base(framingPacket)
        {
            // Runs after the base constructor, reading the payload's next byte.
            MessageCountdown = (byte) framingPacket.Payload.ReadByte();
        }

        public byte MessageCountdown { get; private set; }
    }
}
