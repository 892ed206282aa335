/*
 * Transfers the RF statistics block. Get (0x1D) sends an empty request and lets RFStats parse the
 * whole reply stream. Set (0x1E) serializes an RFStats into the request and returns the first
 * reply byte as a SetResponse. Both throw ApplicationException when the reply's message type does
 * not match.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;






namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
   public class RFStatsCommand
   {
      private const byte GetRFStatsCommand = 0x1D;
      private const byte SetRFStatsCommand = 0x1E;

      private IRawCommunications comLayer;

      public RFStatsCommand(IRawCommunications comLayer)
      {
         this.comLayer = comLayer;
      }

      public RFStats Get()
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         request.MessageType = GetRFStatsCommand;

         // Opened without writes, so the request carries only its message type.
         request.GetRequestStream();

         IResponse response = request.GetResponse();

         if (response.MessageType != GetRFStatsCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(GetRFStatsCommand));
         }

         Stream responseStream = response.GetResponseStream();

         // RFStats reads its fields straight from the reply stream, so the stream's layout must
         // match what its constructor expects.
         RFStats retVal = new RFStats(responseStream);

         return retVal;
      }

      public SetResponse Set(RFStats rfStats)
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         request.MessageType = SetRFStatsCommand;

         Stream stream = request.GetRequestStream();

         // The whole payload comes from WriteToStream, and rfStats must not be null here.
         rfStats.WriteToStream(stream);

         IResponse response = request.GetResponse();

         if (response.MessageType != SetRFStatsCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(SetRFStatsCommand));
         }

         Stream responseStream = response.GetResponseStream();

         int retValue = responseStream.ReadByte();

         // Only the first reply byte is read, as the outcome code.
         return (SetResponse)retValue;
      }
   }
}
