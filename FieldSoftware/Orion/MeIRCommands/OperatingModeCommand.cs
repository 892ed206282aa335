/*
 * Reads and changes the meter's operating mode over IR, using message type 0x1B to get and 0x1C to
 * set. Each call builds a fresh request on the shared communications layer, checks that the reply
 * type matches the one sent and decodes the first reply byte.
 */
using System;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class OperatingModeCommand
    {
        /// <summary>
        /// These are kept as int and cast to byte when sent or compared; the mismatch text formats
        /// the int value.
        /// </summary>
        private const int GetOperatingModeCommand = 0x1B;
        private const int SetOperatingModeCommand = 0x1C;

        private IRawCommunications comLayer;

        public OperatingModeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public OperatingMode Get()
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = (byte)OperatingModeCommand.GetOperatingModeCommand;
            var response = request.GetResponse();
            if (response.MessageType != (byte)OperatingModeCommand.GetOperatingModeCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, OperatingModeCommand.GetOperatingModeCommand));
            }
            var input = response.GetResponseStream();
            // The mode byte is cast straight to OperatingMode, so unknown codes come back as
            // unnamed enum values.
            return (OperatingMode)input.ReadByte();
        }

        public SetResponse Set(OperatingMode mode)
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = (byte)OperatingModeCommand.SetOperatingModeCommand;
            var output = request.GetRequestStream();
            // The new mode goes as one byte, and the reply's first byte is the SetResponse status.
            output.WriteByte((byte)mode);
            var response = request.GetResponse();
            if (response.MessageType != (byte)OperatingModeCommand.SetOperatingModeCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, OperatingModeCommand.SetOperatingModeCommand));
            }
            var input = response.GetResponseStream();
            int result = input.ReadByte();
            return (SetResponse)result;
        }
    }
}
