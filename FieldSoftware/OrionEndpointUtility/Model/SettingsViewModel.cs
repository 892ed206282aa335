#pragma warning disable 1591

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    using System;

    using CalvaVo.FieldSoftware.Orion;
    using CalvaVo.FieldSoftware.Orion.Messages;

    /// <summary>
    /// Defines the model class object for a settings view model.
    /// </summary>
    [Obsolete]
    public class SettingsViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// Backing fields for the properties below; each setter goes through Set, which takes the
        /// name of the property that changed.
        /// </summary>
        private string irComPort;

        private string orionCeComPort;

        private string orionMeComPort;

        private string orionMeVersion;

        private object orionMeButton;

        private bool addLogHeader;

        private string gpsComPort;

        private bool useOldCsvFormat;

        private bool activateViaIR;

        /// <summary>
        /// Gets or sets the IRComPort Property
        /// </summary>
        public string IRComPort
        {
            get
            {
                return this.irComPort;
            }

            set
            {
                this.Set(ref this.irComPort, value, "IRComPort");
            }
        }

        /// <summary>
        /// Gets or sets the OrionCeComPort Property
        /// </summary>
        public string OrionCeComPort
        {
            get
            {
                return this.orionCeComPort;
            }

            set
            {
                this.Set(ref this.orionCeComPort, value, "OrionCeComPort");
            }
        }

        /// <summary>
        /// Gets or sets the OrionMeComPort Property
        /// </summary>
        public string OrionMeComPort
        {
            get
            {
                return this.orionMeComPort;
            }

            set
            {
                this.Set(ref this.orionMeComPort, value, "OrionMeComPort");
            }
        }

        /// <summary>
        /// Gets or sets the OrionMeVersion Property
        /// </summary>
        public string OrionMeVersion
        {
            get
            {
                return this.orionMeVersion;
            }

            set
            {
                // The name given to Set differs in case from the property name, so the change is
                // reported as "orionMeVersion".
                this.Set(ref this.orionMeVersion, value, "orionMeVersion");
            }
        }

        /// <summary>
        /// Gets or sets the OrionMeButton Property
        /// </summary>
        public object OrionMeButton
        {
            get
            {
                return this.orionMeButton;
            }

            set
            {
                // The change is reported as "orionMeButton", in lower case.
                this.Set(ref this.orionMeButton, value, "orionMeButton");
            }
        }

        /// <summary>
        /// Gets or sets the AddLogHeader Property
        /// </summary>
        public bool AddLogHeader
        {
            get
            {
                return this.addLogHeader;
            }

            set
            {
                this.Set(ref this.addLogHeader, value, "AddLogHeader");
            }
        }

        /// <summary>
        /// Gets or sets the UseOldCsvFormat
        /// </summary>
        public bool UseOldCsvFormat
        {
            get
            {
                return this.useOldCsvFormat;
            }

            set
            {
                this.Set(ref this.useOldCsvFormat, value, "UseOldCsvFormat");
            }
        }

        /// <summary>
        /// Gets or sets the GpsComPort
        /// </summary>
        public string GpsComPort
        {
            get
            {
                return this.gpsComPort;
            }

            set
            {
                this.Set(ref this.gpsComPort, value, "GpsComPort");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the activation messages should be sent
        /// via infrared (this approach does not make sense since support for activation
        /// via infrared has never been approved).
        /// </summary>
        /// <value>
        /// <see langword="true"/> if the activation messages should be sent via infrared;
        /// otherwise, <see langword="false"/>.
        /// </value>
        /// <remarks>
        /// The ability to activate endpoints via Infrared has never been approved and is only
        /// possible with the assumption of the finding and placement of a Transceiver in a
        /// certain physical location on the meter.  Admittedly there is a correct place to
        /// obtain connectivity for said task however that location is not hardware verified,
        /// rather a convenient location that we assumed was correct and tested successfully.
        /// </remarks>
        public bool ActivateViaIR
        {
            get
            {
                return this.activateViaIR;
            }

            // The value is only stored and reported; nothing in this class acts on it.
            set
            {
                this.Set(ref this.activateViaIR, value, "ActivateViaIR");
            }
        }
    }
}
