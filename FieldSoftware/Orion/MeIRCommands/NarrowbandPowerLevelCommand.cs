/*
 * Reads and sets a one-byte narrowband power level over the IR link. Each method builds an
 * OrionMeIRRequest with its own message type, sends it with GetResponse and throws if the reply
 * type differs. Get returns the first payload byte. Set writes the value as one byte and returns
 * the reply byte as a SetResponse.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands {
    public class NarrowbandPowerLevelCommand {

        private const byte GetMessageType = 0x88;
        private const byte SetMessageType = 0x89;

        IRawCommunications comLayer;

        public NarrowbandPowerLevelCommand(IRawCommunications comLayer) {
            this.comLayer = comLayer;
        }

        public byte Get(){
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetMessageType };
            var response = request.GetResponse();

            if (response.MessageType != GetMessageType) {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetMessageType));
            }

            var responseStream = response.GetResponseStream();
            // An empty payload makes ReadByte return -1, which the unchecked cast turns into 255.
            return (byte)responseStream.ReadByte();
        }

        public SetResponse Set(byte value) {
            var request = new OrionMeIRRequest(comLayer) { MessageType = SetMessageType };
            var requestStream = request.GetRequestStream();
            requestStream.WriteByte(value);

            var response = request.GetResponse();

            if (response.MessageType != SetMessageType) {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetMessageType));
            }

            var responseStream = response.GetResponseStream();
            // As in Get, an empty reply gives -1 before the cast.
            return (SetResponse)responseStream.ReadByte();
        }
    }
}
