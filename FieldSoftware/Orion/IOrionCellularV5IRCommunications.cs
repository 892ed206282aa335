using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Contract for the version 5 cellular endpoint: readings, status, the modem's AT channel,
    /// bootloading block by block, and factory service writes.
    /// </summary>
    public interface IOrionCellularV5IRCommunications : IDisposable
    {
        /// <summary>
        /// Retrieves the unit's serial number.
        /// </summary>
        /// <param name="unit">The unit the routine is called from.</param>
        /// <returns>A string of characters used as the unit's serial number.</returns>
        string GetSerialNumber(Unit unit);

        /// <summary>
        /// Forces a meter read for the specified unit.
        /// </summary>
        /// <param name="unit">The unit of the meter read to return.</param>
        /// <returns>The instantaneous flow reading (meter value and volume in <see cref="UnitOfMeasure"/>
        /// for units <see cref="Unit.First"/> and <see cref="Unit.Second"/>.</returns>
        uint ForceRead(Unit unit);

        /// <summary>
        /// Gets the current reading of the device
        /// </summary>
        /// <returns>Returns the current meter reading at time of call.</returns>
        uint GetCurrentReading(Unit unit);

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <returns>The firmware version in major.minor.revision format.</returns>
        string GetFirmwareVersion();

        /// <summary>
        /// Sets the meter mode
        /// </summary>
        /// <param name="mode">The desired meter mode.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetMeterMode(MeterMode mode);

        /// <summary>
        /// Gets the extended status data.
        /// </summary>
        /// <param name="unit">The unit to return data for.</param>
        /// <returns>The binary register status data.</returns>
        Status GetExtendedStatus(Unit unit);

        /// <summary>
        /// Sets the extended status data.
        /// </summary>
        /// <param name="data">The 6 bytes of new status to set.</param>
        /// <param name="unit">The unit to break down the status data.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetExtendedStatus(Status data, Unit unit);

        /// <summary>
        /// Forces a network transmit via GSM/GPRS only.
        /// </summary>
        /// <returns>An interface for receiving additional network transmit status output.</returns>
        IStatusStringReceiver ForceNetworkTransmit();

        /// <summary>
        /// Forces a network test and returns extended status output.
        /// </summary>
        /// <returns>An interface for receiving additional network test status output.</returns>
        IStatusStringReceiver GetNetworkTestListener();

        /// <summary>
        /// Gets the device's operating mode.
        /// </summary>
        /// <returns>Returns a value indicating the device's current operating mode.</returns>
        OperatingMode GetOperatingMode();

        /// <summary>
        /// Gets the device's current time.
        /// </summary>
        /// <returns>The device's current time.</returns>
        DateTime GetCurrentTime();

        /// <summary>
        /// Counterpart of SetMeterMode; returns the meter mode currently configured.
        /// </summary>
        MeterMode GetMeterMode();

        /// <summary>
        /// Sets the device to the specified operating mode.
        /// </summary>
        /// <param name="value">The desired operating mode.</param>
        SetResponse SetOperatingMode(OperatingMode value);

        /// <summary>
        /// Sets the device's current reading.
        /// </summary>
        /// <param name="unit">The unit to set the reading on.</param>
        /// <param name="curentReading">The value to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetCurrentReading(Unit unit, uint curentReading);

        /// <summary>
        /// Sets the device's current time value.
        /// </summary>
        /// <param name="time">The time to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetCurrentTime(DateTime time);

        /// <summary>
        /// Issues a soft reset to the device.
        /// </summary>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SoftReset();

        /// <summary>
        /// Gets the power status for the cell channel.
        /// </summary>
        /// <returns><see cref="ModemPowerStatus.On"/> if powered on, otherwise <see cref="ModemPowerStatus.Off"/>.</returns>
        ModemPowerStatus GetNetworkPowerStatus();

        /// <summary>
        /// Sets the power status for the cell channel.
        /// </summary>
        /// <param name="status">The cell status to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetNetworkPowerStatus(ModemPowerStatus status);

        /// <summary>
        /// Gets the cell channel's communication status.
        /// </summary>
        /// <returns>Returns a byte indicating current communication status on cell channel.</returns>
        NetworkCommunicationStatus GetNetworkCommunicationStatus();

        /// <summary>
        /// Sends an extended AT command through the cell interface.
        /// </summary>
        /// <param name="cmd">The command to send.</param>
        /// <returns>A string of characters response from the cell modem.</returns>
        string SendATCommand(string cmd);

        /// <summary>
        /// Sends an extended AT command through the cell interface.
        /// </summary>
        /// <param name="timeout">The time, in milliseconds, to wait before returning a timeout error.</param>
        /// <param name="cmd">The command to send.</param>
        /// <returns>A string of characters response from the cell modem.</returns>
        string SendATCommand(ushort timeout, string cmd);

        /// <summary>
        /// Gets the device's network registration timout.
        /// </summary>
        ushort GetNetworkRegistrationTimeout();

        /// <summary>
        /// Sets the device's network registration timout.
        /// </summary>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetNetworkRegistrationTimeout(ushort value);

        /// <summary>
        /// Gets the last communication made to the cell channel's modem.
        /// </summary>
        /// <returns>A DateTime containing the last communication made to cell channel's modem; may be null.</returns>
        DateTime? GetLastCommunicationTime();

        #region Bootloading Methods

        /// <summary>
        /// Bootloads the specified file.
        /// </summary>
        /// <param name="file">The bootloader image.</param>
        /// <param name="reporter">Reports progress for the bootload operation.</param>
        /// <param name="errors">A collection of errors that are modified within bootload.</param>
        void Bootload(BootloaderFile file, IProgressReporter reporter, IList<Error> errors);

        /// <summary>
        /// Enters the bootlodaer on the device.
        /// </summary>
        /// <param name="productCode">The product code to bootload.</param>
        /// <param name="firmwareVersion">The firmware version to bootload.</param>
        /// <param name="fileSize">The file size to bootload.</param>
        /// <param name="fileCrc">The file crc to bootload.</param>
        /// <param name="hash">The md5 hash for the file.</param>
        AquariusBootloadCommandResponse EnterBootloader(uint productCode, string firmwareVersion, uint fileSize, uint fileCrc, byte[] hash);

        /// <summary>
        /// Bootloads a block to the file.
        /// </summary>
        /// <param name="fileIndex">The file index.</param>
        /// <param name="buffer">The bootload buffer (128 bytes).</param>
        /// <param name="length">The number of bytes to read from buffer.</param>
        AquariusBootloadCommandResponse BootloaderProgram(uint fileIndex, byte[] buffer, int length);

        /// <summary>
        /// Gets product code for the attempted bootloaded device (in bootloader mode), in order to verify bootable image.
        /// </summary>
        /// <returns>Returns a value that identifies the product for this application.</returns>
        uint GetProductCode();

        #endregion

        #region Factory Service

        /// <summary>
        /// The length is a ushort, so one read is limited to 65535 bytes.
        /// </summary>
        byte[] ReadMemory(uint address, ushort length);
        SetResponse WriteMemory(uint address, byte[] data);
        byte[] GetUniqueIdentifier();
        SetResponse SetPrimaryBatteryCalibration(short value);
        SetResponse SetSecondaryBatteryCalibration(short value);
        SetResponse SetTemperatureCalibration(short value);
        SetResponse SetHardwareVersion(string value);
        SetResponse SetRadioFrequencyCalibration(sbyte value);
        /// <summary>
        /// Unlike GetSerialNumber, which returns a string per unit, this factory setter takes one
        /// numeric value.
        /// </summary>
        SetResponse SetSerialNumber(uint value);

        #endregion

        /// <summary>
        /// Gives access to the connection underneath; the property type suggests it sits in a
        /// suspended state.
        /// </summary>
        ISuspendedCommunications Raw { get; }
    }
}
