using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;
using System;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    /// <summary>
    /// Reads or writes the mobile schedule over the IR link, using message types 0x0D and 0x0E.
    /// </summary>
    public class MobileScheduleCommand
    {
        //The following are based on the Orion Cellular Command Table v1.15
        private const byte GetMobileSchedule = 0x0D;
        private const byte SetMobileSchedule = 0x0E;

        private readonly IRawCommunications comLayer;

        public MobileScheduleCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public MobileScheduleData Get()
        {
            // NOTE: When not connected through cellular, these messages will fail to respond with
            // a "Message Timeout."
            // Create the request
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = GetMobileSchedule;
            var response = request.GetResponse(); // Get the response

            // The reply must echo the request's message type. Any other type throws rather than
            // parsing bytes that belong to a different command.
            if (response.MessageType != GetMobileSchedule)
                throw new ApplicationException(
                    string.Format(Resources.IR_Command_Message_Type_Mismatch, GetMobileSchedule));

            // Return the schedule
            var responseStream = response.GetResponseStream();
            // MobileScheduleData parses the rest of the response stream.
            return new MobileScheduleData(responseStream);
        }

        // NOTE: When not connected through cellular, these messages will fail to respond with
        // a "Message Timeout."
        public SetResponse Set(MobileScheduleData data)
        {
            // Create the request
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = SetMobileSchedule;

            // The payload is the schedule serialized by MobileScheduleData.WriteTo.
            var writeStream = request.GetRequestStream();

            //Storing data in stream
            data.WriteTo(writeStream);

            // Get the response
            var response = request.GetResponse();

            if (response.MessageType != SetMobileSchedule)
                throw new ApplicationException(
                    string.Format(Resources.IR_Command_Message_Type_Mismatch, SetMobileSchedule));

            var responseStream = response.GetResponseStream();
            // The status is the first byte of the reply. ReadByte returns -1 on an empty stream,
            // and that value is cast to SetResponse unchanged.
            int responseCode = responseStream.ReadByte();

            return (SetResponse) responseCode;
        }
    }
}
