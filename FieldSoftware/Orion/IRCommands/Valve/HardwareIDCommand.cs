/*
 * Asks the device for a single byte. It sends a request with the get message type, rejects any
 * reply whose type differs, and then returns the first byte of the reply.
 */
using System;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.IRCommands.Valve
{
	class HardwareIDCommand
	{
		const byte GetCommand = 0x12;

		IRawCommunications comLayer;

		public HardwareIDCommand(IRawCommunications comLayer)
		{
			this.comLayer = comLayer;
		}

		public byte Get()
		{
			var command = new OrionMeIRRequest(comLayer);
			command.MessageType = GetCommand;

			var response = command.GetResponse();
			// If the reply carries another message type, its payload is never read and an
			// exception is thrown instead.
			if (response.MessageType != GetCommand)
			{
				throw new ApplicationException(
					string.Format(Resources.IR_Command_Message_Type_Mismatch, GetCommand));
			}

			var stream = response.GetResponseStream();

			return (byte)stream.ReadByte();
		}
	}
}
