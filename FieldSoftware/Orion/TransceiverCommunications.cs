/*
 * Exposes channel setup for a transceiver. Each call builds a fresh ChannelSetupCommand over the
 * protocol given at construction and delegates to it, either with no arguments or with
 * caller-chosen low, medium and high values.
 */
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware;
using System.Security.Cryptography;

namespace CalvaVo.FieldSoftware.Orion
{
	public class TransceiverCommunications : ITransceiverCommunications
	{
		public TransceiverCommunications(ITransceiverProtocol protocol)
		{
			this.protocol = protocol;
		}

		/// <summary>
		/// Set once by the constructor and shared by every command this class creates.
		/// </summary>
		ITransceiverProtocol protocol;

		public void SetupChannels()
		{
			var channelSetupCommand = new TransceiverCommands.ChannelSetupCommand(protocol);
			channelSetupCommand.SetupChannels();
		}

		public void SetupSpecificChannels(byte low, byte medium, byte high)
		{
			var channelSetupCommand = new TransceiverCommands.ChannelSetupCommand(protocol);
			channelSetupCommand.SetupSpecificChannels(low, medium, high);
		}
	}
}
