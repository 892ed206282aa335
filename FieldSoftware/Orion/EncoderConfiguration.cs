using System;
using System.IO;
using System.Text;
using SI = System.IO.StreamExtensions;
using CalvaVo;

namespace CalvaVo.FieldSoftware.Orion
{
	public class EncoderConfiguration
	{
		public EncoderConfiguration ()
		{
		}

		/// <summary>
		/// Field order on the stream is serial number first, then the last reading time.
		/// </summary>
		public EncoderConfiguration(Stream stream)
		{
			//SN Response in this order: SN followed by Last Reading

			//Serial number is a variable length string. Max length 14
			SerialNumber = stream.ReadVarstring (14, Encoding.ASCII);

			//Epoch Time
			LastReading = OrionCellularTime.ToOrionCellularTime (stream.ReadLittleEndianUInt32());
		}

		public String SerialNumber { get; set; }
		public DateTime LastReading { get; set; }
	}
}
