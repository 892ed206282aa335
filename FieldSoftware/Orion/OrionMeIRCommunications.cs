/*
 * Exposes the ME IR command set on top of the inherited IR communications. Each member builds a
 * fresh command object over the inherited comLayer, runs its exchange, and returns the value or
 * result code unchanged. Nothing is kept between calls except that shared layer. Members whose
 * message types are unknown throw NotSupportedException, built by NotSupported, without touching
 * the layer. Errors raised inside a command reach the caller as they are, such as the message type
 * check that LocationCommand makes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.MeIRCommands;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// ME IR communications over the IR head. The base commands, the wake-up (OrionMeWakeUpSender
    /// after 500 ms idle) and disposal are OrionWMBusIRCommunications' own, since both speak the
    /// same IR exchange; ME reads and writes its status with the ME layout (ExtendedStatusCommand)
    /// and adds the ME commands.
    /// </summary>
    public class OrionMeIRCommunications : OrionWMBusIRCommunications, IOrionMeIRCommunications
    {
        /// <summary>
        /// The base keeps the layer in comLayer, and every command below is built over it.
        /// </summary>
        public OrionMeIRCommunications(ISuspendedCommunications comLayer)
            : base(comLayer)
        {
        }

        /// <summary>
        /// Thrown by the members whose IR message types this version does not know.
        /// </summary>
        private static NotSupportedException NotSupported(string member)
        {
            // The method returns the exception rather than throwing it, so callers write "throw
            // NotSupported(...)". That throw statement lets value-returning members compile
            // without a return.
            return new NotSupportedException(member + " has no ME IR command in this version.");
        }

        /// <summary>
        /// Gets the extended status from the device.
        /// </summary>
        /// <param name="unit">The unit from which to request the extended status.</param>
        public override Status GetExtendedStatus(Unit unit)
        {
            // The ME layout of the status replaces the base behaviour for both reading and
            // writing.
            return new ExtendedStatusCommand(this.comLayer).Get(unit);
        }

        /// <summary>
        /// Sets the extended status on the device.
        /// </summary>
        /// <param name="data">The status being set</param>
        /// <param name="unit">The unit on which to set the status</param>
        public override SetResponse SetExtendedStatus(Status data, Unit unit)
        {
            return new ExtendedStatusCommand(this.comLayer).Set(unit, data);
        }

        #region ME commands

        /// <summary>
        /// A new command object is made per call, so each call is one complete exchange with no
        /// cached result.
        /// </summary>
        public ushort GetADEScanInterval()
        {
            return new ADEScanIntervalCommand(this.comLayer).Get();
        }

        public IList<uint> GetAssignedEndpoints()
        {
            return new AssignedEndpointsCommand(this.comLayer).Get();
        }

        public uint GetBatteryFuelGauge()
        {
            return new BatteryFuelGaugeCommand(this.comLayer).Get();
        }

        /// <summary>
        /// The registers come back as a Stream produced by the command; this class reads nothing
        /// from it.
        /// </summary>
        public Stream GetRFConfigRegisters()
        {
            return new RFConfigRegistersCommand(this.comLayer).Get();
        }

        public SetResponse SetADEScanInterval(ushort interval)
        {
            return new ADEScanIntervalCommand(this.comLayer).Set(interval);
        }

        /// <summary>
        /// The list is handed to the command as given, with no check of its length or contents
        /// here.
        /// </summary>
        public SetResponse SetAssignedEndpoints(IList<uint> endpoints)
        {
            return new AssignedEndpointsCommand(this.comLayer).Set(endpoints);
        }

        public SetResponse SetBatteryFuelGauge(uint value)
        {
            return new BatteryFuelGaugeCommand(this.comLayer).Set(value);
        }

        public SetResponse SetRFConfigRegisters(Stream data)
        {
            return new RFConfigRegistersCommand(this.comLayer).Set(data);
        }

        public byte GetFixedPowerLevel()
        {
            return new FixedPowerLevelCommand(this.comLayer).Get();
        }

        /// <summary>
        /// Throws before any IR traffic. The same holds for every member that calls NotSupported.
        /// </summary>
        public byte GetFrequencyCalibration()
        {
            throw NotSupported("GetFrequencyCalibration");
        }

        /// <summary>
        /// GetLocation and SetLocation share LocationCommand, which uses 0x19 to read and 0x1A to
        /// set, and throws ApplicationException when the reply's message type differs.
        /// </summary>
        public GPSCoordinates GetLocation()
        {
            return new LocationCommand(this.comLayer).Get();
        }

        public byte GetMobilePowerLevel()
        {
            return new MobilePowerLevelCommand(this.comLayer).Get();
        }

        public uint GetMobileTimeSyncedReading(Unit unit)
        {
            throw NotSupported("GetMobileTimeSyncedReading");
        }

        public byte GetNarrowbandPowerLevel()
        {
            return new NarrowbandPowerLevelCommand(this.comLayer).Get();
        }

        public bool GetDataProfileMode()
        {
            return new DataProfileModeCommand(this.comLayer).Get();
        }

        public SetResponse SetDataProfileMode(bool enabled)
        {
            return new DataProfileModeCommand(this.comLayer).Set(enabled);
        }

        /// <summary>
        /// Returns only the result code of the request; the endpoint's behaviour after entering
        /// discovery mode is not tracked here.
        /// </summary>
        public SetResponse EnterDiscoveryMode()
        {
            return new EnterDiscoveryModeCommand(this.comLayer).Go();
        }

        public SetResponse ForceTamper()
        {
            return new ForceTamperCommand(this.comLayer).ForceTamper();
        }

        public BootLoaderFirmwareVersionModel GetBootLoaderFirmwareVersion()
        {
            return new BootLoaderFirmwareVersionCommand(this.comLayer).Get();
        }

        /// <summary>
        /// blockIndex is 16 bits wide, so blocks 0 to 65535 can be named, one block per call.
        /// </summary>
        public CommunicationTestDataBlock GetCommunicationTestData(ushort blockIndex)
        {
            return new CommunicationTestDataCommand(this.comLayer).Get(blockIndex);
        }

        public byte GetCoverTamperSetting()
        {
            return new CoverTamperCommand(this.comLayer).Get();
        }

        /// <summary>
        /// length is a byte, so one call asks for at most 255 bytes. A larger span needs several
        /// calls with advancing addresses.
        /// </summary>
        public IEnumerable<byte> GetFlash(uint address, byte length)
        {
            return new FlashCommand(this.comLayer).Get(address, length);
        }

        /// <summary>
        /// The study is started by StartFlowRateStudy, which uses the same command class, and its
        /// results are fetched here per selected unit.
        /// </summary>
        public FlowRateResults GetFlowRateStudy(Unit selectUnit)
        {
            return new FlowRateStudyResultsCommand(this.comLayer).Get(selectUnit);
        }

        /// <summary>
        /// block is a byte, so blocks 0 to 255 of the given unit's history can be requested, one
        /// per call.
        /// </summary>
        public HistoryBlock GetHistoricalData(Unit unit, byte block)
        {
            return new HistoricalDataCommand(this.comLayer).Get(unit, block);
        }

        public MobileScheduleData GetMobileSchedule()
        {
            return new MobileScheduleCommand(this.comLayer).Get();
        }

        public TransmitModeData GetMobileTransmitMode()
        {
            return new MobileTransmitModeCommand(this.comLayer).Get();
        }

        /// <summary>
        /// The time comes back as a raw 32-bit number; no conversion to DateTime is made here,
        /// unlike CurrentTimeCommand.
        /// </summary>
        public uint GetNextScheduledTransmitTime()
        {
            return new NextScheduledTransmitTimeCommand(this.comLayer).Get();
        }

        public RepeaterOperationalMode GetRepeaterOperationalMode()
        {
            throw NotSupported("GetRepeaterOperationalMode");
        }

        public Stream GetRFPATable()
        {
            throw NotSupported("GetRFPATable");
        }

        public RFStats GetRFStats()
        {
            return new RFStatsCommand(this.comLayer).Get();
        }

        public Stream GetRFVolitileConfigRegisters()
        {
            return new RFVolatileConfigRegistersCommand(this.comLayer).Get();
        }

        public RSSIandLinkData GetRSSI()
        {
            throw NotSupported("GetRSSI");
        }

        /// <summary>
        /// Total seconds spent in sleep mode (message type 0x5B).
        /// </summary>
        public uint GetSleepModeTime()
        {
            // The value is a plain count and is returned without conversion.
            return new MobileTimeSleepCommand(this.comLayer).Get();
        }

        public byte GetTemperature()
        {
            throw NotSupported("GetTemperature");
        }

        public ushort GetTransmitTimeSlot()
        {
            return new TransmitTimeSlotCommand(this.comLayer).Get();
        }

        /// <summary>
        /// Only the result code is returned; any radio traffic that follows is not waited for here.
        /// </summary>
        public SetResponse ForceNetworkTransmit()
        {
            return new ForceNetworkTransmitCommand(this.comLayer).ForceNetworkTransmit();
        }

        /// <summary>
        /// RunFCCTest, RunLowPowerTest and RunReceiveTest each pass their argument to the command's
        /// Set and return its result code.
        /// </summary>
        public SetResponse RunFCCTest(FCCTestData value)
        {
            return new FCCTestCommand(this.comLayer).Set(value);
        }

        public SetResponse RunLowPowerTest(byte value)
        {
            return new LowPowerTestCommand(this.comLayer).Set(value);
        }

        public SetResponse RunReceiveTest(ReceiveTestData value)
        {
            return new ReceiveTestCommand(this.comLayer).Set(value);
        }

        public SetResponse RunTransmissionTest(TransmissionTest value)
        {
            throw NotSupported("RunTransmissionTest");
        }

        public SetResponse SetCoverTamperSetting(byte value)
        {
            return new CoverTamperCommand(this.comLayer).Set(value);
        }

        public SetResponse SetFixedPowerLevel(byte value)
        {
            return new FixedPowerLevelCommand(this.comLayer).Set(value);
        }

        public SetResponse SetFrequencyCalibration(byte value)
        {
            throw NotSupported("SetFrequencyCalibration");
        }

        public SetResponse SetLocation(GPSCoordinates loc)
        {
            return new LocationCommand(this.comLayer).Set(loc);
        }

        public SetResponse SetMobilePowerLevel(byte value)
        {
            return new MobilePowerLevelCommand(this.comLayer).Set(value);
        }

        public SetResponse SetMobileSchedule(MobileScheduleData data)
        {
            return new MobileScheduleCommand(this.comLayer).Set(data);
        }

        public SetResponse SetMobileTransmitMode(TransmitModeData value)
        {
            return new MobileTransmitModeCommand(this.comLayer).Set(value);
        }

        public SetResponse SetNarrowbandPowerLevel(byte value)
        {
            return new NarrowbandPowerLevelCommand(this.comLayer).Set(value);
        }

        /// <summary>
        /// The address is 16 bits wide. SetRAMByte and SetRAMWord use the same RAMCommand, and no
        /// matching read exists in this class.
        /// </summary>
        public SetResponse SetRAMByte(ushort address, byte value)
        {
            return new RAMCommand(this.comLayer).SetByte(address, value);
        }

        public SetResponse SetRAMWord(ushort address, ushort value)
        {
            return new RAMCommand(this.comLayer).SetWord(address, value);
        }

        public SetResponse SetRepeaterOperationalMode(RepeaterOperationalMode value)
        {
            throw NotSupported("SetRepeaterOperationalMode");
        }

        public SetResponse SetRFPATable(byte[] value)
        {
            throw NotSupported("SetRFPATable");
        }

        public SetResponse SetRFStats(RFStats value)
        {
            return new RFStatsCommand(this.comLayer).Set(value);
        }

        public SetResponse SetRFVolitileConfigRegisters(byte[] value)
        {
            return new RFVolatileConfigRegistersCommand(this.comLayer).Set(value);
        }

        /// <summary>
        /// The serial number is set for the given unit only.
        /// </summary>
        public SetResponse SetSerialNumber(Unit unit, uint serialNumber)
        {
            return new SerialNumberCommand(this.comLayer).Set(unit, serialNumber);
        }

        public SetResponse SetTransmitTimeSlot(ushort transmitTimeSlot)
        {
            return new TransmitTimeSlotCommand(this.comLayer).Set(transmitTimeSlot);
        }

        /// <summary>
        /// Starts the test mode and returns its result code. Its data blocks are read later through
        /// GetCommunicationTestData.
        /// </summary>
        public SetResponse StartCommunicationTestMode(CommunicationTestModeData value)
        {
            return new CommunicationsTestModeCommand(this.comLayer).Start(value);
        }

        public SetResponse StartFlowRateStudy()
        {
            return new FlowRateStudyResultsCommand(this.comLayer).Start();
        }

        #endregion
    }
}
