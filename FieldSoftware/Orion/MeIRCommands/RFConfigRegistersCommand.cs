/*
 * Reads and writes the RF configuration register block over IR, using message type 0x21 to get and
 * 0x22 to set. A set always sends exactly 41 bytes taken from the caller's stream.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class RFConfigRegistersCommand
    {
        private const byte GetRFConfigRegistersCommand = 0x21;  // 33

        private const byte SetRFConfigRegistersCommand = 0x22;  // 34

        private const int PayloadLength = 41;

        private IRawCommunications comLayer;

        public RFConfigRegistersCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Returns the reply stream unparsed, so interpreting the register bytes is left to the
        /// caller. A reply with another message type throws ApplicationException.
        /// </summary>
        public Stream Get()
        {
            var request = new OrionMeIRRequest(this.comLayer) { MessageType = GetRFConfigRegistersCommand };
            IResponse response = request.GetResponse();

            if (response.MessageType != GetRFConfigRegistersCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetRFConfigRegistersCommand));
            }

            return response.GetResponseStream();
        }

        public SetResponse Set(Stream configRegisters)
        {
            if (configRegisters == null)
            {
                throw new ArgumentNullException("configRegisters");
            }

            // At least 41 bytes must remain after the current position. With Length 50 and
            // Position 10, 10 + 41 = 51 exceeds 50, so ArgumentOutOfRangeException is thrown.
            if (configRegisters.Position + PayloadLength > configRegisters.Length)
            {
                throw new ArgumentOutOfRangeException("configRegisters");
            }

            var request = new OrionMeIRRequest(this.comLayer);

            request.MessageType = SetRFConfigRegistersCommand;

            var buffer = new byte[PayloadLength];
            // Reading advances the caller's stream, so a second Set on the same stream starts
            // after this block.
            configRegisters.Read(buffer, 0, buffer.Length);

            var stream = request.GetRequestStream();
            stream.Write(buffer, 0, buffer.Length);

            var response = request.GetResponse();

            if (response.MessageType != SetRFConfigRegistersCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetRFConfigRegistersCommand));
            }

            // The first reply byte is returned as the SetResponse status.
            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
