/*
 * Contract for reaching Orion ME endpoints by radio through a transceiver; each call is addressed
 * by the endpoint's serial number. Most commands come in three forms: a blocking form that returns
 * the result, a form that hands the result to a callback, and a callback form with an onTimeout
 * action. Six commands also have an ...Async form that takes no callback and returns nothing. The
 * Protocol property exposes the transceiver protocol the commands sit beside.
 */
using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public interface IOrionMeRFCommunications : IDisposable
    {
        #region Properties

        /// <summary>
        /// Exposes the ITransceiverProtocol, so callers can send raw commands or register packet
        /// callbacks next to these wrappers.
        /// </summary>
        ITransceiverProtocol Protocol { get; }

        #endregion

        #region Broadcast

        /// <summary>
        /// numberOfPings is a byte, so one broadcast asks for at most 255 pings. The blocking form
        /// returns one NetworkPingDetail list; the callback forms pass that list to the callback
        /// instead of returning it.
        /// </summary>
        IList<NetworkPingDetail> Broadcast(uint serialNumber, byte numberOfPings);
        void Broadcast(uint serialNumber, byte numberOfPings, Action<IList<NetworkPingDetail>> callback);
        void Broadcast(uint serialNumber, byte numberOfPings, Action<IList<NetworkPingDetail>> callback, Action onTimeout);

        #endregion

        #region EnterBootloader

        /// <summary>
        /// fileSize and version are both ushort, and password and fileChecksum are both uint, so
        /// swapping two of them still compiles; named arguments keep them straight. The order
        /// matches EnterBootloader on the ME-IR base interface, with serialNumber added in front.
        /// </summary>
        FirmwareUpgradeReceivedPacket EnterBootloader(
            uint serialNumber,
            ushort fileSize,
            uint password,
            ushort version,
            uint fileChecksum);

        void EnterBootloader(
            uint serialNumber,
            ushort fileSize,
            uint password,
            ushort version,
            uint fileChecksum,
            Action<FirmwareUpgradeReceivedPacket> callback);

        void EnterBootloader(
           uint serialNumber,
           ushort fileSize,
           uint password,
           ushort version,
           uint fileChecksum,
           Action<FirmwareUpgradeReceivedPacket> callback,
           Action onTimeout);

        #endregion

        #region GetCalibration

        /// <summary>
        /// The blocking form returns byte?, so it can carry no value, while the callbacks receive a
        /// plain byte.
        /// </summary>
        byte? GetCalibration(uint serialNumber);
        void GetCalibration(uint serialNumber, Action<byte> callback);
        void GetCalibration(uint serialNumber, Action<byte> callback, Action onTimeout);

        #endregion

        #region GetDailyHistory

        /// <summary>
        /// days is a ushort here but an int in GetIntervalHistory. The reporter overload adds
        /// progress reporting, and the callback forms take one HistoryBlock per call rather than a
        /// list.
        /// </summary>
        IList<HistoryBlock> GetDailyHistory(uint serialNumber, ushort days);
        IList<HistoryBlock> GetDailyHistory(uint serialNumber, ushort days, IProgressReporter reporter);
        void GetDailyHistory(uint serialNumber, ushort days, Action<HistoryBlock> callback);
        void GetDailyHistory(uint serialNumber, ushort days, Action<HistoryBlock> callback, Action onTimeout);

        #endregion

        #region GetExtendedStatus

        Status GetExtendedStatus(uint serialNumber);
        void GetExtendedStatus(uint serialNumber, Action<Status> callback);
        void GetExtendedStatus(uint serialNumber, Action<Status> callback, Action onTimeout);
        /// <summary>
        /// One of the six ...Async methods. It takes neither a callback nor a timeout action and
        /// returns void, so its result does not come back through this call.
        /// </summary>
        void GetExtendedStatusAsync(uint serialNumber);

        #endregion

        #region GetFixedConfiguration

        FixedConfiguration GetFixedConfiguration(uint serialNumber);
        void GetFixedConfiguration(uint serialNumber, Action<FixedConfiguration> callback);
        void GetFixedConfiguration(uint serialNumber, Action<FixedConfiguration> callback, Action onTimeout);

        #endregion

        #region GetGPSCoordinates

        GPSCoordinates GetGPSCoordinates(uint serialNumber);
        void GetGPSCoordinates(uint serialNumber, Action<GPSCoordinates> callback);
        void GetGPSCoordinates(uint serialNumber, Action<GPSCoordinates> callback, Action onTimeout);
        void GetGPSCoordinatesAsync(uint serialNumber);

        #endregion

        #region GetFlowRateStudyResults

        FlowRateResults GetFlowRateStudyResults(uint serialNumber);
        void GetFlowRateStudyResults(uint serialNumber, Action<FlowRateResults> callback);
        void GetFlowRateStudyResults(uint serialNumber, Action<FlowRateResults> callback, Action onTimeout);
        void GetFlowRateStudyResultsAsync(uint serialNumber);

        #endregion

        #region GetIntervalHistory

        IList<HistoryBlock> GetIntervalHistory(uint serialNumber, int days, ushort interval);
        IList<HistoryBlock> GetIntervalHistory(uint serialNumber, int days, ushort interval, IProgressReporter reporter);
        void GetIntervalHistory(uint serialNumber, int days, ushort interval, Action<HistoryBlock> callback);
        void GetIntervalHistory(uint serialNumber, int days, ushort interval, Action<HistoryBlock> callback, Action onTimeout);

        #endregion

        #region GetMobileConfiguration

        MobileConfiguration GetMobileConfiguration(uint serialNumber);
        void GetMobileConfiguration(uint serialNumber, Action<MobileConfiguration> callback);
        void GetMobileConfiguration(uint serialNumber, Action<MobileConfiguration> callback, Action onTimeout);
        void GetMobileConfigurationAsync(uint serialNumber);

        #endregion

        #region GetVersion

        FirmwareVersion GetVersion(uint serialNumber);
        void GetVersion(uint serialNumber, Action<FirmwareVersion> callback);
        void GetVersion(uint serialNumber, Action<FirmwareVersion> callback, Action onTimeout);
        void GetVersionAsync(uint serialNumber);

        #endregion

        #region Ping

        IList<uint> Ping(uint serialNumber);
        void Ping(uint serialNumber, Action<IList<uint>> callback);
        void Ping(uint serialNumber, Action<IList<uint>> callback, Action onTimeout);

        #endregion

        #region ProgramBlock

        /// <summary>
        /// ProgramBlock is the only command with just a blocking form; it returns the transceiver's
        /// acknowledgement packet for the block at blockIndex.
        /// </summary>
        TransceiverAcknowledgeReceivedPacket ProgramBlock(uint serialNumber, ushort blockIndex, byte[] data);

        #endregion

        #region SetCalibration

        /// <summary>
        /// As with GetCalibration, the blocking form returns a nullable byte while the callbacks
        /// get a plain byte.
        /// </summary>
        byte? SetCalibration(uint serialNumber, byte calibration);
        void SetCalibration(uint serialNumber, byte calibration, Action<byte> callback);
        void SetCalibration(uint serialNumber, byte calibration, Action<byte> callback, Action onTimeout);
        
        #endregion

        #region SetFixedConfigruation

        /// <summary>
        /// Each set command returns the same configuration type it sends, in both the blocking and
        /// the callback forms.
        /// </summary>
        FixedConfiguration SetFixedConfiguration(uint serialNumber, FixedConfiguration configuration);
        void SetFixedConfiguration(uint serialNumber, FixedConfiguration configuration, Action<FixedConfiguration> callback);
        void SetFixedConfiguration(uint serialNumber, FixedConfiguration configuration, Action<FixedConfiguration> callback, Action onTimeout);

        #endregion

        #region SetMobileConfiguration

        MobileConfiguration SetMobileConfiguration(uint serialNumber, MobileConfiguration configuration);
        void SetMobileConfiguration(uint serialNumber, MobileConfiguration configuration, Action<MobileConfiguration> callback);
        void SetMobileConfiguration(uint serialNumber, MobileConfiguration configuration, Action<MobileConfiguration> callback, Action onTimeout);

        #endregion

        #region StartFlowRateStudy

        /// <summary>
        /// The blocking form returns AcknowledgementResponse?, which is nullable, unlike the
        /// callback's argument.
        /// </summary>
        AcknowledgementResponse? StartFlowRateStudy(uint serialNumber);
        void StartFlowRateStudy(uint serialNumber, Action<AcknowledgementResponse> callback);
        void StartFlowRateStudy(uint serialNumber, Action<AcknowledgementResponse> callback, Action onTimeout);
        void StartFlowRateStudyAsync(uint serialNumber);

        #endregion

        #region TargetedPing

        /// <summary>
        /// Unlike Ping, this takes a gateway serial number, a ping count and an isLast flag, and
        /// yields NetworkPingDetail entries rather than uint values.
        /// </summary>
        IList<NetworkPingDetail> TargetedPing(uint serialNumber, uint gatewaySerialNumber, byte numberOfPings, bool isLast);
        void TargetedPing(uint serialNumber, uint gatewaySerialNumber, byte numberOfPings, bool isLast, Action<IList<NetworkPingDetail>> callback);
        void TargetedPing(uint serialNumber, uint gatewaySerialNumber, byte numberOfPings, bool isLast, Action<IList<NetworkPingDetail>> callback, Action onTimeout);

        #endregion
    }
}
