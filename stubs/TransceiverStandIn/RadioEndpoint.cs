// Stands in for: the ME and CE radio endpoints (water/gas meter radios) a transceiver hears, each
// with its own state, answering the program's MeRFCommands as the program's received packet
// classes read the replies.
using System;
using System.Collections.Generic;
using System.IO;

namespace TransceiverStandIn
{
    public partial class RadioEndpoint
    {
        public RadioEndpoint(uint serialNumber, bool isCe, byte endpointType, uint reading)
        {
            SerialNumber = serialNumber;
            IsCe = isCe;
            EndpointType = endpointType;
            Reading = reading;
            MidnightReading = reading;
            FirmwareVersion = new byte[] { 3, 12, 0, 0 };
            TimeSlot = 1200; Interval = 4; PowerLevel = 2; EmergencyOffset = 0;
            MobileConfiguration = new byte[] { 0, 0, 0, 0, 15, 0, 0, 0, 15, 2 };
            Latitude = 51.501400; Longitude = -0.141900;
            Calibration = 0x80;
            Rssi = 0x14;
            FlowStart = DateTime.UtcNow.AddHours(-1);
        }

        public uint SerialNumber;
        public bool IsCe;
        /// <summary>The program's EndpointType number (ME: bits 0..4 of status byte 1; CE: low 3 bits of the flags).</summary>
        public byte EndpointType;
        public uint Reading;
        public uint MidnightReading;
        public byte[] FirmwareVersion;
        public ushort TimeSlot; public byte Interval; public byte PowerLevel; public byte EmergencyOffset;
        public byte[] MobileConfiguration;
        public double Latitude, Longitude;
        public byte Calibration;
        public byte Rssi;
        public DateTime FlowStart;

        /// <summary>Two mobile status bytes: byte 0 flags (0x40 programmed), byte 1 the endpoint type.</summary>
        public byte[] MobileStatus { get { return new byte[] { 0x40, EndpointType }; } }

        /// <summary>Ten extended status bytes (Status.Parse: type in byte 1 bits 0..4).</summary>
        public byte[] ExtendedStatus
        {
            get { return new byte[] { 0x41, EndpointType, 0x01, 0x42, 0x0B, 0, 0, 0, 0, 0 }; }
        }

        /// <summary>ME mobile message payload (type 0x0B): status(2), reading u32, midnight u32.</summary>
        public byte[] MeMobileMessage()
        {
            var ms = new MemoryStream();
            ms.Write(MobileStatus, 0, 2);
            RadioFrames.WriteU32(ms, Reading);
            RadioFrames.WriteU32(ms, MidnightReading);
            return ms.ToArray();
        }

        /// <summary>
        /// CE mobile message (MobileMessageReceivedPacket(CeFramingPacket)): serial low 24 bits,
        /// flags (low 3 bits type), reading u24, serial high byte, two bytes, RSSI u16.
        /// </summary>
        public byte[] CeMobileMessage()
        {
            var ms = new MemoryStream();
            RadioFrames.WriteU24(ms, SerialNumber & 0xFFFFFF);
            ms.WriteByte((byte)(EndpointType & 7));
            RadioFrames.WriteU24(ms, Reading & 0xFFFFFF);
            ms.WriteByte((byte)(SerialNumber >> 24));
            ms.WriteByte(0); ms.WriteByte(0);
            RadioFrames.WriteU16(ms, unchecked((ushort)(short)-70));
            return ms.ToArray();
        }

        public byte[] FixedConfiguration(bool gen2)
        {
            var ms = new MemoryStream();
            RadioFrames.WriteU16(ms, TimeSlot);
            ms.WriteByte(Interval); ms.WriteByte(PowerLevel);
            if (gen2) ms.WriteByte(EmergencyOffset);
            return ms.ToArray();
        }

        /// <summary>GPSCoordinates: latitude then longitude, 12 characters each packed two per byte ('-' F, '.' D).</summary>
        public byte[] Gps()
        {
            var ms = new MemoryStream();
            foreach (var value in new[] { Latitude, Longitude })
            {
                var text = value.ToString("F6", System.Globalization.CultureInfo.InvariantCulture).PadRight(12, '0').Substring(0, 12);
                for (int i = 0; i < 12; i += 2) ms.WriteByte((byte)(Nibble(text[i]) << 4 | Nibble(text[i + 1])));
            }
            return ms.ToArray();
        }

        private static int Nibble(char c) { return c == '-' ? 0xF : c == '.' ? 0xD : c - '0'; }

        /// <summary>Flow rate results (IR/RF single layout): start u32, intervals u16, min, max, total u32.</summary>
        public byte[] FlowResults()
        {
            var ms = new MemoryStream();
            RadioFrames.WriteU32(ms, RadioFrames.OrionMeTime(FlowStart));
            var intervals = (ushort)Math.Max(1, (DateTime.UtcNow - FlowStart).TotalMinutes / 15);
            RadioFrames.WriteU16(ms, intervals);
            RadioFrames.WriteU32(ms, 0); RadioFrames.WriteU32(ms, 12); RadioFrames.WriteU32(ms, (uint)(intervals * 5));
            return ms.ToArray();
        }

        /// <summary>Daily block: block number, 23 readings u32 (newest first, status nibble 0).</summary>
        public byte[] DailyBlock(byte blockNumber)
        {
            var ms = new MemoryStream();
            ms.WriteByte(blockNumber);
            for (int i = 0; i < 23; i++)
                RadioFrames.WriteU32(ms, (uint)Math.Max(0, (long)Reading - (blockNumber * 23 + i) * 100) & 0x0FFFFFFF);
            return ms.ToArray();
        }

        public static IList<RadioEndpoint> Defaults()
        {
            return new List<RadioEndpoint>
            {
                new RadioEndpoint(40123456, false, 1, 45678),   // ME ADE
                new RadioEndpoint(40123458, false, 0, 1200),    // ME RTR
                new RadioEndpoint(71234567, true, 1, 3456),     // CE
            };
        }
    }
}
