/*
 * Holds the extended status of one endpoint as encoder and meter flags, descriptive text, a
 * reverse-flow total, an IR data object and a status value. Each property's setter passes its
 * backing field by reference, the new value and the property's own name to the inherited Set
 * method. No property updates another, so whoever fills the model must set each flag, its matching
 * text and the overall Status separately.
 */
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class OrionwMBusELCDExtendedStatusViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// A nullable byte, so null means no dial count was set and is not the same as zero.
        /// </summary>
        public byte? Dials
        {
            get { return dials;  }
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

        /// <summary>
        /// Kept apart from EncoderProgrammed, and setting one never changes the other.
        /// </summary>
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

        /// <summary>
        /// Text paired with EncoderRemoval but not derived from it, and nothing in this class keeps
        /// the two in step.
        /// </summary>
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

        /// <summary>
        /// Like EncoderRemovalText, this is set independently of the EncoderTamper flag it sits
        /// beside.
        /// </summary>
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

        public bool BadEncoder
        {
            get { return badEncoder; }
            set { Set(ref badEncoder, value, "BadEncoder"); }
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

        /// <summary>
        /// Spelled MeterSizeType here, unlike MeterSizeAndType in the other extended status model,
        /// so any code that binds by property name must use this spelling.
        /// </summary>
        public string MeterSizeType
        {
            get { return meterSizeType; }
            set { Set(ref meterSizeType, value, "MeterSizeType"); }
        }

        public bool BrokenPipe
        {
            get { return brokenPipe; }
            set { Set(ref brokenPipe, value, "BrokenPipe"); }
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

        /// <summary>
        /// An unsigned 32-bit total, so it cannot hold a negative value and ranges from 0 to
        /// 4294967295.
        /// </summary>
        public uint ReverseFlowTotal
        {
            get { return reverseFlowTotal; }
            set { Set(ref reverseFlowTotal, value, "ReverseFlowTotal"); }
        }

        /// <summary>
        /// Holds the ELCDWMBusExtendedStatus value alongside the separate flags, and assigning it
        /// changes none of them.
        /// </summary>
        public ELCDWMBusExtendedStatus Status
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

        #region Private Fields
        private byte? dials;

        private bool encoderEndOfLife;

        private bool encoderError;

        private bool encoderProgrammed;

        private bool encoderProgrammedVisible;

        private bool encoderRemoval;

        private string encoderRemovalText;

        private bool encoderTamper;

        private string encoderTamperText;

        private bool encoderTemperature;

        private bool badEncoder;

        private OrionIRData iRData;

        private bool leak;

        private bool lowBattery;

        private string meterSizeType;

        private bool brokenPipe;

        private bool noUsage;

        private bool reverseFlow;

        private uint reverseFlowTotal;

        private ELCDWMBusExtendedStatus status;

        private bool tamper;

        private string unitOfMeasure;  
        #endregion
    }
}
