using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// One gateway's answer to a network ping, read from a ping reply: the gateway's serial
    /// number (32 bits, little endian), then the signal strength byte it heard the endpoint with.
    /// </summary>
    public class NetworkPingDetail
    {
        public NetworkPingDetail(Stream stream, DateTime received)
        {
            GatewaySerialNumber = stream.ReadLittleEndianUInt32();
            RSSI = (byte)stream.ReadByte();
            Received = received;
        }

        public uint GatewaySerialNumber { get; private set; }

        public byte RSSI { get; private set; }

        public DateTime Received { get; private set; }
    }
}
