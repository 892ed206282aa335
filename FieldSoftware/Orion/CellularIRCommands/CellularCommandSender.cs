/*
 * Base class for cellular IR commands. A ladder of SendRequest overloads fills in defaults and
 * forwards, ending in one method that builds an OrionCellularIRRequest, lets the caller write a
 * payload, requests the response and passes the response stream to a parser. Overloads without a
 * payload pass an empty writer. Overloads without a parser read one byte as a SetResponse, and
 * overloads without counts use 1 retry and 3 read attempts. CellularIRCommand values are cast to a
 * byte and take the same path.
 */
using CalvaVo.FieldSoftware.Communications;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace CalvaVo.FieldSoftware.Orion.CellularIRCommands
{
    public class CellularCommandSender
    {
        /// <summary>
        /// Communication layer given to the constructor; every request built by this class uses it.
        /// </summary>
        protected IRawCommunications Coms { get; private set; }

        public CellularCommandSender(IRawCommunications coms)
        {
            this.Coms = coms;
        }

        protected SetResponse SendRequest(byte messageType)
        {
            return SendRequest(messageType, body => { });
        }

        protected SetResponse SendRequest(CellularIRCommand messageType)
        {
            return SendRequest(messageType, body => { });
        }
        protected SetResponse SendRequest(byte messageType, int retries, int readAttempts)
        {
            return SendRequest(messageType, body => { }, retries, readAttempts);
        }

        protected SetResponse SendRequest(CellularIRCommand messageType, int retries, int readAttempts)
        {
            return SendRequest(messageType, body => { }, retries, readAttempts);
        }

        protected SetResponse SendRequest(byte messageType, Action<Stream> buildPayload)
        {
            // The default parser reads the first response byte and casts it to SetResponse.
            return SendRequest(messageType, buildPayload, response => (SetResponse)response.ReadByte());
        }

        protected SetResponse SendRequest(CellularIRCommand messageType, Action<Stream> buildPayload)
        {
            return SendRequest(messageType, buildPayload, response => (SetResponse)response.ReadByte());
        }

        protected SetResponse SendRequest(byte messageType, Action<Stream> buildPayload, int retires, int readAttempts)
        {
            return SendRequest(messageType, buildPayload, response => (SetResponse)response.ReadByte(), retires, readAttempts);
        }

        protected SetResponse SendRequest(CellularIRCommand messageType, Action<Stream> buildPayload, int retires, int readAttempts)
        {
            return SendRequest(messageType, buildPayload, response => (SetResponse)response.ReadByte(), retires, readAttempts);
        }

        protected T SendRequest<T>(byte messageType, Func<Stream, T> formatResponse)
        {
            return SendRequest(messageType, body => { }, formatResponse);
        }

        protected T SendRequest<T>(CellularIRCommand messageType, Func<Stream, T> formatResponse)
        {
            return SendRequest(messageType, body => { }, formatResponse);
        }

        protected T SendRequest<T>(byte messageType, Func<Stream, T> formatResponse, int retires, int readAttempts)
        {
            return SendRequest(messageType, body => { }, formatResponse, retires, readAttempts);
        }

        protected T SendRequest<T>(CellularIRCommand messageType, Func<Stream, T> formatResponse, int retires, int readAttempts)
        {
            return SendRequest(messageType, body => { }, formatResponse, retires, readAttempts);
        }

        /// <summary>
        /// Supplies the default counts: one retry and three read attempts.
        /// </summary>
        protected T SendRequest<T>(byte messageType, Action<Stream> buildPayload, Func<Stream, T> formatResponse)
        {
            return SendRequest<T>(messageType, buildPayload, formatResponse, 1, 3);
        }

        protected T SendRequest<T>(CellularIRCommand messageType, Action<Stream> buildPayload, Func<Stream, T> formatResponse)
        {
            return SendRequest<T>(messageType, buildPayload, formatResponse, 1, 3);
        }

        /// <summary>
        /// buildPayload runs on the request stream before GetResponse, so whatever it writes is in
        /// place when the response is requested. The parser runs only after the response's message
        /// type matches the one sent.
        /// </summary>
        protected T SendRequest<T>(byte messageType, Action<Stream> buildPayload, Func<Stream, T> formatResponse, int retries, int readAttempts)
        {
            var request = new OrionCellularIRRequest(this.Coms, retries, readAttempts);
            request.MessageType = messageType;
            buildPayload(request.GetRequestStream());
            IResponse response = request.GetResponse();

            // A reply with a different message type throws ApplicationException, with the sent
            // type formatted into the resource message, so no parser sees another command's reply.
            if (response.MessageType != messageType)
            {
                throw new ApplicationException(string.Format(Properties.Resources.IR_Command_Message_Type_Mismatch, messageType));
            }

            return formatResponse(response.GetResponseStream());
        }

        protected T SendRequest<T>(CellularIRCommand messageType, Action<Stream> buildPayload, Func<Stream, T> formatResponse, int retries, int readAttempts)
        {
            return SendRequest<T>((byte)messageType, buildPayload, formatResponse, retries, readAttempts);
        }
    }
}
