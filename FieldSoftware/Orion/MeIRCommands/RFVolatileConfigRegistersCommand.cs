/*
 * Wraps two IR request types over a shared communications layer: 0x23 reads the RF volatile
 * configuration registers and 0x24 writes them. Each call builds a new request, sends it, and
 * throws ApplicationException when the reply's message type differs from the one sent.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class RFVolatileConfigRegistersCommand
    {
        private const byte GetRFVolatileConfigRegistersCommand = 0x23;
        private const byte SetRFVolatileConfigRegistersCommand = 0x24;

        private IRawCommunications comLayer;

        public RFVolatileConfigRegistersCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public Stream Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = GetRFVolatileConfigRegistersCommand;
            request.GetRequestStream();
            IResponse response = request.GetResponse();
            if (response.MessageType != GetRFVolatileConfigRegistersCommand)
            {
                throw new ApplicationException(
                    String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetRFVolatileConfigRegistersCommand));
            }

            // The caller reads the register contents from the returned stream.
            return response.GetResponseStream();
        }

        public SetResponse Set(byte[] data)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = SetRFVolatileConfigRegistersCommand;
            Stream requestStream = request.GetRequestStream();
            // The caller's bytes form the whole request body, written before GetResponse sends the
            // request.
            requestStream.Write(data, 0, data.Length);
            IResponse response = request.GetResponse();
            if (response.MessageType != SetRFVolatileConfigRegistersCommand)
            {
                throw new ApplicationException(
                    String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetRFVolatileConfigRegistersCommand));
            }
            Stream responseStream = response.GetResponseStream();

            // Only the first reply byte is used. On an empty reply ReadByte returns -1, which is
            // cast to SetResponse unchanged.
            int responseByte = responseStream.ReadByte();

            return (SetResponse)responseByte;
        }
    }
}
