using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    /// <summary>
    /// Reads and sets the endpoint clock over IR as Orion ME time (seconds since 2000-01-01 UTC):
    /// 0x03 reads, 0x04 sets and answers with a result byte.
    /// </summary>
    public class CurrentTimeCommand
    {
        private const byte GetCurrentTimeCommand = 0x03;
        private const byte SetCurrentTimeCommand = 0x04;

        private IRawCommunications comLayer;

        public CurrentTimeCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public DateTime Get()
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetCurrentTimeCommand };
            var response = request.GetResponse();
            if (response.MessageType != GetCurrentTimeCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetCurrentTimeCommand));
            }

            return response.GetResponseStream().ReadLittleEndianUInt32().ToOrionMeTime();
        }

        public SetResponse Set(DateTime time)
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = SetCurrentTimeCommand };
            // Local and unspecified times are converted to UTC first.
            request.GetRequestStream().WriteLittleEndian(OrionMeTime.FormatOrionMeTime((DateTime?)time));
            var response = request.GetResponse();
            if (response.MessageType != SetCurrentTimeCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, SetCurrentTimeCommand));
            }

            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
