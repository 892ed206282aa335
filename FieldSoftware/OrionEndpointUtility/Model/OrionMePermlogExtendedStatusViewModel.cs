namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    /// <summary>
    /// ViewModel for custom permlog events used in OrionMePermlog extended status page.
    /// </summary>
    public class OrionMePermlogExtendedStatusViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// Each field is written only through Set in its property, so every change is raised to the
        /// page.
        /// </summary>
        private bool encoderError;
        private bool endpointProgrammed;
        private bool leak;
        private bool lowBattery;
        private bool mobileMode;
        private bool tamper;

        /// <summary>
        /// EncoderError property used in OrionMePermlog Extended status page.
        /// </summary>
        public bool EncoderError
        {
            get
            {
                return encoderError;
            }

            set
            {
                Set(ref encoderError, value);
            }
        }

        /// <summary>
        /// EndpointProgrammed property used in OrionMePermlog extended status page.
        /// </summary>
        public bool EndpointProgrammed
        {
            get
            {
                return endpointProgrammed;
            }

            set
            {
                Set(ref endpointProgrammed, value);
            }
        }

        /// <summary>
        /// Leak property used in OrionMePermlog extended status page.
        /// </summary>
        public bool Leak
        {
            get
            {
                return leak;
            }

            set
            {
                Set(ref leak, value);
            }
        }

        /// <summary>
        /// LowBattery property used in OrionMePermlog extended status page.
        /// </summary>
        public bool LowBattery
        {
            get
            {
                return lowBattery;
            }

            set
            {
                Set(ref lowBattery, value);
            }
        }

        /// <summary>
        /// MobileMode property used in OrionMePermlog extended status page.
        /// </summary>
        public bool MobileMode
        {
            get
            {
                return mobileMode;
            }

            set
            {
                Set(ref mobileMode, value);
            }
        }

        /// <summary>
        /// Tamper property used in OrionMePermlog extended status page.
        /// </summary>
        public bool Tamper
        {
            get
            {
                return tamper;
            }

            set
            {
                Set(ref tamper, value);
            }
        }
    }
}
