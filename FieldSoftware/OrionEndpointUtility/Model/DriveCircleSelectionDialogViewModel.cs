/*
 * Holds the state of a drive-circle selection dialog as bindable properties: the chosen gas drive
 * circle, the meter direction as both text and enum value, whether that direction is shown, a
 * pressure factor, and whether actions are enabled. Each setter passes its value and property name
 * to the inherited Set helper. The button caption is not stored. ActionText is computed from the
 * program flag, and the OnPropertyChanged override tells ActionText listeners about a change
 * whenever IsProgram is announced.
 */
using System;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.WinForms;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class DriveCircleSelectionDialogViewModel : SynchronizedBaseEntity
    {
        #region Fields

        private bool actionsEnabled;

        private CalvaVo.FieldSoftware.Model.GasDriveCircle gasDriveCircle;

        private bool isProgram;

        private string meterDirection;

        private CalvaVo.FieldSoftware.Orion.MeterDirection meterDirectionValue;

        private bool meterDirectionVisible;

        private float pressureFactor;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Starts in select mode with actions enabled; the other fields keep their defaults of
        /// null, zero and false, so MeterDirectionVisible starts false.
        /// </summary>
        public DriveCircleSelectionDialogViewModel()
        {
            this.isProgram = false;
            this.actionsEnabled = true;
        }

        #endregion

        #region Public Properties

        public bool ActionsEnabled
        {
            get
            {
                return this.actionsEnabled;
            }

            set
            {
                this.Set(ref this.actionsEnabled, value, "ActionsEnabled");
            }
        }

        /// <summary>
        /// Has no setter or field: false gives "Select" and true gives "Program", so the caption
        /// changes only through IsProgram.
        /// </summary>
        public string ActionText
        {
            get
            {
                if (!this.isProgram)
                {
                    return "Select";
                }
                return "Program";
            }
        }

        public CalvaVo.FieldSoftware.Model.GasDriveCircle GasDriveCircle
        {
            get
            {
                return this.gasDriveCircle;
            }

            set
            {
                this.Set(ref this.gasDriveCircle, value, "GasDriveCircle");
            }
        }

        public bool IsProgram
        {
            get
            {
                return this.isProgram;
            }

            set
            {
                this.Set(ref this.isProgram, value, "IsProgram");
            }
        }

        public string MeterDirection
        {
            get
            {
                return this.meterDirection;
            }

            set
            {
                this.Set(ref this.meterDirection, value, "MeterDirection");
            }
        }

        /// <summary>
        /// Stored separately from the MeterDirection text; nothing in this class keeps the two in
        /// step, so setting one leaves the other unchanged.
        /// </summary>
        public CalvaVo.FieldSoftware.Orion.MeterDirection MeterDirectionValue
        {
            get
            {
                return this.meterDirectionValue;
            }

            set
            {
                this.Set(ref this.meterDirectionValue, value, "MeterDirectionValue");
            }
        }

        public bool MeterDirectionVisible
        {
            get
            {
                return this.meterDirectionVisible;
            }

            set
            {
                this.Set(ref this.meterDirectionVisible, value, "MeterDirectionVisible");
            }
        }

        public float PressureFactor
        {
            get
            {
                return this.pressureFactor;
            }

            set
            {
                this.Set(ref this.pressureFactor, value, "PressureFactor");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The base notification runs first, then an exact, case-sensitive match on "IsProgram"
        /// raises ActionText too; that nested call re-enters this override but matches nothing
        /// further, so it stops after one step.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);

            if (String.Equals(propertyName, "IsProgram"))
            {
                this.OnPropertyChanged("ActionText");
            }
        }

        #endregion
    }
}
