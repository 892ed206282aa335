/*
 * Gives each data field its own numeric key. The single-byte keys come first, and the ranges after
 * them start at 0x100, 0x200, 0x300, 0x401, 0x500 and 0x600, with one key at 0x5001. A member
 * written without a value takes the previous member's value plus one. Moving or inserting such a
 * member therefore shifts every implicit member that follows it.
 */
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public enum AquariusDataKey
    {
        Null = 0x00,
        PacketAcknowledge = 0x02,
        ExtendedAcknowledge = 0x03,

        ProductCode = 0x04,

        DeviceID = 0x05,
        /// <summary>
        /// Implicitly 0x06, one past DeviceID.
        /// </summary>
        DeviceIDString,
        PacketID = 0x07,

        FirmwareVersion = 0x08,
        /// <summary>
        /// Implicitly 0x09; HardwareVersionString below is likewise 0x0B.
        /// </summary>
        FirmwareVersionString,
        HardwareVersion = 0x0A,
        HardwareVersionString,
        CurrentMeterReading = 0x0C,
        UniqueIdentifier = 0x0E,
        BootloaderFirmwareVersionString = 0x11,
        DeviceResetCause = 0x12,

        FullMeterStatus = 0x13,
        DeviceStatus = 0x14,
        LegacyExtendedStatus = 0x16,
        OperatingMode = 0x17,
        CalendarTime = 0x1C,
        DataPoint = 0x1D,
        PrimaryBatteryVoltage = 0x1E,
        SecondardBatteryVoltage = 0x1F,
        DeviceTemperature = 0x20,
        CommunicationTrigger = 0x21,

        DataPointRequest = 0x22,
        BatteryConsumption = 0x23,
        UnreportedDataPointCount=0x24,
        DeviceAlarmTriggerMask = 0x25,
        MeterAlarmTriggerMask= 0x26,


        DebugOutput = 0xDB,
        DeviceMemoryReadCommand = 0xDC,
        /// <summary>
        /// Implicitly 0xDD; FirmwareUpdateProgram below is likewise 0xF1.
        /// </summary>
        DeviceMemoryReadResponse,
        DeviceMemoryWriteCommand = 0xDF, //Added 2/16/2017
        FirmwareUpdateStart=0xF0,
        FirmwareUpdateProgram,
        FirmwareUpdateStatus=0xF4,

        RunNetworkSession = 0x100,
        /// <summary>
        /// This run counts up from 0x101 to ModemTemperature at 0x10C, and then ModemLog restarts
        /// at 0x110.
        /// </summary>
        NetworkPowerStatus,
        ModemATCommand,
        ModemATResponse,
        ModemUpdateParameters,
        ModemIMEI,
        ModemManufacturer,
        ModemModel,
        ModemSoftareVersion,
        ModemSIMICCID,
        ModemNetworkTime,
        ModemCellNetworkMonitor,
        ModemTemperature,
        ModemLog = 0x110,

        NetworkHostIPAddress = 0x120,
        NetworkHostIPPortNumber=0x121,
        NetworkCommunicationSchedule=0x122,
        NetworkCommunicationInterval=0x123,
        NetworkRegistrationTimeout=0x124,
        NetworkRegistrationDelay=0x125,
        NetworkSignalStrength=0x126,
        NetworkCommunicationNextScheduledTime=0x127,
        NetworkCommunicationInterimInterval=0x128,
        NetworkCommunicationRetryInterval=0x129,
        NetworkCommunicationStatus=0x12A,

        MeterMode = 0x200,
        ForceMeterRead = 0x201,
        MeterReadSchedule,
        MeterReadInterval,

        RadioMode = 0x300,
        RadioBand,
        RadioProtocol,
        RadioFrequencyCalibration,
        RunRadioBasebandTestMode,
        RunRadioMessageTestMode,
        RunRadioFCCTestMode,

        /// <summary>
        /// This run starts at 0x401, not 0x400, and ends with BatteryChargerStopVoltage at 0x40A.
        /// </summary>
        VoltageRailState = 0x401,
        LEDState,
        PrimaryBatteryCalibration,
        SecondardBatteryCalibration,
        BatteryChargerStatus,
        BatteryChargerCommand,
        DeviceTemperatureCalibration,
        BatteryLog,
        BatteryChargerStartVoltage,
        BatteryChargerStopVoltage,

        ModelNumberString = 0x500,
        ManufactureString,
        ManufactureDateString,
        DeviceTag,

        PositionCommand = 0x600,
        PositionFeedback,

        /// <summary>
        /// Counting carries on from PositionFeedback (0x601) across the blank lines, so Thrust is
        /// 0x602 and SoftwareLimits ends the run at 0x614.
        /// </summary>
        Thrust,
        LinearSpeed,

        ThrustMax,
        LinearSpeedMaximum,

        ThrustUnit,
        LinearSpeedUnit,
        MotorDutyCycleMaximum,
        MotorStepRateMaximum,

        ActuatorMode,
        DeadbandAdjust,
        CommandInputSignal,

        PowerStatus,
        PowerFailMode,
        PowerFailTargetPosition,
        PowerFailureDelay,

        SignalFailureMode,
        SignalFailureTargetPosition,
        SignalFailureDelay,

        SoftwareLimits,

        EncryptedData = 0x5001,

		/// <summary>
		/// Declared last but numbered 0x27, right after MeterAlarmTriggerMask at 0x26; no member
		/// follows it, so its place in the list changes no implicit value.
		/// </summary>
		DeviceSoftReset = 0x27
    };
}
