/*
 * Copies the six flags of an ADEExtendedStatus into private fields once, when the object is built,
 * and exposes each one as a read/write property. Later edits go through the base class's Set with
 * the property's name, so the view model keeps its own values apart from the status it came from.
 */
using CalvaVo.FieldSoftware;
using CalvaVo.FieldSoftware.Orion;



namespace CalvaVo.FieldSoftware.Model
{
	public class PermalogExtendedStatusViewModel : SynchronizedBaseEntity
	{
		private bool encoderError;
		private bool leak;
		private bool lowBattery;
		private bool mobileModeIndicator;
		private bool programmed;
		private bool tamper;

		/// <summary>
		/// Snapshot constructor: status is read here with no null check, and later changes to
		/// status do not reach this object.
		/// </summary>
		public PermalogExtendedStatusViewModel(ADEExtendedStatus status)
		{
			this.encoderError = status.EncoderError;
			this.leak = status.Leak;
			this.lowBattery = status.LowBattery;
			this.mobileModeIndicator = status.MobileModeIndicator;
			this.programmed = status.Programmed;
			this.tamper = status.Tamper;
		}

		public bool EncoderError
		{
			get
			{
				return this.encoderError;
			}
			set
			{
				// The string passed to Set is the property's own name; keep it in step if a
				// property is renamed.
				this.Set(ref this.encoderError, value, "EncoderError");
			}
		}

		public bool Leak
		{
			get
			{
				return this.leak;
			}
			set
			{
				this.Set(ref this.leak, value, "Leak");
			}
		}

		public bool LowBattery
		{
			get
			{
				return this.lowBattery;
			}
			set
			{
				this.Set(ref this.lowBattery, value, "LowBattery");
			}
		}

		public bool MobileModeIndicator
		{
			get
			{
				return this.mobileModeIndicator;
			}
			set
			{
				this.Set(ref this.mobileModeIndicator, value, "MobileModeIndicator");
			}
		}

		public bool Programmed
		{
			get
			{
				return this.programmed;
			}
			set
			{
				this.Set(ref this.programmed, value, "Programmed");
			}
		}

		public bool Tamper
		{
			get
			{
				return this.tamper;
			}
			set
			{
				this.Set(ref this.tamper, value, "Tamper");
			}
		}
	}
}
