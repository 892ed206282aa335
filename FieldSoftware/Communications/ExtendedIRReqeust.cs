using System;
using System.IO;
using System.IO.Ports;
using CalvaVo.FieldSoftware.IO;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// IR request with a little-endian length field and a trailing checksum.
    /// </summary>
    public class ExtendedIRReqeust : IRRequest
    {
        public ExtendedIRReqeust(IRawCommunications comLayer, byte requestHeader, byte responseHeader) : this(comLayer, requestHeader, responseHeader, 1, 1) { }

        public ExtendedIRReqeust(IRawCommunications comLayer, byte requestHeader, byte responseHeader, int attempts, int readAttempts)
            : base(comLayer, requestHeader, responseHeader, attempts, readAttempts) { }

        public override byte[] BuildPacket()
        {
            var rolingchecksumstrem = new RollingChecksumStream();
            rolingchecksumstrem.WriteByte(this.requestHeader);
            // Length counts the payload plus three bytes: the zero byte, the message type and the
            // checksum.
            var length = (ushort)(this.requestStream.Length + 3);
            rolingchecksumstrem.WriteLittleEndian(length);
            // Fixed zero byte between length and message type.
            rolingchecksumstrem.WriteByte(0);
            rolingchecksumstrem.WriteByte(this.MessageType);
            global::System.IO.StreamExtensions.CopyTo(this.requestStream, rolingchecksumstrem);
            // Checksum covers every byte written before it, header included.
            rolingchecksumstrem.WriteCheckSum();
            return rolingchecksumstrem.ToArray();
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
