/*
 * Reads and writes a unit's 32-bit serial number. Get (0x05) sends the unit byte and reads the
 * reply as a little-endian UInt32. Set (0x06) sends the unit byte followed by the serial
 * little-endian, five bytes in all, and returns the first reply byte as a SetResponse.
 */
using System;
using System.IO;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;




namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
   public class SerialNumberCommand
   {
      private const byte GetSerialNumberCommand = 0x05;
      private const byte SetSerialNumberCommand = 0x06;

      private IRawCommunications comLayer;

      public SerialNumberCommand(IRawCommunications comLayer)
      {
         this.comLayer = comLayer;
      }

      public UInt32 Get(Unit unit)
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         request.MessageType = GetSerialNumberCommand;

         Stream stream = request.GetRequestStream();

         // The unit selects which device's serial is read; it is narrowed to one byte.
         stream.WriteByte((byte)unit);

         IResponse response = request.GetResponse();

         if (response.MessageType != GetSerialNumberCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(GetSerialNumberCommand));
         }

         Stream responseStream = response.GetResponseStream();

         // For example, reply bytes 78 56 34 12 give 0x12345678.
         return responseStream.ReadLittleEndianUInt32();
      }

      public SetResponse Set(Unit unit, UInt32 serialNumber)
      {
         OrionMeIRRequest request = new OrionMeIRRequest(comLayer);

         request.MessageType = SetSerialNumberCommand;

         Stream stream = request.GetRequestStream();

         stream.WriteByte((byte)unit);
         // For example, 0x12345678 goes out as 78 56 34 12, right after the unit byte.
         stream.WriteLittleEndian(serialNumber);

         IResponse response = request.GetResponse();

         // A mismatched reply type throws before any byte is read as a result.
         if (response.MessageType != SetSerialNumberCommand)
         {
            throw new ApplicationException(Resources.IR_Command_Message_Type_Mismatch.FormatWith(SetSerialNumberCommand));
         }

         Stream responseStream = response.GetResponseStream();

         int retValue = responseStream.ReadByte();

         // The outcome code is the first reply byte, cast without a range check.
         return (SetResponse)retValue;
      }
   }
}
