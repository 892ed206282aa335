// Stands in for: an Orion radio transceiver (the "ORION ME" / "ORION CE" device the program reaches
// over TCP port 1533 or a serial port). Serves one host link given as a Stream.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace TransceiverStandIn
{
    /// <summary>
    /// Reads the program's commands from the stream and answers them; sends the endpoints' mobile
    /// messages and keep-alives every so often. Every command is first acknowledged by an ME frame
    /// of type FE from the transceiver (payload 00 Ok, 01 checksum failure); endpoint commands
    /// ('T' frames) addressed to a known endpoint are then answered by that endpoint.
    /// </summary>
    public class TransceiverCore : IDisposable
    {
        public const byte AckType = 0xFE;

        private readonly Stream stream;
        private readonly object writeLock = new object();
        private Timer mobileTimer, keepAliveTimer;
        private volatile bool stopped;
        private volatile bool channelsSetUp;

        public TransceiverCore(Stream stream, IList<RadioEndpoint> endpoints)
        {
            this.stream = stream;
            Endpoints = endpoints;
            Log = TextWriter.Null;
        }

        public IList<RadioEndpoint> Endpoints { get; private set; }

        public TextWriter Log { get; set; }

        /// <summary>Starts the periodic mobile messages and keep-alives (milliseconds; 0 = none).</summary>
        public void StartPeriodic(int mobileIntervalMs, int keepAliveIntervalMs)
        {
            if (mobileIntervalMs > 0)
                mobileTimer = new Timer(s => SafeSend(SendHeardMessages), null, mobileIntervalMs, mobileIntervalMs);
            if (keepAliveIntervalMs > 0)
                keepAliveTimer = new Timer(s => SafeSend(SendKeepAlive), null, keepAliveIntervalMs, keepAliveIntervalMs);
        }

        /// <summary>Serves commands until the stream ends.</summary>
        public void Run()
        {
            try
            {
                HostCommand command;
                while (!stopped && (command = HostCommand.Read(stream)) != null)
                {
                    Log.WriteLine("<- {0}", BitConverter.ToString(command.Raw));
                    Handle(command);
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            Dispose();
        }

        /// <summary>
        /// What this link's receiver hears: ME messages once the host has set up its channels (the ME
        /// device's start step), else CE messages, so that ME and CE devices each hear their own.
        /// </summary>
        public void SendHeardMessages()
        {
            SendMobileMessages(endpoint => endpoint.IsCe != channelsSetUp);
        }

        public void SendMobileMessages(Func<RadioEndpoint, bool> heard = null)
        {
            foreach (var endpoint in Endpoints.Where(heard ?? (endpoint => true)))
            {
                endpoint.Reading += 1;
                if (endpoint.IsCe)
                    Write(RadioFrames.Ce(endpoint.CeMobileMessage()));
                else
                    Write(RadioFrames.Me(0, endpoint.SerialNumber, 0x0B, endpoint.MeMobileMessage(), endpoint.Rssi, 1));
            }
        }

        public void SendKeepAlive()
        {
            Write(RadioFrames.KeepAlive());
        }

        public void Handle(HostCommand command)
        {
            if (command.Kind == 0x43 && command.ChecksumOk)
                channelsSetUp = true;
            if (command.Kind == 0xB4)
            {
                // Transceiver bootload: answered with its own opcode.
                SendFromTransceiver(command.Type, new byte[] { (byte)(command.ChecksumOk ? 0 : 1) });
                return;
            }

            SendFromTransceiver(AckType, new byte[] { (byte)(command.ChecksumOk ? 0 : 1) });
            if (!command.ChecksumOk || command.Kind != 0x54)
                return;

            var endpoint = Endpoints.FirstOrDefault(item => !item.IsCe && item.SerialNumber == command.Destination);
            if (endpoint == null)
                return;

            foreach (var reply in Answer(endpoint, command.Type, command.Payload))
                Write(RadioFrames.Me(0, endpoint.SerialNumber, reply.Key, reply.Value, endpoint.Rssi, 1));
        }

        /// <summary>
        /// The endpoint's replies (message type, payload) to one request. Request numbers are the
        /// program's: MeRFCommands, TransceiverMessageTypes, CommandType.
        /// </summary>
        public static IEnumerable<KeyValuePair<byte, byte[]>> Answer(RadioEndpoint endpoint, byte type, byte[] payload)
        {
            var replies = new List<KeyValuePair<byte, byte[]>>();
            Action<byte, byte[]> reply = (t, p) => replies.Add(new KeyValuePair<byte, byte[]>(t, p));
            switch (type)
            {
                case 0x31: // firmware version -> 0x0D major minor revision type
                    reply(0x0D, endpoint.FirmwareVersion);
                    break;
                case 0x30: // extended status -> 0x08 ten status bytes, RSSI, LQI
                    reply(0x08, endpoint.ExtendedStatus.Concat(new byte[] { 0xB0, 0x2D }).ToArray());
                    break;
                case 0x32: // fixed configuration -> 0x07
                    reply(0x07, endpoint.FixedConfiguration(false));
                    break;
                case 0x3A: // set fixed configuration: 4 zero bytes, slot u16, interval, power -> 0x07
                case 0x6A: // Gen2: plus emergency offset -> 0x37
                    if (payload.Length >= 8)
                    {
                        endpoint.TimeSlot = RadioFrames.ReadU16(payload, 4);
                        endpoint.Interval = payload[6];
                        endpoint.PowerLevel = payload[7];
                        if (type == 0x6A && payload.Length >= 9) endpoint.EmergencyOffset = payload[8];
                    }
                    reply(type == 0x6A ? (byte)0x37 : (byte)0x07, endpoint.FixedConfiguration(type == 0x6A));
                    break;
                case 0x2C: // GPS -> 0x0E
                    reply(0x0E, endpoint.Gps());
                    break;
                case 0x33: // start flow rate study -> 0x04 acknowledge (00 acknowledged, acked type)
                    endpoint.FlowStart = DateTime.UtcNow;
                    reply(0x04, new byte[] { 0x00, 0x33 });
                    break;
                case 0x34: // flow rate study results -> 0x0F
                    reply(0x0F, endpoint.FlowResults());
                    break;
                case 0x36: // daily history: 4 zero bytes, 0x80 | last block index -> 0x2B per block
                    {
                        var count = payload.Length >= 5 ? (payload[4] & 0x7F) + 1 : 1;
                        for (byte block = 0; block < count; block++) reply(0x2B, endpoint.DailyBlock(block));
                        break;
                    }
                case 0x2D: // interval history: 4 zero bytes, block count, interval u16 -> 0x09 per block
                    {
                        var count = payload.Length >= 5 ? Math.Max((int)payload[4], 1) : 1;
                        var interval = payload.Length >= 7 ? RadioFrames.ReadU16(payload, 5) : (ushort)15;
                        for (byte block = 0; block < count; block++) reply(0x09, endpoint.IntervalBlock(block, interval));
                        break;
                    }
                case 0x28: // mobile configuration -> 0x29
                    reply(0x29, endpoint.MobileConfiguration);
                    break;
                case 0x27: // set mobile configuration (10 bytes, no padding) -> 0x29
                    if (payload.Length >= 10) endpoint.MobileConfiguration = payload.Take(10).ToArray();
                    reply(0x29, endpoint.MobileConfiguration);
                    break;
                case 0x2E: // calibration -> 0x3C
                    reply(0x3C, new[] { endpoint.Calibration });
                    break;
                case 0x2F: // set calibration: 4 zero bytes, value -> 0x3C
                    if (payload.Length >= 5) endpoint.Calibration = payload[4];
                    reply(0x3C, new[] { endpoint.Calibration });
                    break;
                case 0x50: // enter bootloader -> 0x52 response 00, block index 0
                    reply(0x52, new byte[] { 0, 0, 0 });
                    break;
            }
            return replies;
        }

        private void SendFromTransceiver(byte type, byte[] payload)
        {
            Write(RadioFrames.Me(0, 0, type, payload, 0, 0));
        }

        public void Write(byte[] frame)
        {
            lock (writeLock)
            {
                if (stopped) return;
                Log.WriteLine("-> {0}", BitConverter.ToString(frame));
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
            }
        }

        private void SafeSend(Action send)
        {
            try { send(); }
            catch (IOException) { Dispose(); }
            catch (ObjectDisposedException) { Dispose(); }
        }

        public void Dispose()
        {
            stopped = true;
            if (mobileTimer != null) mobileTimer.Dispose();
            if (keepAliveTimer != null) keepAliveTimer.Dispose();
        }
    }
}
