/*
 * Assembles one framed packet from a byte stream, with calls in a fixed order: the constructor
 * seeds a rolling-checksum copy with the header bytes, ReadLength takes the single length byte,
 * CheckSize reports whether the whole frame has arrived, and LoadFrom parses the fields. Every
 * byte read is also written to the checksum copy, which LoadFrom rewinds so RawData reads the full
 * frame from its start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalvaVo.FieldSoftware.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    using CalvaVo.FieldSoftware.Communications;

    public class MeFramingPacket : FramingPacket
    {
        private readonly RollingChecksumStream rawData;
        private bool requiresLengthReading;

        public byte Checksum { get; set; }
        public uint Destination { get; set; }
        public byte MessageType { get; set; }
        public byte ReceiveChannel { get; set; }
        public byte RSSI { get; set; }
        public uint Source { get; set; }

        public override Stream RawData
        {
            get
            {
                return rawData;
            }
        }

        public MeFramingPacket(IEnumerable<byte> headerBuffer)
        {
            if (headerBuffer == null)
                throw new ArgumentNullException("headerBuffer");

            requiresLengthReading = true;
            rawData = new RollingChecksumStream();

            foreach (byte b in headerBuffer)
                RawData.WriteByte(b);
        }

        public override bool CheckSize(Stream stream)
        {
            // Length covers destination, source, type and payload; the 3 extra bytes are RSSI,
            // checksum and receive channel, e.g. Length 12 needs 15 bytes after the current
            // position.
            return !requiresLengthReading && (stream.Position + Length + 3 <= stream.Length);
        }

        public override void LoadFrom(Stream stream)
        {
            // Check for a frame that is too small to possibly parse.
            if (!(IsValid = (Length >= 9)))
                return;

            PacketReceived = DateTime.UtcNow;
            Destination = stream.ReadLittleEndianUInt32();
            rawData.WriteLittleEndian(Destination);

            Source = stream.ReadLittleEndianUInt32();
            rawData.WriteLittleEndian(Source);

            MessageType = (byte)stream.ReadByte();
            rawData.WriteByte(MessageType);

            // 9 is the 4-byte destination, 4-byte source and 1-byte type, so Length 12 leaves a
            // 3-byte payload.
            var remainingData = new byte[Length - 9];
            stream.Read(remainingData, 0, remainingData.Length);
            Payload = new MemoryStream(remainingData, false);
            rawData.Write(remainingData, 0, remainingData.Length);

            RSSI = (byte)stream.ReadByte();
            rawData.WriteByte(RSSI);

            Checksum = (byte)stream.ReadByte();
            // Compared before the checksum byte is appended, so it covers the header, length and
            // everything through RSSI; this result replaces the IsValid set by the length check.
            IsValid = rawData.CheckSum == Checksum;
            rawData.WriteByte(Checksum);

            ReceiveChannel = (byte)stream.ReadByte();
            rawData.WriteByte(ReceiveChannel);

            rawData.Seek(0, SeekOrigin.Begin);
        }

        public override bool ReadLength(Stream stream)
        {
            if (requiresLengthReading && stream.NotAtEnd())
            {
                Length = stream.ReadByte();
                RawData.WriteByte((byte)Length);
                requiresLengthReading = false;
            }

            return !requiresLengthReading;
        }
    }
}
