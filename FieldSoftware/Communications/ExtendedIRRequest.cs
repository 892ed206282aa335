/*
 * Frames an infrared request as a header, a 16-bit little-endian length, a zero byte, the message
 * type, the request body and a trailing checksum. It pairs the request with the extended response
 * reader and response types.
 */
using System;
using System.IO;
using System.IO.Ports;
using CalvaVo.FieldSoftware.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    public class ExtendedIRRequest : IRRequest
    {
        /// <summary>
        /// Defaults to one send attempt and one read attempt.
        /// </summary>
        public ExtendedIRRequest(IRawCommunications comLayer, byte requestHeader, byte responseHeader) : this(comLayer, requestHeader, responseHeader, 1, 1) { }

        public ExtendedIRRequest(IRawCommunications comLayer, byte requestHeader, byte responseHeader, int attempts, int readAttempts)
            : base(comLayer, requestHeader, responseHeader, attempts, readAttempts) { }

        public override byte[] BuildPacket()
        {
            var rollingChecksumStream = new RollingChecksumStream();
            rollingChecksumStream.WriteByte(this.requestHeader);
            // Body length plus 3: a 5-byte body writes 08 00, and the ushort cast wraps any body
            // above 65532 bytes.
            var length = (ushort)(this.requestStream.Length + 3);
            rollingChecksumStream.WriteLittleEndian(length);
            rollingChecksumStream.WriteByte(0);
            rollingChecksumStream.WriteByte(this.MessageType);
            global::System.IO.StreamExtensions.CopyTo(this.requestStream, rollingChecksumStream);
            rollingChecksumStream.WriteCheckSum();
            return rollingChecksumStream.ToArray();
        }

        protected override IResponse CreateResponse(byte[] payload)
        {
            return new ExtendedIRResponse(payload);
        }

        protected override IResponseReader CreateResponseReader()
        {
            return new ExtendedIRResponseReader(this.comLayer, this.responseHeader, this.readAttempts);
        }
    }
}
