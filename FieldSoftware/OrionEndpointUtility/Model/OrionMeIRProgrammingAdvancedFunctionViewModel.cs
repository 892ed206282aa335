/*
 * Backs the advanced-function screen of IR programming by storing time sync, GPS text, two
 * flow-study results and several visibility flags. It also gates the save-flow-study flag on the
 * attached IR data. The overrides of OnPropertyChanging and OnPropertyChanged move a
 * PropertyChanged subscription from the old IR data object to the new one whenever IRData is
 * replaced. The handler passes on ActionsEnabled changes as a change of SaveFlowRateStudyEnabled,
 * so bindings read the gated value again.
 */
using System;
using CalvaVo.FieldSoftware.Orion;
using System.ComponentModel;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	public class OrionMeIRProgrammingAdvancedFunctionViewModel
		: SynchronizedBaseEntity
	{
		#region Fields

		private bool endpointTimeSynchronized;
		private CalvaVo.FieldSoftware.Orion.FlowRateResults firstFlowStudyResult;
		private string gpsPosition;
		private string gpsLattitude;
		private string gpsLongitude;
		private OrionIRData iRData;
		private bool flowRateVisible;
		private bool makeAdeVisible;
		private bool makeElcdVisible;
		private bool saveFlowRateStudyEnabled;
		private CalvaVo.FieldSoftware.Orion.FlowRateResults secondFlowStudyResult;
		private bool secondFlowRateVisible;

		#endregion Fields

		#region Properties

		public bool EndpointTimeSynchronized
		{
			get { return this.endpointTimeSynchronized; }
			set { this.Set(ref this.endpointTimeSynchronized, value, "EndpointTimeSynchronized"); }
		}

		public FlowRateResults FirstFlowStudyResult
		{
			get { return this.firstFlowStudyResult; }
			set { this.Set(ref this.firstFlowStudyResult, value, "FirstFlowStudyResult"); }
		}

		public string GpsPosition
		{
			get { return this.gpsPosition; }
			set { this.Set(ref this.gpsPosition, value, "GpsPosition"); }
		}

		public string GpsLattitude
		{
			get { return this.gpsLattitude; }
			set { this.Set(ref this.gpsLattitude, value, "GpsLattitude"); }
		}

		public string GpsLongitude
		{
			get { return this.gpsLongitude; }
			set { this.Set(ref this.gpsLongitude, value, "GpsLongitude"); }
		}

		public OrionIRData IRData
		{
			get { return this.iRData; }
			set { this.Set(ref this.iRData, value, "IRData"); }
		}

		public bool FlowRateVisible
		{
			get { return this.flowRateVisible; }
			set { this.Set(ref this.flowRateVisible, value, "FlowRateVisible"); }
		}

		public bool MakeAdeVisible
		{
			get { return this.makeAdeVisible; }
			set { this.Set(ref this.makeAdeVisible, value, "MakeAdeVisible"); }
		}

		public bool MakeElcdVisible
		{
			get { return this.makeElcdVisible; }
			set { this.Set(ref this.makeElcdVisible, value, "MakeElcdVisible"); }
		}

		public bool SaveFlowRateStudyEnabled
		{
			// The stored flag is returned only when there is no IR data or its ActionsEnabled is
			// true. For example, stored true with ActionsEnabled false yields false, while the
			// setter still keeps true for when actions are enabled again.
			get
			{
				if (this.iRData == null || this.iRData.ActionsEnabled)
				{
					return this.saveFlowRateStudyEnabled;
				}
				return false;
			}
			set { this.Set(ref this.saveFlowRateStudyEnabled, value, "SaveFlowRateStudyEnabled"); }
		}

		public bool SecondFlowRateVisible
		{
			get { return this.secondFlowRateVisible; }
			set { this.Set(ref this.secondFlowRateVisible, value, "SecondFlowRateVisible"); }
		}

		public FlowRateResults SecondFlowStudyResult
		{
			get { return this.secondFlowStudyResult; }
			set { this.Set(ref this.secondFlowStudyResult, value, "SecondFlowStudyResult"); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Subscribed to the current IR data object. The ordinal comparison means only the exact
		/// name ActionsEnabled triggers the relay, which is the one property the
		/// SaveFlowRateStudyEnabled getter reads.
		/// </summary>
		private void OnIRDataPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (String.Equals(e.PropertyName, "ActionsEnabled", StringComparison.Ordinal))
			{
				this.OnPropertyChanged("SaveFlowRateStudyEnabled");
			}
		}

		#endregion Methods

		protected override void OnPropertyChanged(string propertyName)
		{
			base.OnPropertyChanged(propertyName);
			// The literal must match the name the IRData setter passes to Set. Raising
			// SaveFlowRateStudyEnabled re-enters this override with a different name, so the call
			// does not recurse further.
			if ((String.Equals(propertyName, "IRData", StringComparison.Ordinal)) && (this.iRData != null))
			{
				this.OnPropertyChanged("SaveFlowRateStudyEnabled");
				this.iRData.PropertyChanged += this.OnIRDataPropertyChanged;
			}
		}

		protected override void OnPropertyChanging(string propertyName)
		{
			base.OnPropertyChanging(propertyName);
			// Unsubscribes from the instance still held in the field, so the handler comes off the
			// outgoing object only while this runs before the field is reassigned. Without this
			// step the old object would keep raising SaveFlowRateStudyEnabled on this model.
			if ((String.Equals(propertyName, "IRData", StringComparison.Ordinal)) && (this.iRData != null))
			{
				this.iRData.PropertyChanged -= this.OnIRDataPropertyChanged;
			}
		}
	}
}
