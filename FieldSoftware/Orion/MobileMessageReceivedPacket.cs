using System.Collections.Generic;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
  public class MobileMessageReceivedPacket : ParsedTransceiverReceivedPacket
  {
    public MobileMessageReceivedPacket(MeFramingPacket rawPacket)
      : base(rawPacket)
    {
      Stream payload = rawPacket.Payload;

      // Gen2 status takes 3 bytes: two before the readings and one after them.
      byte[] raw = new byte[IsGen2 ? 3 : 2];

      payload.Read(raw, 0, 2);

      CurrentReading = payload.ReadLittleEndianUInt32();

      MidnightReading = payload.ReadLittleEndianUInt32();

      if (IsGen2)
      {
        // The third status byte comes after both 32-bit readings.
        payload.Read(raw, 2, 1);
      }

      Status = Status.Parse(raw);
    }

    public MobileMessageReceivedPacket(CeFramingPacket rawPacket)
      : base(rawPacket)
    {
      Stream payload = rawPacket.Payload;
      
      // Source starts as the low 24 bits of the serial number; the top byte is added below.
      Source = payload.ReadLittleEndianUInt24();

      byte flags = (byte)payload.ReadByte();

      // The low 3 bits of flags give the endpoint type.
      var transceiverStatus = new CeStatus((EndpointType)(flags & 7), new byte[] { flags });
      Status = transceiverStatus;

      CurrentReading = payload.ReadLittleEndianUInt24();

      // high order byte of serial number (MMCT moves this, too).
      Source |= (uint)(payload.ReadByte() << 24);

      // MMCT checks the MSO and use it to AND to the most significant byte of Source in a round
      // about way.  The answer is either the most significant byte changes from 7 to 6, or, it
      // stays as 7, but the 0x5 bit in the MSO is set indicating in the calling code
      // that an address was included in this packet and it should be used over
      // any address stored in the system.  Well, we'll just deal with it here.
      // MMCT does *not* check the most signficant nibble elsewhere - the MSB is *always*
      // replaced with the ED's MSB.
      if (Source < 10000000)
      {
        // Serials below 10000000 are moved into the 7xxxxxxx range, e.g. 1234567 becomes 71234567.
        Source += 70000000;
      }

      // Skips two bytes that are not decoded.
      payload.Seek(2, SeekOrigin.Current);

      // MMCT absolutely requires this.
      if (payload.NotAtEnd())
      {
        // RSSI is present only when bytes remain after the skipped pair; otherwise it keeps its
        // default.
        RSSI = (short)payload.ReadLittleEndianUInt16();          
      }

      // Runs last so the status sees the final adjusted serial number.
      transceiverStatus.UpdateFromSerialNumber(Source);
    }

    public static IEnumerable<ParsedTransceiverReceivedPacket> CreateDual(MeFramingPacket rawPacket)
    {
      // See comment in constructor.

      List<ParsedTransceiverReceivedPacket> packets = new List<ParsedTransceiverReceivedPacket>();
      // One frame yields two packets, one for each serial number adjustment, so callers can match
      // either.
      packets.Add(new MobileMessageReceivedPacket(rawPacket).AdjustSerialNumber(true));
      packets.Add(new MobileMessageReceivedPacket(rawPacket).AdjustSerialNumber(false));
      return packets;
    }

    public Status Status { get; private set; }

    public uint CurrentReading { get; private set; }

    public uint? MidnightReading { get; private set; }

    public bool IsGen2
    {
      get { return (MessageType == 0x57) || (MessageType == 0x67); }
    }
  }
}
