namespace CalvaVo.FieldSoftware.Orion
{
    using System;
    using System.IO;

    /// <summary>
    /// Represents a received FirmwareUpgrade packet from the ME Transceiver .
    /// </summary>
    public class FirmwareUpgradeReceivedPacket : ParsedTransceiverReceivedPacket
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpgradeReceivedPacket"/> class.
        /// </summary>
        /// <param name="framingPacket">The framing packet.</param>
        public FirmwareUpgradeReceivedPacket(MeFramingPacket framingPacket)
            : base(framingPacket)
        {
            Stream stream = framingPacket.Payload;
            // Field order is fixed: one response byte, then a little-endian 16-bit block index.
            this.Response = (FirmwareUpgradeResponse) stream.ReadByte();
            this.BlockIndex = stream.ReadLittleEndianUInt16();
        }

        public UInt16 BlockIndex { get; private set; }

        public FirmwareUpgradeResponse Response { get; private set; }
    }
}
