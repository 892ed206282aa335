/*
 * Reads and sets the mobile power level over IR, using message type 0x15 to get and 0x16 to set.
 * Each reply must carry the message type that was sent before it is parsed.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class MobilePowerLevelCommand
    {
        private IRawCommunications comLayer;

        private const byte GetMobilePowerLevelCommand = 0x15;  // 21

        private const byte SetMobilePowerLevelCommand = 0x16;  // 22

        public MobilePowerLevelCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        /// <summary>
        /// The get request carries no payload; the level is the first byte of the reply.
        /// </summary>
        public byte Get()
        {
            var request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = GetMobilePowerLevelCommand;

            IResponse response = request.GetResponse();

            if (response.MessageType != GetMobilePowerLevelCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, GetMobilePowerLevelCommand));
            }

            Stream stream = response.GetResponseStream();

            return (byte)stream.ReadByte();
        }

        /// <summary>
        /// Sends the given byte as the whole payload and returns the reply's first byte as a
        /// SetResponse. A reply with another message type throws ApplicationException.
        /// </summary>
        public SetResponse Set(byte PowerByte)
        {
            var request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = SetMobilePowerLevelCommand;

            Stream stream = request.GetRequestStream();

            stream.WriteByte(PowerByte);

            IResponse response = request.GetResponse();

            if (response.MessageType != SetMobilePowerLevelCommand)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, SetMobilePowerLevelCommand));
            }

            Stream resp = response.GetResponseStream();

            int set = resp.ReadByte();

            return (SetResponse)set;
        }
    }
}
