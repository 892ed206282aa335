/*
 * Reads and writes an RF device's fixed configuration. Each blocking overload goes through its
 * callback overload, waits up to 16 seconds on a ManualResetEvent and returns the received
 * FixedConfigurationReceivedPacket, or null on timeout. The callback overloads register a one-shot
 * handler keyed on serial number and reply type before sending, so a reply is not missed. Get
 * builds its request with TCommandGenerator, while Set writes the whole frame by hand so it can
 * include the configuration bytes and a checksum.
 */
using System.IO;
using System;
using System.Linq;
using CalvaVo.FieldSoftware.IO;
using System.Threading;
using CalvaVo.FieldSoftware;

namespace CalvaVo.FieldSoftware.Orion.MeRFCommands
{
    /// <summary>
    /// Fixed Configuration Command
    /// </summary>
    public class FixedConfigurationCommand
    {
        private ITransceiverProtocol transComs;

        public FixedConfigurationCommand(ITransceiverProtocol transComs)
        {
            this.transComs = transComs;
        }

        public FixedConfigurationReceivedPacket Get(uint serialNumber)
        {
            FixedConfigurationReceivedPacket fixedConfigurationPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            // Register callback
            this.Get(serialNumber, (packet) =>
            {
                fixedConfigurationPacket = packet;
                waitHandle.Set();
            },
            () =>
            {
                // On timeout do nothing. Should be handled by the caller.
            });

            waitHandle.WaitOne(16000, false);
            return fixedConfigurationPacket;
        }

        public void Get(uint serialNumber, Action<FixedConfigurationReceivedPacket> callback, Action onTimeout)
        {
            TCommandGenerator command = new TCommandGenerator(serialNumber, (byte)TransceiverMessageTypes.FCConfigurationRequest);
            command.Payload.AddPadding(0, 4);

            // Only FCConfigurationReceived from the same serial number completes this request.
            this.transComs.RegisterAutoRemoveCallback((packet) =>
                { callback(packet as FixedConfigurationReceivedPacket); },
                (packet) => { return (packet.Source == serialNumber && packet.MessageType == (byte)TransceiverMessageTypes.FCConfigurationReceived); }, onTimeout);

            this.transComs.SendCommand(command.ToPacket(), 0xFE);
        }

        public FixedConfigurationReceivedPacket Set(uint serialNumber, FixedConfiguration configuration)
        {
            FixedConfigurationReceivedPacket fixedConfigurationPacket = null;
            ManualResetEvent waitHandle = new ManualResetEvent(false);

            this.Set(serialNumber, configuration, (packet) =>
            {
                fixedConfigurationPacket = packet;
                waitHandle.Set();
            },
            () =>
            {
                // Do nothing.
            });

            waitHandle.WaitOne(16000, false);

            return fixedConfigurationPacket;
        }

        public void Set(uint serialNumber, FixedConfiguration configuration, Action<FixedConfigurationReceivedPacket> callback, Action onTimeout)
        {
            // Gen2 configurations use their own set message and expect their own response type.
            // Others send FCConfigurationSet and expect FCConfigurationReceived as the reply.
            var messageType = (byte)(configuration.IsGen2 ? TransceiverMessageTypes.FCConfigSetGen2 : TransceiverMessageTypes.FCConfigurationSet);
            var commandStream = new RollingChecksumStream();

            // Frame layout: 'T', 0, 17, the serial number little-endian, padding, message type,
            // padding, configuration bytes, checksum, then a carriage return.
            commandStream.WriteByte((byte)0x54); // 'T'
            commandStream.WriteByte(0);
            commandStream.WriteByte(17);
            commandStream.WriteLittleEndian(serialNumber);
            commandStream.AddPadding(0, 4);
            commandStream.WriteByte(messageType);
            commandStream.AddPadding(0, 4);

            configuration.WriteTo(commandStream);

            commandStream.WriteCheckSum();
            commandStream.WriteByte(0x0d); // '\r'

            // The expected reply type follows IsGen2 the same way as the message type chosen
            // above.
            this.transComs.RegisterAutoRemoveCallback((packet) =>
            { callback(packet as FixedConfigurationReceivedPacket); },
                (packet) => { return (packet.Source == serialNumber && packet.MessageType == (byte)(configuration.IsGen2 ? TransceiverMessageTypes.FCConfigSetGen2Response : TransceiverMessageTypes.FCConfigurationReceived)); }, onTimeout);

            // Sent as raw bytes, since the frame is already complete with checksum and terminator.
            this.transComs.SendCommand(commandStream.ToArray(), 0xFE);

        }
    }
}
