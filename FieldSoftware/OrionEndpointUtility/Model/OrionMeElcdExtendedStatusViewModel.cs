/*
 * Holds the values shown for an ELCD extended status reading. These are the whole Status and
 * IRData objects, boolean alarm and encoder flags, descriptive strings and a reverse-flow total.
 * Every property is a private field plus a setter that routes through the inherited Set with the
 * property's public name. No property is derived from another inside this class. Whoever fills the
 * model must therefore keep the flags, their text and their visibility companions consistent with
 * Status.
 */
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class OrionMeElcdExtendedStatusViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// Nullable so that "no dial count" stays distinct from zero; it starts null.
        /// </summary>
        private byte? dials;
        private bool encoderEndOfLife;
        private bool encoderError;
        private bool encoderProgrammed;
        /// <summary>
        /// This visibility companion, like pressureVisible and exceedingMaxFlowVisible, is separate
        /// from the value it governs. Setting one leaves the other unchanged.
        /// </summary>
        private bool encoderProgrammedVisible;
        private bool encoderRemoval;
        /// <summary>
        /// The text companions for the removal and tamper flags are independent strings and start
        /// null.
        /// </summary>
        private string encoderRemovalText;
        private bool encoderTamper;
        private string encoderTamperText;
        private bool encoderTemperature;
        /// <summary>
        /// Backs EncoderProtocol; no property in this class carries this field's name.
        /// </summary>
        private string encoderType;
        private bool endpointProgrammed;
        /// <summary>
        /// Same type as the IRData on the programming page model but held in a separate field;
        /// nothing here shares the two.
        /// </summary>
        private OrionIRData iRData;
        private bool leak;
        private bool lowBattery;
        /// <summary>
        /// The meter size and the unit of measure are held as display strings, not parsed values.
        /// </summary>
        private string meterSizeType;
        private bool mobileMode;
        private bool noUsage;
        private bool reverseFlow;
        /// <summary>
        /// Unsigned, so a negative total cannot be stored; it starts at 0.
        /// </summary>
        private uint reverseFlowTotal;
        /// <summary>
        /// The whole status object is kept alongside the individual flags, but none of the flags
        /// are read from it here.
        /// </summary>
        private ELCDExtendedStatus status;
        private bool tamper;
        private string unitOfMeasure;
        private bool pressure;
        private bool pressureVisible;
        private bool exceedingMaxFlow;
        private bool exceedingMaxFlowVisible;

        public byte? Dials
        {
            get { return dials; }
            set { Set(ref dials, value, "Dials"); }
        }

        public bool EncoderEndOfLife
        {
            get { return encoderEndOfLife; }
            set { Set(ref encoderEndOfLife, value, "EncoderEndOfLife"); }
        }

        public bool EncoderError
        {
            get { return encoderError; }
            set { Set(ref encoderError, value, "EncoderError"); }
        }

        public bool EncoderProgrammed
        {
            get { return encoderProgrammed; }
            set { Set(ref encoderProgrammed, value, "EncoderProgrammed"); }
        }

        public bool EncoderProgrammedVisible
        {
            get { return encoderProgrammedVisible; }
            set { Set(ref encoderProgrammedVisible, value, "EncoderProgrammedVisible"); }
        }

        public bool EncoderRemoval
        {
            get { return encoderRemoval; }
            set { Set(ref encoderRemoval, value, "EncoderRemoval"); }
        }

        public string EncoderRemovalText
        {
            get { return encoderRemovalText; }
            set { Set(ref encoderRemovalText, value, "EncoderRemovalText"); }
        }

        public bool EncoderTamper
        {
            get { return encoderTamper; }
            set { Set(ref encoderTamper, value, "EncoderTamper"); }
        }

        public string EncoderTamperText
        {
            get { return encoderTamperText; }
            set { Set(ref encoderTamperText, value, "EncoderTamperText"); }
        }

        public bool EncoderTemperature
        {
            get { return encoderTemperature; }
            set { Set(ref encoderTemperature, value, "EncoderTemperature"); }
        }

        /// <summary>
        /// The public name is EncoderProtocol and the change notification is raised as
        /// "EncoderProtocol", so a binding to EncoderProtocol is told when the value changes.
        /// </summary>
        public string EncoderProtocol
        {
            get { return encoderType; }
            set { Set(ref encoderType, value, "EncoderProtocol"); }
        }

        public bool EndpointProgrammed
        {
            get { return endpointProgrammed; }
            set { Set(ref endpointProgrammed, value, "EndpointProgrammed"); }
        }

        public OrionIRData IRData
        {
            get { return iRData; }
            set { Set(ref iRData, value, "IRData"); }
        }

        public bool Leak
        {
            get { return leak; }
            set { Set(ref leak, value, "Leak"); }
        }

        public bool LowBattery
        {
            get { return lowBattery; }
            set { Set(ref lowBattery, value, "LowBattery"); }
        }

        public string MeterSizeType
        {
            get { return meterSizeType; }
            set { Set(ref meterSizeType, value, "MeterSizeType"); }
        }

        public bool MobileMode
        {
            get { return mobileMode; }
            set { Set(ref mobileMode, value, "MobileMode"); }
        }

        public bool NoUsage
        {
            get { return noUsage; }
            set { Set(ref noUsage, value, "NoUsage"); }
        }

        public bool ReverseFlow
        {
            get { return reverseFlow; }
            set { Set(ref reverseFlow, value, "ReverseFlow"); }
        }

        public uint ReverseFlowTotal
        {
            get { return reverseFlowTotal; }
            set { Set(ref reverseFlowTotal, value, "ReverseFlowTotal"); }
        }

        /// <summary>
        /// Replacing Status does not refresh the boolean properties; each one must be set
        /// separately.
        /// </summary>
        public ELCDExtendedStatus Status
        {
            get { return status; }
            set { Set(ref status, value, "Status"); }
        }

        public bool Tamper
        {
            get { return tamper; }
            set { Set(ref tamper, value, "Tamper"); }
        }

        public string UnitOfMeasure
        {
            get { return unitOfMeasure; }
            set { Set(ref unitOfMeasure, value, "UnitOfMeasure"); }
        }

        public bool Pressure
        {
            get { return pressure; }
            set { Set(ref pressure, value, "Pressure"); }
        }

        public bool PressureVisible
        {
            get { return pressureVisible; }
            set { Set(ref pressureVisible, value, "PressureVisible"); }
        }

        public bool ExceedingMaxFlow
        {
            get { return exceedingMaxFlow; }
            set { Set(ref exceedingMaxFlow, value, "ExceedingMaxFlow"); }
        }

        public bool ExceedingMaxFlowVisible
        {
            get { return exceedingMaxFlowVisible; }
            set { Set(ref exceedingMaxFlowVisible, value, "ExceedingMaxFlowVisible"); }
        }
    }
}
