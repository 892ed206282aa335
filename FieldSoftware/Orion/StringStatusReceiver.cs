/*
 * Reads one response through the reader and turns it into display text. The success predicate is
 * checked first. If it accepts the response, the first payload byte selects the resource text for
 * success (0x00) or for error. Otherwise a response of the expected message type yields its ASCII
 * varstring, and any other response gives null.
 */
using System;
using System.IO;
using System.Text;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public class StringStatusReceiver : IStatusStringReceiver
    {
        private IResponseReader reader;
        private byte expectedMessageType;
        private Func<IResponse, bool> successHandler;

        public StringStatusReceiver(IResponseReader reader, byte expectedMessageType, Func<IResponse, bool> successHandler)
        {
            this.reader = reader;
            this.expectedMessageType = expectedMessageType;
            this.successHandler = successHandler;
        }

        public string Receive()
        {
            string textToDisplay = null;
            var response = new ExtendedIRResponse(reader.ReadResponse());
            if(successHandler(response))
            {
                // Any nonzero value, including -1 from an empty stream, maps to the error text.
                int resultCode = response.GetResponseStream().ReadByte();
                return resultCode == 0x00 ? Properties.Resources.Success : Properties.Resources.Error_Encountered;
            }
            else if(response.MessageType == expectedMessageType)
            {
                // A string is always available in the response except on timeouts and disconnects
                textToDisplay = response.GetResponseStream().ReadVarstring(Encoding.ASCII);
            }

            return textToDisplay;
        }
    }
}
