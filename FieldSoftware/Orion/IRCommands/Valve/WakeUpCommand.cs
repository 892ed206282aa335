/*
 * Sends a wake-up message of type 0x00 with no body and checks that the reply carries the same
 * type.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
  class WakeUpCommand
  {
    private const byte WakeUpCommandByte = 0x00;

    private IRawCommunications comLayer;

    public WakeUpCommand(IRawCommunications comLayer)
    {
      this.comLayer = comLayer;
    }

    public bool WakeUp()
    {
      IResponse response = new OrionMeIRRequest(comLayer)
        {
          MessageType = WakeUpCommandByte
        }
        .GetResponse();

      if (response.MessageType != WakeUpCommandByte)
      {
        throw new ApplicationException(String.Format(Resources.IR_Command_Message_Type_Mismatch, WakeUpCommandByte));
      }

      // A mismatched reply has already thrown above, so whenever this line is reached it returns
      // true.
      return response.MessageType == WakeUpCommandByte;
    }
  }
}
