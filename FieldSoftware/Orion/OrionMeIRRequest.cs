using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// An ME IR request: B4, length (body + 2), message type, body, byte-sum checksum; the reply
    /// starts with 4B and is read by IRResponseReader.
    /// </summary>
    public class OrionMeIRRequest : IRRequest
    {
        public const byte RequestHeader = 0xB4;
        public const byte ResponseHeader = 0x4B;

        public OrionMeIRRequest(IRawCommunications comLayer)
            : base(comLayer, RequestHeader, ResponseHeader)
        {
        }

        public OrionMeIRRequest(IRawCommunications comLayer, int attempts, int readAttempts)
            : base(comLayer, RequestHeader, ResponseHeader, attempts, readAttempts)
        {
        }
    }
}
