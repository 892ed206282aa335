/*
 * Parses a transceiver packet whose payload carries one calibration byte, which is read as soon as
 * the packet is built.
 */
namespace CalvaVo.FieldSoftware.Orion
{
    public class CalibrationReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public CalibrationReceivedPacket(MeFramingPacket rawPacket)
            : base(rawPacket)
        {
            Calibration = (byte)rawPacket.Payload.ReadByte();
        }

        public byte Calibration { get; private set; }
    }
}
