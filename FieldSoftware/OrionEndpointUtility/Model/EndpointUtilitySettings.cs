/*
 * Wraps a string-keyed Settings store in typed properties. Boolean flags are converted on read and
 * written back as text. Each default circle property stores only a numeric Code or ID, and its
 * getter looks that key up in the circle collections passed to the constructor. Save persists the
 * store and reports a failure in a dialog instead of throwing. SetupLanguage applies the stored
 * language name to GlobalResources.Culture.
 */
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.View;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class EndpointUtilitySettings
    {
		private Settings settings;
		private IEnumerable<GasDriveCircle> gasDriceCircles;
        private IEnumerable<TestCircle> testCircles;
		
		public EndpointUtilitySettings(Settings settings, IEnumerable<GasDriveCircle> gasDriceCircles, IEnumerable<TestCircle> testCircles) {
			this.settings = settings;
			this.gasDriceCircles = gasDriceCircles;
            this.testCircles = testCircles;
        }
		
		public Boolean AddHeader {
			get {
				// When the conversion yields null, the flag reads as false, so it stays off until
				// a value is stored.
				Boolean? value = settings["UseIRProgrammingFileHeader"].ToBoolean();
				return (value == null ? false : value.Value);
			}
			set {
				settings["UseIRProgrammingFileHeader"] = value.ToString();
			}
		}

        public Boolean UseOldCsvFormat
        {
            get
            {
                Boolean? value = settings["UseOldCsvFormat"].ToBoolean();
                return (value == null ? false : value.Value);
            }
            set
            {
                settings["UseOldCsvFormat"] = value.ToString();
            }
        }
		
		public Boolean ActivateViaIR {
			get {
				Boolean? value = settings["ActivateViaIR"].ToBoolean();
				return (value == null ? false : value.Value);
			}
			set {
				settings["ActivateViaIR"] = value.ToString();
			}
		}
		
		public TestCircle DefaultADETestCircle {
			get {
				Int32? code = settings["DefaultENCTestCircleCode"].ToInt32();
                // The getter searches testCircles on every read. It returns null when no code is
                // stored or when no circle has the stored code.
                return (code == null ? default(TestCircle) : testCircles.FirstOrDefault(item => item.Code == code));
			}
			set {
				settings["DefaultENCTestCircleCode"] = value.Code.ToString();
			}
		}
		
		public GasDriveCircle DefaultGasDriveCircle {
			get {
				Int32? id = settings["DefaultGasDriveCircleId"].ToInt32();
				// Same lookup as the test circles, but keyed by ID and searched in the gas drive
				// circle list.
				return (id == null ? default(GasDriveCircle) : gasDriceCircles.FirstOrDefault(item => item.ID == id));
			}
			set { 
				settings["DefaultGasDriveCircleId"] = value.ID.ToString();
			}
		}
		
		public TestCircle DefaultRTRTestCircle {
			get {
				Int32? code = settings["DefaultRTRTestCircleCode"].ToInt32();
				return (code == null ? null : testCircles.FirstOrDefault(item => item.Code == code));
			}
			set {
				settings["DefaultRTRTestCircleCode"] = value.Code.ToString();
			}
		}
		
		/// <summary>
		/// Read-only. Null is passed through when the stored text gives no UInt16 value.
		/// </summary>
		public UInt16? LTERegistrationTimeout {
			get { return settings["LTE.NetworkRegistrationTimeout"].ToUInt16(); }
		}
		
		public SettingsDictionaryList DeviceSettings {
			get { return settings.DeviceSettings; }
		}
		
		public Boolean EngineeringMode {
			get {
				Boolean? mode = settings["EngineeringMode"].ToBoolean();
				return (mode != null ? mode.Value : false);
			}
			set {
				settings["EngineeringMode"] = value.ToString();
			}
		}
		
		/// <summary>
		/// Not stored in the settings store, so it lasts only as long as this object and Save does
		/// not write it.
		/// </summary>
		public String LastIRProgrammingPage { get; set; }
		
		public String SelectedLanguage {
			get { return settings["SelectedLanguage"]; }
			set { settings["SelectedLanguage"] = value; }
		}
		
		/// <summary>
		/// Returns false after showing the exception's message and stack trace, so callers must
		/// check the result rather than catch an exception.
		/// </summary>
		public Boolean Save(ISynchronizer synchronizer) {
			Boolean success = false;
			
			try {
				settings.Save();
				success = true;
			}
			catch (Exception ex)
			{
				TextDialog.ShowOn(synchronizer, String.Format(
					"An unexpected error was encountered saving the settings.{0}Exception Details:{0}{1}{0}{2}",
					Environment.NewLine, ex.Message, ex.StackTrace),
					"Unexpected Error Encountered");
			}

			return success;
		}
		
		public void SetupLanguage() {
			// An empty or missing name falls back to the current UI culture. Otherwise the name
			// goes to the CultureInfo constructor, which throws for a culture name it does not
			// recognise.
			GlobalResources.Culture = (String.IsNullOrEmpty(SelectedLanguage) ? CultureInfo.CurrentUICulture : new CultureInfo(SelectedLanguage));
		}
	}
}
