/*
 * Internal command that fetches the valve stroke time as one byte. It sends message type 51 with
 * an empty request, expects a reply of the same type and returns the first reply byte.
 */
using System;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.IO;
namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
    class ValveStrokeTimeCommand
    {
        private const byte GetCommand = 51;
        private IRawCommunications comLayer;

        public ValveStrokeTimeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte Get()
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = ValveStrokeTimeCommand.GetCommand;
            var response = request.GetResponse();
            // Any other reply type throws ApplicationException naming the expected type 51.
            if (response.MessageType != ValveStrokeTimeCommand.GetCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, ValveStrokeTimeCommand.GetCommand));
            } 
            var input = response.GetResponseStream();
            return (byte)input.ReadByte();
        }
    }
}
