/*
 * Starts a receive test over a raw communications layer and later reads the endpoint's unsolicited
 * result. Set sends the test data under message type 0x82 and turns the first reply byte into a
 * SetResponse. GetAsyncReply reads a reply from the same layer without sending anything and parses
 * it into a ReceiveTestAsyncMessage.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
   public class ReceiveTestCommand
   {
      /// <summary>
      /// Used both as the outgoing message type and as the type the reply must echo.
      /// </summary>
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

         // Any reply carrying a different message type throws, with the expected type in the
         // message.
         if (response.MessageType != SetReceiveTestCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(SetReceiveTestCommand));
         }

         Stream responseStream = response.GetResponseStream();

         // Only the first reply byte is read; its value becomes the SetResponse.
         int retValue = responseStream.ReadByte();

         return (SetResponse)retValue;
      }

      /// <summary>
      /// Nothing is sent here, since this reads an unsolicited reply rather than answering a
      /// command.
      /// </summary>
      public ReceiveTestAsyncMessage GetAsyncReply()
      {
         // Uses the same response header as OrionMeIRRequest, so unsolicited replies are framed
         // like command replies.
         IResponse response = new IRResponse(new IRResponseReader(comLayer, OrionMeIRRequest.ResponseHeader).ReadResponse());

         Stream stream = response.GetResponseStream();

         ReceiveTestAsyncMessage message = new ReceiveTestAsyncMessage(stream);

         return message;
      }
   }
}
