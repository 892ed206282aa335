/*
 * Wraps two IR request/response exchanges for a meter's flow rate study. Start asks the meter to
 * begin a study and returns its one-byte result, and Get later fetches the results of the last run
 * study in the chosen unit. Each call builds a fresh OrionMeIRRequest on the shared communications
 * layer and throws if the reply's message type does not echo the request's.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class FlowRateStudyResultsCommand
    {
        /// <summary>
        /// Message type codes; each reply must carry the same code as its request.
        /// </summary>
        private const byte GetFlowRateStudy = 0x55;
        private const byte StartFlowRateStudy = 0x54;
        private IRawCommunications comLayer;

        public FlowRateStudyResultsCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Returns the results of the last run flow test study.
        /// </summary>
        /// <returns></returns>
        public FlowRateResults Get(Unit selectUnit)
        {
            var ir = new OrionMeIRRequest(this.comLayer);
            ir.MessageType = GetFlowRateStudy;
            var ss = ir.GetRequestStream();

            // The request body is just the unit byte, written before GetResponse is called.
            ss.WriteByte((byte)selectUnit);

            var response = ir.GetResponse();

            if (response.MessageType != GetFlowRateStudy)
                throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetFlowRateStudy));

            var responseStream = response.GetResponseStream();
            // Decoding of the reply payload is handed to IRFlowRateResultParser, which
            // FlowRateResults reads from.
            var parser = new IRFlowRateResultParser(responseStream);

            var frr = new FlowRateResults(parser);
            return frr;
        }

        /// <summary>
        /// Signals the meter to start the postion tracking flow rate study.
        /// </summary>
        public SetResponse Start()
        {
            var ir = new OrionMeIRRequest(this.comLayer);
            ir.MessageType = StartFlowRateStudy;

            // Start writes no body, only the message type.
            var response = ir.GetResponse();

            if (response.MessageType != StartFlowRateStudy)
                throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, StartFlowRateStudy));

            var responseStream = response.GetResponseStream();
            // The first reply byte is cast directly to SetResponse.
            return (SetResponse)responseStream.ReadByte();
        }
    }
}
