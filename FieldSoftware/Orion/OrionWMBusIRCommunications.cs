using System;
using System.Collections.Generic;
using System.IO.Ports;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.MeIRCommands;
using CalvaVo.FieldSoftware.Orion.wMBusIRCommands;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Wraps one shared ISuspendedCommunications. Each public call builds a fresh command object
    /// around that layer, so no command state survives from one call to the next.
    /// </summary>
    public class OrionWMBusIRCommunications : IOrionWMBusIRCommunications
    {
        protected ISuspendedCommunications comLayer;

        /// <summary>
        /// The wakeup sender and delay are set on the shared layer, so they apply to every command
        /// sent through this instance, not only the first one.
        /// </summary>
        public OrionWMBusIRCommunications(ISuspendedCommunications comLayer)
        {
            this.comLayer = comLayer;
            this.comLayer.WakeupSender = new OrionMeWakeUpSender();
            this.comLayer.WakeupDelay = 500;
        }

        /// <summary>
        /// The finalizer passes false, which only marks the object disposed. The serial layer is
        /// released only by an explicit call to Dispose.
        /// </summary>
        ~OrionWMBusIRCommunications() { this.Dispose(false); }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                if (disposing)
                {
                    comLayer.SafeDispose();
                    comLayer = null;
                }
                this.Disposed = true;
            }
        }

        protected bool Disposed { get; private set; }

        /// <summary>
        /// Creates a new <see cref="OrionWMBusIRCommunications"/> object that communicates over
        /// the specified serial port using the defined serial timing parameters.
        /// </summary>
        /// <param name="port">The serial port (ex. COM1) to use for serial communications.</param>
        /// <returns>A new <see cref="OrionWMBusIRCommunications"/> object.</returns>
        public static IOrionWMBusIRCommunications Create(string port)
        {
            // The link is fixed at 9600 baud, 8 data bits, no parity and one stop bit. A caller
            // can choose only the port.
            var comLayer = new ConfiguredRawIRSerialCommunications(
             port, 9600, Parity.None, 8, StopBits.One);

            return new OrionWMBusIRCommunications(comLayer);
        }

        /// <summary>
        /// Clears the current profile interval history.
        /// </summary>
        /// <param name="unit">The unit on which to clear the recorded historical data.</param>
        public SetResponse ClearIntervalHistory(Unit unit)
        {
            // The mode is read before any change so a fallback can restore it. If the switch to
            // SleepMode gets NoResponse, a second Set sends the initial mode, or MobileMode when
            // the unit was already asleep. The result of that second Set is what gets returned.
            var operatingModeComLayer = new OperatingModeCommand(comLayer);
            var initialMode = operatingModeComLayer.Get();
            var response = operatingModeComLayer.Set(OperatingMode.SleepMode);
            if (response == SetResponse.NoResponse)
                response = operatingModeComLayer.Set(initialMode == OperatingMode.SleepMode ? OperatingMode.MobileMode : initialMode);

            return response;
        }

        /// <summary>
        /// Enters the unit into bootloading mode for being programmed.
        /// </summary>
        public SetResponse EnterBootloader(ushort fileSize, uint password, ushort version,
            uint fileChecksum)
        {
            var comLayer = new BootloadEndpointCommand(this.comLayer);
            var response = comLayer.Enter(fileSize, password, version, fileChecksum);
            return response;
        }

        /// <summary>
        /// Gets the current reading for the meter.
        /// </summary>
        /// <param name="unit">The unit from which to request the current reading.</param>
        public uint GetCurrentReading(Unit unit)
        {
            var comLayer = new CurrentReadingCommand(this.comLayer);
            var value = comLayer.Get(unit);
            return value;
        }

        /// <summary>
        /// Gets the current time from the unit.
        /// </summary>
        public DateTime GetCurrentTime()
        {
            var comLayer = new CurrentTimeCommand(this.comLayer);
            var value = comLayer.Get();
            return value;
        }

        /// <summary>
        /// Gets the extended status from the device.
        /// </summary>
        /// <param name="unit">The unit from which to request the extended status.</param>
        public virtual Status GetExtendedStatus(Unit unit)
        {
            var comLayer = new OrionwMBusExtendedStatusCommand(this.comLayer);
            var value = comLayer.Get(unit);
            return value;
        }

        /// <summary>
        /// Gets the firmware version from the device.
        /// </summary>
        public FirmwareVersion GetFirmwareVersion()
        {
            var comLayer = new FirmwareVersionCommand(this.comLayer);
            var value = comLayer.Get();
            return value;
        }

        /// <summary>
        /// Gets the meter reading when a profile interval expires.
        /// </summary>
        /// <param name="unit">The unit from which to request the force meter read.</param>
        public uint GetForceMeterRead(Unit unit)
        {
            var comLayer = new ForceMeterReadCommand(this.comLayer);
            var value = comLayer.Get(unit);
            return value;
        }

        /// <summary>
        /// Gets the interval data history recorded by the device.
        /// </summary>
        /// <param name="unit">The unit from which to request the interval history.</param>
        /// <param name="days">The number of days of interval data to request.</param>
        /// <param name="interval">The interval at which the data was recorded.</param>
        public IList<HistoryBlock> GetIntervalHistory(Unit unit, int days, ushort interval)
        {
            return GetIntervalHistory(unit, days, interval, new EmptyProgressReporter());
        }

        /// <summary>
        /// Gets the interval data history recorded by the device.
        /// </summary>
        /// <param name="unit">The unit from which to request the interval history.</param>
        /// <param name="days">The number of days of interval data to request.</param>
        /// <param name="interval">The interval at which the data was recorded.</param>
        /// <param name="reporter">A progress bar which can be signaled when a block read is complete.</param>
        public IList<HistoryBlock> GetIntervalHistory(Unit unit, int days, ushort interval, IProgressReporter reporter)
        {
            var blocks = new List<HistoryBlock>();

            // Handle the GUI options that take all days
            if (days == -1)
                days = ushort.MaxValue;

            // Don't care about the revision, just fill the cache so that GetAvailableBlocks will work
            GetFirmwareVersion();
            var comLayer = new HistoricalDataCommand(this.comLayer);
            // A days value of -1 (all days) was mapped to 65535 above. The count is
            // 60*days/interval in floating point, capped by the unit's available blocks and
            // truncated by the ushort cast. For example, days 2 and interval 15 give 8, so blocks
            // 0 to 8 are read. Days 0 still reads block 0. With days above zero and an interval of
            // 0, the quotient is infinity, so the cap alone decides.
            var maxBlocks = (ushort) Math.Min(60d*days/interval, comLayer.GetAvailableBlocks());

            // Progress counts blocks read, so MaxProgress is one more than maxBlocks. Canceled is
            // cleared so a flag left over from an earlier run does not stop this one.
            reporter.Style = ProgressStyle.StepProgress;
            reporter.MaxProgress = maxBlocks + 1;  // Blocks 0 through maxBlocks are read
            reporter.Progress = 0;
            reporter.Canceled = false;
            for (ushort blockCount = 0; blockCount <= maxBlocks && !reporter.Canceled; blockCount++)
            {
                var block = comLayer.Get(unit, blockCount);
                // Each block is stamped with the caller's interval, not with a value read from the
                // unit.
                block.ProfileInterval = interval;
                blocks.Add(block);
                reporter.Progress = blocks.Count;
            }
            // Fewer blocks than MaxProgress means the loop ended on cancel. The partial data is
            // discarded and null is returned.
            if (blocks.Count != reporter.MaxProgress)
                return null;

            return blocks;
        }

        /// <summary>
        /// Gets the operating mode of the meter.
        /// </summary>
        public OperatingMode GetOperatingMode()
        {
            var comLayer = new OperatingModeCommand(this.comLayer);
            var value = comLayer.Get();
            return value;
        }

        /// <summary>
        /// Gets the current profile interval setting.
        /// </summary>
        public byte GetProfileInterval()
        {
            var comLayer = new ProfileIntervalCommand(this.comLayer);
            var value = comLayer.Get();
            return value;
        }

        /// <summary>
        /// Gets the serial number for the meter's register and encoder.
        /// </summary>
        /// <param name="unit">The unit from which to request the serial number.</param>
        public uint GetSerialNumber(Unit unit)
        {
            var comLayer = new SerialNumberCommand(this.comLayer);
            var value = comLayer.Get(unit);
            return value;
        }

        /// <summary>
        /// Programs a block of 'data' into the meter's bootloader.
        /// </summary>
        /// <param name="data">The data being programmed in the file.</param>
        public SetResponse ProgramBlock(byte[] data)
        {
            // A new BootloadEndpointCommand is built on every call, so this object carries nothing
            // over from EnterBootloader. Any sequence between the two calls depends on the unit
            // and the shared layer.
            var comLayer = new BootloadEndpointCommand(this.comLayer);
            var response = comLayer.ProgramBlock(data);
            return response;
        }

        /// <summary>
        /// Sets the current reading of the meter.
        /// </summary>
        /// <param name="unit">The unit to set the current reading on</param>
        /// <param name="curentReading">The current reading being set on the meter.</param>
        public SetResponse SetCurrentReading(Unit unit, uint curentReading)
        {
            var comLayer = new CurrentReadingCommand(this.comLayer);
            var response = comLayer.Set(unit, curentReading);
            return response;
        }

        /// <summary>
        /// Sets the current time on the device.
        /// </summary>
        /// <param name="time">The new time setting for the device.</param>
        public SetResponse SetCurrentTime(DateTime time)
        {
            var comLayer = new CurrentTimeCommand(this.comLayer);
            var response = comLayer.Set(time);
            return response;
        }

        /// <summary>
        /// Sets the extended status on the device.
        /// </summary>
        /// <param name="data">The status being set</param>
        /// <param name="unit">The unit on which to set the status</param>
        public virtual SetResponse SetExtendedStatus(Status data, Unit unit)
        {
            var comLayer = new OrionwMBusExtendedStatusCommand(this.comLayer);
            var response = comLayer.Set(unit, data);
            return response;
        }

        /// <summary>
        /// Sets the current operating mode of the meter.
        /// </summary>
        /// <param name="mode">The operating mode to set the meter.</param>
        public SetResponse SetOperatingMode(OperatingMode mode)
        {
            var comLayer = new OperatingModeCommand(this.comLayer);
            var response = comLayer.Set(mode);
            return response;
        }

        /// <summary>
        /// Sets the profile interval for the device.
        /// </summary>
        public SetResponse SetProfileInterval(byte interval)
        {
            var comLayer = new ProfileIntervalCommand(this.comLayer);
            var response = comLayer.Set(interval);
            return response;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
