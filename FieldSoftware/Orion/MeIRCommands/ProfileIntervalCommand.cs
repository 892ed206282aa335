/*
 * Reads and sets the endpoint's profile interval byte using message types 9 and 10 over the IR
 * link. Get sends no payload, and Set writes the interval as a single byte. Each method sends with
 * GetResponse and throws ApplicationException when the reply type differs from the type sent. Each
 * then decodes the first reply byte.
 */
using System;

using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class ProfileIntervalCommand
    {
        private const byte GetProfileIntervalCommand = 9;
        private const byte SetProfileIntervalCommand = 10;

        IRawCommunications comLayer;

        public ProfileIntervalCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public byte Get()
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = GetProfileIntervalCommand };

            var response = request.GetResponse();

            if (response.MessageType != GetProfileIntervalCommand)
            {
                throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetProfileIntervalCommand));
            }

            var responseStream = response.GetResponseStream();

            // If the reply has no payload, -1 from ReadByte becomes 255 after the cast.
            return (byte)responseStream.ReadByte();
        }

        public SetResponse Set(byte interval)
        {
            var request = new OrionMeIRRequest(comLayer) { MessageType = SetProfileIntervalCommand };
            var requestStream = request.GetRequestStream();
            // The interval is not range-checked here, so any value from 0 to 255 is sent.
            requestStream.WriteByte(interval);

            var response = request.GetResponse();

            if (response.MessageType != SetProfileIntervalCommand)
            {
                throw new ApplicationException(String.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetProfileIntervalCommand));
            }

            var responseStream = response.GetResponseStream();

            // This is kept as an int, so an empty reply's -1 reaches the SetResponse cast
            // unchanged.
            int set = responseStream.ReadByte();

            return (SetResponse)set;
        }
    }
}
