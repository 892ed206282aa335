using System;
using SI = System.IO.StreamExtensions;

namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// Represents a received packet containing the current firmware version of the endpoint
	/// </summary>
	public class FirmwareVersionReceivedPacket : ParsedTransceiverReceivedPacket
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CalvaVo.FieldSoftware.Orion.FirmwareVersionReceivedPacket"/> class.
		/// </summary>
		/// <param name="framingPacket">The message framing received packet.</param>
		public FirmwareVersionReceivedPacket(MeFramingPacket framingPacket) : base(framingPacket)
		{
			// The whole payload stream is handed to FirmwareVersion, which decides how many bytes
			// it consumes.
			Version = new FirmwareVersion(framingPacket.Payload);
		}

		/// <summary>
		/// Gets the firmware version.
		/// </summary>
		/// <value>The firmware version.</value>
		public FirmwareVersion Version { get; private set; }
	}
}
