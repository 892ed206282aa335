/*
 * Builds bootload frames for the transceiver. Each frame starts with 0xB4, a length byte and an
 * opcode, carries a rolling checksum over the bytes written and ends with 0x0D. The frame is then
 * passed to SendCommand along with its opcode and 1000.
 */
namespace CalvaVo.FieldSoftware.Orion.TransceiverCommands
{
    using System.IO;
    using System;
    using CalvaVo.FieldSoftware.IO;

    public class BootloadTransceiverCommand
    {
        private ITransceiverProtocol transComs;

        public BootloadTransceiverCommand(ITransceiverProtocol transComs)
        {
            this.transComs = transComs;
        }

        public void Enter(UInt16 fileSize, UInt32 password, UInt16 version, UInt32 fileChecksum)
        {
            RollingChecksumStream request = new RollingChecksumStream();
            request.WriteByte(0xb4);
            // The 12 bytes come from fileSize 2, password 4, version 2 and checksum 4.
            request.WriteByte(14); // 12 Bytes data with overhead.
            request.WriteByte(0x90); // Bootload opcode.
            request.WriteLittleEndian(fileSize);
            request.WriteLittleEndian(password);
            request.WriteLittleEndian(version);
            request.WriteLittleEndian(fileChecksum);
            // WriteCheckSum has to come after the last payload byte so that the checksum takes in
            // every field written before it.
            request.WriteCheckSum();
            request.WriteByte(13);

            this.transComs.SendCommand(request.ToArray(), 0x90, 1000);
        }

        public void ProgramBlock(byte[] data)
        {
            RollingChecksumStream request = new RollingChecksumStream();
            request.WriteByte(0xB4);
            // The length byte is fixed rather than taken from data.Length, so the data passed in
            // is expected to be one full block.
            request.WriteByte(0xC2);  // fixed block length plus overhead
            request.WriteByte(0x93); // Program opcode.
            request.Write(data, 0, data.Length);
            request.WriteCheckSum();
            request.WriteByte(0x0d);

            this.transComs.SendCommand(request.ToArray(), 0x93, 1000);
        }
    }
}
