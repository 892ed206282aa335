/*
 * Reads and writes a byte or a 16-bit word at a RAM address over IR, using message type 0x73 to
 * get and 0x74 to set. Each call builds an OrionMeIRRequest, writes a small payload, checks that
 * the reply carries the same message type and then parses its stream. Get replies hold the value
 * itself; set replies hold one status byte cast to SetResponse.
 */
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using System;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
    public class RAMCommand
    {
        private IRawCommunications comLayer;
        private const byte GetRAMCommand = 0x73; // 115
        private const byte SetRAMCommand = 0x74; // 116

        public RAMCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// The get payload puts the width selector first and the address after it: 0x00 asks for a
        /// byte and 0x01 for a word. So GetByte(0x0100) sends 0x00 and then the address written by
        /// WriteLittleEndian.
        /// </summary>
        public byte GetByte(ushort address)
        {
            var command = new OrionMeIRRequest(this.comLayer);
            command.MessageType = GetRAMCommand;
            var stream = command.GetRequestStream();
            stream.WriteByte((byte)0x00);
            stream.WriteLittleEndian(address);

            var response = command.GetResponse();
            // A mismatched message type throws ApplicationException before the response stream is
            // read.
            if (response.MessageType != GetRAMCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetRAMCommand));
            }

            var resp = response.GetResponseStream();

            return ((byte)resp.ReadByte());
        }

        public ushort GetWord(ushort address)
        {
            var command = new OrionMeIRRequest(this.comLayer);
            command.MessageType = GetRAMCommand;
            var stream = command.GetRequestStream();
            stream.WriteByte((byte)0x01);
            stream.WriteLittleEndian(address);

            var response = command.GetResponse();
            if (response.MessageType != GetRAMCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetRAMCommand));
            }

            var resp = response.GetResponseStream();

            return (resp.ReadLittleEndianUInt16());
        }

        public SetResponse SetByte(ushort address, byte value)
        {
            var request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = SetRAMCommand;
            var stream = request.GetRequestStream();
            // The set payload orders its fields differently from a get: address first, then the
            // width selector (0x00 for a byte), then the value.
            stream.WriteLittleEndian(address);
            stream.WriteByte((byte)0x00);
            stream.WriteByte(value);

            var response = request.GetResponse();

            if (response.MessageType != SetRAMCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetRAMCommand));
            }

            var resp = response.GetResponseStream();

            int set = (resp.ReadByte());

            return (SetResponse)set;
        }

        public SetResponse SetWord(ushort address, ushort word)
        {
            var request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = SetRAMCommand;
            var stream = request.GetRequestStream();
            stream.WriteLittleEndian(address);
            stream.WriteByte((byte)0x01);
            // For a word the selector is 0x01 and the value follows through WriteLittleEndian. For
            // example, SetWord(0x0200, 0xABCD) sends the address, then 0x01, then the word.
            stream.WriteLittleEndian(word);

            var response = request.GetResponse();

            if (response.MessageType != SetRAMCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetRAMCommand));
            }

            var resp = response.GetResponseStream();

            int set = (resp.ReadByte());

            return (SetResponse)set;
        }
    }
}
