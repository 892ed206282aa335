using System;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    /// <summary>
    /// Reads and sets the endpoint's GPS location over IR: 0x19 reads, 0x1A sets and answers with a
    /// result byte (the message types the cellular IR commands use for the same data).
    /// </summary>
    public class LocationCommand
    {
        private const byte GetLocationCommand = 0x19;
        private const byte SetLocationCommand = 0x1A;

        private IRawCommunications comLayer;

        public LocationCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public GPSCoordinates Get()
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetLocationCommand };
            var response = request.GetResponse();
            if (response.MessageType != GetLocationCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, GetLocationCommand));
            }

            return new GPSCoordinates(response.GetResponseStream());
        }

        public SetResponse Set(GPSCoordinates location)
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = SetLocationCommand };
            location.WriteTo(request.GetRequestStream());
            var response = request.GetResponse();
            if (response.MessageType != SetLocationCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, SetLocationCommand));
            }

            return (SetResponse)response.GetResponseStream().ReadByte();
        }
    }
}
