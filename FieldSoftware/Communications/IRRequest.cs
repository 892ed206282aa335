/*
 * Sends one framed request over a raw communications layer and reads back a response, retrying on
 * timeouts. Callers write the body into GetRequestStream and set MessageType. GetResponse then
 * frames the body once with BuildPacket and, while holding the layer's Locker, repeats
 * write-and-read attempts with a fresh response reader each time. Subclasses can replace the
 * framing, the response parsing or the reader through the virtual members.
 */
using System.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    public class IRRequest : IRequest
    {
        protected readonly IRawCommunications comLayer;
        protected readonly byte requestHeader;
        protected readonly MemoryStream requestStream;
        protected readonly byte responseHeader;
        /// <summary>
        /// attempts limits the whole write-and-read retries in GetResponse; readAttempts is passed
        /// on to each response reader.
        /// </summary>
        protected readonly int attempts, readAttempts;

        public IRRequest(IRawCommunications comLayer, byte requestHeader, byte responseHeader)
            : this(comLayer, requestHeader, responseHeader, 1, 1)
        {
        }

        public IRRequest(IRawCommunications comLayer, byte requestHeader, byte responseHeader, int attempts, int readAttempts)
        {
            this.comLayer = comLayer;
            this.requestHeader = requestHeader;
            this.requestStream = new MemoryStream();
            this.responseHeader = responseHeader;
            this.attempts = attempts;
            this.readAttempts = readAttempts;
        }

        public byte MessageType { get; set; }

        /// <summary>Returns the message including header, length, messageType, body and checksum.</summary>
        public virtual byte[] BuildPacket()
        {
            IO.RollingChecksumStream ms = new IO.RollingChecksumStream();
            ms.WriteByte(this.requestHeader);
            // The length byte counts the body plus two, so a 3-byte body gives 5. The cast keeps
            // only the low 8 bits, so longer bodies wrap around.
            ms.WriteByte((byte)(this.requestStream.Length + 2));
            ms.WriteByte(this.MessageType);
            // Stream.CopyTo would start at the position left after writing the body, that is at
            // its end; the helper copies the whole body.
            global::System.IO.StreamExtensions.CopyTo(this.requestStream, ms);
            ms.WriteCheckSum();
            return ms.ToArray();
        }

        protected virtual IResponse CreateResponse(byte[] payload)
        {
            return new IRResponse(payload);
        }

        protected virtual IResponseReader CreateResponseReader()
        {
            return new IRResponseReader(this.comLayer, this.responseHeader, this.readAttempts);
        }

        public Stream GetRequestStream()
        {
            return this.requestStream;
        }

        public IResponse GetResponse()
        {
            byte[] toSend = this.BuildPacket();
            // Holding Locker across all attempts stops other users of the layer from interleaving
            // traffic or swapping the port mid-exchange.
            lock (this.comLayer.Locker)
            {
                IResponse response = null;
                // Only TimeoutException is retried; any other exception leaves the loop and the
                // lock at once. With attempts 3 and two timeouts, the third result is returned.
                // With attempts 0, or if every attempt times out, a TimeoutException is thrown.
                for (int i = 0; i < this.attempts; i++)
                {
                    try
                    {
                        System.Threading.Thread.Sleep(10);
                        response = this.GetResponseCore(toSend);
                        break;
                    }
                    catch (System.TimeoutException)
                    {
                        continue;
                    }
                }
                if (response == null)
                {
                    throw new System.TimeoutException();
                }
                return response;
            }
        }

        private IResponse GetResponseCore(byte[] toSend)
        {
            // The reader is created before the write and reused for the resend after a Break
            // reply.
            IResponseReader reader = this.CreateResponseReader();
            this.comLayer.Write(toSend);
            IResponse response = this.CreateResponse(reader.ReadResponse());
            // A Break reply gets one resend after a three-second pause. A second Break in a row
            // ends the exchange with an ApplicationException, which GetResponse does not retry.
            if (response.MessageType == (byte)IRMessageType.Break)
            {
                System.Threading.Thread.Sleep(3000);
                this.comLayer.Write(toSend);
                response = this.CreateResponse(reader.ReadResponse());
                if (response.MessageType == (byte)IRMessageType.Break)
                {
                    throw new System.ApplicationException(CalvaVo.FieldSoftware.Properties.Resources.IR_Break_Response_never_cleared_happened_twice_in_a_row);
                }
            }
            return response;
        }
    }
}
