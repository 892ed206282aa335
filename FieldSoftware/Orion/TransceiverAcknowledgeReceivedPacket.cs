/*
 * Parses a transceiver acknowledgement: after the base copies the header fields, the payload's
 * next byte is cast to TransceiverAcknowledgementResponse.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
	public class TransceiverAcknowledgeReceivedPacket : ParsedTransceiverReceivedPacket
	{
		public TransceiverAcknowledgeReceivedPacket(MeFramingPacket framingPacket)
			: base(framingPacket)
		{
			Response = (TransceiverAcknowledgementResponse)framingPacket.Payload.ReadByte();
		}
		public TransceiverAcknowledgementResponse Response { get; private set; }
	}
}
