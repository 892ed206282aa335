/*
 * Holds a gas endpoint's extended status for display in thirteen private fields. Each field sits
 * behind a property whose getter returns it and whose setter passes the field, the new value and
 * the property's name to the base class's Set helper. No property reads or changes another, so
 * values can be assigned in any order.
 */
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    public class OrionMeGasExtendedStatusViewModel : SynchronizedBaseEntity
    {
        /// <summary>
        /// Until a setter runs, the flags read false, the strings and IRData read null, and
        /// PressureFactor reads 0.
        /// </summary>
        private bool _actionsVisible;
        private bool _coverRemoval;
        private string _driveCircleDescription;
        private bool _endpointProgrammed;
        private OrionIRData _iRData;
        private bool _lowBattery;
        private string _meterDirection;
        private bool _mobileMode;
        private bool _noUsage;
        private float _pressureFactor;
        private bool _reverseFlow;
        private GasExtendedStatus _status;
        private bool _tamper;


        public bool ActionsVisible
        {
            get { return _actionsVisible; }
            // The name string must equal the property's name. Each setter here passes it as a
            // literal, so renaming a property means updating its string too.
            set { Set(ref _actionsVisible, value, "ActionsVisible"); }
        }

        public bool CoverRemoval
        {
            get { return _coverRemoval; }
            set { Set(ref _coverRemoval, value, "CoverRemoval"); }
        }

        public string DriveCircleDescription
        {
            get { return _driveCircleDescription; }
            set { Set(ref _driveCircleDescription, value, "DriveCircleDescription"); }
        }

        public bool EndpointProgrammed
        {
            get { return _endpointProgrammed; }
            set { Set(ref _endpointProgrammed, value, "EndpointProgrammed"); }
        }

        public OrionIRData IRData
        {
            get { return _iRData; }
            // Only replacing the whole IRData object goes through Set; changing members inside the
            // current object does not.
            set { Set(ref _iRData, value, "IRData"); }
        }

        public bool LowBattery
        {
            get { return _lowBattery; }
            set { Set(ref _lowBattery, value, "LowBattery"); }
        }

        public string MeterDirection
        {
            get { return _meterDirection; }
            set { Set(ref _meterDirection, value, "MeterDirection"); }
        }

        public bool MobileMode
        {
            get { return _mobileMode; }
            set { Set(ref _mobileMode, value, "MobileMode"); }
        }

        public bool NoUsage
        {
            get { return _noUsage; }
            set { Set(ref _noUsage, value, "NoUsage"); }
        }

        public float PressureFactor
        {
            get { return _pressureFactor; }
            // Any float, NaN included, is handed to Set without a range check.
            set { Set(ref _pressureFactor, value, "PressureFactor"); }
        }

        public bool ReverseFlow
        {
            get { return _reverseFlow; }
            set { Set(ref _reverseFlow, value, "ReverseFlow"); }
        }

        public GasExtendedStatus Status
        {
            get { return _status; }
            set { Set(ref _status, value, "Status"); }
        }

        public bool Tamper
        {
            get { return _tamper; }
            set { Set(ref _tamper, value, "Tamper"); }
        }
    }
}
