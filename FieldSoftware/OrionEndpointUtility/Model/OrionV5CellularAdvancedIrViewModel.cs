/*
 * Holds the bindable state for the advanced options of an ORION cellular endpoint, built from the
 * IR data of the programming page. The title is chosen from the serial number, and IsPulse and
 * IsEncoder are two opposite views over one stored flag.
 */
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	public class OrionV5CellularAdvancedIrViewModel : SynchronizedBaseEntity
	{
		/// <summary>
		/// Leaves every field at its default: null strings and data, false flags, so IsEncoder
		/// reads true.
		/// </summary>
		public OrionV5CellularAdvancedIrViewModel()
		{
		}

		public OrionV5CellularAdvancedIrViewModel(OrionIRProgramingPageViewModel orionIRProgramingPageViewModel)
		{
			orionIRData = orionIRProgramingPageViewModel.IRData;
			// The serial number picks the heading, for example 119999999 gives the LTE text and
			// 120000000 gives the LTE-M text.
			SectionText = orionIRProgramingPageViewModel.IRData.SerialNumber < 120000000
				? "ORION Cellular LTE Options"
				: "ORION Cellular LTE-M Options";
			EndpointDateTime = orionIRData.EndpointDateTime;
			IsPulse = (orionIRData.Status.EndpointType == EndpointType.Pulse);
		}

		private bool isPulse;
		public bool IsPulse
		{
			get { return isPulse; }
			set { Set(ref isPulse, value); }
		}

		/// <summary>
		/// Shares isPulse with IsPulse, so setting IsEncoder to true stores false in isPulse, and
		/// the two always read as opposites.
		/// </summary>
		public bool IsEncoder
		{
			get { return !isPulse; }
			set { Set(ref isPulse, !value); }
		}

		private string endpointDateTime;
		public string EndpointDateTime
		{
			get { return endpointDateTime; }
			set { Set(ref endpointDateTime, value); }
		}

		private bool engineeringMode;
		public bool EngineeringMode
		{
			get { return engineeringMode; }
			set { Set(ref engineeringMode, value); }
		}

		private string sectionText;
		public string SectionText
		{
			get { return sectionText; }
			set { Set(ref sectionText, value); }
		}

		private OrionIRData orionIRData;
		public OrionIRData OrionIrData
		{
			get
			{
				return orionIRData;
			}
			set
			{
				Set(ref orionIRData, value);
			}
		}
	}
}
