/*
 * Reads and writes single bytes or 16-bit words of endpoint RAM over IR. Reads use message type
 * 0x73 and writes 0x74; each method builds its payload, sends it, and throws ApplicationException
 * when the reply's message type differs. Reads return the reply's first byte or first
 * little-endian word, and writes return the reply's first byte as SetResponse.
 */
using System.IO;
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class RAMCommand
    {
        private const byte GetRAMCommand = 0x73;

        private const byte SetRAMCommand = 0x74;


        private readonly IRawCommunications comLayer;

        public RAMCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }
        
        public byte GetByte(ushort address)
        {
            var request = new OrionMeIRRequest(comLayer)
            {
                MessageType = GetRAMCommand
            };

            var dataStream = request.GetRequestStream();

            // Read requests put the width selector first, 0 for a byte and 1 for a word, then the
            // address: GetByte(0x1234) sends 0, then 0x1234.
            dataStream.WriteByte((byte)0);

            dataStream.WriteLittleEndian(address);

            var response = request.GetResponse();
            if (response.MessageType != GetRAMCommand)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetRAMCommand));

            var stream = response.GetResponseStream();
            // ReadByte returns an int, and the cast keeps its low eight bits.
            var r = stream.ReadByte();
            return (byte) r;
        }

        public ushort GetWord(ushort address)
        {
            var request = new OrionMeIRRequest(comLayer)
            {
                MessageType = GetRAMCommand
            };

            var dataStream = request.GetRequestStream();

            // Selector 1 asks for a word, which the reply returns as two bytes.
            dataStream.WriteByte(1);

            dataStream.WriteLittleEndian(address);

            var response = request.GetResponse();
            if (response.MessageType != GetRAMCommand)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetRAMCommand));

            var stream = response.GetResponseStream();
            return stream.ReadLittleEndianUInt16();
        }

        public SetResponse SetByte(ushort address, byte value)
        {
            var request = new OrionMeIRRequest(comLayer)
            {
                MessageType = SetRAMCommand
            };

            var dataStream = request.GetRequestStream();

            // Write requests reverse the order used by reads: address first, then the width
            // selector, then the value, so SetByte(0x1234, 0x55) sends 0x1234, 0, 0x55.
            dataStream.WriteLittleEndian(address);
            dataStream.WriteByte(0);
            dataStream.WriteByte(value);

            var response = request.GetResponse();
            if (response.MessageType != SetRAMCommand)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, SetRAMCommand));

            var stream = response.GetResponseStream();
            var r = stream.ReadByte();
            return (SetResponse) r;
        }

        public SetResponse SetWord(ushort address, ushort word)
        {
            var request = new OrionMeIRRequest(comLayer)
            {
                MessageType = SetRAMCommand
            };

            var dataStream = request.GetRequestStream();

            dataStream.WriteLittleEndian(address);
            // Selector 1 marks a word write, so the value follows as two bytes: SetWord(0x1234,
            // 0xABCD) sends 0x1234, 1, 0xABCD.
            dataStream.WriteByte(1);
            dataStream.WriteLittleEndian(word);

            var response = request.GetResponse();
            if (response.MessageType != SetRAMCommand)
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, SetRAMCommand));

            var stream = response.GetResponseStream();
            var r = stream.ReadByte();
            return (SetResponse) r;
        }
    }
}
