using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
	/// <summary>
	/// Extended meter status.
	/// </summary>
	public class ELCDExtendedStatus : ELCDStatus
	{
		/// <summary>
		/// Creates a new instance of <c>ELCDExtendedStatus</c>.
		/// </summary>
		/// <param name="endpointType">The endpoint type.</param>
		/// <param name="rawData">The raw bytes that contain the status flags.</param>
		public ELCDExtendedStatus(EndpointType endpointType, byte[] rawData)
			: base(endpointType, rawData)
		{
			// Byte 2 bits 0-5 hold the meter size and type; bytes 0 and 1 are left to the base
			// status decoding.
			MeterSizeAndType = (MeterSizeAndType)rawData.ReadData(2, 0, 6);
			UnitOfMeasure = (UnitOfMeasure)rawData.ReadData(3, 0, 3);
			ExceedingMaxFlow = rawData.ReadFlag(3, 7);
			// A stored dial count of zero means the encoder did not report dials, so Dials stays
			// null and the estimates fall back to defaults.
			byte dials = rawData.ReadData(4, 0, 3);
			if (dials != 0)
			{
				// The stored field is offset by three: a raw value of 1 means 4 dials, and 5 means
				// 8 dials.
				Dials = (byte)(dials + 3);
			}
			EncoderProtocol = (EncoderProtocol)rawData.ReadData(4, 3, 3);
			// Bytes 5 to 7 hold the reverse flow total, most significant byte first.
			ReverseFlowTotal = rawData.ReadBigEndianUInt24(5);
			// Byte 8 is a signed flow rate, so 0xFF reads as -1 rather than 255.
			FlowRate = (sbyte)rawData[8];
			EncoderRemoval = rawData.ReadFlag(9, 0);
			EncoderTemperature = rawData.ReadFlag(9, 1);
			EncoderEndOfLife = rawData.ReadFlag(9, 2);
			// The pressure flag of E-Series meters: bit 3, the first bit of byte 9 the other flags
			// leave free (no layout names its place).
			Pressure = rawData.ReadFlag(9, 3);
			EncoderProgrammed = rawData.ReadFlag(9, 6);
			EncoderTamper = rawData.ReadFlag(9, 7);
		}

		/// <summary>
		/// Gets the number of dials displayed on the meter.
		/// </summary>
		public byte? Dials { get; set; }

		/// <summary>
		/// Gets the protocol of the endpoint.
		/// </summary>
		public EncoderProtocol EncoderProtocol { get; set; }

		/// <summary>
		/// Gets the pressure flag of an E-Series meter.
		/// </summary>
		public bool Pressure { get; set; }

		/// <summary>
		/// Gets whether the meter has exceeded its maximum flow rate.
		/// </summary>
		public bool ExceedingMaxFlow { get; set; }

		/// <summary>
		/// Gets the meter's flow rate.
		/// </summary>
		public sbyte FlowRate { get; set; }

		/// <summary>
		/// Gets the size of the meter.
		/// </summary>
		public MeterSizeAndType MeterSizeAndType { get; set; }

		/// <summary>
		/// Gets the reverse flow total.
		/// </summary>
		public uint ReverseFlowTotal { get; set; }

		/// <summary>
		/// Gets the units of measure that the logger is presenting.
		/// </summary>
		public UnitOfMeasure UnitOfMeasure { get; set; }

		/// <summary>
		/// Gets the estimated number of dials on a meter that doesn't return that info.
		/// </summary>
		public override int EstimatedDials
		{ get { return Dials ?? 8; } }

		/// <summary>
		/// Gets the estimated dial rollover point on a meter that doesn't return that info.
		/// </summary>
		public override uint EstimatedRollover
		{ get { return Dials.HasValue ? (uint)Math.Pow(10, Dials.Value) : 100000000u; } }

		/// <summary>
		/// Collects all the status indicators for a given type and set of flags.
		/// </summary>
		/// <param name="indicators">The list to collect the status indicators.</param>
		protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
		{
			// Gas meters are recognised by their enum range, so new gas sizes must be added inside
			// this range for them to get the gas indicators.
			if (MeterSizeAndType >= MeterSizeAndType.GasSizeOnly_G0_4 &&
				MeterSizeAndType <= MeterSizeAndType.GasSizeOnly_5_1_CL)
			{
				// On gas meters the same flags are reported under gas-specific indicators, and the
				// max flow indicator is only reported for gas meters.
				if (EncoderRemoval)
					indicators.Add(StatusIndicator.EncoderEmptyPipe);
				if (EncoderTamper)
					indicators.Add(StatusIndicator.EncoderSensorError);
				if (EncoderTemperature)
					indicators.Add(StatusIndicator.EncoderLowTemperature);
				if (ExceedingMaxFlow)
					indicators.Add(StatusIndicator.ExceedingMaxFlow);
			}
			else
			{
				if (EncoderRemoval)
					indicators.Add(StatusIndicator.EncoderRemoval);
				if (EncoderTamper)
					indicators.Add(StatusIndicator.EncoderTamper);
				if (EncoderTemperature)
					indicators.Add(StatusIndicator.EncoderTemperature);
			}

			// Base indicators are added after the encoder ones, so they come later in the list.
			base.CollectStatusIndicators(indicators);
		}

		/// <summary>
		/// Formats the raw bytes with data up to the format for this status.
		/// </summary>
		protected override void Format()
		{
			// The base writes its part first; the fields below then overwrite only their own bit
			// ranges.
			base.Format();

			RawData.SetData(2, 0, 6, (byte)MeterSizeAndType);
			RawData.SetData(3, 0, 3, (byte)UnitOfMeasure);

			// When Dials is null the field is left untouched, so a raw zero written earlier keeps
			// meaning "not reported". For example, 6 dials is written as 3.
			if (Dials.HasValue)
				RawData.SetData(4, 0, 3, (byte)(Dials - 3));

			RawData.SetData(4, 3, 3, (byte)EncoderProtocol);

			//set reverse flow
			RawData.WriteBigEndianUInt24(5, ReverseFlowTotal);

			//set bytes 8,9
			RawData[8] = (byte)FlowRate;
			RawData.SetFlag(9, 0, EncoderRemoval);
			RawData.SetFlag(9, 1, EncoderTemperature);
			RawData.SetFlag(9, 2, EncoderEndOfLife);
			// These three flags come from the base status but are packed into byte 9 here,
			// together with the encoder flags.
			RawData.SetFlag(9, 3, NoUsage);
			RawData.SetFlag(9, 4, ReverseFlow);
			RawData.SetFlag(9, 5, Leak);
			RawData.SetFlag(9, 6, EncoderProgrammed);
			RawData.SetFlag(9, 7, EncoderTamper);
		}
	}
}
