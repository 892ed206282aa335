/*
 * Value sets shared by the Orion device interfaces: command results, modes, meter types, units and
 * status flags. Many enums give one value several names, so code may use whichever name fits,
 * while comparisons, switches and casts see only the number. Where members are implicit, each
 * value is the member's position, so inserting a member shifts every member after it. Enums with
 * an explicit underlying type (byte, ushort) fix the width their values can take. The [Flags]
 * enums are bit sets, combined with | and tested with & or HasFlag.
 */
using System;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Alias names share value 0, so SetResponse.Success == SetResponse.Ok is true, and ToString on
    /// 0 may print any of the five names, because .NET does not fix which name wins for a shared
    /// value.
    /// </summary>
    public enum SetResponse
    {
        /// <summary>
        /// Unknown uses int.MinValue, so it matches no value that a single byte or ReadByte's -1
        /// could give.
        /// </summary>
        Unknown = int.MinValue,
        Ok = 0,
        // Names the presenters use for Ok.
        Success = Ok,
        Successful = Ok,
        Sucess = Ok,
        ok = Ok,
        // A reply with no result byte: ReadByte gives -1.
        NoResponse = -1,
        /// <summary>
        /// ChecksumError and CommandFailed take the top two byte values, 254 and 255. A byte cast
        /// to SetResponse that is none of 0, 254 or 255 still converts, because C# enums accept any
        /// underlying int, and the result is an unnamed value.
        /// </summary>
        ChecksumError = 254,
        CommandFailed = 255,
    }

    /// <summary>
    /// Identifies the various operating modes of the device.
    /// </summary>
    public enum OperatingMode
    {
        /// <summary>
        /// Members are implicit, from SleepMode at 0 to StandardData at 16, so adding a member
        /// before StandardData renumbers it and everything after it.
        /// </summary>
        SleepMode,
        WakeOnComsumption,
        MobileMode,
        FixedMode,
        DiscoveryMode,
        TestMode,
        ErrorMode,
        Hibernate,
        Startup,
        AcceleratedData,
        NormalData,
        DormantData,
        Manufacturing,
        PassThrough,
        Active,
        TestUSB,
        StandardData,
        // Names the Stop/Pause/Start buttons use: a stopped radio sleeps, a paused one wakes on
        // consumption, a running one transmits in mobile mode (see OrionIRData's radio log).
        STOP = SleepMode,
        Stop = SleepMode,
        Offline = SleepMode,
        PAUSE = WakeOnComsumption,
        Pause = WakeOnComsumption,
        Standby = WakeOnComsumption,
        NORMAL = MobileMode,
        Run = MobileMode,
        NetworkSearch = MobileMode,
        /// <summary>
        /// Unknown is pinned at 255, so it stays clear of the sequential values and fits in one
        /// byte.
        /// </summary>
        Unknown = 255,
    }
    
    /// <summary>
    /// Identifies the last known cause of a device reset.
    /// </summary>
    public enum ResetType
    {
        /// <summary>
        /// None is 0 and is the default, so an uninitialized ResetType reads as None.
        /// </summary>
        None,
        Magnet,
        Bootload,
        WatchDogTimeout,
        Unexpected,
        Software,
    }

    /// <summary>
    /// Orion ME-IR units.
    /// </summary>
    public enum Unit
    {
        /// <summary>
        /// Only two distinct values exist, because every alias below is 0 or 1. So Unit.Unknown ==
        /// Unit.First and Unit.Remote == Unit.Second, and passing Unit.None is the same as passing
        /// Unit.First.
        /// </summary>
        First,
        Second,
        // Other names callers use for the same two units; endpoints with one unit answer as the
        // first.
        FirstUnit = First,
        Local = First,
        Unit1 = First,
        NotChanging = First,
        NotProgrammedState = First,
        Unknown = First,
        None = First,
        SecondUnit = Second,
        Remote = Second,
    }

    /// <summary>
    /// Explicit codes 0 to 4; Ok is 0 and is the default value.
    /// </summary>
    public enum TransceiverAcknowledgementResponse
    {
        Ok = 0x0,
        ChecksumFailure = 0x1,
        NotEnoughMemory = 0x2,
        QueueFull = 0x3,
        WrongNumberOfBytes = 0x4,
    }

    public enum ModemPowerStatus
    {
        /// <summary>
        /// Off is 0 and On is 1; TurnOff is a second name for 0.
        /// </summary>
        Off,
        On,
        /// <summary>
        /// The value written to turn the modem off (the network test's failure path).
        /// </summary>
        TurnOff = Off,
    }

    /// <summary>
    /// Stored as one byte. The water sizes run without gaps from LP at 0x01 to SixInchCompoundLow
    /// at 0x27, and NotSet at 0x00 is the default.
    /// </summary>
    public enum MeterSizeAndType : byte
    {
        NotSet = 0x00,
        LP = 0x01,
        SM20 = 0x02,
        DiscModel25 = 0x03,
        DiscModel35 = 0x04,
        DiscModel40 = 0x05,
        DiscModel55 = 0x06,
        DiscModel70 = 0x07,
        DiscModel120 = 0x08,
        DiscModel170 = 0x09,
        TSM160 = 0x0A,
        TSM200 = 0x0B,
        TSM450 = 0x0C,
        TSM1000 = 0x0D,
        TSM2000 = 0x0E,
        TSM3500 = 0x0F,
        TSM5500 = 0x10,
        TSM6200 = 0x11,
        TSM6600 = 0x12,
        TSM10000 = 0x13,

        TurboII2Inch = 0x14,
        TurboII3Inch = 0x15,
        TurboII4Inch = 0x16,
        TurboII6Inch = 0x17,
        TurboII8Inch = 0x18,
        TurboII10Inch = 0x19,
        TurboII12Inch = 0x1A,

        FiveEighthInchESeries = 0x1B,
        ThreeForthsInchESeries = 0x1C,
        OneInchESeries = 0x1D,
        OneAndOneHalfInchESeries = 0x1E,
        TwoInchESeries = 0x1F,
        // The E-Series range by the names the ELCD status panel uses (5/8" to 2", all kinds).
        ESeries_5_8_All = FiveEighthInchESeries,
        ESeries_2_All = TwoInchESeries,

        TwoInchCompoundHigh = 0x20,
        TwoInchCompoundLow = 0x21,
        ThreeInchCompoundHigh = 0x22,
        ThreeInchCompoundLow = 0x23,
        FourInchCompoundHigh = 0x24,
        FourInchCompoundLow = 0x25,
        SixInchCompoundHigh = 0x26,
        SixInchCompoundLow = 0x27,

        // Gas meter sizes follow the water sizes; ELCDExtendedStatus tells gas meters by this
        // range, from the first to the last gas size.
        GasSizeOnly_G0_4 = 0x28,
        GasSizeOnly_5_1_CL = 0x28,

    }

    /// <summary>
    /// Uses a sixteen-bit underlying type; Encoder, RTR and ReadSwitch take 0, 1 and 2 implicitly.
    /// </summary>
    public enum MeterMode : ushort
    {
        Encoder,
        RTR,
        ReadSwitch,
        // V5 cellular meter interface (OrionCellularV5IRCommunications, the V5 advanced page):
        // an encoder is the standard input, a PT500 pulse input and a test input follow.
        Standard = Encoder,
        /// <summary>
        /// Pt500 and Test are set explicitly to 3 and 4, so they follow ReadSwitch without sharing
        /// its value; Standard shares 0 with Encoder.
        /// </summary>
        Pt500 = 3,
        Test = 4,
    }

    public enum UnitOfMeasure
    {
        /// <summary>
        /// CubicMeters through AcreFeet are 0 to 5, and NotSet is 7. The value 6 has no name, so
        /// casting 6 gives an unnamed value.
        /// </summary>
        CubicMeters,
        CubicFeet,
        Gallon,
        ImperialGallons,
        Liters,
        AcreFeet,
        NotSet = 7,
    }

    /// <summary>
    /// Byte-sized, running from Status at 0 to Extended at 4.
    /// </summary>
    public enum ValveMessageType : byte
    {
        Status,
        Actuation,
        SetMaintenanceIntervalResponse,
        ForceValveUpdate,
        Extended,
    }

    /// <summary>
    /// Each network is its own bit, so CDMA | GPRS is 0x3. NotSpecified is 0, the empty set, and
    /// HasFlag(NotSpecified) returns true for any value.
    /// </summary>
    [Flags]
    public enum NetworkType
    {
        NotSpecified = 0x00,
        CDMA = 0x1,
        GPRS = 0x2,
        ORIONSEFixedNetwork = 0x4,
    }

    /// <summary>
    /// Each indicator is one bit, from 0x01 to 0x800000, so all 24 fit in the low three bytes; for
    /// example LowBattery | Tamper is 0x210000. There is no zero member, so a value with no bits
    /// set has no name.
    /// </summary>
    [Flags]
    public enum StatusIndicator
    {
        BadEncoder = 0x01,
        CoverRemoval = 0x02,
        EncoderEmptyPipe = 0x04,
        EncoderEndOfLife = 0x08,
        EncoderError = 0x10,
        EncoderLeakAlarm = 0x20,
        EncoderLowTemperature = 0x40,
        EncoderNoUsage = 0x80,
        EncoderProgramAlarm = 0x100,
        EncoderRemoval = 0x200,
        EncoderReverseFlow = 0x400,
        EncoderSensorError = 0x800,
        EncoderTamper = 0x1000,
        EncoderTemperature = 0x2000,
        IndexChanged = 0x4000,
        Leak = 0x8000,
        LowBattery = 0x10000,
        MobileModeOn = 0x20000,
        NoUsage = 0x40000,
        Programmed = 0x80000,
        ReverseFlow = 0x100000,
        Tamper = 0x200000,
        MagneticTamper = 0x400000,
        ExceedingMaxFlow = 0x800000,
    }

    /// <summary>
    /// Defines the possible test modes for the Orion device.
    /// </summary>
    public enum LowPowerTestType
    {
        /// <summary>
        /// DeepSleep is the only member, and because it is 0 it is also the default.
        /// </summary>
        DeepSleep = 0x00,
    }

    public enum MagMeterMeasuringMode
    {
        /// <summary>
        /// Unidirectional is 0 and the default; Bidirectional is 1.
        /// </summary>
        Unidirectional,
        Bidirectional,
    }

    public enum MagMeterSize
    {
        /// <summary>
        /// Implicit values run from 0 to 34 in ascending size order. The number is the list
        /// position, not the diameter: FiftyMillimeters is 9 and TwoThousandMillimeters is 34.
        /// Other, at 0, is the default.
        /// </summary>
        Other,
        SixMillimeters,
        EightMillimeters,
        TenMillimeters,
        FifteenMillimeters,
        TwentyMillimeters,
        TwentyFiveMillimeters,
        ThrityTwoMillimeters,
        ForityMillimeters,
        FiftyMillimeters,
        SixityFiveMillimeters,
        EightyMillimeters,
        OneHundredMillimeters,
        OneHundredTwentyFiveMillimeters,
        OneHundredFiftyMillimeters,
        TwoHundredMillimeters,
        TwoHundredFiftyMillimeters,
        ThreeHundredMillimeters,
        ThreeHundredFiftyMillimeters,
        FourHundredMillimeters,
        FourHundredFiftyMillimeters,
        FiveHundredMillimeters,
        FiveHundredFiftyMillimeters,
        SixHundredMillimeters,
        SevenHundredMillimeters,
        SevenHundredFiftyMillimeters,
        EightHundredMillimeters,
        NineHundredMillimeters,
        OneThousandMillimeters,
        OneThousandFiftyMillimeters,
        OneThousandTwoHundredMillimeters,
        OneThousandFourHundredMillimeters,
        OneThousandSixHundredMillimeters,
        OneThousandEightHundredMillimeters,
        TwoThousandMillimeters,
    }

    public enum MagMeterUnitOfMeasure
    {
        /// <summary>
        /// Implicit values 0 to 10, with L at 0.
        /// </summary>
        L,
        HL,
        M3,
        FT3,
        USG,
        MG,
        UKG,
        Lbs,
        Oz,
        AFT,
        BBL,
    }

    public enum WMBusEncoderType
    {
        /// <summary>
        /// Starts at 1, so default(WMBusEncoderType) is 0, which has no name.
        /// </summary>
        SCR = 0x1,
        HRECH = 0x2,
        SCRPlus = 0x3,
    }

    public enum WMBusMedium
    {
        /// <summary>
        /// Water is 0, HotWater 1 and Gas 2.
        /// </summary>
        Water,
        HotWater,
        Gas,
    }

    public enum MagMeterProductCode
    {
        /// <summary>
        /// Codes 1 to 5; the default 0 is unnamed.
        /// </summary>
        M2000 = 0x1,
        M5000 = 0x2,
        M1500 = 0x3,
        M1000R = 0x4,
        M5000R = 0x5,
    }

    /// <summary>
    /// Specifies the measuring direction of the meter assemble within the piping.
    /// </summary>
    public enum MeterDirection
    {
        /// <summary>
        /// Flow is from the right side of the assemble.
        /// </summary>
        CounterClockwise,
        /// <summary>
        /// Flow is from the left side of the assemble.
        /// </summary>
        Clockwise
    }

    public enum WMBusUnitOfMeasure
    {
        /// <summary>
        /// Codes run from 0x00 to 0x7A in blocks of eight or four. Inside a block of eight each
        /// step multiplies by ten: Volume1ml is 0x10, and 0x10 + 3 gives Volume1l, which is 1000
        /// ml. The time and duration blocks of four step through seconds, minutes, hours and days.
        /// </summary>
        Energy1h = 0x00,
        Energy10h = 0x01,
        Energy100h = 0x02,
        Energy1Wh = 0x03,
        Energy10Wh = 0x04,
        Energy100Wh = 0x05,
        Energy1000Wh = 0x06,
        Energy10000Wh = 0x07,
        Energy1j = 0x08,
        Energy10j = 0x09,
        Energy100j = 0x0A,
        Energy1kj = 0x0B,
        Energy10kj = 0x0C,
        Energy100kj = 0x0D,
        Energy1000kj = 0x0E,
        Energy10000kj = 0x0F,
        Volume1ml = 0x10,
        Volume10ml = 0x11,
        Volume100ml = 0x12,
        Volume1l = 0x13,
        Volume10l = 0x14,
        Volume100l = 0x15,
        Volume1000l = 0x16,
        Volume10000l = 0x17,
        Mass1g = 0x18,
        Mass10g = 0x19,
        Mass100g = 0x1A,
        Mass1kg = 0x1B,
        Mass10kg = 0x1C,
        Mass100kg = 0x1D,
        Mass1000kg = 0x1E,
        Mass10000kg = 0x1F,
        OnTimeSeconds = 0x20,
        OnTimeMinutes = 0x21,
        OnTImeHours = 0x22,
        OnTImeDays = 0x23,
        OperatingTimeSeconds = 0x24,
        OperatingTimeMinutes = 0x25,
        OperatingTimeHours = 0x26,
        OperatingTimeDays = 0x27,
        Power1mW = 0x28,
        Power10mW = 0x29,
        Power100mW = 0x2A,
        Power1W = 0x2B,
        Power10W = 0x2C,
        Power100W = 0x2D,
        Power1kW = 0x2E,
        Power10kW = 0x2F,
        Power1JperHour = 0x30,
        Power10JperHour = 0x31,
        Power100JperHour = 0x32,
        Power1kJperHour = 0x33,
        Power10kJperHour = 0x34,
        Power100kJperHour = 0x35,
        Power1000kJperHour = 0x36,
        Power10000kJperHour = 0x37,
        VolumeFlow1mlPerHour = 0x38,
        VolumeFlow10mlPerHour = 0x39,
        VolumeFlow100mlPerHour = 0x3A,
        VolumeFlow1lPerHour = 0x3B,
        VolumeFlow10lPerHour = 0x3C,
        VolumeFlow100lPerHour = 0x3D,
        VolumeFlow1000lPerHour = 0x3E,
        VolumeFlow10000lPerHour = 0x3F,
        VolumeFlowMinutes1mlPerMin = 0x40,
        VolumeFlowMinutes10mlPerMin = 0x41,
        VolumeFlowMinutes100mlPerMin = 0x42,
        VolumeFlowMinutes1lPerMin = 0x43,
        VolumeFlowMinutes10lPerMin = 0x44,
        VolumeFlowMinutes100lPerMin = 0x45,
        VolumeFlowMinutes1000lPerMin = 0x46,
        VolumeFlowMinutes10000lPerMin = 0x47,
        VolumeFlowSeconds1mlPerSecond = 0x48,
        VolumeFlowSeconds10mlPerSecond = 0x49,
        VolumeFlowSeconds100mlPerSecond = 0x4A,
        VolumeFlowSeconds1lPerSecond = 0x4B,
        VolumeFlowSeconds10lPerSecond = 0x4C,
        VolumeFlowSeconds100lPerSecond = 0x4D,
        VolumeFlowSeconds1000lPerSecond = 0x4E,
        VolumeFlowSeconds10000lPerSecond = 0x4F,
        MassFlow1gPerHour = 0x50,
        MassFlow10gPerHour = 0x51,
        MassFlow100gPerHour = 0x52,
        MassFlow1kgPerHour = 0x53,
        MassFlow10kgPerHour = 0x54,
        MassFlow100kgPerHour = 0x55,
        MassFlow1000kgPerHour = 0x56,
        MassFlow10000kgPerHour = 0x57,
        FlowTemperature00 = 0x58,
        FlowTemperature01 = 0x59,
        FlowTemperature10 = 0x5A,
        FlowTemperature11 = 0x5B,
        ReturnTemperature00 = 0x5C,
        ReturnTemperature01 = 0x5D,
        ReturnTemperature10 = 0x5E,
        ReturnTemperature11 = 0x5F,
        TemperatureDifference00 = 0x60,
        TemperatureDifference01 = 0x61,
        TemperatureDifference10 = 0x62,
        TemperatureDifference11 = 0x63,
        ExternalDifference00 = 0x64,
        ExternalDifference01 = 0x65,
        ExternalDifference10 = 0x66,
        ExternalDifference11 = 0x67,
        Pressure00 = 0x68,
        Pressure01 = 0x69,
        Pressure10 = 0x6A,
        Pressure11 = 0x6B,
        TimePoint0 = 0x6C,
        TimePoint1 = 0x6D,
        UnitsForHCA = 0x6E,
        Reserved = 0x6F,
        AveragingDurationSeconds = 0x70,
        AveragingDurationMinutes = 0x71,
        AveragingDurationHours = 0x72,
        AveragingDurationDays = 0x73,
        ActualityDurationSeconds = 0x74,
        ActualityDurationMinutes = 0x75,
        ActualityDurationHours = 0x76,
        ActualityDurationDays = 0x77,
        FabricationNo = 0x78,
        EnhancedIdentification = 0x79,
        BusAddress = 0x7A,
    }

    public enum WMBUsEncoderProtocol
    {
        /// <summary>
        /// Values 1 to 3; 0 is unnamed.
        /// </summary>
        OMS = 0x1,
        OBIS = 0x2,
        EDIS = 0x3,
    }

    public enum RepeaterOperationalMode
    {
        /// <summary>
        /// Implicit values 0 to 7, with SleepMode first.
        /// </summary>
        SleepMode,
        CEtoCEMobileMode,
        MEtoMEMobileMode,
        SEtoSEFixedMode,
        CEtoSEFixedMode,
        DiscoveryMode,
        TestMode,
        ErrorMode
    }

    public enum PowerLevel
    {
        Mobile = 0x00,
        Fixed = 0x01
    }

    public enum PreambleType
    {
        Short = 0x00,
        Long = 0x01
    }

    public enum TransmitMode
    {
        /// <summary>
        /// Explicit values 0 to 3.
        /// </summary>
        Narrowband = 0x00,
        FHSS = 0x01,
        Mode3 = 0x02,
        Mode4 = 0x03
    }

    public enum TXTest
    {
        /// <summary>
        /// Explicit values 0 to 5.
        /// </summary>
        ContinuousCarrier = 0x00,
        ContinuousSpaceTX = 0x01,
        ContinuousMarkTX = 0x02,
        ContinuousModulated = 0x03,
        GatewayCommunicationsTest = 0x04,
        GatewayOverload = 0x05,
    }
}
