/*
 * Fetches one communication-test data block by index. It sends the index as the request payload,
 * checks the reply type and parses the reply stream into a CommunicationTestDataBlock.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;



namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
   public class CommunicationTestDataCommand
   {
      private const byte GetCommunicationTestDataCommand = 0xF2;
      private IRawCommunications comLayer;

      public CommunicationTestDataCommand(IRawCommunications comLayer)
      {
         this.comLayer = comLayer;
      }

      public CommunicationTestDataBlock Get(ushort index)
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         request.MessageType = GetCommunicationTestDataCommand;

         // The request stream must be obtained and written before GetResponse sends the request.
         Stream stream = request.GetRequestStream();

         // The index goes out little-endian, for example 0x0102 is sent as 02 01.
         stream.WriteLittleEndian(index);

         IResponse response = request.GetResponse();

         // A reply with any other message type throws, so the parser never sees a foreign payload.
         if (response.MessageType != GetCommunicationTestDataCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(GetCommunicationTestDataCommand));
         }

         Stream responseStream = response.GetResponseStream();

         CommunicationTestDataBlock retval = new CommunicationTestDataBlock(responseStream);

         return retval;
      }
   }
}
