using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
   public class ReceiveTestCommand
   {
      private const byte SetReceiveTestCommand = 0x82;

      private IRawCommunications comLayer;

      public ReceiveTestCommand(IRawCommunications comLayer)
      {
         this.comLayer = comLayer;
      }

      /// <summary>
      /// Starts a receive test on the endpoint; results arrive later through GetAsyncReply.
      /// </summary>
      public SetResponse Set(ReceiveTestData data)
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         request.MessageType = SetReceiveTestCommand;

         Stream stream = request.GetRequestStream();

         data.WriteTo(stream);

         IResponse response = request.GetResponse();

         if (response.MessageType != SetReceiveTestCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(SetReceiveTestCommand));
         }

         Stream responseStream = response.GetResponseStream();

         int retValue = responseStream.ReadByte();

         return (SetResponse)retValue;
      }

      /// <summary>
      /// No message type is set here, since this reads an unsolicited reply rather than answering a
      /// command.
      /// </summary>
      public ReceiveTestAsyncMessage GetAsyncReply()
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         Stream stream = request.GetRequestStream();

         // The message is built from the request's stream object, not from a response stream.
         ReceiveTestAsyncMessage message = new ReceiveTestAsyncMessage(stream);

         return message;
      }
   }
}
