/*
 * Holds the extended status of a gas endpoint for display: a drive-circle description, the IR data
 * object and four alarm flags. Every setter hands its field by reference to the inherited Set
 * helper together with the property's name as a literal string.
 */
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	public class OrionCeGasExtendedStatusViewModel :
		SynchronizedBaseEntity
	{
		#region Fields

		private string driveCircleDescription;
		/// <summary>
		/// Only stored here; unlike the advanced-function model, no handler is attached to this
		/// object's events.
		/// </summary>
		private OrionIRData iRData;
		private bool leak;
		private bool noUsage;
		private bool reverseFlow;
		private bool tamper;

		#endregion Fields

		#region Properties

		public string DriveCircleDescription
		{
			get { return this.driveCircleDescription; }
			set { this.Set(ref this.driveCircleDescription, value, "DriveCircleDescription"); }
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

		public bool Tamper
		{
			get { return this.tamper; }
			set { this.Set(ref this.tamper, value, "Tamper"); }
		}

		#endregion Properties
	}
}
