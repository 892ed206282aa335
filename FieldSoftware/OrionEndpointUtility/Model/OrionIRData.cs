/*
 * Holds the readings, status and display flags for one ORION endpoint unit, linked through
 * NextUnitData to the partner unit of a local/remote pair. Every bindable property writes through
 * the base class's Set, and OnPropertyChanged adds a UnitText notice when EndpointUnit changes.
 * The two date-free log paths work as a cycle: MarkOriginalValues records the current reading,
 * radio status and gas counter settings, and each successful WriteLog appends a CSV row that puts
 * those recorded values beside the current ones. It then records the current values again, so the
 * next row's "original" columns hold this row's "new" values.
 */
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using System;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Text;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class OrionIRData : SynchronizedBaseEntity
    {
        private string actionText;

        private bool actionsEnabled;

        private int batteryStatus;

        private uint dailyReading;

        private bool dailyReadingVisible;

        private string endpointType;

        private Unit endpointUnit;

        private FirmwareVersion firmwareVersion;

        private bool firmwareVersionVisible;

        private GasDriveCircle gasDriveCircle;

        private GPSCoordinates gpsPostion;

        private bool highPowerVisible;

        private bool isDual;

        private Color inputBackColor;

        /// <summary>
        /// Partner unit of the pair; the parameterless constructor links the two instances to each
        /// other.
        /// </summary>
        private OrionIRData nextUnitData;

        private float pressureFactor;

        private string radioStatus;

        private bool readActionEnabled;

        private uint reading;

        private bool readingReadOnly;

        private int readingSubCountDigits;

        private uint serialNumber;

        private Status status;

        private DateTime time;

        private bool listenVisible;

        private string endpointDateTime;

        /// <summary>
        /// Builds a Local unit and its Remote partner. The partner uses the Unit constructor, which
        /// creates no partner of its own, so construction does not recurse.
        /// </summary>
        public OrionIRData()
        {
            this.actionsEnabled = true;
            this.readActionEnabled = true;
            // Starts at 1.0 and is written unchanged into the log's last column unless set.
            this.pressureFactor = 1.0f;
            this.endpointUnit = Unit.Local;
            this.nextUnitData = new OrionIRData(Unit.Remote);
            // Assigns the partner's field directly rather than through Set, so no change notice is
            // raised for it.
            this.nextUnitData.nextUnitData = this;
            // Only this constructor turns ListenVisible on; a unit built with the Unit constructor
            // starts with it false.
            this.listenVisible = true;
        }

        /// <summary>
        /// Leaves NextUnitData null. Callers must assign it before GetTransmitterIdentity runs on a
        /// Remote unit or on a dual Local unit, since both read the partner.
        /// </summary>
        public OrionIRData(Unit unit)
        {
            this.actionsEnabled = true;
            this.readActionEnabled = true;
            this.pressureFactor = 1.0f;
            this.endpointUnit = unit;
        }

        /// <summary>
        /// Each property below stores its value through the base class's Set, so the change goes
        /// through the notification path rather than a bare field write.
        /// </summary>
        public string ActionText
        {
            get { return this.actionText; }
            set { this.Set(ref this.actionText, value); }
        }

        public bool ActionsEnabled
        {
            get { return this.actionsEnabled; }
            set { this.Set(ref this.actionsEnabled, value); }
        }

        public int BatteryStatus
        {
            get { return this.batteryStatus; }
            set { this.Set(ref this.batteryStatus, value); }
        }

        public uint DailyReading
        {
            get { return this.dailyReading; }
            set { this.Set(ref this.dailyReading, value); }
        }

        public bool DailyReadingVisible
        {
            get { return this.dailyReadingVisible; }
            set { this.Set(ref this.dailyReadingVisible, value); }
        }

        public string EndpointDateTime
        {
            get { return this.endpointDateTime; }
            set { this.Set(ref this.endpointDateTime, value); }
        }

        public string EndpointType
        {
            get { return this.endpointType; }
            set { this.Set(ref this.endpointType, value); }
        }

        public Unit EndpointUnit
        {
            get { return this.endpointUnit; }
            set { this.Set(ref this.endpointUnit, value); }
        }

        public FirmwareVersion FirmwareVersion
        {
            get { return this.firmwareVersion; }
            set { this.Set(ref this.firmwareVersion, value); }
        }

        public bool FirmwareVersionVisible
        {
            get { return this.firmwareVersionVisible; }
            set { this.Set(ref this.firmwareVersionVisible, value); }
        }

        public GasDriveCircle GasDriveCircle
        {
            get { return this.gasDriveCircle; }
            set { this.Set(ref this.gasDriveCircle, value); }
        }

        public GPSCoordinates GpsPostion
        {
            get { return this.gpsPostion; }
            set { this.Set(ref this.gpsPostion, value); }
        }

        public bool HighPowerVisible
        {
            get { return this.highPowerVisible; }
            set { this.Set(ref this.highPowerVisible, value); }
        }

        public Color InputBackColor
        {
            get { return this.inputBackColor; }
            set { this.Set(ref this.inputBackColor, value); }
        }

        public bool IsDual
        {
            get { return this.isDual; }
            set { this.Set(ref this.isDual, value); }
        }

        /// <summary>
        /// These Original* properties are plain auto-properties without notification.
        /// MarkOriginalValues fills them, and WriteLog reads them as the "before" columns of a log
        /// row.
        /// </summary>
        public byte? OriginalIndexIncrementCounts { get; set; }

        public byte? OriginalMeterPulsesPerIndexIncrement { get; set; }

        public string OriginalRadioStatus { get; set; }

        public uint? OriginalReading { get; set; }

        public uint? OriginalRollover { get; set; }

        public OrionIRData NextUnitData
        {
            get { return this.nextUnitData; }
            set { this.Set(ref this.nextUnitData, value); }
        }

        public float PressureFactor
        {
            get { return this.pressureFactor; }
            set { this.Set(ref this.pressureFactor, value); }
        }

        public string RadioStatus
        {
            get { return this.radioStatus; }
            set { this.Set(ref this.radioStatus, value); }
        }

        public bool ReadActionEnabled
        {
            get { return this.readActionEnabled; }
            set { this.Set(ref this.readActionEnabled, value); }
        }

        public uint Reading
        {
            get { return this.reading; }
            set { this.Set(ref this.reading, value); }
        }

        public bool ReadingReadOnly
        {
            get { return this.readingReadOnly; }
            set { this.Set(ref this.readingReadOnly, value); }
        }

        public int ReadingSubCountDigits
        {
            get { return this.readingSubCountDigits; }
            set { this.Set(ref this.readingSubCountDigits, value); }
        }

        public uint SerialNumber
        {
            get { return this.serialNumber; }
            set { this.Set(ref this.serialNumber, value); }
        }

        public Status Status
        {
            get { return this.status; }
            set { this.Set(ref this.status, value); }
        }

        public DateTime Time
        {
            get { return this.time; }
            set { this.Set(ref this.time, value); }
        }

        /// <summary>
        /// Computed from EndpointUnit with the resource culture and has no backing field, which is
        /// why OnPropertyChanged raises its notice by hand.
        /// </summary>
        public string UnitText => Resources.ResourceManager.GetEnumString(this.EndpointUnit, Resources.Culture);

        /// <summary>
        /// Written into the quoted User column of each log row.
        /// </summary>
        public string UserPIN { get; set; }

        public bool ListenVisible
        {
            get { return this.listenVisible; }
            set { this.Set(ref this.listenVisible, value); }
        }

        /// <summary>
        /// Returns a hash that the two units of a pair share. A Remote unit lists its partner's
        /// parts before its own, and a dual Local unit lists its own parts before its partner's.
        /// Example: local type "X", unit text "L", serial 100, remote "Y", "R", 200; both units
        /// hash "XL100YR200".
        /// </summary>
        public int GetTransmitterIdentity()
        {
            if (string.IsNullOrEmpty(this.EndpointType))
            {
                // Without an endpoint type there is nothing to combine, so the identity is this
                // instance's own hash code.
                return this.GetHashCode();
            }

            StringBuilder transmitterIdentitySource = new StringBuilder();
            if (this.EndpointUnit == Unit.Remote)
            {
                transmitterIdentitySource.Append(this.NextUnitData.EndpointType)
                    .Append(this.NextUnitData.UnitText)
                    .Append(this.NextUnitData.SerialNumber)
                    .Append(this.EndpointType)
                    .Append(this.UnitText)
                    .Append(this.SerialNumber);
            }
            else
            {
                transmitterIdentitySource.Append(this.EndpointType)
                    .Append(this.UnitText)
                    .Append(this.SerialNumber);

                // A non-dual Local unit's identity covers only its own three parts, even if a
                // partner object exists.
                if (this.IsDual)
                {
                    transmitterIdentitySource.Append(this.NextUnitData.EndpointType)
                        .Append(this.NextUnitData.UnitText)
                        .Append(this.NextUnitData.SerialNumber);
                }
            }

            return transmitterIdentitySource.ToString().GetHashCode();
        }

        /// <summary>
        /// Records the current values as the baseline for the next log row. Denominator maps to
        /// index increment counts and numerator to pulses per index increment. The two gas status
        /// kinds are the only ones carrying counter settings.
        /// </summary>
        public void MarkOriginalValues()
        {
            if (this.Status is CeGasStatus)
            {
                var cegs = this.Status as CeGasStatus;
                this.OriginalIndexIncrementCounts = cegs.CounterDenominator;
                this.OriginalMeterPulsesPerIndexIncrement = cegs.CounterNumerator;
                this.OriginalRollover = cegs.Rollover;
            }
            else if (this.Status is GasExtendedStatus)
            {
                var es = this.Status as GasExtendedStatus;
                this.OriginalIndexIncrementCounts = es.CounterDenominator;
                this.OriginalMeterPulsesPerIndexIncrement = es.CounterNumerator;
                this.OriginalRollover = es.Rollover;
            }
            else
            {
                // Other status kinds clear the counter settings, so those log columns come out
                // empty rather than showing stale values.
                this.OriginalIndexIncrementCounts = null;
                this.OriginalMeterPulsesPerIndexIncrement = null;
                this.OriginalRollover = null;
            }

            this.OriginalRadioStatus = this.RadioStatus;
            this.OriginalReading = this.Reading;
        }

        /// <summary>
        /// Appends one row to the file that createFile returns and reports true only when the whole
        /// row has been written and the baseline has been recorded again.
        /// </summary>
        private bool WriteLog(string action, bool appendHeader, Func<FileInfo> createFile)
        {
            bool result = false;
            try
            {
                var logData = createFile();
                // Checked before the StreamWriter creates the file, so the header goes only into a
                // file that did not exist yet, and only when appendHeader is set.
                var isNewFile = !logData.Exists;

                using (StreamWriter sw = new StreamWriter(logData.FullName, append: true))
                {
                    if (isNewFile)
                    {
                        if(appendHeader)
                        {
                            // 22 columns; the writes below produce the same 22 fields in the same
                            // order, so any added field needs a matching header entry.
                            sw.WriteLine("S/N,Action Taken,Date/Time of Action,User,Meter Type,Raw ORION Reading,Tamper,Leak,Reverse Flow,Stuck Meter,Radio Status,New Raw ORION Reading,New Radio Status,Original Rollover,Original Index Increment,Original Pulses Per Index Increment,New Drive Circle ID,New Drive Circle Description,New Rollover,New Index Increment,New Pulses Per Index Increment,Pressure Compensation Factor");
                        }
                    }

                    // Fields stay null for status kinds that lack them. A null writes as an empty
                    // CSV field, while the leak and reverse-flow flags fall back to "0".
                    byte? cDenominator = null;
                    byte? cNumerator = null;
                    uint? rollover = null;

                    bool? leak = null;
                    bool? reverseFlow = null;

                    // Flags available per status kind: CeGas has counters, leak and reverse flow;
                    // GasExtended has counters and reverse flow; ADE, MagMeter and ELCD have leak
                    // and reverse flow; RTR has leak only.
                    if (this.Status is CeGasStatus)
                    {
                        var cegs = this.Status as CeGasStatus;
                        cDenominator = cegs.CounterDenominator;
                        cNumerator = cegs.CounterNumerator;
                        rollover = cegs.Rollover;
                        leak = cegs.Leak;
                        reverseFlow = cegs.ReverseFlow;
                    }
                    else if (this.Status is GasExtendedStatus)
                    {
                        var es = this.Status as GasExtendedStatus;
                        cDenominator = es.CounterDenominator;
                        cNumerator = es.CounterNumerator;
                        rollover = es.Rollover;
                        reverseFlow = es.ReverseFlow;
                    }
                    else if (this.Status is ADEExtendedStatus)
                    {
                        var adees = this.Status as ADEExtendedStatus;
                        leak = adees.Leak;
                        reverseFlow = adees.ReverseFlow;
                    }
                    else if (this.Status is RTRExtendedStatus)
                    {
                        var rtrees = this.Status as RTRExtendedStatus;
                        leak = rtrees.Leak;
                    }
                    else if (this.Status is MagMeterExtendedStatus)
                    {
                        var mmes = this.Status as MagMeterExtendedStatus;
                        leak = mmes.Leak;
                        reverseFlow = mmes.ReverseFlow;
                    }
                    else if (this.Status is ELCDExtendedStatus)
                    {
                        var elcdes = this.Status as ELCDExtendedStatus;
                        leak = elcdes.Leak;
                        reverseFlow = elcdes.ReverseFlow;
                    }

                    sw.Write(this.SerialNumber);
                    sw.Write(",\"");
                    sw.Write(action);
                    sw.Write("\",");
                    // Local time, in the current culture's default format.
                    sw.Write(DateTime.Now);
                    sw.Write(",\"");
                    sw.Write(this.UserPIN);
                    sw.Write("\",");
                    // Writes a numeric group code for the endpoint type, not the type text.
                    sw.Write(this.FormatEndpointTypeForLog(this.EndpointType));
                    sw.Write(",");
                    // The "Raw ORION Reading" column takes the baseline reading, and "New Raw
                    // ORION Reading" below takes the current Reading.
                    sw.Write(this.OriginalReading);
                    sw.Write(",");
                    sw.Write(this.status.Tamper ? "1" : "0");
                    sw.Write(",");
                    sw.Write((leak ?? false) ? "1" : "0");
                    sw.Write(",");
                    sw.Write((reverseFlow ?? false) ? "1" : "0");
                    sw.Write(",");
                    // NoUsage fills the "Stuck Meter" column.
                    sw.Write(this.status.NoUsage ? "1" : "0");
                    sw.Write(",\"");
                    sw.Write(this.FormatRadioStatusForLog(this.OriginalRadioStatus));
                    sw.Write("\",");
                    sw.Write(this.Reading);
                    sw.Write(",\"");
                    sw.Write(this.FormatRadioStatusForLog(this.RadioStatus));
                    sw.Write("\",");
                    sw.Write(this.OriginalRollover);
                    sw.Write(",");
                    sw.Write(this.OriginalIndexIncrementCounts);
                    sw.Write(",");
                    sw.Write(this.OriginalMeterPulsesPerIndexIncrement);
                    sw.Write(",");

                    // With no drive circle, the ID and description are left empty, but their
                    // separators are still written so the column count stays at 22.
                    if (this.GasDriveCircle != null)
                    {
                        sw.Write(this.GasDriveCircle.ID);
                    }

                    sw.Write(",\"");

                    if (this.GasDriveCircle != null)
                    {
                        sw.Write(this.GasDriveCircle.Description);
                    }

                    sw.Write("\",");
                    // The "New" rollover and counter columns come from the current status, next to
                    // the baseline values written above.
                    sw.Write(rollover);
                    sw.Write(",");
                    sw.Write(cDenominator);
                    sw.Write(",");
                    sw.Write(cNumerator);
                    sw.Write(",");
                    sw.Write(this.PressureFactor);

                    sw.WriteLine();
                    sw.Close();
                }

                // Recorded only after the row is written, so a failed attempt leaves the baseline
                // for the retry unchanged.
                this.MarkOriginalValues();
                result = true;
            }
            catch
            { }
            return result;
        }

        /// <summary>
        /// Tries QK_Log.csv under "Log Files" first. Only if that attempt fails does it write to
        /// the user's application-data folder, and the result of that second attempt is not
        /// checked. Whether a header is written is decided separately for each file, by whether
        /// that file already existed.
        /// </summary>
        public void WriteLog(string action, bool appendHeader)
        {
            if(!this.WriteLog(action, appendHeader, () => FileInfoExtensions.EnsureFileLocation("Log Files", "QK_Log.csv")))
            {
                this.WriteLog(action, appendHeader, () => FileInfoExtensions.EnsureFileLocation(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CalvaVo, Inc", "ORION Endpoint Utility", "QK_Log.csv"));
            }
        }

        /// <summary>
        /// Takes the second space-separated word when the text has more than one, so "A B C" is
        /// compared as "B". The text is then compared exactly and case-sensitively with the
        /// endpoint-type resource strings. A match returns its group code; no match returns -1. A
        /// null type throws here, and inside WriteLog that becomes a failed attempt.
        /// </summary>
        private int FormatEndpointTypeForLog(string endpointType)
        {
            var splitlist = endpointType.Split(new char[] { ' ' });

            if (splitlist.Length > 1)
            {
                endpointType = splitlist[1];
            }

            if (string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_RTR) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_DualRTR))
            {
                return 0;
            }

            if (string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_ADE) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_DualADE) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_ELCD) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_DualELCD) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_MagMeter) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_DualMagMeter) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_Permalog) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_DualPermalog))
            {
                return 1;
            }

            if (string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_Gas) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_GasIntegral) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_GasRemote) ||
                string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_DualGasRemote))
            {
                return 2;
            }

            if (string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_RepeatedWater))
            {
                return 5;
            }

            if (string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_RepeatedGas))
            {
                return 6;
            }

            if (string.Equals(endpointType, Resources.CalvaVo_FieldSoftware_Orion_EndpointType_WMM))
            {
                return 7;
            }

            return -1;
        }

        /// <summary>
        /// Maps mobile or fixed mode to "On", sleep to "Stopped" and wake-on-consumption to
        /// "Paused". Anything else, including null, becomes "Unknown".
        /// </summary>
        private string FormatRadioStatusForLog(string radioStatus)
        {
            if (string.Equals(radioStatus, Resources.CalvaVo_FieldSoftware_Orion_OperatingMode_MobileMode) ||
                string.Equals(radioStatus, Resources.CalvaVo_FieldSoftware_Orion_OperatingMode_FixedMode))
            {
                return "On";
            }

            if (string.Equals(radioStatus, Resources.CalvaVo_FieldSoftware_Orion_OperatingMode_SleepMode))
            {
                return "Stopped";
            }

            if (string.Equals(radioStatus, Resources.CalvaVo_FieldSoftware_Orion_OperatingMode_WakeOnComsumption))
            {
                return "Paused";
            }

            return "Unknown";
        }

        /// <summary>
        /// UnitText depends only on EndpointUnit, so a change to the unit also raises a UnitText
        /// notice and bound displays refresh the localized text.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (string.Equals(propertyName, "EndpointUnit"))
            {
                base.OnPropertyChanged("UnitText");
            }
        }
    }
}
