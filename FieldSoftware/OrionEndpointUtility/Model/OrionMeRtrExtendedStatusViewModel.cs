/*
 * Holds the extended status of an RTR endpoint for display: the RTRExtendedStatus object alongside
 * flags and strings such as leak, tamper, low battery, meter size type and unit of measure, plus
 * the visibility of actions. Each setter hands its field by reference to the inherited Set helper
 * with the property name as a literal string. None of the flags is computed from Status here,
 * because each is assigned on its own.
 */
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	public class OrionMeRtrExtendedStatusViewModel
		: SynchronizedBaseEntity
	{
		#region Fields

		private bool actionsVisible;
		private bool endpointProgrammed;
		private bool indexChanged;
		/// <summary>
		/// Only stored here; no subscription to its events is made, so changes inside the object
		/// are not relayed as changes of this model's properties.
		/// </summary>
		private OrionIRData iRData;
		private bool leak;
		private bool lowBattery;
		private string meterSizeType;
		private bool mobileMode;
		private bool noUsage;
		/// <summary>
		/// Kept as the endpoint's status object itself, while the individual flags are set
		/// separately rather than read from it.
		/// </summary>
		private CalvaVo.FieldSoftware.Orion.RTRExtendedStatus status;
		private bool tamper;
		private string unitOfMeasure;

		#endregion Fields

		#region Properties

		public bool ActionsVisible
		{
			get { return this.actionsVisible; }
			set { this.Set(ref this.actionsVisible, value, "ActionsVisible"); }
		}

		public bool EndpointProgrammed
		{
			get { return this.endpointProgrammed; }
			set { this.Set(ref this.endpointProgrammed, value, "EndpointProgrammed"); }
		}

		public bool IndexChanged
		{
			get { return this.indexChanged; }
			set { this.Set(ref this.indexChanged, value, "IndexChanged"); }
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

		public string MeterSizeType
		{
			get { return this.meterSizeType; }
			set { this.Set(ref this.meterSizeType, value, "MeterSizeType"); }
		}

		public bool MobileMode
		{
			get { return this.mobileMode; }
			set { this.Set(ref this.mobileMode, value, "MobileMode"); }
		}

		public bool NoUsage
		{
			get { return this.noUsage; }
			set { this.Set(ref this.noUsage, value, "NoUsage"); }
		}

		public CalvaVo.FieldSoftware.Orion.RTRExtendedStatus Status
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
