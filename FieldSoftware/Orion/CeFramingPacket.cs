using System;
using System.Collections.Generic;
using System.IO;
using CalvaVo.FieldSoftware.IO;

namespace CalvaVo.FieldSoftware.Orion
{
    using CalvaVo.FieldSoftware.Communications;

    /// <summary>
    /// Frames a CE mobile message: after the header a length byte, then Length payload bytes (the
    /// message MobileMessageReceivedPacket reads: serial low 24 bits, flags, reading 24 bits,
    /// serial high byte, two bytes, optional 16-bit RSSI), then a checksum byte, the low byte of
    /// the sum of every byte before it from the header on, as MeFramingPacket checks its frames.
    /// RawData keeps the whole frame.
    /// </summary>
    public class CeFramingPacket : FramingPacket
    {
        private readonly RollingChecksumStream rawData;
        private bool requiresLengthReading;

        public CeFramingPacket(IEnumerable<byte> headerBuffer)
        {
            if (headerBuffer == null)
                throw new ArgumentNullException("headerBuffer");

            requiresLengthReading = true;
            rawData = new RollingChecksumStream();

            foreach (byte b in headerBuffer)
                rawData.WriteByte(b);
        }

        public byte Checksum { get; set; }

        public override Stream RawData
        {
            get { return rawData; }
        }

        public override bool CheckSize(Stream stream)
        {
            // The payload and the checksum byte.
            return !requiresLengthReading && (stream.Position + Length + 1 <= stream.Length);
        }

        public override void LoadFrom(Stream stream)
        {
            PacketReceived = DateTime.UtcNow;

            var payload = new byte[Length];
            stream.Read(payload, 0, payload.Length);
            Payload = new MemoryStream(payload, false);
            rawData.Write(payload, 0, payload.Length);

            Checksum = (byte)stream.ReadByte();
            // A CE mobile message needs at least its ten fixed bytes.
            IsValid = Length >= 10 && rawData.CheckSum == Checksum;
            rawData.WriteByte(Checksum);

            rawData.Seek(0, SeekOrigin.Begin);
        }

        public override bool ReadLength(Stream stream)
        {
            if (requiresLengthReading && stream.NotAtEnd())
            {
                Length = stream.ReadByte();
                rawData.WriteByte((byte)Length);
                requiresLengthReading = false;
            }

            return !requiresLengthReading;
        }
    }
}
