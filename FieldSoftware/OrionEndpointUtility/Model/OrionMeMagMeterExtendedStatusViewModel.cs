/*
 * Holds a magnetic flow meter's extended status as bindable properties: alarm and error flags,
 * product code, dial count, unit, resolution, secondary flow total, measuring mode, meter size and
 * the IR packet. Each setter passes its backing field, the new value and the property's name to
 * the inherited Set. The class only stores values. Nothing in it fills the properties from Status
 * or IRData, and nothing copies between them.
 */
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	internal class OrionMeMagMeterExtendedStatusViewModel :
		SynchronizedBaseEntity
	{
		#region data

		/// <summary>
		/// Backs ADERangeAlarm; field and property names differ here, as flowStatus backs
		/// FlowSimulationStatus and fullScale backs FullScaleFlow.
		/// </summary>
		private bool ADERange;
		private bool detectorAlarm;
		private bool reverseFlow;
		private bool rolloverError;
		private bool rolloverStatus;
		private bool removal;
		private bool flowStatus;
		private bool fullScale;
		private bool encoderError;
		private bool leak;
		private bool badEncoder;
		private MagMeterProductCode productCode;
		private byte dials;
		private MagMeterUnitOfMeasure unitOfMeasure;
		/// <summary>
		/// Nullable, so no resolution can be told apart from a resolution of zero; every other
		/// value field starts at false, zero or its enum's default.
		/// </summary>
		private double? resolution;
		private uint secondaryFlowTotal;
		private MagMeterMeasuringMode measuringMode;
		/// <summary>
		/// Held as a whole object beside the separate flags, so setting Status leaves the flag
		/// properties unchanged.
		/// </summary>
		private MagMeterExtendedStatus status;
		private OrionIRData iRData;
		private bool emptyPipe;
		private int estimatedDials;
		private uint estimatedRollover;
		private MagMeterSize meterSize;

		#endregion

		#region Properties

		public bool ADERangeAlarm
		{
			get { return ADERange; }
			// The name given to Set is the property's, not the field's; keep it in step if the
			// property is renamed.
			set { Set(ref ADERange, value, "ADERangeAlarm"); }
		}

		public bool DetectorAlarm
		{
			get { return detectorAlarm; }
			set { Set(ref detectorAlarm, value, "DetectorAlarm"); }
		}

		public bool EmptyPipe
		{
			get { return emptyPipe; }
			set { Set(ref emptyPipe, value, "EmptyPipe"); }
		}

		public int EstimatedDials
		{
			get { return estimatedDials; }
			// An int here while Dials is a byte, so an estimate outside 0 to 255 can still be
			// stored.
			set { Set(ref estimatedDials, value, "EstimatedDials"); }
		}

		public uint EstimatedRollover
		{
			get { return estimatedRollover; }
			set { Set(ref estimatedRollover, value, "EstimatedRollover"); }
		}

		public MagMeterSize MeterSize
		{
			get { return meterSize; }
			set { Set(ref meterSize, value, "MeterSize"); }
		}

		public bool RolloverError
		{
			get { return rolloverError; }
			set { Set(ref rolloverError, value, "RolloverError"); }
		}

		public bool RolloverStatus
		{
			get { return rolloverStatus; }
			set { Set(ref rolloverStatus, value, "RolloverStatus"); }
		}

		public bool Removal
		{
			get { return removal; }
			set { Set(ref removal, value, "Removal"); }
		}

		public bool FlowSimulationStatus
		{
			get { return flowStatus; }
			// Stored in flowStatus, with FlowSimulationStatus passed to Set.
			set { Set(ref flowStatus, value, "FlowSimulationStatus"); }
		}

		public bool FullScaleFlow
		{
			get { return fullScale; }
			set { Set(ref fullScale, value, "FullScaleFlow"); }
		}

		public bool EncoderError
		{
			get { return encoderError; }
			set { Set(ref encoderError, value, "EncoderError"); }
		}

		public bool Leak
		{
			get { return leak; }
			set { Set(ref leak, value, "Leak"); }
		}

		public bool BadEncoder
		{
			get { return badEncoder; }
			set { Set(ref badEncoder, value, "BadEncoder"); }
		}

		public bool ReverseFlow
		{
			get { return reverseFlow; }
			set { Set(ref reverseFlow, value, "ReverseFlow"); }
		}

		/// <summary>
		/// The product code.
		/// </summary>
		public MagMeterProductCode ProductCode
		{
			get { return productCode; }
			set { Set(ref productCode, value, "ProductCode"); }
		}

		/// <summary>
		/// The number of dials.
		/// </summary>
		public byte Dials
		{
			get { return dials; }
			set { Set(ref dials, value, "Dials"); }
		}

		/// <summary>
		/// The unit of measure.
		/// </summary>
		public MagMeterUnitOfMeasure UnitOfMeasure
		{
			get { return unitOfMeasure; }
			set { Set(ref unitOfMeasure, value, "UnitOfMeasure"); }
		}

		/// <summary>
		/// The resolution.
		/// </summary>
		public double? Resolution
		{
			get { return resolution; }
			set { Set(ref resolution, value, "Resolution"); }
		}

		/// <summary>
		/// Secondary flow total.
		/// </summary>
		public uint SecondaryFlowTotal
		{
			get { return secondaryFlowTotal; }
			set { Set(ref secondaryFlowTotal, value, "SecondaryFlowTotal"); }
		}

		/// <summary>
		/// The measure mode.
		/// </summary>
		public MagMeterMeasuringMode MeasuringMode
		{
			get { return measuringMode; }
			set { Set(ref measuringMode, value, "MeasuringMode"); }
		}

		/// <summary>
		/// The IR packet data.
		/// </summary>
		public OrionIRData IRData
		{
			get { return iRData; }
			// Stores the packet as given, with no parsing into the properties above.
			set { Set(ref iRData, value, "IRData"); }
		}

		/// <summary>
		/// Mag extended status
		/// </summary>
		public MagMeterExtendedStatus Status
		{
			get { return status; }
			set { Set(ref status, value, "Status"); }
		}

		#endregion
	}
}
