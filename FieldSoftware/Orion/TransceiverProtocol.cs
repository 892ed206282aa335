using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// The transceiver link: received bytes go through a PacketScanner that frames ME radio
    /// messages (MeFramingPacket), keep-alives (KeepAliveFramingPacket) and CE mobile messages
    /// (CeFramingPacket); each frame becomes one or more typed ParsedTransceiverReceivedPacket
    /// objects that are handed to the registered callbacks. A frame whose checksum fails is handed
    /// on as a plain ParsedTransceiverReceivedPacket (its RawPacket.IsValid is false), so raw
    /// views still see it and no typed parser reads its bytes. Commands are written as given and
    /// SendCommand waits for the message type that answers them (0xFE, the transceiver
    /// acknowledgement, for endpoint commands).
    /// </summary>
    public class TransceiverProtocol : ITransceiverProtocol
    {
        #region Constants

        /// <summary>
        /// Header of an ME radio message: 'R' (received), 0. It mirrors the 'T' (transmit), 0
        /// header of the commands TCommandGenerator builds; the length byte follows.
        /// </summary>
        public static readonly byte[] MeFrameHeader = new byte[] { 0x52, 0x00 };

        /// <summary>
        /// Header of a transceiver keep-alive: 'K', 0, then a length byte and that many bytes.
        /// </summary>
        public static readonly byte[] KeepAliveFrameHeader = new byte[] { 0x4B, 0x00 };

        /// <summary>
        /// Header of a CE mobile message: 'C', 0, then a length byte, the message and a checksum.
        /// </summary>
        public static readonly byte[] CeFrameHeader = new byte[] { 0x43, 0x00 };

        /// <summary>
        /// How long SendCommand waits for the answering message type when no timeout is given.
        /// </summary>
        public const int DefaultCommandTimeout = 5000;

        /// <summary>
        /// How long an auto-remove callback with a timeout action waits for its packet, the same
        /// 16 seconds the blocking command forms wait.
        /// </summary>
        public const int CallbackTimeout = 16000;

        #endregion

        #region Fields

        private IRawCommunications communications;
        private PacketScanner scanner;
        private readonly object scannerLock = new object();
        private readonly List<ICallback> callbacks = new List<ICallback>();
        private readonly object callbackLock = new object();
        private readonly object sendLock = new object();

        #endregion

        #region Constructors

        public TransceiverProtocol(IRawCommunications communications)
        {
            if (communications == null)
            {
                throw new ArgumentNullException("communications");
            }

            this.communications = communications;
            this.scanner = CreateScanner(OnPacketFramed);
            this.communications.DataReceived += OnDataReceived;
        }

        ~TransceiverProtocol()
        {
            Dispose(false);
        }

        #endregion

        #region Properties

        protected bool Disposed { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// A scanner that frames the three transceiver messages and passes each frame to the
        /// handler.
        /// </summary>
        public static PacketScanner CreateScanner(Action<FramingPacket> packetHandler)
        {
            var packetScanner = new PacketScanner(packetHandler);
            packetScanner.AddFramingStrategy(MeFrameHeader, header => new MeFramingPacket(header));
            packetScanner.AddFramingStrategy(KeepAliveFrameHeader, header => new KeepAliveFramingPacket(header));
            packetScanner.AddFramingStrategy(CeFrameHeader, header => new CeFramingPacket(header));
            return packetScanner;
        }

        /// <summary>
        /// Turns one frame into the received packets it carries and passes each to the handler.
        /// </summary>
        public static void Parse(FramingPacket framingPacket, Action<ParsedTransceiverReceivedPacket> receivedHandler)
        {
            var mePacket = framingPacket as MeFramingPacket;
            if (mePacket != null)
            {
                if (mePacket.IsValid)
                {
                    ParsedTransceiverReceivedPacket.Signal(mePacket, receivedHandler);
                }
                else
                {
                    receivedHandler(new ParsedTransceiverReceivedPacket(mePacket));
                }
                return;
            }

            var cePacket = framingPacket as CeFramingPacket;
            if (cePacket != null)
            {
                if (cePacket.IsValid)
                {
                    ParsedTransceiverReceivedPacket.Signal(cePacket, receivedHandler);
                }
                else
                {
                    receivedHandler(new ParsedTransceiverReceivedPacket(cePacket));
                }
                return;
            }

            var keepAlivePacket = framingPacket as KeepAliveFramingPacket;
            if (keepAlivePacket != null)
            {
                receivedHandler(new KeepAliveReceivedPacket(keepAlivePacket));
            }
        }

        public ICallback RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action)
        {
            return RegisterAutoRemoveCallback(action, null, null);
        }

        public ICallback RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action, Action onTimeout)
        {
            return RegisterAutoRemoveCallback(action, null, onTimeout);
        }

        public ICallback RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter)
        {
            return RegisterAutoRemoveCallback(action, filter, null);
        }

        /// <summary>
        /// The action runs for the first packet the filter passes, then the callback is removed.
        /// With an onTimeout action the callback also ends (calling it) when no such packet came
        /// within CallbackTimeout; without one it waits until a packet comes or it is removed.
        /// </summary>
        public ICallback RegisterAutoRemoveCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter, Action onTimeout)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            ActionReference<ParsedTransceiverReceivedPacket> reference;
            TimeoutActionReference<ParsedTransceiverReceivedPacket> timeoutReference = null;
            if (onTimeout != null)
            {
                reference = timeoutReference = new TimeoutActionReference<ParsedTransceiverReceivedPacket>(CallbackTimeout, () => { RemoveStale(); onTimeout(); });
            }
            else
            {
                reference = new ActionReference<ParsedTransceiverReceivedPacket>();
            }

            var handled = 0;
            reference.Value = packet =>
            {
                if ((filter == null || filter(packet)) && Interlocked.Exchange(ref handled, 1) == 0)
                {
                    RemoveCallback(reference);
                    if (timeoutReference != null)
                    {
                        timeoutReference.SetStale();
                    }
                    action(packet);
                }
            };

            RegisterCallback(reference);
            return reference;
        }

        public void RegisterCallback(ICallback reference)
        {
            if (reference == null)
            {
                throw new ArgumentNullException("reference");
            }

            lock (callbackLock)
            {
                callbacks.Add(reference);
            }
        }

        public ICallback RegisterCallback(Action<ParsedTransceiverReceivedPacket> action)
        {
            return RegisterCallback(action, null);
        }

        public ICallback RegisterCallback(Action<ParsedTransceiverReceivedPacket> action, Func<ParsedTransceiverReceivedPacket, bool> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            var reference = new ActionReference<ParsedTransceiverReceivedPacket>(
                filter == null ? action : packet => { if (filter(packet)) action(packet); });
            RegisterCallback(reference);
            return reference;
        }

        public void RemoveCallback(ICallback callback)
        {
            if (callback == null)
            {
                return;
            }

            lock (callbackLock)
            {
                callbacks.RemoveAll(item => ReferenceEquals(item, callback));
            }
        }

        public ParsedTransceiverReceivedPacket SendCommand(byte[] buffer, byte expectedResponseMessageType)
        {
            return SendCommand(buffer, expectedResponseMessageType, DefaultCommandTimeout);
        }

        /// <summary>
        /// Writes the command and returns the first packet of the expected message type heard
        /// after it; throws TimeoutException when none came within the timeout (milliseconds).
        /// One command is outstanding at a time.
        /// </summary>
        public ParsedTransceiverReceivedPacket SendCommand(byte[] buffer, byte expectedResponseMessageType, int timeout)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }

            lock (sendLock)
            {
                var coms = communications;
                if (coms == null)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }

                ParsedTransceiverReceivedPacket response = null;
                using (var waitHandle = new ManualResetEvent(false))
                {
                    var reference = RegisterAutoRemoveCallback(
                        packet =>
                        {
                            response = packet;
                            // The wait may already be over (and the handle closed) on a late reply.
                            try { waitHandle.Set(); } catch (ObjectDisposedException) { }
                        },
                        packet => packet.MessageType == expectedResponseMessageType);

                    try
                    {
                        coms.Write(buffer);
                        if (!waitHandle.WaitOne(timeout, false))
                        {
                            throw new TimeoutException(string.Format(
                                "No transceiver message of type 0x{0:X2} within {1} ms.", expectedResponseMessageType, timeout));
                        }
                    }
                    finally
                    {
                        RemoveCallback(reference);
                    }
                }

                return response;
            }
        }

        private void OnDataReceived(object sender, EventArgs<byte[]> e)
        {
            if (e.Value == null || e.Value.Length == 0)
            {
                return;
            }

            lock (scannerLock)
            {
                if (scanner != null)
                {
                    scanner.Process(e.Value);
                }
            }
        }

        private void OnPacketFramed(FramingPacket framingPacket)
        {
            Parse(framingPacket, Dispatch);
        }

        /// <summary>
        /// Hands the packet to every live callback; stale ones are dropped, and a callback that
        /// throws does not stop the others or the receiving.
        /// </summary>
        private void Dispatch(ParsedTransceiverReceivedPacket packet)
        {
            ICallback[] current;
            lock (callbackLock)
            {
                callbacks.RemoveAll(item => item.IsStale);
                current = callbacks.ToArray();
            }

            foreach (var callback in current)
            {
                if (callback.IsStale)
                {
                    continue;
                }

                try
                {
                    callback.Call(packet);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine("Transceiver callback failed: " + ex);
                }
            }
        }

        private void RemoveStale()
        {
            lock (callbackLock)
            {
                callbacks.RemoveAll(item => item.IsStale);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Disposed)
            {
                return;
            }

            Disposed = true;
            if (disposing)
            {
                lock (scannerLock)
                {
                    scanner = null;
                }

                if (communications != null)
                {
                    communications.DataReceived -= OnDataReceived;
                    communications.SafeDispose();
                    communications = null;
                }

                lock (callbackLock)
                {
                    foreach (var disposable in callbacks.OfType<IDisposable>())
                    {
                        disposable.Dispose();
                    }
                    callbacks.Clear();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
