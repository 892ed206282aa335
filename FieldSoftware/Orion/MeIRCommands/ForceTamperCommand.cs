/*
 * Sends a force-tamper IR request with message type 0x66 through the raw communications layer and
 * returns the device's one-byte set result. The reply must carry the same message type, or an
 * ApplicationException is raised before any payload is read.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class ForceTamperCommand
    {
        const byte SetForceTamperCommand = 0x66;

        IRawCommunications comLayer;

        public ForceTamperCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse ForceTamper()
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = SetForceTamperCommand };
            Stream requestStream = request.GetRequestStream();

            IResponse response = request.GetResponse();
            if (response.MessageType != SetForceTamperCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetForceTamperCommand));
            }
            Stream responseStream = response.GetResponseStream();
            // Support older stream that return only 2 bytes for MessageType and MessageSize.
            // In this scenario, simply retrieve setResponse from ResponseStream.
            var setResponse = responseStream.ReadByte();
            // The first payload byte is cast straight to SetResponse with no range check.
            return (SetResponse)setResponse;
        }
    }
}
