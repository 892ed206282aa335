/*
 * Takes one packet from an Aquarius session and returns the string in the first parameter keyed as
 * DebugOutput.
 */
using System;
using System.Linq;
using CalvaVo.FieldSoftware.Orion.Aquarius;

namespace CalvaVo.FieldSoftware.Orion
{
  public class OrionV5DebugStringReceiver : IStatusStringReceiver
  {
    private AquariusSerialPacketSession session;

    public OrionV5DebugStringReceiver(AquariusSerialPacketSession session)
    {
      this.session = session;
    }

    public string Receive()
    {
      string receivedValue = null;

      // Any exception from receiving or reading is swallowed, so the caller sees null.
      try
      {
        AquariusPacket packet = session.Receive();

        if (packet != null)
        {
          var statusString = packet.Parameters
            .FirstOrDefault(item => item.Key == AquariusDataKey.DebugOutput);

          if (statusString != null)
          {
            return statusString.Data.ReadString();
          }
        }
      }
      catch (Exception)
      { }

      // Reached when there is no packet, no debug parameter, or an exception, and receivedValue is
      // still null.
      return receivedValue;
    }
  }

}
