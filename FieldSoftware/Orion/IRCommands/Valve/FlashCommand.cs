/*
 * Reads a block of flash memory over IR: Get checks its arguments, sends message 0x75 carrying the
 * address and length, confirms the reply has that same type, then copies length bytes from the
 * reply.
 */
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using System;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.IO;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
	public class FlashCommand
	{
		private const byte GetFlashCommand = 0x75; //117

		private IRawCommunications comLayer;

		public FlashCommand(IRawCommunications comLayer)
		{ this.comLayer = comLayer; }

		/// <summary>
		/// Reads a block of flash memory of the given length, starting at the given address.
		/// </summary>
		public byte[] Get(uint address, byte length)
		{
			// 0x00FFFFFF is the largest 24-bit value, so any address that passes here fits in the
			// three bytes written below.
			if (address > 0x00FFFFFF)
				throw new ApplicationException(Resources.Address_must_be_less_than_0x01000000);

			//maximum length to read is 250
			if (length > 250)
				throw new ApplicationException(Resources.Length_must_be_less_than_251);

			var request = new OrionMeIRRequest(comLayer);
			request.MessageType = GetFlashCommand;
			var stream = request.GetRequestStream();

			stream.WriteLittleEndianUInt24(address);
			stream.WriteByte(length);

			var response = request.GetResponse();

			if (response.MessageType != GetFlashCommand)
				throw new ApplicationException(string.Format(Resources.IR_Command_Message_Type_Mismatch,
					GetFlashCommand));

			var responseStream = response.GetResponseStream();
			// The buffer is sized by the requested length, so a length of 0 still sends the
			// request and returns an empty array.
			var rawData = new byte[length];
			responseStream.Read(rawData, 0, length);
			return rawData;
		}
	}
}
