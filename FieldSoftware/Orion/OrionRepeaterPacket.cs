/*
 * Base packet type that stamps each instance with its creation time; the listen-complete variant
 * wraps an OrionSerialRepeaterListenCompleteResponsePacket.
 */
using System;
using System.IO;

namespace CalvaVo.FieldSoftware.Orion
{
  public abstract class OrionRepeaterPacket
  {
    public OrionRepeaterPacket()
    {
      // DateTime.Now is local time and is set here, before any derived constructor body runs.
      this.dateTime = DateTime.Now;
    }

    public DateTime dateTime { get; protected set; }
  }

  public class OrionRepeaterPacketListenComplete : OrionRepeaterPacket
  {
    public OrionRepeaterPacketListenComplete(byte[] bytes)
    {
      this.Value = new OrionSerialRepeaterListenCompleteResponsePacket(bytes);
    }

    public OrionRepeaterPacketListenComplete(Stream stream)
    {
      this.Value = new OrionSerialRepeaterListenCompleteResponsePacket(null);
    }

    public OrionSerialRepeaterListenCompleteResponsePacket Value { get; private set; }
  }
}
