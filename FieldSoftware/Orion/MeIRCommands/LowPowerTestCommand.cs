/*
 * Starts a low-power test on the device over IR for a given number of seconds and returns the
 * device's one-byte result as a SetResponse.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.IO;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    public class LowPowerTestCommand
    {
        private const byte SetLowPowerTestCommand = 0x84;

        private IRawCommunications comLayer;

        public LowPowerTestCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Set(byte seconds)
        {
            OrionMeIRRequest request = new OrionMeIRRequest(this.comLayer);
            request.MessageType = LowPowerTestCommand.SetLowPowerTestCommand;

            // The body is two bytes: a fixed 0x00 in the address position, then the test time in
            // seconds (0 to 255).
            Stream writer = request.GetRequestStream();
            // Address
            writer.WriteByte(0x00);

            // Low Test Time
            writer.WriteByte(seconds);


            var response = request.GetResponse();
            // The reply must echo message type 0x84; otherwise an exception is thrown before any
            // byte is read.
            if (response.MessageType != LowPowerTestCommand.SetLowPowerTestCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, LowPowerTestCommand.SetLowPowerTestCommand));
            }

            var reader = response.GetResponseStream();
            // Response
            var responseByte = reader.ReadByte();
            return (SetResponse)responseByte;
        }
    }
}
