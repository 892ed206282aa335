/*
 * Asks the meter to transmit on its network at once. The request is message type 0x62 with no
 * payload bytes written, and the reply must carry the same type; its first byte is returned as a
 * SetResponse.
 */
using System;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class ForceNetworkTransmitCommand
    {
        private const byte SetForceNetworkTransmitCommand = 0x62;
        private IRawCommunications comLayer;

        public ForceNetworkTransmitCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse ForceNetworkTransmit()
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = ForceNetworkTransmitCommand.SetForceNetworkTransmitCommand;
            var output = request.GetRequestStream(); // No data to send with this command

            var response = request.GetResponse();
            // A reply of any other type throws ApplicationException, so callers never see a result
            // from a different command.
            if (response.MessageType != ForceNetworkTransmitCommand.SetForceNetworkTransmitCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, ForceNetworkTransmitCommand.SetForceNetworkTransmitCommand));
            }
            var input = response.GetResponseStream();
            int result = input.ReadByte();
            return (SetResponse)result;
        }
    }
}
