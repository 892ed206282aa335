/*
 * Sends an FCC test setting to a meter over IR and returns the meter's one-byte reply as a
 * SetResponse.
 */
namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
    using System;
    using Communications;
    using Properties;

    public class FCCTestCommand
    {
        private const byte SetFCCTestCommand = 0x86;

        private IRawCommunications comLayer;

        public FCCTestCommand(IRawCommunications comLayer)
        {
            this.comLayer = comLayer;
        }

        public SetResponse Set(FCCTestData data)
        {
            // Send the command...
            OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

            request.MessageType = SetFCCTestCommand;
            var payload = request.GetRequestStream();
            // The test data serializes itself into the request payload before GetResponse is
            // called.
            data.WriteTo(payload);

            var response = request.GetResponse();

            // The reply must echo 0x86; a reply of any other message type throws, so an unrelated
            // response is never read as a result.
            if (response.MessageType != SetFCCTestCommand)
            {
                throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch, SetFCCTestCommand));
            }

            var stream = response.GetResponseStream();
            var item = stream.ReadByte();

            return (SetResponse)item;
        }
    }
}
