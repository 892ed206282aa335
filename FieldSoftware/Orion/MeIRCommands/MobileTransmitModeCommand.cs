/*
 * Reads and writes the transmit mode through a pair of message types. Both paths check that the
 * reply echoes the type that was sent and throw otherwise. Get parses the reply into
 * TransmitModeData, and Set returns the reply's single status byte.
 */
using System;

using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion.MeIRCommands
{
	public class MobileTransmitModeCommand
	{
		const byte GetMessageType = 0x8A;
		const byte SetMessageType = 0x8B;

		IRawCommunications comLayer;

		public MobileTransmitModeCommand(IRawCommunications comLayer)
		{
			this.comLayer = comLayer;
		}

		public TransmitModeData Get()
		{
			var request = new OrionMeIRRequest(comLayer) { MessageType = GetMessageType };
			var response = request.GetResponse();
			if(response.MessageType != GetMessageType)
			{
				throw new ApplicationException(
					string.Format(Resources.IR_Command_Message_Type_Mismatch, GetMessageType));
			}

			return new TransmitModeData(response.GetResponseStream());
		}

		public SetResponse Set(TransmitModeData data)
		{
			var request = new OrionMeIRRequest(comLayer);
			request.MessageType = SetMessageType;
			// Set writes its payload into the request stream before GetResponse is called, while
			// Get sends no payload at all.
			var stream = request.GetRequestStream();
			data.WriteTo(stream);

			var response = request.GetResponse();
			if(response.MessageType != SetMessageType)
			{
				throw new ApplicationException(
					string.Format(Resources.IR_Command_Message_Type_Mismatch, SetMessageType));
			}

			var value = response.GetResponseStream().ReadByte();
			return (SetResponse)value;
		}
	}
}
