/*
 * Reads and sets one on/off flag on the device over the IR link. Each call builds an
 * OrionMeIRRequest on the shared raw channel and sends a message type (0x8C to read, 0x8D to
 * write). If the reply does not echo that same type, the call throws; otherwise it reads a
 * one-byte payload.
 */
using System;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
	public class DataProfileModeCommand
	{
		private const byte GetCommand = 0x8C;
		private const byte SetCommand = 0x8D;

		private readonly CalvaVo.FieldSoftware.Communications.IRawCommunications coms;

		public DataProfileModeCommand(CalvaVo.FieldSoftware.Communications.IRawCommunications coms)
		{
			this.coms = coms;
		}

		public bool Get()
		{
			var request = new OrionMeIRRequest(coms) { MessageType = GetCommand };

			var response = request.GetResponse();

			if(response.MessageType != GetCommand)
			{
				string message = string.Format(Resources.IR_Command_Message_Type_Mismatch, GetCommand);

				throw new ApplicationException(message);
			}

			var stream = response.GetResponseStream();

			var enabled = stream.ReadByte();

			// Only a byte value of 1 counts as enabled; 0 or any other value reads as false.
			return enabled == 1;
		}

		public SetResponse Set(bool enabled)
		{
			var request = new OrionMeIRRequest(coms);

			request.MessageType = SetCommand;

			var stream = request.GetRequestStream();

			stream.WriteByte((byte)(enabled ? 1 : 0));

			var response = request.GetResponse();

			if(response.MessageType != SetCommand)
			{
				string message = string.Format(Resources.IR_Command_Message_Type_Mismatch, SetCommand);

				throw new ApplicationException(message);
			}

			var rawResponse = (SetResponse)response.GetResponseStream().ReadByte();

			return rawResponse;
		}
	}
}
