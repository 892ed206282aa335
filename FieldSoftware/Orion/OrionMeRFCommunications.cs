/*
 * Exposes the ME radio commands over one ITransceiverProtocol. For most operations there is a
 * blocking form that unwraps the reply packet, or returns null when the command returns null, and
 * a callback form. The callback form without onTimeout forwards with null. Some operations also
 * have an Async form that returns nothing. Every form of Broadcast, Ping and TargetedPing throws
 * NotSupportedException. Every command object is created per call over the same Protocol, so the
 * class holds no other state.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Orion.MeRFCommands;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The ME radio commands over one transceiver protocol (OrionConfiguration and the RF details
    /// presenter build it over the cached "OrionMe" protocol). Each call goes to its MeRFCommands
    /// class; the blocking forms return null (or an empty list) when the endpoint did not answer
    /// within 16 seconds. Disposing does not close the protocol, which stays in the cache.
    /// </summary>
    public class OrionMeRFCommunications : IOrionMeRFCommunications
    {
        public OrionMeRFCommunications(ITransceiverProtocol protocol)
        {
            // Failing here puts a missing protocol at construction time instead of at the first
            // command.
            if (protocol == null)
            {
                throw new ArgumentNullException("protocol");
            }

            Protocol = protocol;
        }

        /// <summary>
        /// Set only in the constructor; every command below is built over it.
        /// </summary>
        public ITransceiverProtocol Protocol { get; private set; }

        #region Broadcast, Ping, TargetedPing

        // The program defines the replies (EnhancedGatewayPingReceivedPacket,
        // DiscoveryModeGatewaysHeardReceivedPacket) but no request for them.

        public IList<NetworkPingDetail> Broadcast(uint serialNumber, byte numberOfPings)
        {
            // Throws without sending anything.
            throw new NotSupportedException("The network ping request has no layout in this program.");
        }

        public void Broadcast(uint serialNumber, byte numberOfPings, Action<IList<NetworkPingDetail>> callback)
        {
            // Forwards with a null onTimeout to the overload below, which throws, so every
            // Broadcast form throws.
            Broadcast(serialNumber, numberOfPings, callback, null);
        }

        public void Broadcast(uint serialNumber, byte numberOfPings, Action<IList<NetworkPingDetail>> callback, Action onTimeout)
        {
            throw new NotSupportedException("The network ping request has no layout in this program.");
        }

        /// <summary>
        /// Ping and TargetedPing follow the same pattern as Broadcast: the short callback forms
        /// forward with null, and every form throws.
        /// </summary>
        public IList<uint> Ping(uint serialNumber)
        {
            throw new NotSupportedException("The gateway ping request has no layout in this program.");
        }

        public void Ping(uint serialNumber, Action<IList<uint>> callback)
        {
            Ping(serialNumber, callback, null);
        }

        public void Ping(uint serialNumber, Action<IList<uint>> callback, Action onTimeout)
        {
            throw new NotSupportedException("The gateway ping request has no layout in this program.");
        }

        public IList<NetworkPingDetail> TargetedPing(uint serialNumber, uint gatewaySerialNumber, byte numberOfPings, bool isLast)
        {
            throw new NotSupportedException("The targeted ping request has no layout in this program.");
        }

        public void TargetedPing(uint serialNumber, uint gatewaySerialNumber, byte numberOfPings, bool isLast, Action<IList<NetworkPingDetail>> callback)
        {
            TargetedPing(serialNumber, gatewaySerialNumber, numberOfPings, isLast, callback, null);
        }

        public void TargetedPing(uint serialNumber, uint gatewaySerialNumber, byte numberOfPings, bool isLast, Action<IList<NetworkPingDetail>> callback, Action onTimeout)
        {
            throw new NotSupportedException("The targeted ping request has no layout in this program.");
        }

        #endregion

        #region EnterBootloader, ProgramBlock

        /// <summary>
        /// Unlike the other blocking forms, this returns the whole reply packet rather than a value
        /// taken from it.
        /// </summary>
        public FirmwareUpgradeReceivedPacket EnterBootloader(uint serialNumber, ushort fileSize, uint password, ushort version, uint fileChecksum)
        {
            return new BootloadEndpointCommand(Protocol).EnterBootloader(serialNumber, fileSize, password, version, fileChecksum);
        }

        public void EnterBootloader(uint serialNumber, ushort fileSize, uint password, ushort version, uint fileChecksum, Action<FirmwareUpgradeReceivedPacket> callback)
        {
            EnterBootloader(serialNumber, fileSize, password, version, fileChecksum, callback, null);
        }

        public void EnterBootloader(uint serialNumber, ushort fileSize, uint password, ushort version, uint fileChecksum, Action<FirmwareUpgradeReceivedPacket> callback, Action onTimeout)
        {
            new BootloadEndpointCommand(Protocol).EnterBootloader(serialNumber, fileSize, password, version, fileChecksum, callback, onTimeout);
        }

        /// <summary>
        /// There is only a blocking form. It returns the transceiver acknowledgement for one block,
        /// so blocks are sent one call at a time in the caller's order.
        /// </summary>
        public TransceiverAcknowledgeReceivedPacket ProgramBlock(uint serialNumber, ushort blockIndex, byte[] data)
        {
            return new BootloadEndpointCommand(Protocol).ProgramBlock(serialNumber, blockIndex, data);
        }

        #endregion

        #region GetCalibration

        /// <summary>
        /// The nullable return lets a missing reply (null) be told apart from a calibration of 0.
        /// </summary>
        public byte? GetCalibration(uint serialNumber)
        {
            var packet = new CalibrationCommand(Protocol).Get(serialNumber);
            return packet == null ? null : packet.Calibration;
        }

        public void GetCalibration(uint serialNumber, Action<byte> callback)
        {
            GetCalibration(serialNumber, callback, null);
        }

        public void GetCalibration(uint serialNumber, Action<byte> callback, Action onTimeout)
        {
            // If the command hands over a null packet, the callback receives 0. In this form that
            // cannot be told apart from a real calibration of 0.
            new CalibrationCommand(Protocol).Get(serialNumber, packet => callback(packet == null ? default(byte) : packet.Calibration), onTimeout);
        }

        #endregion

        #region GetExtendedStatus

        public Status GetExtendedStatus(uint serialNumber)
        {
            var packet = new ExtendedStatusCommand(Protocol).Get(serialNumber);
            // A null packet gives null; otherwise the status parsed into the packet is returned.
            return packet == null ? null : packet.Status;
        }

        public void GetExtendedStatus(uint serialNumber, Action<Status> callback)
        {
            GetExtendedStatus(serialNumber, callback, null);
        }

        public void GetExtendedStatus(uint serialNumber, Action<Status> callback, Action onTimeout)
        {
            // Status accepts null here, so default(Status) is null. A null packet reaches the
            // callback as null.
            new ExtendedStatusCommand(Protocol).Get(serialNumber, packet => callback(packet == null ? default(Status) : packet.Status), onTimeout);
        }

        /// <summary>
        /// Returns once the command's GetAsync returns; no result comes back through this class.
        /// </summary>
        public void GetExtendedStatusAsync(uint serialNumber)
        {
            new ExtendedStatusCommand(Protocol).GetAsync(serialNumber);
        }

        #endregion

        #region GetFixedConfiguration

        public FixedConfiguration GetFixedConfiguration(uint serialNumber)
        {
            var packet = new FixedConfigurationCommand(Protocol).Get(serialNumber);
            // A null packet gives null; otherwise the configuration carried by the reply is
            // returned.
            return packet == null ? null : packet.Configuration;
        }

        public void GetFixedConfiguration(uint serialNumber, Action<FixedConfiguration> callback)
        {
            GetFixedConfiguration(serialNumber, callback, null);
        }

        public void GetFixedConfiguration(uint serialNumber, Action<FixedConfiguration> callback, Action onTimeout)
        {
            // A null packet reaches the callback as null.
            new FixedConfigurationCommand(Protocol).Get(serialNumber, packet => callback(packet == null ? default(FixedConfiguration) : packet.Configuration), onTimeout);
        }

        #endregion

        #region GetGPSCoordinates

        public GPSCoordinates GetGPSCoordinates(uint serialNumber)
        {
            var packet = new GPSCoordinatesCommand(Protocol).Get(serialNumber);
            // A null packet gives null; otherwise the coordinates carried by the reply are
            // returned.
            return packet == null ? null : packet.Coordinates;
        }

        public void GetGPSCoordinates(uint serialNumber, Action<GPSCoordinates> callback)
        {
            GetGPSCoordinates(serialNumber, callback, null);
        }

        public void GetGPSCoordinates(uint serialNumber, Action<GPSCoordinates> callback, Action onTimeout)
        {
            // A null packet reaches the callback as null, so the callback must allow for missing
            // coordinates.
            new GPSCoordinatesCommand(Protocol).Get(serialNumber, packet => callback(packet == null ? default(GPSCoordinates) : packet.Coordinates), onTimeout);
        }

        public void GetGPSCoordinatesAsync(uint serialNumber)
        {
            new GPSCoordinatesCommand(Protocol).GetAsync(serialNumber);
        }

        #endregion

        #region GetFlowRateStudyResults

        public FlowRateResults GetFlowRateStudyResults(uint serialNumber)
        {
            var packet = new FlowRateStudyCommand(Protocol).GetResults(serialNumber);
            // The results are returned only after WithSerialNumber has filled in the serial number
            // from the packet.
            return packet == null ? null : WithSerialNumber(packet);
        }

        public void GetFlowRateStudyResults(uint serialNumber, Action<FlowRateResults> callback)
        {
            GetFlowRateStudyResults(serialNumber, callback, null);
        }

        public void GetFlowRateStudyResults(uint serialNumber, Action<FlowRateResults> callback, Action onTimeout)
        {
            // Both paths go through WithSerialNumber, so callers always see the serial number of
            // the endpoint that answered.
            new FlowRateStudyCommand(Protocol).GetResults(serialNumber, packet => callback(packet == null ? default(FlowRateResults) : WithSerialNumber(packet)), onTimeout);
        }

        public void GetFlowRateStudyResultsAsync(uint serialNumber)
        {
            new FlowRateStudyCommand(Protocol).GetResultsAsync(serialNumber);
        }

        #endregion

        #region GetMobileConfiguration

        public MobileConfiguration GetMobileConfiguration(uint serialNumber)
        {
            var packet = new MobileConfigurationCommand(Protocol).Get(serialNumber);
            // A null packet gives null; otherwise the mobile configuration from the reply is
            // returned.
            return packet == null ? null : packet.MobileConfiguration;
        }

        public void GetMobileConfiguration(uint serialNumber, Action<MobileConfiguration> callback)
        {
            GetMobileConfiguration(serialNumber, callback, null);
        }

        public void GetMobileConfiguration(uint serialNumber, Action<MobileConfiguration> callback, Action onTimeout)
        {
            new MobileConfigurationCommand(Protocol).Get(serialNumber, packet => callback(packet == null ? default(MobileConfiguration) : packet.MobileConfiguration), onTimeout);
        }

        public void GetMobileConfigurationAsync(uint serialNumber)
        {
            new MobileConfigurationCommand(Protocol).GetAsync(serialNumber);
        }

        #endregion

        #region GetVersion

        public FirmwareVersion GetVersion(uint serialNumber)
        {
            // A null packet gives null; otherwise the version from the reply is returned.
            var packet = new FirmwareVersionCommand(Protocol).GetVersion(serialNumber);
            return packet == null ? null : packet.Version;
        }

        public void GetVersion(uint serialNumber, Action<FirmwareVersion> callback)
        {
            GetVersion(serialNumber, callback, null);
        }

        public void GetVersion(uint serialNumber, Action<FirmwareVersion> callback, Action onTimeout)
        {
            // A null packet reaches the callback as null.
            new FirmwareVersionCommand(Protocol).GetVersion(serialNumber, packet => callback(packet == null ? default(FirmwareVersion) : packet.Version), onTimeout);
        }

        public void GetVersionAsync(uint serialNumber)
        {
            new FirmwareVersionCommand(Protocol).GetVersionAsync(serialNumber);
        }

        #endregion

        #region SetCalibration

        public byte? SetCalibration(uint serialNumber, byte calibration)
        {
            var packet = new CalibrationCommand(Protocol).Set(serialNumber, calibration);
            // Returns the calibration carried by the reply packet, not the value passed in, so a
            // caller can compare the two.
            return packet == null ? null : packet.Calibration;
        }

        public void SetCalibration(uint serialNumber, byte calibration, Action<byte> callback)
        {
            SetCalibration(serialNumber, calibration, callback, null);
        }

        public void SetCalibration(uint serialNumber, byte calibration, Action<byte> callback, Action onTimeout)
        {
            // As with GetCalibration, a null packet reaches the callback as 0.
            new CalibrationCommand(Protocol).Set(serialNumber, calibration, packet => callback(packet == null ? default(byte) : packet.Calibration), onTimeout);
        }

        #endregion

        #region SetFixedConfiguration

        public FixedConfiguration SetFixedConfiguration(uint serialNumber, FixedConfiguration configuration)
        {
            // Returns the configuration carried by the reply, not the argument, or null when the
            // command returned null.
            var packet = new FixedConfigurationCommand(Protocol).Set(serialNumber, configuration);
            return packet == null ? null : packet.Configuration;
        }

        public void SetFixedConfiguration(uint serialNumber, FixedConfiguration configuration, Action<FixedConfiguration> callback)
        {
            SetFixedConfiguration(serialNumber, configuration, callback, null);
        }

        public void SetFixedConfiguration(uint serialNumber, FixedConfiguration configuration, Action<FixedConfiguration> callback, Action onTimeout)
        {
            new FixedConfigurationCommand(Protocol).Set(serialNumber, configuration, packet => callback(packet == null ? default(FixedConfiguration) : packet.Configuration), onTimeout);
        }

        #endregion

        #region SetMobileConfiguration

        public MobileConfiguration SetMobileConfiguration(uint serialNumber, MobileConfiguration configuration)
        {
            // Returns the mobile configuration from the reply, not the argument, or null when the
            // command returned null.
            var packet = new MobileConfigurationCommand(Protocol).Set(serialNumber, configuration);
            return packet == null ? null : packet.MobileConfiguration;
        }

        public void SetMobileConfiguration(uint serialNumber, MobileConfiguration configuration, Action<MobileConfiguration> callback)
        {
            SetMobileConfiguration(serialNumber, configuration, callback, null);
        }

        public void SetMobileConfiguration(uint serialNumber, MobileConfiguration configuration, Action<MobileConfiguration> callback, Action onTimeout)
        {
            new MobileConfigurationCommand(Protocol).Set(serialNumber, configuration, packet => callback(packet == null ? default(MobileConfiguration) : packet.MobileConfiguration), onTimeout);
        }

        #endregion

        #region StartFlowRateStudy

        public AcknowledgementResponse? StartFlowRateStudy(uint serialNumber)
        {
            var packet = new FlowRateStudyCommand(Protocol).Start(serialNumber);
            // AcknowledgementResponse is a value type, so the nullable return is what lets a
            // missing reply show as null.
            return packet == null ? null : packet.Response;
        }

        public void StartFlowRateStudy(uint serialNumber, Action<AcknowledgementResponse> callback)
        {
            StartFlowRateStudy(serialNumber, callback, null);
        }

        public void StartFlowRateStudy(uint serialNumber, Action<AcknowledgementResponse> callback, Action onTimeout)
        {
            // Here a null packet reaches the callback as default(AcknowledgementResponse), the
            // zero value, not null.
            new FlowRateStudyCommand(Protocol).Start(serialNumber, packet => callback(packet == null ? default(AcknowledgementResponse) : packet.Response), onTimeout);
        }

        public void StartFlowRateStudyAsync(uint serialNumber)
        {
            new FlowRateStudyCommand(Protocol).StartAsync(serialNumber);
        }

        #endregion

        #region GetDailyHistory, GetIntervalHistory

        public IList<HistoryBlock> GetDailyHistory(uint serialNumber, ushort days)
        {
            // A reporter is supplied so the single reporting overload serves both calls.
            return GetDailyHistory(serialNumber, days, new EmptyProgressReporter());
        }

        public IList<HistoryBlock> GetDailyHistory(uint serialNumber, ushort days, IProgressReporter reporter)
        {
            return new DailyHistoryCommand(Protocol).Get(serialNumber, days, reporter);
        }

        public void GetDailyHistory(uint serialNumber, ushort days, Action<HistoryBlock> callback)
        {
            GetDailyHistory(serialNumber, days, callback, null);
        }

        public void GetDailyHistory(uint serialNumber, ushort days, Action<HistoryBlock> callback, Action onTimeout)
        {
            // Each received packet is unwrapped, and only its block reaches the caller's callback.
            new DailyHistoryCommand(Protocol).Get(serialNumber, days, packet => callback(packet.Block), onTimeout);
        }

        public IList<HistoryBlock> GetIntervalHistory(uint serialNumber, int days, ushort interval)
        {
            return GetIntervalHistory(serialNumber, days, interval, new EmptyProgressReporter());
        }

        public IList<HistoryBlock> GetIntervalHistory(uint serialNumber, int days, ushort interval, IProgressReporter reporter)
        {
            // Returns null unless every requested block arrived, and the list is in arrival order,
            // not sorted by block number. Example: 7 days at 15 minutes gives 7*1440/15 = 672
            // readings, and 672/64 = 10.5 rounds up to 11 blocks. Days of 0 or less ask for 255
            // blocks, and 30 days at 1 minute (675 blocks) is capped at 255.
            return new IntervalHistoryCommand(Protocol).Get(serialNumber, days, interval, reporter);
        }

        public void GetIntervalHistory(uint serialNumber, int days, ushort interval, Action<HistoryBlock> callback)
        {
            GetIntervalHistory(serialNumber, days, interval, callback, null);
        }

        public void GetIntervalHistory(uint serialNumber, int days, ushort interval, Action<HistoryBlock> callback, Action onTimeout)
        {
            // Packets from other sources and repeated block numbers are dropped. Each new block
            // gets ProfileInterval set to interval before the callback runs. The 16000 ms timer is
            // reset on every new block, and the callback is removed after the last block.
            new IntervalHistoryCommand(Protocol).Get(serialNumber, days, interval, packet => callback(packet.Block), onTimeout);
        }

        #endregion

        /// <summary>
        /// The endpoint does not send its serial number with the results; it is the packet's
        /// source.
        /// </summary>
        private static FlowRateResults WithSerialNumber(FlowRateResultsReceivedPacket packet)
        {
            // Changes the results object inside the packet and returns that same object, not a
            // copy.
            packet.FlowRateResults.SerialNumber = packet.Source;
            return packet.FlowRateResults;
        }

        /// <summary>
        /// Nothing is released, so Protocol stays usable and this object can still send commands
        /// after Dispose.
        /// </summary>
        public void Dispose()
        {
            // The protocol belongs to the cache that handed it out.
        }
    }
}
