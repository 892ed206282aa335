/*
 * Reads a block of device flash over the IR link. Get checks its limits, sends message type 0x75
 * with a 24-bit address and a length, checks the reply type and returns that many bytes from the
 * response.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IO;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class FlashCommand
    {
        private const byte GetFlashCommand = 0x75;

        private IRawCommunications comLayer;

        public FlashCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte[] Get(uint address, byte length)
        {
            // The address is sent in three bytes, so it must fit in 24 bits, with 0x00FFFFFF the
            // largest allowed.
            if (address > 0x00FFFFFF)
            {
                throw new ApplicationException(Resources.Address_must_be_less_than_0x01000000);
            }

            if (length > 250)
            {
                throw new ApplicationException(Resources.Length_must_be_less_than_251);
            }

            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = FlashCommand.GetFlashCommand;

            // The request body is four bytes: address 0x012345 goes out as 45 23 01, followed by
            // the length byte.
            Stream writer = request.GetRequestStream();
            
            // Address
            writer.WriteLittleEndianUInt24(address);

            //Get length
            writer.WriteByte(length);

            var response = request.GetResponse();

            // A reply of any other type is rejected with an exception instead of being read as
            // flash data.
            if (response.MessageType != FlashCommand.GetFlashCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, FlashCommand.GetFlashCommand));
            }

            var reader = response.GetResponseStream();
            

            // Response
            var responseBytes = new byte[length];
            reader.Read(responseBytes, 0, length);

            return responseBytes;
        }
    }
}
