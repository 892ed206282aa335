/*
 * Holds the extended status of one endpoint as flags, text, an IR data object and a status value.
 * Each one sits behind a property whose setter passes its backing field by reference, the new
 * value and the property's own name to the inherited Set method. No property updates another, so
 * callers may set them in any order and must set each related property themselves.
 */
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class OrionMeAdeExtendedStatusViewModel : SynchronizedBaseEntity
    {
        public bool ActionsVisible
        {
            get { return actionsVisible; }
            set { Set(ref actionsVisible, value, "ActionsVisible"); }
        }

        /// <summary>
        /// Nullable, so a dial count that was never set stays null, which is distinct from zero.
        /// </summary>
        public byte? Dials
        {
            get { return dials; }
            set { Set(ref dials, value, "Dials"); }
        }

        public bool EncoderError
        {
            get { return encoderError; }
            set { Set(ref encoderError, value, "EncoderError"); }
        }

        /// <summary>
        /// Backed by the encoderType field, but the name passed to Set is "EncoderProtocol", so Set
        /// receives the property name and not the field name.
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

        /// <summary>
        /// Holds a reference to an OrionIRData object, and assigning a new one hands that reference
        /// to Set.
        /// </summary>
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

        public string MeterSizeAndType
        {
            get { return meterSizeAndType; }
            set { Set(ref meterSizeAndType, value, "MeterSizeAndType"); }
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

        /// <summary>
        /// Assigning Status changes none of the separate flag properties in this class, so each
        /// flag has to be set on its own.
        /// </summary>
        public ADEExtendedStatus Status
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
        private bool actionsVisible;

        private byte? dials;

        private bool encoderError;

        /// <summary>
        /// Backing store for EncoderProtocol despite its different name.
        /// </summary>
        private string encoderType;

        private bool endpointProgrammed;

        private OrionIRData iRData;

        private bool leak;

        private bool lowBattery;

        private string meterSizeAndType;

        private bool mobileMode;

        private bool noUsage;

        private bool reverseFlow;

        private ADEExtendedStatus status;

        private bool tamper;

        private string unitOfMeasure;  
        #endregion
    }
}
