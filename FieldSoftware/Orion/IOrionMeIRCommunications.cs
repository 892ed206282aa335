using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Extends the ME-IR base contract with radio, power, tamper, test and memory commands.
    /// </summary>
    public interface IOrionMeIRCommunications : IOrionMeIRBaseCommunications
    {
        #region Commands

        /// <summary>
        /// Gets the interval in between ADE scans in seconds, used to measure the Water flow rate.
        /// </summary>
        /// <returns>The number of seconds between ADE scans.</returns>
        ushort GetADEScanInterval();

        /// <summary>
        /// Gets the endpoint addresses used in the Orion SE RN network.  Primary, Secondary, and DateTime.
        /// </summary>
        /// <returns>A collection of three endpoint addresses.</returns>
        IList<uint> GetAssignedEndpoints();

        /// <summary>
        /// Gets the fule gauge value.
        /// </summary>
        /// <returns>The battery fuel gauge value.</returns>
        uint GetBatteryFuelGauge();

        /// <summary>
        /// Gets the RF Configuration Registers for the device.
        /// </summary>
        /// <returns>The device's RF Configuration Registers.</returns>
        Stream GetRFConfigRegisters();

        /// <summary>
        /// Sets the number of seconds between ADE scans to measure water flow rate.
        /// </summary>
        /// <param name="interval">The scan interval in seconds.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetADEScanInterval(ushort interval);

        /// <summary>
        /// Sets the endpoint addresses to be used within the Orion SE RN network.  Primary, Secondary, and DateTime.
        /// </summary>
        /// <param name="endpoints">The endpoint addresses to use.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetAssignedEndpoints(IList<uint> endpoints);

        /// <summary>
        /// Sets the battery fuel gauge value. 
        /// </summary>
        /// <param name="value">The value to set in the battery fuel gauge.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetBatteryFuelGauge(uint value);

        /// <summary>
        /// Sets the RF Configuration Registers of the device.
        /// </summary>
        /// <param name="data">The data for the RF Configuration Registers.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetRFConfigRegisters(Stream data);

        /// <summary>
        /// Gets the RF Power Setting for Fixed mode
        /// </summary>
        /// <returns>Returns the RF Power Setting for Fixed mode.</returns>
        byte GetFixedPowerLevel();

        /// <summary>
        /// Gets the frequency calibration setting of the ME IR device.
        /// </summary>
        /// <returns>The ME IR's Frequency calibration setting.</returns>
        byte GetFrequencyCalibration();

        /// <summary>
        /// Gets the devices Longitude and Latitude.
        /// </summary>
        /// <returns>The device's location in Longitude and Latitude.</returns>
        GPSCoordinates GetLocation();

        /// <summary>
        /// Gets the RF Power Setting for Mobile mode.
        /// </summary>
        /// <returns>Returns the RF Power Setting for Mobile mode.</returns>
        byte GetMobilePowerLevel();

        /// <summary>
        /// Gets the reading to the meter for time syncing when in mobile mode.
        /// </summary>
        /// <param name="unit">The unit the routine is called from.</param>
        /// <returns>Returns the reading to the meter for time syncing when in mobile mode.</returns>
        uint GetMobileTimeSyncedReading(Unit unit);

        /// <summary>
        /// Gets the RF Power Setting for Narrowband mode.
        /// </summary>
        /// <returns>Returns the RF Power Setting for Narrowband mode.</returns>
        byte GetNarrowbandPowerLevel();

        /// <summary>
        /// Gets whether or not the device is in Data Profile Mode.
        /// </summary>
        /// <returns>A value indicating if the device is in Data Profile Mode.</returns>
        bool GetDataProfileMode();

        /// <summary>
        /// Sets whether or not the device should enter Data Profile Mode.
        /// </summary>
        /// <param name="enabled">Indicates whether or not to enter Data Profile Mode.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        /// <remarks>
        /// Data Profile Mode allows the collection of consumption data at a finer
        /// resolution than the normal history logs.  The parameters of the data profiling
        /// are controlled by the configuration of the RFPA table.
        /// </remarks>
        SetResponse SetDataProfileMode(bool enabled);

        /// <summary>
        /// Puts the device into discovery mode.
        /// </summary>
        /// <returns>Return a value indicating whether or not command was successful</returns>
        SetResponse EnterDiscoveryMode();

        /// <summary>
        /// Forces a tamper response on the device.
        /// </summary>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse ForceTamper();

        /// <summary>
        /// Gets the Firmware and Configuration isolated version number of the device.
        /// </summary>
        /// <returns>The firmware version number of the device.</returns>
        BootLoaderFirmwareVersionModel GetBootLoaderFirmwareVersion();

        /// <summary>
        /// Gets communication test data.
        /// </summary>
        /// <param name="blockIndex">The test data block to retrieve.</param>
        /// <returns>The current 256 byte data block of communications test data.</returns>
        CommunicationTestDataBlock GetCommunicationTestData(ushort blockIndex);

        /// <summary>
        /// Gets the cover tamper threshold of the device.
        /// </summary>
        /// <returns>The current cover tamper threshold..</returns>
        byte GetCoverTamperSetting();

        /// <summary>
        /// Gets the unformatted flash data.
        /// </summary>
        /// <param name="address">The memory address of the first byte to retrieve.</param>
        /// <param name="length">The number of bytes to retrieve.</param>
        /// <returns>The unformatted flash data.</returns>
        IEnumerable<byte> GetFlash(uint address, byte length);

        /// <summary>
        /// Gets the results of the flow rate study.
        /// </summary>
        /// <param name="selectUnit">The unit to get the flow rate study results for.</param>
        /// <returns>The flow rate study data for the requested unit.</returns>
        /// <remarks>
        /// The flow rate study is optional configuration for meters with pass through encoders.
        /// The study provides data from the meter that can be used to determine the minm and and max
        /// flow rates of the meter.
        /// </remarks>
        FlowRateResults GetFlowRateStudy(Unit selectUnit);

        /// <summary>
        /// Gets the hourly history data.
        /// </summary>
        /// <param name="unit">The unit to get the hourly history data for.</param>
        /// <param name="block">The data block to retrieve.</param>
        /// <returns>The hourly history for the requested unit.</returns>
        /// <remarks>
        /// Each block starts with the 8 most recent hours, with the first hour being the one previous
        /// to the current hour.  Block number 0 will yield 8 records, block number 1 will yield 17 and
        /// block number 2 will yield 16.  The maximum block number is 5.  Block number 2 repeats
        /// in the database to provide a structure of 8 more history logs at the end of block number 5.
        /// The maximum return data volue is 112 bytes.  Use the @unit.GetCurrentTime() function to determine
        /// what block you would like to retrieve.
        /// </remarks>
        HistoryBlock GetHistoricalData(Unit unit, byte block);

        /// <summary>
        /// Gets the mobile schedule data.
        /// </summary>
        /// <returns>The mobile schedule data.</returns>
        MobileScheduleData GetMobileSchedule();

        /// <summary>
        /// Gets the mobile transmit data.
        /// </summary>
        /// <returns>The mobile transmit mode data.</returns>
        TransmitModeData GetMobileTransmitMode();

        /// <summary>
        /// Gets the next scheduled transmit time.
        /// </summary>
        /// <returns>The time of the next scheduled transmit.</returns>
        uint GetNextScheduledTransmitTime();

        /// <summary>
        /// Gets the repeater operational mode.
        /// </summary>
        /// <returns>The currently configured repeater operational mode.</returns>
        RepeaterOperationalMode GetRepeaterOperationalMode();

        /// <summary>
        /// Gets the RF PA Table.
        /// </summary>
        /// <returns>The current RF Power Amplifier table.</returns>
        Stream GetRFPATable();

        /// <summary>
        /// Gets the RF packet statistics.
        /// </summary>
        /// <returns>The current RF packet statistics.</returns>
        RFStats GetRFStats();

        /// <summary>
        /// Gets the volatile RF configuration registers.
        /// </summary>
        /// <returns>The volatile RF configuration registers.</returns>
        Stream GetRFVolitileConfigRegisters();

        /// <summary>
        /// Gets the RSSI and Link data.
        /// </summary>
        /// <returns>The RSSI and Link data.</returns>
        RSSIandLinkData GetRSSI();

        /// <summary>
        /// Gets the sleep mode time, that is, the time a device spends in Sleep Mode.
        /// </summary>
        /// <returns>The total time in seconds a device has spent in sleep mode.</returns>
        uint GetSleepModeTime();

        /// <summary>
        /// Gets the current temperature reading.
        /// </summary>
        /// <returns>The current temperature in Celcius.</returns>
        byte GetTemperature();

        /// <summary>
        /// Gets the transmit time slot.
        /// </summary>
        /// <returns>The transmit time slot (0-15).</returns>
        ushort GetTransmitTimeSlot();

        /// <summary>
        /// Forces a network transmit.
        /// </summary>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse ForceNetworkTransmit();

        /// <summary>
        /// Runs the FCC Test.
        /// </summary>
        /// <param name="value">The FCC test data.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse RunFCCTest(FCCTestData value);

        /// <summary>
        /// Runs the low power test.
        /// </summary>
        /// <param name="value">A value indicating the type of low power test to run.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse RunLowPowerTest(byte value);

        /// <summary>
        /// Runs the receive test.
        /// </summary>
        /// <param name="value">The receive test data.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse RunReceiveTest(ReceiveTestData value);

        /// <summary>
        /// Runs the transmission test.
        /// </summary>
        /// <param name="value">The transmission test data.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse RunTransmissionTest(TransmissionTest value);

        /// <summary>
        /// Sets the cover tamper setting.
        /// </summary>
        /// <param name="value">The cover tamper threshold.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetCoverTamperSetting(byte value);

        /// <summary>
        /// Sets the RF power setting for fixed mode.
        /// </summary>
        /// <param name="value">The new power level.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetFixedPowerLevel(byte value);

        /// <summary>
        /// Sets the Orion SE Frequency calibration, used to tune the DC high-speed conversion oscillator, which strongly 
        /// affects the frame timing used for communication specifically the "Hop Grid start time" and "frame 
        /// start tolerance time."
        /// </summary>
        /// <param name="value">The frequency calibration setting.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetFrequencyCalibration(byte value);

        /// <summary>
        /// Sets the device's location in terms of Longitude and Latitude.
        /// </summary>
        /// <param name="loc">The new Latitude and Longitude of the device.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetLocation(GPSCoordinates loc);

        /// <summary>
        /// Sets the RF power setting for mobile mode.  May either be 1 or 62.
        /// </summary>
        /// <param name="value">The new power level.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetMobilePowerLevel(byte value);

        /// <summary>
        /// Sets the mobile schedule data.
        /// </summary>
        /// <param name="data">The new schedule data.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetMobileSchedule(MobileScheduleData data);

        /// <summary>
        /// Sets the mobile transmit mode.
        /// </summary>
        /// <param name="value">The mobile transmit mode to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetMobileTransmitMode(TransmitModeData value);

        /// <summary>
        /// Sets the RF power setting for narrowband mode.  May either be 1 or 62.
        /// </summary>
        /// <param name="value">The new power level.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetNarrowbandPowerLevel(byte value);

        /// <summary>
        /// Sets a memory address on the device to the specified value.
        /// </summary>
        /// <param name="address">The address to set.</param>
        /// <param name="value">The value to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetRAMByte(ushort address, byte value);

        /// <summary>
        /// Sets a memory address on the device to the specified value.
        /// </summary>
        /// <param name="address">The address to set.</param>
        /// <param name="value">The value to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetRAMWord(ushort address, ushort value);

        /// <summary>
        /// Sets the repeater operational mode.
        /// </summary>
        /// <param name="value">The repeater operational mode to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetRepeaterOperationalMode(RepeaterOperationalMode value);

        /// <summary>
        /// Sets the RF power amplifier table.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetRFPATable(byte[] value);

        /// <summary>
        /// Sets the RF stats.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetRFStats(RFStats value);

        /// <summary>
        /// Sets the RF volatile configuration registers.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetRFVolitileConfigRegisters(byte[] value);

        /// <summary>
        /// Sets the serial number of the device.
        /// </summary>
        /// <param name="unit">The unit to set the serial number for.</param>
        /// <param name="serialNumber">The serial number to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetSerialNumber(Unit unit, uint serialNumber);

        /// <summary>
        /// Sets the transmit time slot.
        /// </summary>
        /// <param name="transmitTimeSlot">The transmit timeslot to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetTransmitTimeSlot(ushort transmitTimeSlot);

        /// <summary>
        /// Starts the communication test mode.
        /// </summary>
        /// <param name="value">The communications test data to use.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse StartCommunicationTestMode(CommunicationTestModeData value);

        /// <summary>
        /// Starts the flow rate study.
        /// </summary>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse StartFlowRateStudy();

        #endregion

    }
}
