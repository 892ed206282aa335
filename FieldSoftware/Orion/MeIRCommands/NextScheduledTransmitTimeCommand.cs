using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    /// <summary>
    /// get schedule transmit time
    /// </summary>
    public class NextScheduledTransmitTimeCommand
    {
        private const byte GetNextScheduledTRansmitTime = 0x57;

        private IRawCommunications comLayer;

        /// <summary>
        /// Constructor for class
        /// </summary>
        /// <param name="comLayer">raw communications layer</param>
        public NextScheduledTransmitTimeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// Reads 32 bit count in seconds until the next scheduled radio transmission.
        /// next scheduled transmission time.
        /// </summary>
        /// <returns>count in seconds until the next scheduled radio transmission</returns>
        public uint Get()
        {
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);
            // The same code identifies both the request and the expected reply.
            request.MessageType = GetNextScheduledTRansmitTime;

            IResponse response = request.GetResponse();

            // A reply with another message type means the device answered a different command, so
            // it is not parsed.
            if (response.MessageType != GetNextScheduledTRansmitTime)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetNextScheduledTRansmitTime));
            }

            Stream responseStream = response.GetResponseStream();
            // The reply is a 4 byte little endian count of seconds. For example, the bytes 10 0E
            // 00 00 give 3600, which is one hour.
            return responseStream.ReadLittleEndianUInt32();
        }
    }
}
