/*
 * Wraps a received payload and its message type as an IResponse.
 */
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
  public class OrionCeIRResponse : IResponse
  {
    private byte[] payload;
    private byte messageType;

    public OrionCeIRResponse(byte[] payload, byte messageType)
    {
      this.payload = payload;
      this.messageType = messageType;
    }

    public Stream GetResponseStream()
    {
      // The stream skips the first two payload bytes and is read-only, and a payload shorter than
      // two bytes makes the constructor throw.
      return new MemoryStream(payload, 2, payload.Length - 2, false);
    }

    public byte MessageType
    {
      get { return messageType; }
    }
  }
}
