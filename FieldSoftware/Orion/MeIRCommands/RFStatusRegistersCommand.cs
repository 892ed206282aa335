/*
 * Fetches the RF status register block over the IR link. Get sends message type 0x25 and throws if
 * the reply type differs. It returns the reply's payload stream undecoded, so the caller does the
 * parsing and owns the stream.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands {
    public class RFStatusRegistersCommand {
        private const byte GetRFStatusRegistersCommand = 0x25;

        IRawCommunications comLayer;

        public RFStatusRegistersCommand(IRawCommunications comLayer) {
            this.comLayer = comLayer;
        }

        public System.IO.Stream Get() {
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetRFStatusRegistersCommand };
            request.GetRequestStream();

            var response = request.GetResponse();
            if (response.MessageType != GetRFStatusRegistersCommand) {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetRFStatusRegistersCommand));
            }

            return response.GetResponseStream();
        }
    }
}
