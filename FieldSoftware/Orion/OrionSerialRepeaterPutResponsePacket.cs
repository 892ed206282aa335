using CalvaVo.IO;


namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// Represents the response after a <see cref="SerialRepeaterPutRequest"/> request has been sent.
	/// </summary>
	public class OrionSerialRepeaterPutResponsePacket
	{
		/// <summary>
		/// Constructor for the OrionSerialRepeaterPutResponsePacket.
		/// Sets the SlotsUsed and FrequencyHopping member variables.
		/// </summary>
		/// <param name="bytes">A byte array containing the response just after MessageType and DataSize.</param>
		public OrionSerialRepeaterPutResponsePacket(byte[] bytes)
		{
			// The first byte equal to ASCII 'C' means frequency hopping, and any other value means
			// it is off; the array needs at least two bytes or indexing throws.
			FrequencyHopping = bytes[0] == 'C';
			SlotsUsed = bytes[1];
		}

		#region Properties

		/// <summary>
		/// Gets a value indicating whether the Orion system is configured for frequency hopping.
		/// </summary>
		public bool FrequencyHopping { get; private set; }

		/// <summary>
		/// Gets the number of time slots that are currently used on the Orion system.
		/// </summary>
		public int SlotsUsed { get; private set; }

		#endregion
	}
}
