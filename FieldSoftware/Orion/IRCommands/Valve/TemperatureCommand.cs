/*
 * Reads a single temperature byte over IR. It sends message type 80 with no payload, requires the
 * reply to echo type 80 and returns the first byte of the reply body.
 */
using System;

using CalvaVo.IO;

using CalvaVo.FieldSoftware.Orion.IRCommands.Valve;
using CalvaVo.FieldSoftware.Communications;
namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
    public class TemperatureCommand
    {
        private const byte GetTemperature = 80;

        private IRawCommunications comLayer;

        public TemperatureCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte Get()
        {
            var request = new OrionMeIRRequest(comLayer);
            request.MessageType = TemperatureCommand.GetTemperature;
            var response = request.GetResponse();
            // A mismatched message type throws ApplicationException, with the expected type in the
            // message.
            if (response.MessageType != TemperatureCommand.GetTemperature)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, TemperatureCommand.GetTemperature));
            }
            var input = response.GetResponseStream();
            return (byte)input.ReadByte();
        }
    }
}
