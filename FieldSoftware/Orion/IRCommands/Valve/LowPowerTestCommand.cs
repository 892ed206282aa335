/*
 * Sends the valve low-power test request (message type 0x84) over IR with a payload of a zero byte
 * followed by the seconds value. It checks that the reply carries the same message type and maps
 * the reply's first byte to a SetResponse.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.IO;

using CalvaVo.FieldSoftware.Orion.IRCommands.Valve;
namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
    public class LowPowerTestCommand
    {
        private const byte SetLowPowerTestCommand = 0x84;

        private IRawCommunications comLayer;

        public LowPowerTestCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Set(byte seconds)
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = LowPowerTestCommand.SetLowPowerTestCommand;
            Stream output = request.GetRequestStream();
            output.WriteByte((byte)0x00);
            output.WriteByte(seconds);
            var response = request.GetResponse();
            // A reply with a different message type throws ApplicationException instead of being
            // parsed.
            if (response.MessageType != LowPowerTestCommand.SetLowPowerTestCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, LowPowerTestCommand.SetLowPowerTestCommand));
            }
            var input = response.GetResponseStream();
            int result = input.ReadByte();
            // The raw byte is cast with no range check, so a value outside the enum comes back as
            // an unnamed SetResponse.
            return (SetResponse)result;
        }
    }
}
