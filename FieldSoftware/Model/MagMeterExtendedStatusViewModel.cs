/*
 * Wraps a mag meter extended status record as a bindable entity: the constructor copies fields
 * from a MagMeterExtendedStatus snapshot once, and afterwards each property reads its backing
 * field and writes through the base class Set method. Alarm flags, dial count, unit, resolution,
 * secondary total and measuring mode come from the snapshot, and no member here writes changes
 * back to the status.
 */
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.Model
{
    internal class MagMeterExtendedStatusViewModel : SynchronizedBaseEntity
    {
        #region Private Members

        /// <summary>
        /// Field names do not all match their property names (this one backs ADERangeAlarm,
        /// flowStatus backs FlowSimulationStatus), so look up the property when tracing a value.
        /// </summary>
        private bool ADERange;
        private bool detectorAlarm;
        private bool reverseFlow;
        private bool rolloverError;
        private bool rolloverStatus;
        private bool removal;
        private bool flowStatus;
        private bool fullScale;
        private bool encoderError;
        private bool leak;
        private bool badEncoder;

        private MagMeterProductCode productCode;
        /// <summary>
        /// Held as text so that a zero dial count can show as blank instead of as 0.
        /// </summary>
        private string dials;
        private MagMeterSize magMeterSize;
        private MagMeterUnitOfMeasure unitOfMeasure;
        private double? resolution;
        private uint secondaryFlowTotal;
        private MagMeterMeasuringMode measuringMode;

        #endregion

        #region Constructor

        /// <summary>
        /// Copies values field by field without keeping a reference to the status, so later changes
        /// to either object do not reach the other.
        /// </summary>
        public MagMeterExtendedStatusViewModel(MagMeterExtendedStatus status)
        {
            ADERange = status.ADERangeAlarm;
            detectorAlarm = status.DetectorAlarm;
            reverseFlow = status.ReverseFlow;
            rolloverError = status.RolloverErrorAlarm;
            rolloverStatus = status.RolloverStatusAlarm;
            flowStatus = status.FlowSimulationStatus;
            fullScale = status.FullScaleFlow;
            encoderError = status.EncoderError;
            leak = status.Leak;
            badEncoder = status.BadEncoder;
            // A dial count of 0 becomes an empty string and any other count its decimal text, e.g.
            // 6 gives "6"; the setter accepts any string, so the value is not limited to digits
            // after construction.
            dials = status.Dials == 0 ? string.Empty : status.Dials.ToString();
            unitOfMeasure = status.UnitOfMeasure;
            resolution = status.Resolution;
            secondaryFlowTotal = status.SecondaryFlowTotal;
            measuringMode = status.MeasuringMode;
        }

        #endregion
        public bool ADERangeAlarm
        {
            get { return ADERange; }
            // Every setter passes its property name to Set as a string literal, so renaming a
            // property means changing the literal as well to keep them in step.
            set { Set(ref ADERange, value, "ADERangeAlarm"); }
        }
        public bool DetectorAlarm
        {
            get { return detectorAlarm; }
            set { Set(ref detectorAlarm, value, "DetectorAlarm"); }
        }
        public bool RolloverError
        {
            get { return rolloverError; }
            set { Set(ref rolloverError, value, "RolloverError"); }
        }
        public bool RolloverStatus
        {
            get { return rolloverStatus; }
            set { Set(ref rolloverStatus, value, "RolloverStatus"); }
        }
        public bool Removal
        {
            get { return removal; }
            set { Set(ref removal, value, "Removal"); }
        }
        public bool FlowSimulationStatus
        {
            get { return flowStatus; }
            set { Set(ref flowStatus, value, "FlowSimulationStatus"); }
        }
        public bool FullScale
        {
            get { return fullScale; }
            set { Set(ref fullScale, value, "FullScale"); }
        }
        public bool EncoderError
        {
            get { return encoderError; }
            set { Set(ref encoderError, value, "EncoderError"); }
        }
        public bool Leak
        {
            get { return leak; }
            set { Set(ref leak, value, "Leak"); }
        }
        public bool BadEncoder
        {
            get { return badEncoder; }
            set { Set(ref badEncoder, value, "BadEncoder"); }
        }

        public bool ReverseFlow
        {
            get { return reverseFlow; }
            set { Set(ref reverseFlow, value, "ReverseFlow"); }
        }

        public MagMeterProductCode ProductCode
        {
            get { return productCode; }
            set { Set(ref productCode, value, "ProductCode"); }
        }

        public string Dials
        {
            get { return dials; }
            set { Set(ref dials, value, "Dials"); }
        }

        public MagMeterSize MagMeterSize
        {
            get { return magMeterSize; }
            set { Set(ref magMeterSize, value, "MagMeterSize"); }
        }

        public MagMeterUnitOfMeasure UnitOfMeasure
        {
            get { return unitOfMeasure; }
            set { Set(ref unitOfMeasure, value, "UnitOfMeasure"); }
        }

        public double? Resolution
        {
            get { return resolution; }
            set { Set(ref resolution, value, "Resolution"); }
        }

        public uint SecondaryFlowTotal
        {
            get { return secondaryFlowTotal; }
            set { Set(ref secondaryFlowTotal, value, "SecondaryFlowTotal"); }
        }

        public MagMeterMeasuringMode MeasuringMode
        {
            get { return measuringMode; }
            set { Set(ref measuringMode, value, "MeasuringMode"); }
        }
    }
}
