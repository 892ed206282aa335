/*
 * Sends the two bootload requests over the IR communications layer and turns each reply into a
 * SetResponse. Each method builds an OrionMeIRRequest, writes its payload to the request stream,
 * then hands it to SendAndReadResult, which accepts only a reply with the request's own message
 * type.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    /// <summary>
    /// Bootloads an endpoint over IR: 0x90 enters the bootloader with the file's size, password,
    /// version and checksum (the fields the RF command sends), 0x93 programs one block. Both answer
    /// with a result byte.
    /// </summary>
    public class BootloadEndpointCommand
    {
        private const byte EnterBootloaderCommand = 0x90;
        private const byte ProgramBlockCommand = 0x93;

        private IRawCommunications comLayer;

        public BootloadEndpointCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Enter(ushort fileSize, uint password, ushort version, uint fileChecksum)
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = EnterBootloaderCommand };
            var stream = request.GetRequestStream();
            // The payload is 12 bytes, little-endian, in this order: 2 bytes size, 4 bytes
            // password, 2 bytes version, 4 bytes checksum.
            stream.WriteLittleEndian(fileSize);
            stream.WriteLittleEndian(password);
            stream.WriteLittleEndian(version);
            stream.WriteLittleEndian(fileChecksum);
            return SendAndReadResult(request, EnterBootloaderCommand);
        }

        public SetResponse ProgramBlock(byte[] data)
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = ProgramBlockCommand };
            // The block bytes go out unchanged, so the caller chooses each block's size and
            // content.
            request.GetRequestStream().Write(data, 0, data.Length);
            return SendAndReadResult(request, ProgramBlockCommand);
        }

        private static SetResponse SendAndReadResult(IRequest request, byte messageType)
        {
            var response = request.GetResponse();
            // A reply of any other type is rejected with an exception before its payload is read.
            if (response.MessageType != messageType)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, messageType));
            }

            // Only the first payload byte is read, as the result code.
            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
