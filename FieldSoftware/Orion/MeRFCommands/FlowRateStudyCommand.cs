/*
 * Sends flow-rate study commands to one meter, each with four zero bytes of payload. Code 51
 * starts a study and expects an Acknowledge; code 52 asks for results and expects
 * FlowCurveDataResults or RestZoneResults from the same serial number. Each command has three
 * forms. The callback form registers an auto-removing filter, then sends. The blocking form wraps
 * it and returns null if nothing arrives within 16 seconds. The Async form only queues the send on
 * the thread pool and listens for no reply.
 */
using System;
using System.Threading;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    public class FlowRateStudyCommand
    {
        private ITransceiverProtocol protocol;

        public FlowRateStudyCommand(ITransceiverProtocol protocol)
        {
            this.protocol = protocol;
        }

        public FlowRateResultsReceivedPacket GetResults(uint serialNumber)
        {
            FlowRateResultsReceivedPacket getPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            // The timeout action is empty, so on timeout getPacket simply stays null.
            GetResults(serialNumber, (packet) => { getPacket = packet; waitHandle.Set(); }, () => { });
            waitHandle.WaitOne(16000, false);
            return getPacket;
        }

        public void GetResults(uint serialNumber, Action<FlowRateResultsReceivedPacket> callback, Action onTimeout)
        {
            var command = new TCommandGenerator(serialNumber, 52);
            command.Payload.AddPadding(0, 4); // Add nothing in the payload

            // The filter is registered before the send so that a fast reply cannot arrive before
            // anything is listening.
            protocol.RegisterAutoRemoveCallback(
                packet => callback(packet as FlowRateResultsReceivedPacket),
                packet => (packet.Source == serialNumber
                    && (packet.MessageType == CommandValue.FlowCurveDataResults || packet.MessageType == CommandValue.RestZoneResults)), onTimeout);
            protocol.SendCommand(command.ToPacket(), CommandDestination.Radio);
        }

        public void GetResultsAsync(uint serialNumber)
        {
            // Fire-and-forget: no callback is registered, so the caller gets no result or timeout
            // from this call.
            ThreadPool.QueueUserWorkItem(state =>
            {
                var command = new TCommandGenerator(serialNumber, 52);
                command.Payload.AddPadding(0, 4); // Add nothing in the payload

                protocol.SendCommand(command.ToPacket(), CommandDestination.Radio);
            });
        }

        public CommandAcknowledgeReceivedPacket Start(uint serialNumber)
        {
            CommandAcknowledgeReceivedPacket getPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            // Same pattern as GetResults: waits up to 16 s and returns null if no Acknowledge
            // arrives.
            Start(serialNumber, (packet) => { getPacket = packet; waitHandle.Set(); }, () => { });
            waitHandle.WaitOne(16000, false);
            return getPacket;
        }

        public void Start(uint serialNumber, Action<CommandAcknowledgeReceivedPacket> callback, Action onTimeout)
        {
            var command = new TCommandGenerator(serialNumber, 51);
            command.Payload.AddPadding(0, 4); // Add nothing in the payload

            protocol.RegisterAutoRemoveCallback(
                packet => callback(packet as CommandAcknowledgeReceivedPacket),
                packet => (packet.Source == serialNumber && packet.MessageType == CommandValue.Acknowledge), onTimeout);
            protocol.SendCommand(command.ToPacket(), CommandDestination.Radio);
        }

        public void StartAsync(uint serialNumber)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                var command = new TCommandGenerator(serialNumber, 51);
                command.Payload.AddPadding(0, 4); // Add nothing in the payload

                protocol.SendCommand(command.ToPacket(), CommandDestination.Radio);
            });
        }
    }
}
