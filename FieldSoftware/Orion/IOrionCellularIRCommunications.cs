/*
 * Contract for a cellular Orion endpoint reached over infrared: reading and writing readings,
 * time, configuration and raw memory, plus bootloading and tests. Most setters return a
 * SetResponse. Unit-scoped calls take a Unit, where any alias of 0 selects the first unit. It
 * extends IDisposable, so its owner disposes it when done.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public interface IOrionCellularIRCommunications : IDisposable
    {
        SetResponse BootloadAbort();
        /// <summary>
        /// There are two ways to bootload. This one takes a product code, a version string and an
        /// image stream and returns a single SetResponse. The BootloaderFile overloads return
        /// nothing and report through the progress reporter and the caller's error list.
        /// </summary>
        SetResponse Bootload(uint productCode, string firmwareVersion, System.IO.Stream bootloadImage);
        void Bootload(BootloaderFile file, IProgressReporter reporter, IList<Error> errors);
        /// <summary>
        /// Same as the previous overload, but the caller chooses the transfer block size.
        /// </summary>
        void Bootload(BootloaderFile file, IProgressReporter reporter, IList<Error> errors, int blockSize);
        SetResponse ChangeContinualTransmitMode(ContinualTransmitMode state);
        SetResponse ChangeLED(bool state);
        SetResponse ChangePowerRail(CellularPowerRail rail, bool state);
        SetResponse ChangePowerState(LowPowerTestType type, ushort timeout);
        SetResponse ClearIntervalHistory(Unit unit);
        StringStatusReceiver ForceNetworkTransmit();
        uint ForceRead(Unit unit);
        BatteryInfo GetBatteryInfo();
        string GetBootloaderVersion();
        ChannelConfiguration GetChannelConfiguration(Unit unit);
        uint GetCurrentReading(Unit unit);
        DateTime GetCurrentTime();
        EncoderConfiguration GetEncoderConfiguration(Unit unit);
        CellularExtendedStatus GetExtendedStatus(Unit unit);
        string GetFirmwareVersion();
        /// <summary>
        /// The length is a byte, so one call fetches at most 255 bytes.
        /// </summary>
        byte[] GetFlashRange(uint address, byte length);
        ParsedEncoderRead GetFullEncoderMessage(Unit unit);
        GPSCoordinates GetGPSCoordinates();
        string GetHardwareVersion();
        IEnumerable<OrionCellularProfileRead> GetIntervalHistory(Unit unit, int days, ushort interval);
        IEnumerable<OrionCellularProfileRead> GetIntervalHistory(Unit unit, int days, ushort interval, IProgressReporter reporter);
        ModemHostConfiguration GetModemHostConfiguration();
        string GetModemIdentifier();
        IDictionary<string, string> GetModemProperties();
        NetworkType GetNetworkType();
        DateTime GetNextScheduledTransmitTime();
        OperatingMode GetOperatingMode();
        uint GetProductCode();
        ProfileTimings GetProfileTimings();
        byte GetRamByte(ushort address);
        ushort GetRamWord(ushort address);
        ResetType GetResetCause();
        uint GetRuntime();
        string GetSerialNumber(Unit unit);
        string GetSIMCardIdentifier();
        DateTime GetSleepModeTime();
        short GetTemperature();
        TransmitTimings GetTransmitTimings();
        ushort GetVWVoltage();
        SetResponse Provision(string modemId, string mdn, string min);
        SetResponse Reset();
        SetResponse ResetBatteryStatistics();
        SetResponse RunEEPROMTest();
        SetResponse RunModemTest();
        SetResponse SetAdaptorType(Unit unit, EncoderAdaptorType adaptorType);
        SetResponse SetBatteryType(BatteryType type);
        SetResponse SetCurrentReading(Unit unit, uint curentReading);
        SetResponse SetCurrentTime(DateTime value);
        SetResponse SetGPSCoordinates(GPSCoordinates value);
        SetResponse SetHardwareVersion(string value);
        SetResponse SetModemHostConfiguration(ModemHostConfiguration value);
        SetResponse SetNetworkType(NetworkType value);
        SetResponse SetOperatingMode(OperatingMode value);
        SetResponse SetProfileTimings(ProfileTimings value);
        /// <summary>
        /// Which SetRam runs depends on the value's type. A constant 5 converts to both byte and
        /// ushort, and C# picks the byte overload; 300 fits only ushort. To store a small number as
        /// a word, write (ushort)5.
        /// </summary>
        SetResponse SetRam(ushort address, byte value);
        SetResponse SetRam(ushort address, ushort value);
        SetResponse SetSerialNumber(Unit unit, string serialNumber);
        SetResponse SetTransmitTimings(TransmitTimings value);
        SetResponse TurnModemOn();
    }
}
