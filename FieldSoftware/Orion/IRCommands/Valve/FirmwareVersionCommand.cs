/*
 * Reads the valve firmware version. It sends message type 0x01, checks that the reply carries the
 * same type, and builds a FirmwareVersion from the reply stream.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
   internal class FirmwareVersionCommand
   {
      private const byte GetCommand = 0x01;
      private IRawCommunications comLayer;

      public FirmwareVersionCommand(IRawCommunications comLayer)
      {
         this.comLayer = comLayer;
      }

      public FirmwareVersion Get()
      {
         // Unlike the other getters, this one never calls GetRequestStream before sending.
         var request = new OrionMeIRRequest(comLayer) { MessageType = GetCommand };

         IResponse response = request.GetResponse();

         if (response.MessageType != GetCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(GetCommand));
         }

         return new FirmwareVersion(response.GetResponseStream());
      }
   }
}
