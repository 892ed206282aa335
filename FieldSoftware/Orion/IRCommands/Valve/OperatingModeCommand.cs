/*
 * Reads and writes a valve's operating mode over the IR link. Each method builds an
 * OrionMeIRRequest on the shared communications layer and sends it with GetResponse. It throws
 * ApplicationException if the reply's message type differs from the type sent, and otherwise
 * decodes a single payload byte. Get sends no payload, while Set writes the mode as one byte
 * before sending.
 */
using System;


using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve {
    public class OperatingModeCommand {
        private const int GetOperatingModeCommand = 0x1B;
        private const int SetOperatingModeCommand = 0x1C;

        IRawCommunications comLayer;

        public OperatingModeCommand(IRawCommunications comLayer) {
            this.comLayer = comLayer;
        }

        public OperatingMode Get() {
            var request = new OrionMeIRRequest(comLayer) { MessageType = (byte)GetOperatingModeCommand };

            var response = request.GetResponse();

            if (response.MessageType != GetOperatingModeCommand) {
                throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetOperatingModeCommand));
            }

            var responseStream = response.GetResponseStream();

            // The first reply byte is cast straight to OperatingMode and is not checked against
            // the defined values.
            return (OperatingMode)responseStream.ReadByte();
        }

        public SetResponse Set(OperatingMode mode) {
            var request = new OrionMeIRRequest(comLayer) { MessageType = SetOperatingModeCommand };
            var requestStream = request.GetRequestStream();
            requestStream.WriteByte((byte)mode);

            var response = request.GetResponse();

            if (response.MessageType != SetOperatingModeCommand) {
                throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetOperatingModeCommand));
            }
            var responseStream = response.GetResponseStream();
            // The single reply byte is cast to SetResponse without validation.
            return (SetResponse)responseStream.ReadByte();
        }
    }
}
