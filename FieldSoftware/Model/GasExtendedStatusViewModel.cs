/*
 * Wraps a GasExtendedStatus as bindable properties: the constructor copies its status flags and
 * meter direction, and Status keeps the source object. The text values for drive circle, meter
 * direction and pressure factor are each paired with a Previous value and a read-only Changed flag
 * that compares the two, so a view can mark edited values. Each text setter stores the value and
 * then raises a notification for its Changed flag, because that flag has no backing field of its
 * own to notify through.
 */
using CalvaVo.FieldSoftware;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.Properties;
using System;
using System.Resources;

namespace CalvaVo.FieldSoftware.Model
{
    public class GasExtendedStatusViewModel : SynchronizedBaseEntity
    {
        public GasExtendedStatusViewModel(GasExtendedStatus status)
        {
            // Backing fields are assigned directly instead of through the properties, so
            // construction raises no change notifications.
            this.Status = status;
            this.actionsEnabled = true;
            this.coverRemoval = status.CoveralRemoval;
            this.meterDirection = Resources.ResourceManager.GetEnumString(status.MeterDirection, Resources.Culture);
            this.MeterDirectionValue = status.MeterDirection;

            // Giving the previous value the same text makes MeterDirectionChanged start out false.
            // DriveCirclePrevious and PressureFactorPrevious get no starting value, so they stay
            // null. Their Changed flags read false until the current text is set to a non-null
            // value.
            this.MeterDirectionPrevious = this.meterDirection;
            this.lowBattery = status.LowBattery;
            this.mobileModeIndicator = status.MobileModeIndicator;
            this.noUsage = status.NoUsage;
            this.programmed = status.Programmed;
            this.reverseFlow = status.ReverseFlow;
            this.tamper = status.Tamper;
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

        private bool coverRemoval;
        public bool CoverRemoval
        {
            get { return coverRemoval; }
            set { this.Set(ref this.coverRemoval, value); }
        }

        private string driveCircle;
        public string DriveCircle
        {
            get
            {
                return driveCircle;
            }
            set
            {
                this.Set(ref this.driveCircle, value);
                // Notifies listeners of DriveCircleChanged, whose value depends on driveCircle.
                // Assigning DriveCirclePrevious raises nothing, so a view refreshes the flag only
                // when the current text changes.
                this.OnPropertyChanged("DriveCircleChanged");
            }
        }

        /// <summary>
        /// True when the current and previous text differ by ordinal comparison, with two nulls
        /// counting as equal. The empty setter discards any value written to it.
        /// </summary>
        public bool DriveCircleChanged
        {
            get { return !string.Equals(this.driveCircle, this.DriveCirclePrevious); }
            set { }

        }

        public string DriveCirclePrevious { get; set; }

        public GasDriveCircle DriveCircleValue { get; set; }

        public GasExtendedStatus Status { get; set; }

        private bool lowBattery;
        public bool LowBattery
        {
            get { return lowBattery; }
            set { this.Set(ref this.lowBattery, value); }
        }

        private bool mobileModeIndicator;
        public bool MobileModeIndicator
        {
            get { return mobileModeIndicator; }
            set { this.Set(ref this.mobileModeIndicator, value); }
        }

        private string meterDirection;
        public string MeterDirection
        {
            get
            {
                return meterDirection;
            }
            set
            {
                this.Set(ref this.meterDirection, value);
                this.OnPropertyChanged("MeterDirectionChanged");
            }
        }

        public bool MeterDirectionChanged
        {
            get { return !string.Equals(this.meterDirection, this.MeterDirectionPrevious); }
            set { }

        }

        public string MeterDirectionPrevious { get; set; }

        /// <summary>
        /// Holds the enum value the MeterDirection text was built from. Setting MeterDirection does
        /// not update it.
        /// </summary>
        public MeterDirection MeterDirectionValue { get; set; }

        private bool noUsage;
        public bool NoUsage
        {
            get { return noUsage; }
            set { this.Set(ref this.noUsage, value); }
        }

        private string pressureFactor;
        public string PressureFactor
        {
            get
            {
                return pressureFactor;
            }
            set
            {
                this.Set(ref this.pressureFactor, value);
                this.OnPropertyChanged("PressureFactorChanged");
            }

        }

        public bool PressureFactorChanged
        {
            get { return !string.Equals(this.PressureFactor, this.PressureFactorPrevious); }
            set { }

        }

        public string PressureFactorPrevious { get; set; }

        private bool programmed;
        public bool Programmed
        {
            get { return programmed; }
            set { this.Set(ref this.programmed, value); }
        }

        private bool reverseFlow;
        public bool ReverseFlow
        {
            get { return reverseFlow; }
            set { this.Set(ref this.reverseFlow, value); }
        }

        private bool tamper;
        public bool Tamper
        {
            get { return tamper; }
            set { this.Set(ref this.tamper, value); }
        }
    }
}
