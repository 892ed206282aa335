/*
 * Holds the extended status of a wMBus SCR endpoint for display. It keeps the
 * SCRWMBusExtendedStatus object itself together with medium, encoder type, protocol and error
 * flags, meter size and type, unit of measure, and alarm flags such as leak, broken pipe, reverse
 * flow and tamper. Every property follows the same pattern: a private field set through the
 * inherited Set helper with its own name as a literal string, and none is computed from another.
 */
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	public class OrionwMBusSCRExtendedStatusViewModel
		: SynchronizedBaseEntity
	{
		#region Fields

		private bool actionsVisible;
		private string medium;
		private bool encoderError;
		private string encoderType;
		private string encoderProtocol;
		private bool badEncoder;
		/// <summary>
		/// Only stored here; no handler is attached to its events, so nothing in this model reacts
		/// when its contents change.
		/// </summary>
		private OrionIRData iRData;
		private bool leak;
		private bool lowBattery;
		private string meterSizeAndType;
		private bool brokenPipe;
		private bool noUsage;
		private bool reverseFlow;
		/// <summary>
		/// Kept as the status object itself; the separate flags and strings are assigned on their
		/// own rather than read from it.
		/// </summary>
		private CalvaVo.FieldSoftware.Orion.SCRWMBusExtendedStatus status;
		private bool tamper;
		private string unitOfMeasure;

		#endregion Fields

		#region Properties

		public bool ActionsVisible
		{
			get { return this.actionsVisible; }
			set { this.Set(ref this.actionsVisible, value, "ActionsVisible"); }
		}

		public string Medium
		{
			get { return this.medium; }
			set { this.Set(ref this.medium, value, "Medium"); }
		}

		public bool EncoderError
		{
			get { return this.encoderError; }
			set { this.Set(ref this.encoderError, value, "EncoderError"); }
		}

		/// <summary>
		/// The properties are declared in a different order from their fields, which does not
		/// matter because each setter names its own field and string.
		/// </summary>
		public string EncoderProtocol
		{
			get { return this.encoderProtocol; }
			set { this.Set(ref this.encoderProtocol, value, "EncoderProtocol"); }
		}

		public string EncoderType
		{
			get { return this.encoderType; }
			set { this.Set(ref this.encoderType, value, "EncoderType"); }
		}

		public bool BadEncoder
		{
			get { return this.badEncoder; }
			set { this.Set(ref this.badEncoder, value, "BadEncoder"); }
		}

		public OrionIRData IRData
		{
			get { return this.iRData; }
			set { this.Set(ref this.iRData, value, "IRData"); }
		}

		public bool Leak
		{
			get { return this.leak; }
			set { this.Set(ref this.leak, value, "Leak"); }
		}

		public bool LowBattery
		{
			get { return this.lowBattery; }
			set { this.Set(ref this.lowBattery, value, "LowBattery"); }
		}

		public string MeterSizeAndType
		{
			get { return this.meterSizeAndType; }
			set { this.Set(ref this.meterSizeAndType, value, "MeterSizeAndType"); }
		}

		public bool BrokenPipe
		{
			get { return this.brokenPipe; }
			set { this.Set(ref this.brokenPipe, value, "BrokenPipe"); }
		}

		public bool NoUsage
		{
			get { return this.noUsage; }
			set { this.Set(ref this.noUsage, value, "NoUsage"); }
		}

		public bool ReverseFlow
		{
			get { return this.reverseFlow; }
			set { this.Set(ref this.reverseFlow, value, "ReverseFlow"); }
		}

		public CalvaVo.FieldSoftware.Orion.SCRWMBusExtendedStatus Status
		{
			get { return this.status; }
			set { this.Set(ref this.status, value, "Status"); }
		}

		public bool Tamper
		{
			get { return this.tamper; }
			set { this.Set(ref this.tamper, value, "Tamper"); }
		}

		public string UnitOfMeasure
		{
			get { return this.unitOfMeasure; }
			set { this.Set(ref this.unitOfMeasure, value, "UnitOfMeasure"); }
		}

		#endregion Properties
	}
}
