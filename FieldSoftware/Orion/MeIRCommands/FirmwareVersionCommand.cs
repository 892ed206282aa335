/*
 * Fetches the device's firmware version with one IR request. It sends the get message type, throws
 * if the reply echoes a different type, and otherwise hands the reply stream to FirmwareVersion.
 */
using System;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
	public class FirmwareVersionCommand
	{
		const byte GetFirmwareVersionCommand = 0x01;

		IRawCommunications comLayer;

		public FirmwareVersionCommand(IRawCommunications comLayer)
		{
			this.comLayer = comLayer;
		}

		public FirmwareVersion Get()
		{
			var request = new OrionMeIRRequest(comLayer) { MessageType = GetFirmwareVersionCommand };
			var response = request.GetResponse();
			if(response.MessageType != GetFirmwareVersionCommand)
			{
				throw new ApplicationException(
					string.Format(Resources.IR_Command_Message_Type_Mismatch, GetFirmwareVersionCommand));
			}

			// FirmwareVersion's constructor does all of the payload parsing, reading from the
			// response stream.
			return new FirmwareVersion(response.GetResponseStream());
		}
	}
}
