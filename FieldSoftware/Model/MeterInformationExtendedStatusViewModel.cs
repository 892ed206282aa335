/*
 * Holds the values shown for an ME status with meter information as bindable properties. The
 * constructor copies each flag from the status or from the values a derived type passes, and every
 * setter raises change notification through Set. Meter size and type and unit of measure are held
 * as localized text, the enum value and a Previous copy, and their Changed properties compare the
 * current text with that copy.
 */
using System.Resources;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Model
{
    /// <summary>
    /// Editable view of an ME status that carries meter information (RTR, ADE); each field is
    /// copied once at construction, and only the meter size and type and the unit of measure can
    /// be changed.
    /// </summary>
    public class MeterInformationExtendedStatusViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// Leak, no usage, tamper, meter size and unit are passed separately, each derived type
        /// reading them from its own status type, while low battery, mobile mode and programmed
        /// come from the base status.
        /// </summary>
        protected MeterInformationExtendedStatusViewModel(MeStatus status, bool leak, bool noUsage, bool tamper, MeterSizeAndType meterSizeAndType, UnitOfMeasure unitOfMeasure)
        {
            // Actions start enabled, while IsEditable keeps its default of false.
            this.actionsEnabled = true;
            this.leak = leak;
            this.lowBattery = status.LowBattery;
            this.mobileModeIndicator = status.MobileModeIndicator;
            this.noUsage = noUsage;
            this.programmed = status.Programmed;
            this.tamper = tamper;

            // Shown as localized strings; the enum values are kept separately, and Previous holds
            // the starting text so the Changed flags read false until the user edits.
            this.meterSizeAndType = this.MeterSizeAndTypePrevious = Resources.ResourceManager.GetEnumString(meterSizeAndType, Resources.Culture);
            // The enum value is set only here; editing the text afterwards does not update it.
            this.MeterSizeAndTypeValue = meterSizeAndType;
            this.unitOfMeasure = this.UnitOfMeasurePrevious = Resources.ResourceManager.GetEnumString(unitOfMeasure, Resources.Culture);
            this.UnitOfMeasureValue = unitOfMeasure;
        }

        private bool actionsEnabled;
        public bool ActionsEnabled
        {
            get { return this.actionsEnabled; }
            set { this.Set(ref this.actionsEnabled, value); }
        }

        private bool isEditable;
        public bool IsEditable
        {
            get { return this.isEditable; }
            set { this.Set(ref this.isEditable, value); }
        }

        private bool leak;
        public bool Leak
        {
            get { return leak; }
            set { this.Set(ref this.leak, value); }
        }

        private bool lowBattery;
        public bool LowBattery
        {
            get { return lowBattery; }
            set { this.Set(ref this.lowBattery, value); }
        }

        private string meterSizeAndType;
        public string MeterSizeAndType
        {
            get { return meterSizeAndType; }
            set
            {
                this.Set(ref this.meterSizeAndType, value);
                // Also raises MeterSizeAndTypeChanged on every set, since that property is
                // computed from this field and has nothing of its own to raise it.
                this.OnPropertyChanged("MeterSizeAndTypeChanged");
            }
        }

        public bool MeterSizeAndTypeChanged
        {
            // Ordinal comparison with Previous: switching to another size and back reads false
            // again.
            get { return !string.Equals(this.meterSizeAndType, this.MeterSizeAndTypePrevious); }
            // The setter does nothing, so a write through a two-way binding has no effect.
            set { }
        }

        /// <summary>
        /// Reassigning Previous changes what counts as changed, but raises no notification for the
        /// Changed property.
        /// </summary>
        public string MeterSizeAndTypePrevious { get; set; }

        public MeterSizeAndType MeterSizeAndTypeValue { get; set; }

        private bool mobileModeIndicator;
        public bool MobileModeIndicator
        {
            get { return mobileModeIndicator; }
            set { this.Set(ref this.mobileModeIndicator, value); }
        }

        private bool noUsage;
        public bool NoUsage
        {
            get { return noUsage; }
            set { this.Set(ref this.noUsage, value); }
        }

        private bool programmed;
        public bool Programmed
        {
            get { return programmed; }
            set { this.Set(ref this.programmed, value); }
        }

        private bool tamper;
        public bool Tamper
        {
            get { return tamper; }
            set { this.Set(ref this.tamper, value); }
        }

        private string unitOfMeasure;
        public string UnitOfMeasure
        {
            get { return unitOfMeasure; }
            set
            {
                this.Set(ref this.unitOfMeasure, value);
                // Raised on every set for the same reason as MeterSizeAndTypeChanged.
                this.OnPropertyChanged("UnitOfMeasureChanged");
            }
        }

        public bool UnitOfMeasureChanged
        {
            // Ordinal comparison with UnitOfMeasurePrevious, so restoring the starting text reads
            // false.
            get { return !string.Equals(this.unitOfMeasure, this.UnitOfMeasurePrevious); }
            set { }
        }

        public string UnitOfMeasurePrevious { get; set; }

        public UnitOfMeasure UnitOfMeasureValue { get; set; }
    }
}
