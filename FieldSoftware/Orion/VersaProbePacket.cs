using System;
using CalvaVo.FieldSoftware.Shell;

namespace CalvaVo.FieldSoftware.Orion
{
/// <summary>
/// Represents a single VersaProbe data packet.
/// </summary>
	public class VersaProbePacket
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CalvaVo.FieldSoftware.Orion.VersaProbePacket"/> class.
		/// </summary>
		public VersaProbePacket()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CalvaVo.FieldSoftware.Orion.VersaProbePacket"/> class.
		/// </summary>
		/// <param name="serialNumber">Serial number of the VersaProbe generating this reading.</param>
		/// <param name="reading">Probe reading.</param>
		/// <param name="tamper">String indicating whether a tamper condition exists.</param>
		public VersaProbePacket(string serialNumber, string reading, string tamper)
		{
			this.SerialNumber = serialNumber;
			this.Reading = reading;
			// The encoder error flag is derived from the reading text: any reading that does not
			// convert to an unsigned 32-bit value, such as one with non-digit characters, is
			// flagged as an encoder error while the raw text is still kept in Reading.
			this.EncoderError = !reading.ToUInt32().HasValue;
			// The timestamp is taken when the packet object is built on this device, not from the
			// probe.
			this.ReadingDateTime = DateTime.Now;
			// Any non-empty tamper string, whatever its content, counts as a tamper condition;
			// null or empty means no tamper.
			this.Tamper = !string.IsNullOrEmpty(tamper);
		}

		/// <summary>
		/// Gets the serial number of the VersaProbe generating the packet.
		/// </summary>
		/// <value>The serial number.</value>
		public string SerialNumber { get; private set; }

		/// <summary>
		/// Gets the probe data reading.
		/// </summary>
		/// <value>The reading.</value>
		public string Reading { get; private set; }

		/// <summary>
		/// Gets the date time the data packet was generated.
		/// </summary>
		/// <value>The reading date time.</value>
		public DateTime ReadingDateTime { get; private set; }

		/// <summary>
		/// Gets a value indicating whether a tamper condition exists on the probe being read.
		/// </summary>
		/// <value><c>true</c> if tamper; otherwise, <c>false</c>.</value>
		public bool Tamper { get; private set; }

		/// <summary>
		/// Gets a value indicating whether an encoder error has been detected reading the probe data.
		/// </summary>
		/// <value><c>true</c> if encoder error; otherwise, <c>false</c>.</value>
		public bool EncoderError { get; private set; }
	}
}
