/*
 * Turns one ELCDExtendedStatus reading into a bindable view model. The constructor copies the
 * status flags into backing fields and turns the enum values into display strings through the
 * Orion resource manager and culture. It then picks the label texts and visibility flags by
 * whether the meter size and type is one of five E Series values. After that, each property reads
 * its field and writes through the inherited Set, passing its own property name.
 */
using System;
using System.Resources;
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.Model
{
    public class ElcdExtendedStatusViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// Empty when the status has no dial count or a count of zero; otherwise the count as text,
        /// for example 6 becomes "6".
        /// </summary>
        private string _Dials;
        private bool _EncoderEndOfLife;
        private bool _EncoderError;
        private bool _EncoderProgrammed;
        private bool _EncoderProgrammedVisible;
        private string _EncoderProtocol;
        private bool _EncodeRemoval;
        private string _EncoderRemovalText;
        private bool _EncoderTamper;
        private string _EncoderTamperText;
        private bool _EncoderTemperature;
        private string _EncoderTemperatureText;
        private bool _ExceedingMaxFlow;
        private bool _ExceedingMaxFlowVisible;
        private bool _Leak;
        private bool _LowBattery;
        private string _MeterSizeAndType;
        private bool _MobileModeIndicator;
        private bool _NoUsage;
        private bool _Programmed;
        private bool _ReverseFlow;
        private string _ReverseFlowTotal;
        private bool _Tamper;
        private string _UnitOfMeasure;

        /// <summary>
        /// Fields are assigned directly rather than through the setters, so construction makes no
        /// Set calls. A null status throws on its first member access.
        /// </summary>
        public ElcdExtendedStatusViewModel(ELCDExtendedStatus status)
        {
            _Programmed = status.Programmed;
            _Tamper = status.Tamper;
            _MobileModeIndicator = status.MobileModeIndicator;
            _LowBattery = status.LowBattery;
            // This field is spelled _EncodeRemoval but backs the EncoderRemoval property, so
            // renames have to keep both in step.
            _EncodeRemoval = status.EncoderRemoval;
            _EncoderTemperature = status.EncoderTemperature;
            _EncoderEndOfLife = status.EncoderEndOfLife;
            _NoUsage = status.NoUsage;
            _ReverseFlow = status.ReverseFlow;
            _Leak = status.Leak;
            _EncoderProgrammed = status.EncoderProgrammed;
            _EncoderTamper = status.EncoderTamper;
            // Gets display text for the enum from the Orion resources under Resources.Culture.
            // Unit of measure and encoder protocol follow the same path, so these strings keep the
            // culture in effect at construction.
            _MeterSizeAndType = Orion.Properties.Resources.ResourceManager.GetEnumString( status.MeterSizeAndType, Orion.Properties.Resources.Culture);
            // A null dial count and a zero count both give String.Empty, so the view cannot tell
            // them apart; 4 gives "4".
            _Dials = status.Dials == null || status.Dials == 0 ? String.Empty : status.Dials.ToString();
            _UnitOfMeasure = Orion.Properties.Resources.ResourceManager.GetEnumString(status.UnitOfMeasure, Orion.Properties.Resources.Culture);
            _EncoderProtocol = Orion.Properties.Resources.ResourceManager.GetEnumString(status.EncoderProtocol, Orion.Properties.Resources.Culture);
            // Formatted by its own ToString rather than through the resource culture used for the
            // enum strings above.
            _ReverseFlowTotal = status.ReverseFlowTotal.ToString();
            // The status's BadEncoder flag is shown as EncoderError.
            _EncoderError = status.BadEncoder;
            // Only these five E Series sizes take this branch; any other value, including one
            // added to the enum later, falls to the else branch. For example, OneInchESeries gets
            // the Empty_Pipe, Sensor_Error and Low_Temp labels, hides EncoderProgrammed and shows
            // ExceedingMaxFlow.
            if (status.MeterSizeAndType == Orion.MeterSizeAndType.FiveEighthInchESeries  || status.MeterSizeAndType == Orion.MeterSizeAndType.ThreeForthsInchESeries || status.MeterSizeAndType == Orion.MeterSizeAndType.OneInchESeries
                    || status.MeterSizeAndType == Orion.MeterSizeAndType.OneAndOneHalfInchESeries || status.MeterSizeAndType == Orion.MeterSizeAndType.TwoInchESeries)
            {
                _EncoderRemovalText = Orion.Properties.Resources.Empty_Pipe;
                _EncoderTamperText = Orion.Properties.Resources.Sensor_Error;
                _EncoderTemperatureText = Orion.Properties.Resources.Low_Temp;
                _EncoderProgrammedVisible = false;
                // The max-flow flag is copied only for E Series meters; for every other meter it
                // stays at its default false and is also hidden.
                _ExceedingMaxFlow = status.ExceedingMaxFlow;
                _ExceedingMaxFlowVisible = true;
            }
            else
            {
                // Non E Series meters get the Removal, Mag_Tamper and Temp labels and show
                // EncoderProgrammed instead of ExceedingMaxFlow.
                _EncoderRemovalText = Orion.Properties.Resources.Removal;
                _EncoderTamperText = Orion.Properties.Resources.Mag_Tamper;
                _EncoderTemperatureText = Orion.Properties.Resources.Temp;
                _EncoderProgrammedVisible = true;
                _ExceedingMaxFlowVisible = false;
            }
        }


        public string Dials
        {
            get { return _Dials; }
            // Each setter passes its property name as a literal, so renaming a property also means
            // changing this string.
            set { Set(ref _Dials, value, "Dials"); }
        }

        public bool EncoderEndOfLife
        {
            get { return _EncoderEndOfLife; }
            set { Set(ref _EncoderEndOfLife, value, "EncoderEndOfLife"); }
        }

        public bool EncoderError
        {
            get { return _EncoderError; }
            set { Set(ref _EncoderError, value, "EncoderError"); }
        }

        public bool EncoderProgrammed
        {
            get { return _EncoderProgrammed; }
            set { Set(ref _EncoderProgrammed, value, "EncoderProgrammed"); }
        }

        /// <summary>
        /// The constructor always sets this to the opposite of ExceedingMaxFlowVisible. Setting
        /// either one later does not update the other or the labels.
        /// </summary>
        public bool EncoderProgrammedVisible
        {
            get { return _EncoderProgrammedVisible; }
            set { Set(ref _EncoderProgrammedVisible, value, "EncoderProgrammedVisible"); }
        }

        public string EncoderProtocol
        {
            get { return _EncoderProtocol; }
            set { Set(ref _EncoderProtocol, value, "EncoderProtocol"); }
        }

        public bool EncoderRemoval
        {
            get { return _EncodeRemoval; }
            // The name passed is the property name, not the differently spelled field.
            set { Set(ref _EncodeRemoval, value, "EncoderRemoval"); }
        }

        /// <summary>
        /// The label texts are chosen only once, in the constructor. Changing MeterSizeAndType
        /// afterwards leaves them as they were.
        /// </summary>
        public string EncoderRemovalText
        {
            get { return _EncoderRemovalText; }
            set { Set(ref _EncoderRemovalText, value, "EncoderRemovalText"); }
        }

        public bool EncoderTamper
        {
            get { return _EncoderTamper; }
            set { Set(ref _EncoderTamper, value, "EncoderTamper"); }
        }

        public string EncoderTamperText
        {
            get { return _EncoderTamperText; }
            set { Set(ref _EncoderTamperText, value, "EncoderTamperText"); }
        }

        public bool EncoderTemperature
        {
            get { return _EncoderTemperature; }
            set { Set(ref _EncoderTemperature, value, "EncoderTemperature"); }
        }

        public string EncoderTemperatureText
        {
            get { return _EncoderTemperatureText; }
            set { Set(ref _EncoderTemperatureText, value, "EncoderTemperatureText"); }
        }

        public bool ExceedingMaxFlow
        {
            get { return _ExceedingMaxFlow; }
            set { Set(ref _ExceedingMaxFlow, value, "ExceedingMaxFlow"); }
        }

        public bool ExceedingMaxFlowVisible
        {
            get { return _ExceedingMaxFlowVisible; }
            set { Set(ref _ExceedingMaxFlowVisible, value, "ExceedingMaxFlowVisible"); }
        }
        public bool Leak
        {
            get { return _Leak; }
            set { Set(ref _Leak, value, "Leak"); }
        }

        public bool LowBattery
        {
            get { return _LowBattery; }
            set { Set(ref _LowBattery, value, "LowBattery"); }
        }

        /// <summary>
        /// Holds the localized display text, not the enum value, so the E Series test cannot be
        /// rerun from this property.
        /// </summary>
        public string MeterSizeAndType
        {
            get { return _MeterSizeAndType; }
            set { Set(ref _MeterSizeAndType, value, "MeterSizeAndType"); }
        }

        public bool MobileModeIndicator
        {
            get { return _MobileModeIndicator; }
            set { Set(ref _MobileModeIndicator, value, "MobileModeIndicator"); }
        }

        public bool NoUsage
        {
            get { return _NoUsage; }
            set { Set(ref _NoUsage, value, "NoUsage"); }
        }

        public bool Programmed
        {
            get { return _Programmed; }
            set { Set(ref _Programmed, value, "Programmed"); }
        }

        public bool ReverseFlow
        {
            get { return _ReverseFlow; }
            set { Set(ref _ReverseFlow, value, "ReverseFlow"); }
        }

        public string ReverseFlowTotal
        {
            get { return _ReverseFlowTotal; }
            set { Set(ref _ReverseFlowTotal, value, "ReverseFlowTotal"); }
        }

        public bool Tamper
        {
            get { return _Tamper; }
            set { Set(ref _Tamper, value, "Tamper"); }
        }

        /// <summary>
        /// Holds localized text produced at construction, like MeterSizeAndType and
        /// EncoderProtocol.
        /// </summary>
        public string UnitOfMeasure
        {
            get { return _UnitOfMeasure; }
            set { Set(ref _UnitOfMeasure, value, "UnitOfMeasure"); }
        }
    }
}
