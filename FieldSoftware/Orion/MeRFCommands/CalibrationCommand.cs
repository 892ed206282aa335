using System;
using System.Linq;
using System.Threading;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    /// <summary>
    /// Provides a means to respond DCU's calibration command
    /// </summary>
    public class CalibrationCommand
    {
        private ITransceiverProtocol transComs;

        public CalibrationCommand(ITransceiverProtocol transComs)
        {
            this.transComs = transComs;
        }

        /// <summary>
        /// Send a calibration message and block until a response is hears. This method will
        /// block at most 16 seconds
        /// </summary>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public CalibrationReceivedPacket Get(uint serialNumber)
        {
            CalibrationReceivedPacket getPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            this.Get(serialNumber, (packet) =>
            {
                getPacket = packet;
                waitHandle.Set();
            }, () => { /*Do nothing on timeout*/});

            // Waits up to 16 seconds; if no reply arrives in that time the timeout callback does
            // nothing, so null is returned.
            waitHandle.WaitOne(16000, false);
            return getPacket;
        }

        /// <summary>
        /// Sends the Calibraiton command to the specified DCU
        /// </summary>
        /// <param name="serialNumber">Takes the serial number of a targeted DCU</param>
        /// <param name="callback">Takes a response from the DCU</param>
        /// <param name="onTimeout">Takes a function to call if the transceiver does not hear back from the targeted DCU</param>
        public void Get(uint serialNumber, Action<CalibrationReceivedPacket> callback, Action onTimeout)
        {

            // Building packet
            TCommandGenerator generator = new TCommandGenerator(serialNumber, 0x2E/*DCU Calibration*/);
            generator.Payload.AddPadding(0, 4);

            // The callback is matched only on a 0x3C reply whose source is the targeted serial
            // number, so replies from other collectors are ignored.
            this.transComs.RegisterAutoRemoveCallback((packet) => callback(packet as CalibrationReceivedPacket), 
                predicate => predicate.Source == serialNumber && predicate.MessageType == 0x3C, onTimeout);
            // The callback is registered before the command is sent, so a fast reply cannot arrive
            // before anything is listening for it.
            this.transComs.SendCommand(generator.ToPacket(), 0xFE);
        }

        public CalibrationReceivedPacket Set(uint serialNumber, byte calibration)
        {
            CalibrationReceivedPacket getPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);
            this.Set(serialNumber, calibration, (packet) =>
            {
                getPacket = packet;
                waitHandle.Set();
            }, () => { /*Do nothing on timeout*/});

            // Like Get, this returns null when no 0x3C reply is heard within 16 seconds.
            waitHandle.WaitOne(16000, false);
            return getPacket;
        }

        public void Set(uint serialNumber, byte calibration, Action<CalibrationReceivedPacket> callback, Action onTimeout)
        {
            TCommandGenerator generator = new TCommandGenerator(serialNumber, 0x2F);
            
            // Add padding.
            generator.Payload.AddPadding(0, 4);
            
            // The calibration byte goes after the four padding bytes, so it always sits at payload
            // offset 4.
            generator.Payload.WriteByte(calibration);

            // Set uses message type 0x2F but is answered with the same 0x3C calibration reply type
            // as Get.
            this.transComs.RegisterAutoRemoveCallback((packet) => callback(packet as CalibrationReceivedPacket),
                predicate => predicate.Source == serialNumber && predicate.MessageType == 0x3C, onTimeout);

            this.transComs.SendCommand(generator.ToPacket(), 0xFE);
        }
    }
}
