/*
 * Sends a command buffer and waits for a parsed reply of the named message type; the second
 * overload adds a timeout. Received packets are routed to registered callbacks, which may carry a
 * filter and, for the auto-remove kind, an onTimeout action. Each registration returns an
 * ICallback handle that RemoveCallback takes to unregister it.
 */
using System;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The base transceiver protocol.
    /// Implements <see cref="IDisposable"/> for clean teardown of underlying communication layer.
    /// </summary>
    public interface ITransceiverProtocol : IDisposable
    {
        ICallback RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action);
        ICallback RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action, Action onTimeout);
        ICallback RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter);
        ICallback RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter, Action onTimeout);
        void RegisterCallback(ICallback reference);
        ICallback RegisterCallback(Action<ParsedTransceiverReceivedPacket> action);
        ICallback RegisterCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter);
        void RemoveCallback(ICallback callback);
        ParsedTransceiverReceivedPacket SendCommand(byte[] buffer, byte expectedResponseMessageType);
        ParsedTransceiverReceivedPacket SendCommand(byte[] buffer, byte expectedResponseMessageType, int timeout);
    }
}
