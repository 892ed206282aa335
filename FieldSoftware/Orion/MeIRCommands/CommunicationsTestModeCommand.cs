/*
 * Sends the start-communications-test-mode request over a raw communications layer and turns the
 * single reply byte into a SetResponse. The request and its reply must carry the same message
 * type.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    /// <summary>
    /// starts communications test mode
    /// </summary>
    public class CommunicationsTestModeCommand
    {
        private const byte StartCommunicationsTestModeCommand = 0xF0;

        private IRawCommunications comLayer;

        /// <summary>
        /// Constructor for class
        /// </summary>
        /// <param name="comLayer">raw communications layer</param>
        public CommunicationsTestModeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Starts communications test mode
        /// </summary>
        /// <param name="data">communications test mode data</param>
        /// <returns>Reply to this command</returns>
        public SetResponse Start(CommunicationTestModeData data)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            request.MessageType = StartCommunicationsTestModeCommand;

            Stream requestStream = request.GetRequestStream();
            // The test-mode data is written into the request body before GetResponse, so it
            // travels with the request.
            data.WriteTo(requestStream);

            IResponse response = request.GetResponse();

            // A reply with any other message type raises ApplicationException, naming the expected
            // type.
            if (response.MessageType != StartCommunicationsTestModeCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, StartCommunicationsTestModeCommand));
            }

            Stream responseStream = response.GetResponseStream();
            
            // ReadByte returns -1 on an empty reply stream, and that value is cast to SetResponse
            // as it is.
            int read = responseStream.ReadByte();

            return (SetResponse)read;
        }
    }
}
