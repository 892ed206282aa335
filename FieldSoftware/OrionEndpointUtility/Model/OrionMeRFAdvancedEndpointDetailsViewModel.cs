using System;
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	/// <summary>
	/// View model for Orion ME RF Advanced Endpoint Details
	/// </summary>
	public class OrionMeRFAdvancedEndpointDetailsViewModel :
		SynchronizedBaseEntity
	{
		#region Properties

		private bool actionEnabled;
		private FlowRateResults firstFlowStudyResult;
		private bool flowRateVisible;
		private string gpsLattitude;
		private string gpsLongitude;
		private bool messageVisible;
		private bool saveFlowRateStudyEnabled;
		private uint serialNumber;
		private bool textVisible;
		private string version;
		/// <summary>
		/// The three group box fields back the visibility properties for firmware version, GPS
		/// location and flow rate study, in that order.
		/// </summary>
		private bool groupBox1Visible;
		private bool groupBox2Visible;
		private bool groupBox3Visible;

		/// <summary>
		/// True if the save button is allowed, false if disabled.
		/// this is the "Start Flow Rate Study" button
		/// </summary>
		public bool ActionEnabled
		{
			get { return actionEnabled; }
			set { Set(ref actionEnabled, value, "ActionEnabled"); }
		}

		/// <summary>
		/// Only the first flow study result is kept here.
		/// </summary>
		public FlowRateResults FirstFlowStudyResult
		{
			get { return firstFlowStudyResult; }
			set { Set(ref firstFlowStudyResult, value, "FirstFlowStudyResult"); }
		}

		public bool FlowRateVisible
		{
			get { return flowRateVisible; }
			set { Set(ref flowRateVisible, value, "FlowRateVisible"); }
		}

		/// <summary>
		/// The property name differs from the backing field; bindings must use the string passed to
		/// Set.
		/// </summary>
		public bool FirmwareVersionVisible
		{
			get { return groupBox1Visible; }
			set { Set(ref groupBox1Visible, value, "FirmwareVersionVisible"); }
		}
		
		public bool GPSLocationVisible
		{
			get { return groupBox2Visible; }
			set { Set(ref groupBox2Visible, value, "GPSLocationVisible"); }
		}

		public bool FlowRateStudyVisible
		{
			get { return groupBox3Visible; }
			set { Set(ref groupBox3Visible, value, "FlowRateStudyVisible"); }
		}

		/// <summary>
		/// lattitude position of endpoint
		/// </summary>
		public string GpsLattitude
		{
			get { return gpsLattitude; }
			set { Set(ref gpsLattitude, value, "GpsLattitude"); }
		}

		/// <summary>
		/// longitude position of endpoint
		/// </summary>
		public string GpsLongitude
		{
			get { return gpsLongitude; }
			set { Set(ref gpsLongitude, value, "GpsLongitude"); }
		}

		/// <summary>
		/// True if the message output window is visible, false if disabled.
		/// </summary>
		public bool MessageVisible
		{
			get { return messageVisible; }
			set { Set(ref messageVisible, value, "MessageVisible"); }
		}

		/// <summary>
		/// True if the save flow rate study button is enabled, false if disabled.
		/// </summary>
		public bool SaveFlowRateStudyEnabled
		{
			get { return saveFlowRateStudyEnabled; }
			set { Set(ref saveFlowRateStudyEnabled, value, "SaveFlowRateStudyEnabled"); }
		}

		/// <summary>
		/// serial # of endpoint
		/// </summary>
		public uint SerialNumber
		{
			get { return serialNumber; }
			set { Set(ref serialNumber, value, "SerialNumber"); }
		}

		/// <summary>
		/// True if the text is visible, false if it is hidden.
		/// this is used to show the "Flow Rate DAta Avaliable message"
		/// </summary>
		public bool TextVisible
		{
			get { return textVisible; }
			set { Set(ref textVisible, value, "TextVisible"); }
		}

		/// <summary>
		/// firmware version
		/// </summary>
		public string Version
		{
			get { return version; }
			set { Set(ref version, value, "Version"); }
		}

		#endregion
	}
}
