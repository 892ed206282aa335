/*
 * Requests an endpoint's firmware version over the transceiver protocol in three ways: blocking,
 * callback-based, or fire-and-forget on the thread pool. The blocking form is built on the
 * callback form, with the callback setting an event that the caller waits on.
 */
using System;
using System.Threading;

using CalvaVo;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    public class FirmwareVersionCommand
    {
        ITransceiverProtocol transComs;
        public FirmwareVersionCommand(ITransceiverProtocol transComs)
        {
            this.transComs = transComs;
        }

        public FirmwareVersionReceivedPacket GetVersion(UInt32 serialNumber)
        {
            FirmwareVersionReceivedPacket versionPacket = null;
            // The wait runs up to 16 seconds; on timeout null is returned and the callback is
            // removed.
            var waitHandle = new ManualResetEvent(false);

            this.GetVersion(
                serialNumber,
                packet =>
                {
                    versionPacket = packet;
                    waitHandle.Set();
                },
                () => { });

            // WaitOne's result is ignored, so versionPacket stays null unless the callback ran
            // first.
            waitHandle.WaitOne(TimeSpan.FromSeconds(16));

            return versionPacket;
        }

        public void GetVersion(UInt32 serialNumber, Action<FirmwareVersionReceivedPacket> callback, Action onTimeout)
        {
            var commandGen = new TCommandGenerator(serialNumber, packetID: 49);
            commandGen.Payload.AddPadding(0, 4);

            // Registered before sending so that a quick reply has a listener. The filter accepts
            // only packets from this serial number with message type 0x0D, and the as cast passes
            // null to callback for a matching packet of another type.
            this.transComs.RegisterAutoRemoveCallback(
                packet => callback(packet as FirmwareVersionReceivedPacket),
                packet => packet.Source == serialNumber && packet.MessageType == 0x0D,
                onTimeout);
                
            this.transComs.SendCommand(commandGen.ToPacket(), (byte)254);
        }

        /// <summary>
        /// Sends the same request as the callback form but registers no callback here, and returns
        /// before the send happens.
        /// </summary>
        public void GetVersionAsync(UInt32 serialNumber)
        {
            ThreadPool.QueueUserWorkItem(
                state =>
                {
                    var commandGen = new TCommandGenerator(serialNumber, packetID: 49);
                    commandGen.Payload.AddPadding(0, 4);

                    this.transComs.SendCommand(commandGen.ToPacket(), (byte)254);
                });
        }
    }
}
