using System;
using System.IO;

using CalvaVo.IO;
using CalvaVo.FieldSoftware.Orion.Encryption;
using CalvaVo.FieldSoftware.Orion.Integrity;

namespace CalvaVo.FieldSoftware.Orion.Aquarius
{
    /// <summary>
    /// Builds an outgoing packet: 0xA5, the stream's endian byte, the length word (bit 15 full
    /// mode, bits 12 to 14 the integrity identifier, low 12 bits the payload plus integrity size),
    /// the parameters with two-byte keys and lengths, then the integrity value calculated over
    /// everything before it. This is the form AquariusFramingPacket reads back.
    /// </summary>
    public class AquariusPacketBuilder
    {
        private string deviceId;
        private IPacketEncryptionStrategy encryption;
        private IPacketIntegrityStrategy integrity;
        private Func<Stream, StreamBase> streamCreator;

        public AquariusPacketBuilder(string deviceId, IPacketEncryptionStrategy encryption, IPacketIntegrityStrategy integrity)
            : this(deviceId, encryption, integrity, LittleEndianStream.Create)
        {
        }

        public AquariusPacketBuilder(string deviceId, IPacketEncryptionStrategy encryption, IPacketIntegrityStrategy integrity, Func<Stream, StreamBase> streamCreator)
        {
            this.deviceId = deviceId;
            this.encryption = encryption ?? new ClearTextEncryptionStrategy();
            this.integrity = integrity;
            this.streamCreator = streamCreator;
            this.Parameters = new AquariusValueBuilderList(streamCreator);
        }

        public AquariusValueBuilderList Parameters { get; private set; }

        public byte[] Build()
        {
            var payload = new MemoryStream();
            var payloadStream = this.streamCreator(payload);
            foreach (var item in this.Parameters)
            {
                payloadStream.WriteKey(2, item.KeyValue).WriteKey(2, item.Length);
                item.Value(payloadStream);
            }

            var body = payload.ToArray();
            // Clear text (level Null) sends the parameters as they are; another level sends them
            // encrypted as the value of a parameter keyed by that level.
            if (this.encryption.Level != AquariusDataKey.Null)
            {
                var encrypted = new MemoryStream();
                this.encryption.Encrypt(this.deviceId, body, this.streamCreator(encrypted));
                payload = new MemoryStream();
                payloadStream = this.streamCreator(payload);
                payloadStream.WriteKey(2, (ushort)this.encryption.Level).WriteKey(2, (ushort)encrypted.Length).Write(encrypted.ToArray());
                body = payload.ToArray();
            }

            var length = body.Length + this.integrity.Size;
            if (length > 0xFFF)
            {
                throw new InvalidOperationException(string.Format("Aquarius packet too long ({0} bytes).", length));
            }

            var packet = new MemoryStream();
            var packetStream = this.streamCreator(packet);
            packetStream.WriteByte(0xA5).WriteByte(packetStream.StreamIdentifier);
            packetStream.WriteUInt16((ushort)(0x8000 | this.integrity.Identifier | length));
            packetStream.Write(body);
            this.integrity.Write(packetStream, packet.ToArray());
            return packet.ToArray();
        }
    }
}
