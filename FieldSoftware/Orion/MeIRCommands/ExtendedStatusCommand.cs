/*
 * Reads and writes a unit's extended status. Each request starts with the unit byte. Get reads a
 * fixed 10-byte reply and hands it to the virtual Parse, so subclasses can swap the decoding while
 * keeping the same exchange. Set appends the serialized status and returns the reply's first byte
 * as a SetResponse.
 */
using System;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;


namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
   public class ExtendedStatusCommand
   {
      private const byte GetExtendedStatusCommand = 0x13;
      private const byte SetExtendedStatusCommand = 0x14;

      private IRawCommunications comLayer;

      public ExtendedStatusCommand(IRawCommunications comLayer)
      {
         this.comLayer = comLayer;
      }

      public Status Get(Unit unit)
      {
         var request = new OrionMeIRRequest(comLayer) { MessageType = GetExtendedStatusCommand };

         var stream = request.GetRequestStream();

         stream.WriteByte((byte)unit);

         var response = request.GetResponse();

         if (response.MessageType != GetExtendedStatusCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(GetExtendedStatusCommand));
         }

         var responseStream = response.GetResponseStream();

         // The raw status is taken as exactly 10 bytes; Status.Parse or an override receives this
         // buffer.
         byte[] rawStatus = new byte[10];
         responseStream.Read(rawStatus, 0, rawStatus.Length);

         return Parse(rawStatus);
      }

      /// <summary>
      /// Overridden by OrionwMBusExtendedStatusCommand to decode the same bytes with
      /// Status.Parse868.
      /// </summary>
      protected virtual Status Parse(byte[] raw)
      {
         return Status.Parse(raw);
      }

      public SetResponse Set(Unit unit, Status data)
      {
         var request = new OrionMeIRRequest(comLayer) { MessageType = SetExtendedStatusCommand };

         var stream = request.GetRequestStream();

         // The unit byte must come before the status bytes in the payload.
         stream.WriteByte((byte)unit);
         data.WriteTo(stream);

         var response = request.GetResponse();

         if (response.MessageType != SetExtendedStatusCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(SetExtendedStatusCommand));
         }

         // The status code is the first byte of the reply, cast directly to SetResponse.
         return (SetResponse)response.GetResponseStream().ReadByte();
      }
   }
}
