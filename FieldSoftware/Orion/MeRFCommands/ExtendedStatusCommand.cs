/*
 * Requests an extended status report from an RF device by serial number. GetAsync only sends the
 * request, on a thread-pool thread. The callback overload registers a one-shot handler and then
 * sends. The blocking overload wraps that with a wait handle and returns the packet, or null after
 * 16 seconds.
 */
using System;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    /// <summary>
    /// Extended Status Command
    /// </summary>
    public class ExtendedStatusCommand
    {
        private ITransceiverProtocol transComs;

        public ExtendedStatusCommand(ITransceiverProtocol transComs)
        {
            this.transComs = transComs;
        }

        public void GetAsync(uint serialNumber)
        {
            // No callback is registered here, so any reply goes to whatever handlers the
            // transceiver already has.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                TCommandGenerator command = new TCommandGenerator(serialNumber, (byte)TransceiverMessageTypes.ExtendedStatusRequest);
                command.Payload.AddPadding(0, 4);

                this.transComs.SendCommand(command.ToPacket(), 0xFE);
            });
        }

        public void Get(uint serialNumber, Action<ExtendedStatusReceivedPacket> callback, Action onTimeout)
        {
            TCommandGenerator command = new TCommandGenerator(serialNumber, (byte)TransceiverMessageTypes.ExtendedStatusRequest);
            command.Payload.AddPadding(0, 4);

            // Registered before sending, so a quick reply cannot arrive unmatched. The filter
            // accepts the four extended status reply types from this serial number only.
            this.transComs.RegisterAutoRemoveCallback((packet) =>
            { callback(packet as ExtendedStatusReceivedPacket); },
                (packet) => { return packet.Source == serialNumber && (packet.MessageType == (byte)TransceiverMessageTypes.ExtendedStatusReceived || packet.MessageType == (byte)TransceiverMessageTypes.ExtendedStatusReceivedGen2 || packet.MessageType == (byte)TransceiverMessageTypes.ExtendedStatusReceivedGen3 || packet.MessageType == (byte)TransceiverMessageTypes.ExtendedStatusReceivedGen4); }, onTimeout);

            this.transComs.SendCommand(command.ToPacket(), 0xFE);          
        }

        public ExtendedStatusReceivedPacket Get(uint serialNumber)
        {
            ExtendedStatusReceivedPacket statusPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            // Register callback
            this.Get(serialNumber, (packet) =>
            {
                statusPacket = packet;
                waitHandle.Set();
            },
            () =>
            {
                // Do nothing
            });

            // Waits up to 16000 ms; on timeout statusPacket is still null and that is what is
            // returned.
            waitHandle.WaitOne(16000, false);

            return statusPacket;
        }
    }
}
