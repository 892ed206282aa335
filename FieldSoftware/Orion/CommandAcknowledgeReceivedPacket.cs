using System;

namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// Represents a received packet that provides an acknowledge status or message that was requested
	/// </summary>
	public class CommandAcknowledgeReceivedPacket : ParsedTransceiverReceivedPacket
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CommandAcknowledgeReceivedPacket"/> class.
		/// </summary>
		/// <param name="framingPacket">The message framing received packet.</param>
		public CommandAcknowledgeReceivedPacket(MeFramingPacket framingPacket) : base(framingPacket)
		{
			// Payload layout is one status byte followed by the type of the message being
			// acknowledged.
			var stream = framingPacket.Payload;
			// ReadByte returns -1 at the end of the stream, so a short payload gives a cast of -1
			// rather than an exception.
			Response = (AcknowledgementResponse)stream.ReadByte();
			AcknowledgedMessageType = (byte)stream.ReadByte();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CommandAcknowledgeReceivedPacket"/> class.
		/// </summary>
		/// <param name="framingPacket">The message framing received packet.</param>
		/// <param name="acknowledgedMessageType">Type of the acknowledged message.</param>
		public CommandAcknowledgeReceivedPacket(MeFramingPacket framingPacket, byte acknowledgedMessageType) : base(framingPacket)
		{
			// This form reads only the status byte; the acknowledged type comes from the caller
			// because this payload does not carry it.
			Response = (AcknowledgementResponse)framingPacket.Payload.ReadByte();
			AcknowledgedMessageType = acknowledgedMessageType;
		}

		/// <summary>
		/// Gets the type of the acknowledged message.
		/// </summary>
		/// <value>The type of the acknowledged message.</value>
		public byte AcknowledgedMessageType { get; private set; }
		/// <summary>
		/// Gets the response.
		/// </summary>
		/// <value>The response.</value>
		public AcknowledgementResponse Response { get; private set; }
	}
}
