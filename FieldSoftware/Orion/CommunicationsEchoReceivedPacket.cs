/*
 * Reads the echo packet's payload in fixed order: the transmission channel, the endpoint CC1101
 * RSSI and the LQI as single bytes, then the gateway flags as a little-endian 16-bit value. On a
 * short payload ReadByte returns -1, which each byte cast turns into 255.
 */
using System.IO;
using System;

using CalvaVo;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public class CommunicationsEchoReceivedPacket : ParsedTransceiverReceivedPacket
    {
        public CommunicationsEchoReceivedPacket(MeFramingPacket framingPacket) : base(framingPacket)
        {
            var readStream = framingPacket.Payload;
            this.TransmissionChannel = (Byte)readStream.ReadByte();
            this.EndpointCC1101RSSI = (Byte)readStream.ReadByte();
            this.EndpointLQI = (Byte)readStream.ReadByte();
            this.GatewayFlags = readStream.ReadLittleEndianUInt16();
        }

        public Byte TransmissionChannel { get; private set; }

        public Byte GatewayRSSI { get; private set; }

        public Byte EndpointCC1101RSSI { get; private set; }

        public Byte EndpointLQI { get; private set; }

        public UInt16 GatewayFlags { get; private set; }
    }
}
