/*
 * Forces a meter read over IR by sending message type 0x60 with the requested unit as its single
 * payload byte. The reading comes back in the reply as a little-endian 32-bit unsigned value.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;

using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class ForceMeterReadCommand
    {
        private const byte GetForceMeterReadCommand = 0x60;

        private IRawCommunications comLayer;

        public ForceMeterReadCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public uint Get(Unit unit)
        {
            var request = new OrionMeIRRequest(comLayer, 1, 3);
            request.MessageType = ForceMeterReadCommand.GetForceMeterReadCommand;
            Stream output = request.GetRequestStream();
            // The Unit enum value is truncated to one byte for the wire.
            output.WriteByte((byte)unit);

            var response = request.GetResponse();
            if (response.MessageType != ForceMeterReadCommand.GetForceMeterReadCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, ForceMeterReadCommand.GetForceMeterReadCommand));
            }
            var input = response.GetResponseStream();
            // Four reply bytes are consumed, least significant first.
            return input.ReadLittleEndianUInt32();
        }
    }
}
