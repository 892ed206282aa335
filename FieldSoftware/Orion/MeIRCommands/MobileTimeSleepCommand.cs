/*
 * Reads an endpoint's mobile sleep time over the IR link. Get sends message type 0x5B and throws
 * if the reply type differs. It returns the payload read as a little-endian unsigned 32-bit value.
 */
using System.IO;
using System;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands {
    public class MobileTimeSleepCommand {
        private const byte GetMobileTimeSleepCommand = 0x5B;

        IRawCommunications comLayer;

        public MobileTimeSleepCommand(IRawCommunications comLayer) {
            this.comLayer = comLayer;
        }

        public uint Get() {
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetMobileTimeSleepCommand };
            // The request stream is fetched but nothing is written to it.
            request.GetRequestStream();

            var response = request.GetResponse();
            if (response.MessageType != GetMobileTimeSleepCommand) {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetMobileTimeSleepCommand));
            }

            var responseStream = response.GetResponseStream();
            return responseStream.ReadLittleEndianUInt32();
        }
    }
}
