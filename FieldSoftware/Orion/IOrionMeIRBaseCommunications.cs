using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Orion ME-IR Base Communications Layer
    /// </summary>
    public interface IOrionMeIRBaseCommunications : IDisposable
    {
        #region Commands

        /// <summary>
        /// Sets the historical data log for the designated unit to Zero.
        /// </summary>
        /// <param name="unit">The unit to clear the history log for.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse ClearIntervalHistory(Unit unit);

        /// <summary>
        /// Enters the bootloader.
        /// </summary>
        /// <param name="password">The unlock password.</param>
        /// <param name="version">The version of the file being loaded into bootloader.</param>
        /// <param name="fileSize">The size, in bytes, of the file being loaded by the bootloader.</param>
        /// <param name="fileChecksum">The checksum value of the file being loaded by the bootloader.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse EnterBootloader(ushort fileSize, uint password, ushort version, uint fileChecksum);

        /// <summary>
        /// Gets the instantaneous reading for the specified unit.
        /// </summary>
        /// <param name="unit">The unit of the meter read to return.</param>
        /// <returns>Returns the amount in the smallest base unit possible 
        /// (e.g. Orion SE Standard Communications Protocol, item 5, LS=1).</returns>
        uint GetCurrentReading(Unit unit);

        /// <summary>
        /// Reads the current time from the Orion clock.
        /// </summary>
        /// <returns>The current Orion time.</returns>
        DateTime GetCurrentTime();

        /// <summary>
        /// Gets the extended status byte for the unit.
        /// </summary>
        /// <param name="unit">The unit the routine is called from.</param>
        /// <returns>Returns the status bits for the device and given unit.</returns>
        Status GetExtendedStatus(Unit unit);

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        /// <returns>The firmware version in major.minor.revision format.</returns>
        FirmwareVersion GetFirmwareVersion();

        /// <summary>
        /// Forces a meter read for the specified unit.
        /// </summary>
        /// <param name="unit">The unit of the meter read to return.</param>
        /// <returns>The instantaneous flow reading (meter value and volume in <see cref="UnitOfMeasure"/>
        /// for units <see cref="Unit.First"/> and <see cref="Unit.Second"/>.</returns>
        uint GetForceMeterRead(Unit unit);

        /// <summary>
        /// Gets the interval history log for the designated unit.  Blocks return data until all blocks are received.
        /// </summary>
        /// <param name="unit">The unit the data is to come from.</param>
        /// <param name="days">The number of days to retrieve.</param>
        /// <param name="interval">The interval period to retrieve.</param>
        /// <returns>Returns a collection of 14 byte segments containing the history log.</returns>
        IList<HistoryBlock> GetIntervalHistory(Unit unit, int days, ushort interval);

        /// <summary>
        /// Gets the interval history log for the designated unit.  Blocks return data until all blocks are received.
        /// </summary>
        /// <param name="unit">The unit the data is to come from.</param>
        /// <param name="days">The number of days to retrieve.</param>
        /// <param name="interval">The interval period to retrieve.</param>
        /// <param name="reporter">An optional class for reporting progress.</param>
        /// <returns>Returns a collection of 14 byte segments containing the history log.</returns>
        IList<HistoryBlock> GetIntervalHistory(Unit unit, int days, ushort interval, IProgressReporter reporter);

        /// <summary>
        /// Gets the operating mode for the device.
        /// </summary>
        /// <returns>Returns the Operating Mode.</returns>
        OperatingMode GetOperatingMode();

        /// <summary>
        /// Gets the reporter interval of profile recordings.
        /// </summary>
        /// <returns>The profile interval.</returns>
        byte GetProfileInterval();


        /// <summary>
        /// Gets the serial number of the device.
        /// </summary>
        /// <param name="unit">The unit the routine is called from.</param>
        /// <returns>The serial number of the device or given unit.</returns>
        uint GetSerialNumber(Unit unit);

        /// <summary>
        /// Programs the current block in memory to flash memory.
        /// </summary>
        /// <param name="data">The data to program.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse ProgramBlock(byte[] data);

        /// <summary>
        /// Sets the instantanous reading for the specified unit (e.g. Orion SE Standard Communications Protocol, item 5, LS=1).
        /// </summary>
        /// <param name="unit">The meter the register belongs to.</param>
        /// <param name="curentReading">The current reading to set.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetCurrentReading(Unit unit, uint curentReading);

        /// <summary>
        /// Sets the Orion SE clock to the specified time, and synchronizes the Mobile Transmit Schedule.
        /// </summary>
        /// <param name="time">The new time.</param>
        /// <returns>Returns a value that indicates if the command succeeed.</returns>
        SetResponse SetCurrentTime(DateTime time);

        /// <summary>
        /// Sets the extended status bits of the device.
        /// </summary>
        /// <param name="data">The new status bits.</param>
        /// <param name="unit">The unit the routine is called from.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetExtendedStatus(Status data, Unit unit);

        /// <summary>
        /// Sets the operating mode for the device.
        /// </summary>
        /// <param name="mode">The operating mode to set.  May be TestMode or ManufacturingMode only.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetOperatingMode(OperatingMode mode);

        /// <summary>
        /// Sets the profile interval to log data for.
        /// </summary>
        /// <param name="interval">The interval to log in minutes.</param>
        /// <returns>Returns a value indicating whether or not command was a success.</returns>
        SetResponse SetProfileInterval(byte interval);

        #endregion
    }
}
