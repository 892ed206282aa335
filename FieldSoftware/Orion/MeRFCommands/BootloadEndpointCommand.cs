/*
 * Drives an endpoint's RF bootloader through the transceiver protocol. EnterBootloader sends
 * command 0x50 with the image size, password, version and checksum, then waits for a type 0x52
 * reply from the same serial number. One overload blocks while the other reports through
 * callbacks. ProgramBlock sends one block of data with command 0x51 and returns the
 * acknowledgement.
 */
using System.IO;
using System;
using System.Threading;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    public class BootloadEndpointCommand
    {        
		private ITransceiverProtocol transComs;
		
        public BootloadEndpointCommand(ITransceiverProtocol transComs)
        {
            this.transComs = transComs;
        }

        public FirmwareUpgradeReceivedPacket EnterBootloader(uint serialNumber, ushort fileSize, uint password, 
                                                             ushort version, uint fileChecksum)
        {
            FirmwareUpgradeReceivedPacket packet = null;
            var waitHandle = new ManualResetEvent(false);
            EnterBootloader(serialNumber, fileSize, password, version, fileChecksum,
                            received =>
                            {
                                packet = received;
                                waitHandle.Set();
                            },
                            () => { });

            // Blocks for up to 16000 ms. If no matching reply arrives, packet is still null and
            // null is returned, because the timeout callback passed above does nothing.
            waitHandle.WaitOne(16000, false);
            return packet;
        }

        public void EnterBootloader(uint serialNumber, ushort fileSize, uint password, ushort version,
                                    uint fileChecksum, Action<FirmwareUpgradeReceivedPacket> callback, Action onTimeout)
        {
           var command = new TCommandGenerator(serialNumber, 0x50);
            var stream = command.Payload;
            // After the padding call the payload holds a 16-bit size, a 32-bit password, a 16-bit
            // version and a 32-bit checksum, all little-endian, then a zero byte.
            stream.AddPadding(0, 4);
            stream.WriteLittleEndian(fileSize);
            stream.WriteLittleEndian(password);
            stream.WriteLittleEndian(version);
            stream.WriteLittleEndian(fileChecksum);
            stream.WriteByte(0);

            // The reply filter is registered before the command is sent, so a fast answer can
            // still be matched; a matching packet of another type reaches the callback as null.
            transComs.RegisterAutoRemoveCallback(packet => callback(packet as FirmwareUpgradeReceivedPacket),
                                                 packet => packet.Source == serialNumber &&
                                                           packet.MessageType == 0x52,
                                                 onTimeout);
            transComs.SendCommand(command.ToPacket(), 0xFE); 
        }

        public TransceiverAcknowledgeReceivedPacket ProgramBlock(uint serialNumber, ushort blockIndex, byte[] data)
        {
            var command = new TCommandGenerator(serialNumber, 0x51);
            var stream = command.Payload;
            stream.WriteLittleEndian(blockIndex);
            stream.Write(data, 0, data.Length);
            stream.WriteByte(0);
            return transComs.SendCommand(command.ToPacket(), 0xFE) as TransceiverAcknowledgeReceivedPacket;
        }
    }
}
