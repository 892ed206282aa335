/*
 * Holds the bindable state for the profile extraction page: display flags, endpoint readings,
 * chosen unit, extraction mode and progress values that a presenter writes and the view reads.
 * Almost every property stores its value through the base class Set helper, and the
 * OnPropertyChanged override adds a follow-up notification for the computed UnitText whenever Unit
 * changes. The constructor seeds the starting layout, and the IProgressReporter members let long
 * reads report how far they have got through this same object. UsingRF is worked out on each read
 * from the current extraction mode.
 */
using System;
using System.Resources;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
	/// <summary>
	/// Besides the view model base class, the page object is itself the progress sink, so a reader
	/// can be handed this instance wherever an IProgressReporter is wanted.
	/// </summary>
	public class OrionProfileExtractionPageViewModel : SynchronizedBaseEntity, IProgressReporter
	{
		public OrionProfileExtractionPageViewModel()
		{
			// Only ActionsEnabled and SelectedDate go through their setters here; the other
			// defaults are written straight to the fields, so no notification is raised for them
			// during construction.
			ActionsEnabled = true;
			parametersVisible = false;
			// A factor of 1 leaves pressure values unscaled until something else sets it.
			pressureFactor = 1f;
			style = ProgressStyle.None;
			unit = Unit.None;
			// OrionCEIR is the starting mode, so UsingRF reads false on a new instance.
			communicationMode = ProfileExtractionMode.OrionCEIR;
			clearDataVisible = true;
			SelectedDate = null;	
		}

		private bool actionsEnabled;
		public bool ActionsEnabled
		{
			get { return actionsEnabled; }
			set { Set(ref actionsEnabled, value); }
		}

		private bool clearDataVisible;
		public bool ClearDataVisible
		{
			get { return clearDataVisible; }
			set { Set(ref clearDataVisible, value); }
		}

		private ProfileExtractionMode communicationMode;
		public ProfileExtractionMode CommunicationMode
		{
			get
			{
				return communicationMode;
			}
			set
			{
				Set(ref communicationMode, value);
			}
		}

		private bool connectRadioVisible;
		public bool ConnectRadioVisible
		{
			get { return connectRadioVisible; }
			set { Set(ref connectRadioVisible, value); }
		}

		private int days;
		public int Days
		{
			get { return days; }
			set { Set(ref days, value); }
		}

		private bool detailsVisible;
		public bool DetailsVisible
		{
			get { return detailsVisible; }
			set { Set(ref detailsVisible, value); }
		}

		private bool deviceError;
		public bool DeviceError
		{
			get { return deviceError; }
			set { Set(ref deviceError, value); }
		}

		private string endpointType;
		public string EndpointType
		{
			get { return endpointType; }
			set { Set(ref endpointType, value); }
		}

		private bool endpointTypeVisible;
		public bool EndpointTypeVisible
		{
			get { return endpointTypeVisible; }
			set { Set(ref endpointTypeVisible, value); }
		}

		private GasDriveCircle gasDriveCircle;
		public GasDriveCircle GasDriveCircle
		{
			get { return gasDriveCircle; }
			set { Set(ref gasDriveCircle, value); }
		}

		private bool graphVisible;
		public bool GraphVisible
		{
			get { return graphVisible; }
			set { Set(ref graphVisible, value); }
		}

		private bool mainPanelVisible;
		public bool MainPanelVisible
		{
			get { return mainPanelVisible; }
			set { Set(ref mainPanelVisible, value); }
		}

		private string initialRadioStatus;
		public string InitialRadioStatus
		{
			get { return initialRadioStatus; }
			set { Set(ref initialRadioStatus, value); }
		}

		private bool initialRadioStatusVisible;
		public bool InitialRadioStatusVisible
		{
			get { return initialRadioStatusVisible; }
			set { Set(ref initialRadioStatusVisible, value); }
		}

		private bool initialReadVisible;
		public bool InitialReadVisible
		{
			get { return initialReadVisible; }
			set { Set(ref initialReadVisible, value); }
		}

		/// <summary>
		/// Unsigned 16-bit, so it holds 0 to 65535 and cannot go negative.
		/// </summary>
		private ushort interval;
		public ushort Interval
		{
			get { return interval; }
			set { Set(ref interval, value); }
		}

		private bool leak;
		public bool Leak
		{
			get { return leak; }
			set { Set(ref leak, value); }
		}

		/// <summary>
		/// Null until a reading has been taken, which lets the view tell "no data" apart from a
		/// real timestamp.
		/// </summary>
		private DateTime? newestReading;
		public DateTime? NewestReading
		{
			get { return newestReading; }
			set { Set(ref newestReading, value); }
		}
		/// <summary>
		/// An auto-property that does not pass through Set, so changing it raises no notification
		/// from this class.
		/// </summary>
		public bool ObtainingExtendedStatus { get; set; }

		private DateTime? oldestReading;
		public DateTime? OldestReading
		{
			get { return oldestReading; }
			set { Set(ref oldestReading, value); }
		}

		private bool parametersVisible;
		public bool ParametersVisible
		{
			get { return parametersVisible; }
			set { Set(ref parametersVisible, value); }
		}

		private float pressureFactor;
		public float PressureFactor
		{
			get { return pressureFactor; }
			set { Set(ref pressureFactor, value); }
		}

		private bool programmed;
		public bool Programmed
		{
			get { return programmed; }
			set { Set(ref programmed, value); }
		}

		#region IProgressReporter Implementation

		/// <summary>
		/// Progress and MaxProgress are plain stored integers; nothing here clamps Progress to the
		/// 0..MaxProgress range, so callers keep that relation themselves.
		/// </summary>
		private int maxProgress;
		public int MaxProgress
		{
			get
			{
				return maxProgress;
			}
			set
			{
				Set(ref maxProgress, value);
			}
		}

		private int progress;
		public int Progress
		{
			get
			{
				return progress;
			}
			set
			{
				Set(ref progress, value);
			}
		}

		private string progressStatus;
		public string ProgressStatus
		{
			get
			{
				return progressStatus;
			}
			set
			{
				Set(ref progressStatus, value);
			}
		}

		private string progressText;
		public string ProgressText
		{
			get { return progressText; }
			set { Set(ref progressText, value); }
		}

		private bool progressVisible;
		public bool ProgressVisible
		{
			get { return progressVisible; }
			set { Set(ref progressVisible, value); }
		}

		private ProgressStyle style;
		public ProgressStyle Style
		{
			get { return style; }
			set { Set(ref style, value); }
		}

		/// <summary>
		/// Like ObtainingExtendedStatus, this bypasses Set; a reader polling it sees the new value,
		/// but bound controls are not told it changed.
		/// </summary>
		public bool Canceled { get; set; }

		#endregion

		private int quantity;
		public int Quantity
		{
			get { return quantity; }
			set { Set(ref quantity, value); }
		}

		private string readResolution;
		public string ReadResolution
		{
			get { return readResolution; }
			set { Set(ref readResolution, value); }
		}

		private bool reverseFlow;
		public bool ReverseFlow
		{
			get { return reverseFlow; }
			set { Set(ref reverseFlow, value); }
		}

		private string selectedUnit;
		public string SelectedUnit
		{
			get { return selectedUnit; }
			set { Set(ref selectedUnit, value); }
		}

		/// <summary>
		/// Nullable so that an empty field can be told apart from a serial number of 0.
		/// </summary>
		private uint? serialNumber;
		public uint? SerialNumber
		{
			get
			{
				return serialNumber;
			}
			set
			{
				Set(ref serialNumber, value);
			}
		}

		private bool serialNumberReadOnly;
		public bool SerialNumberReadOnly
		{
			get
			{
				return serialNumberReadOnly;
			}
			set
			{
				Set(ref serialNumberReadOnly, value);
			}
		}

		/// <summary>
		/// Starts as null from the constructor, meaning no date is chosen.
		/// </summary>
		private DateTime? selectedDate;
		public DateTime? SelectedDate
		{
			get { return selectedDate; }
			set {  Set(ref selectedDate,value); }
		}

		private string selectedDisplayTime;
		public string SelectedDisplayTime
		{
			get { return selectedDisplayTime; }
			set { Set(ref selectedDisplayTime, value); }
		}

		private Status status;
		public Status Status
		{
			get { return status; }
			set { Set(ref status, value); }
		}

		private bool tamper;
		public bool Tamper
		{
			get { return tamper; }
			set { Set(ref tamper, value); }
		}

		private TestCircle testCircle;
		public TestCircle TestCircle
		{
			get { return testCircle; }
			set { Set(ref testCircle, value); }
		}

		private Unit unit;
		public Unit Unit
		{
			get { return unit; }
			set { Set(ref unit, value); }
		}

		/// <summary>
		/// Has no setter and no backing field; it looks up the localized text for the current Unit
		/// through the resource manager and Resources.Culture, so it changes only when Unit does.
		/// </summary>
		public string UnitText
		{
			get { return Resources.ResourceManager.GetEnumString(unit, Resources.Culture); }
		}

		private bool unitsSelectorVisible;
		public bool UnitsSelectorVisible
		{
			get { return unitsSelectorVisible; }
			set { Set(ref unitsSelectorVisible, value); }
		}

		private bool unitVisible;
		public bool UnitVisible
		{
			get { return unitVisible; }
			set { Set(ref unitVisible, value); }
		}

		/// <summary>
		/// Computed on each read; it returns true only for OrionMERF, and any other mode, including
		/// the starting OrionCEIR, gives false.
		/// </summary>
		public bool UsingRF
		{
			get
			{
				return communicationMode == ProfileExtractionMode.OrionMERF;
			}
		}

		protected override void OnPropertyChanged(string propertyName)
		{
			// The base notification is raised first so listeners see the Unit change before the
			// derived UnitText change.
			base.OnPropertyChanged(propertyName);
			//So the view can bind to UnitText and display a user readable representation of the Unit value.
			if (string.Equals(nameof(Unit), propertyName))
			{
				// Without this second notification a binding to UnitText would keep showing the
				// text for the old unit.
				base.OnPropertyChanged(nameof(UnitText));
			}
		}

		private string changePanelText;
		public string ChangePanelText
		{
			get { return changePanelText; }
			set { Set(ref changePanelText, value); }
		}
	}
}
