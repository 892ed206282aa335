namespace CalvaVo.FieldSoftware.Model
{
	using CalvaVo.FieldSoftware.Orion;

	/// <summary>
	/// A view model for the gas drive circle selection dialog.
	/// </summary>
	public class GasDriveCircleSelectionDialogViewModel : SynchronizedBaseEntity
	{
		/// <summary>
		/// Nullable, so the dialog can hold a state where no meter direction is known yet.
		/// </summary>
		private MeterDirection? meterDirection;
		private string meterDirectionText;
		private bool meterDirectionVisible;
		/// <summary>
		/// The factor applies to the selected drive circle; each setter goes through Set with its
		/// property name so bound views get a change notice.
		/// </summary>
		private float pressureFactor;
		private GasDriveCircle selected;
		/// <summary>
		/// When false, the dialog is expected to be closed only by confirming a choice.
		/// </summary>
		private bool canCancel;

		/// <summary>
		/// Gets or sets a value indicating whether the dialog can be cancelled.
		/// </summary>
		public bool CanCancel
		{
			get { return canCancel; }
			set { this.Set(ref this.canCancel, value, "CanCancel"); }
		}

		/// <summary>
		/// Gets or sets the <see cref="MeterDirection"/> of the meter.
		/// </summary>
		public MeterDirection? MeterDirection
		{
			get { return meterDirection; }
			set { this.Set(ref this.meterDirection, value, "MeterDirection"); }
		}

		/// <summary>
		/// Gets or sets the friendly text for the <see cref="MeterDirection"/> of the meter.
		/// </summary>
		public string MeterDirectionText
		{
			get { return meterDirectionText; }
			set { this.Set(ref this.meterDirectionText, value, "MeterDirectionText"); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the meter direction text and value should be visible.
		/// </summary>
		public bool MeterDirectionVisible
		{
			get { return meterDirectionVisible; }
			set { this.Set(ref this.meterDirectionVisible, value, "MeterDirectionVisible"); }
		}

		/// <summary>
		/// Gets or sets the Pressure Factor for the selected Drive Circle.
		/// </summary>
		public float PressureFactor
		{
			get { return pressureFactor; }
			set { this.Set(ref this.pressureFactor, value, "PressureFactor"); }
		}

		/// <summary>
		/// Gets or sets the selected <see cref="GasDriveCircle"/>.
		/// </summary>
		public GasDriveCircle Selected
		{
			get { return selected; }
			set { this.Set(ref this.selected, value, "Selected"); }
		}
	}
}
