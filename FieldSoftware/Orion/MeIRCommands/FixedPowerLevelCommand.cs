/*
 * Reads and writes a single fixed power-level byte. Get (0x17) sends an empty payload, and Set
 * (0x18) sends the new level as one byte. Both reject a reply whose message type differs from the
 * request, then read just the first reply byte.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;




namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
   public class FixedPowerLevelCommand
   {
      private const byte GetFixedPowerLevelCommand = 0x17;

      private const byte SetFixedPowerLevelCommand = 0x18;
      private IRawCommunications comLayer;

      public FixedPowerLevelCommand(IRawCommunications comLayer)
      {
         this.comLayer = comLayer;
      }

      public byte Get()
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         request.MessageType = GetFixedPowerLevelCommand;

         // The request stream is opened but left empty, so the request carries no payload.
         request.GetRequestStream();

         IResponse response = request.GetResponse();

         if (response.MessageType != GetFixedPowerLevelCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(GetFixedPowerLevelCommand));
         }

         Stream responseStream = response.GetResponseStream();

         // The level is the first reply byte. If the reply is empty, ReadByte gives -1 and the
         // cast turns it into 255.
         return (byte)responseStream.ReadByte();
      }

      public SetResponse Set(byte PowerByte)
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         request.MessageType = SetFixedPowerLevelCommand;

         Stream stream = request.GetRequestStream();

         // The payload is exactly one byte, the new level.
         stream.WriteByte(PowerByte);

         IResponse response = request.GetResponse();

         if (response.MessageType != SetFixedPowerLevelCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(SetFixedPowerLevelCommand));
         }

         Stream responseStream = response.GetResponseStream();

         int retValue = responseStream.ReadByte();

         // The reply's first byte is returned unchanged as a SetResponse code.
         return (SetResponse)retValue;
      }
   }
}
