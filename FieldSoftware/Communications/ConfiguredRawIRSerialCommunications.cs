/*
 * Wraps a serial port in a raw communications object and adds a wakeup rule on top of it. Reads
 * that return data record the time of the last good operation, and a write made after more than
 * WakeupDelay milliseconds without one first asks the configured IWakeupSender to wake the device.
 * Reads, writes, the data event, Address and Locker are passed through to the wrapped object,
 * which this class owns and disposes.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using CalvaVo.FieldSoftware.Properties;

namespace CalvaVo.FieldSoftware.Communications {
    public class ConfiguredRawIRSerialCommunications : ISuspendedCommunications {
        /// <summary>
        /// Stopwatch milliseconds at the last read that returned data; reset to 0 whenever a wakeup
        /// sender is set.
        /// </summary>
        private long lastKnownGoodOperation;
        /// <summary>
        /// Null until the first successful read, which keeps NeedsWakeup true until then.
        /// </summary>
        private Stopwatch stopwatch;
        private IWakeupSender wakeupSender = new NullWakeupSender();
        private IRawCommunications serialCommunications;
        #region IDisposable Members
        public ConfiguredRawIRSerialCommunications(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
            : this(
                portName,
                baudRate,
                parity,
                dataBits,
                stopBits,
                false
                )
        { }
        /// <summary>
        /// Configures the port as UTF-8 with no handshake, 1024-byte buffers and 1500 ms timeouts,
        /// then holds RTS on while switching DTR on, off and on again with 100 ms pauses, so
        /// construction blocks for about 300 ms.
        /// </summary>
        public ConfiguredRawIRSerialCommunications(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits, bool clearOnWrite) {
            var sp = new SerialPort(portName, baudRate, parity, dataBits, stopBits) {
                Encoding = System.Text.Encoding.UTF8,
                Handshake = Handshake.None,
                ReadBufferSize = 1024,
                WriteBufferSize = 1024, 
                ReadTimeout = 1500, 
                WriteTimeout = 1500
            };
            this.serialCommunications = new SerialPortRawCommunications(sp, clearOnWrite);
            sp.RtsEnable = true;
            sp.DtrEnable = true;
            // give communication a chance to start status message
            Thread.Sleep(100);
            sp.RtsEnable = true;
            sp.DtrEnable = false;
            // give communication a chance to start status message
            Thread.Sleep(100);
            sp.RtsEnable = true;
            sp.DtrEnable = true;
            // give communication a chance to start status message
            Thread.Sleep(100);
        } // ConfiguredSerialCommunications()

        /// <summary>
        /// The finalizer path only marks the object disposed; the wrapped communications object is
        /// released only through Dispose().
        /// </summary>
        ~ConfiguredRawIRSerialCommunications() {
            Dispose(false);
        } // ~ConfiguredSerialCommunications()

        protected bool Disposed { get; private set; }

        /// <summary>
        /// Example: with WakeupDelay 5000, a stopwatch at 12000 and the last good read at 6000, dt
        /// is 6000 and a wakeup is needed. WakeupDelay defaults to 0, so until it is set any gap
        /// above 0 ms needs one.
        /// </summary>
        private bool NeedsWakeup {
            get {
                if (stopwatch == null) return true;
                var dt = stopwatch.ElapsedMilliseconds - lastKnownGoodOperation;
                return dt < 0 || dt > WakeupDelay;
            }
        }
        protected virtual void Dispose(bool disposing) {
            if (!Disposed) {
                if (disposing) {
                    serialCommunications.SafeDispose();
                }
                Disposed = true;
            } // end if this was not already disposed
        } // Dispose()

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        } // Dispose()
        #endregion 

        #region Method
        /// <summary>
        /// The first call only starts the stopwatch and leaves lastKnownGoodOperation unchanged, so
        /// later gaps are measured from that first successful read.
        /// </summary>
        private void UpdateLastKnowGoodOperation() {
            if (this.stopwatch == null) {
                stopwatch = Stopwatch.StartNew();
            } else {
                lastKnownGoodOperation = stopwatch.ElapsedMilliseconds;
            }
        }
        #endregion 

        #region IRawCommunications Members

        public string Address {
            get { return this.serialCommunications.Address; }
        } // Address

        public object Locker {
            get { return this.serialCommunications.Locker; }
        } // Locker

        /// <summary>
        ///     Read a single byte.
        /// </summary>
        /// <returns>-1 if there is nothing to read, a valid byte otherwise.</returns>
        /// <remarks>
        ///     Only works in synchronous communication.
        /// </remarks>
        public int ReadByte() {
            // Only a non-negative result counts as contact with the device; -1 leaves the timing
            // unchanged.
            int result = this.serialCommunications.ReadByte();
            if (result >= 0) {
                UpdateLastKnowGoodOperation();
            }
            return result;
        } // ReadByte() : int

        public int Read(byte[] buffer, int offset, int count) {
            int result = this.serialCommunications.Read(buffer, offset, count);
            if (result > 0) {
                UpdateLastKnowGoodOperation();
            }
            return result; 
        }

        public virtual void Write(byte[] buffer) {
            // The wakeup is tried at most twice, the second time only if the first returns false.
            // Writes never update the last good operation; only reads do.
            if (NeedsWakeup && !wakeupSender.Wakeup(serialCommunications) && !wakeupSender.Wakeup(serialCommunications)) {
                throw new ApplicationException(Resources.Wakeup_message_sent_twice_neither_elicited_a_response);
            }
            this.serialCommunications.Write(buffer);
        } // Write()

        public event EventHandler<EventArgs<byte[]>> DataReceived {
            add {
                this.serialCommunications.DataReceived += value;
            }
            remove {
                this.serialCommunications.DataReceived -= value;
            }
        } // DataReceived

        private event EventHandler connectionClosed;
        public event EventHandler ConnectionClosed {
            // Synchronized accessors lock on this instance, so concurrent subscribers do not
            // overwrite each other's combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)] add { this.connectionClosed = (EventHandler)System.Delegate.Combine(this.connectionClosed, value); }
            [MethodImpl(MethodImplOptions.Synchronized)] remove { this.connectionClosed = (EventHandler)System.Delegate.Remove(this.connectionClosed, value); }
        } // ConnectionClosed


        #endregion

        #region ISuspendedCommunications Members
        public int WakeupDelay {
            get;
            set;
        }

        public IWakeupSender WakeupSender {
            set {
                // With the mark at 0 the gap equals the stopwatch's whole running time, so the
                // next write wakes the device through the new sender once that exceeds
                // WakeupDelay.
                lastKnownGoodOperation = 0;
                this.wakeupSender = value;
            }
        } // WakeupSender
        #endregion 


    } // class ConfiguredRawIRSerialCommunications
} // namespace
