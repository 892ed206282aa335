/*
 * Sends IR requests to read or write a unit's status over a raw communications layer and decodes
 * the replies. Get writes the unit byte, checks that the reply echoes the request type, reads a
 * 10-byte block and hands it to Parse. Set writes the unit byte and then the serialized status,
 * and turns the first reply byte into a SetResponse. Each call builds a fresh request on the
 * shared comLayer, and the request body is always written before GetResponse is called.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
  public class StatusCommand
  {
    private const byte GetStatusCommand = 0x13;
    private const byte SetStatusCommand = 0x14;

    private IRawCommunications comLayer;

    public StatusCommand(IRawCommunications comLayer)
    {
      this.comLayer = comLayer;
    }

    public Status Get(Unit unit)
    {
      OrionMeIRRequest request = new OrionMeIRRequest(comLayer)
        {
          MessageType = GetStatusCommand,
        };

      Stream requestStream = request.GetRequestStream();

      requestStream.WriteByte((byte) unit);

      IResponse response = request.GetResponse();

      // A reply of any other message type is rejected with an exception instead of being parsed.
      if (response.MessageType != GetStatusCommand)
      {
        throw new ApplicationException(String.Format(Resources.IR_Command_Message_Type_Mismatch, GetStatusCommand));
      }

      Stream responseStream = response.GetResponseStream();

      const int StatusSize = 10;
      byte[] raw = new byte[StatusSize];

      responseStream.Read(raw, 0, raw.Length);

      return Parse(raw);
    }

    /// <summary>
    /// Virtual so a subclass can decode the same 10 bytes into a different Status type.
    /// </summary>
    protected virtual Status Parse(byte[] raw)
    {
      return Status.Parse(raw);
    }

    public SetResponse Set(Unit unit, Status data)
    {
      OrionMeIRRequest request = new OrionMeIRRequest(comLayer)
        {
          MessageType = SetStatusCommand
        };

      Stream requestStream = request.GetRequestStream();

      requestStream.WriteByte((byte) unit);

      // The status bytes follow the unit byte, so the device sees the unit first.
      data.WriteTo(requestStream);

      IResponse response = request.GetResponse();

      if (response.MessageType != SetStatusCommand)
      {
        throw new ApplicationException(String.Format(Resources.IR_Command_Message_Type_Mismatch, SetStatusCommand));
      }

      return (SetResponse)response.GetResponseStream().ReadByte();
    }
  }
}
