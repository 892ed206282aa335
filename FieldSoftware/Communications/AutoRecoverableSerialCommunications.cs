/*
 * Keeps a serial port open for raw byte traffic and reopens it after device changes. The
 * constructor opens the port and subscribes to DeviceChanged on the mediator. Each such message
 * queues a pool-thread job that releases the port and, if the port name is listed again, opens a
 * fresh one. Incoming bytes are read in the port's DataReceived handler and raised as this class's
 * DataReceived event. Locker serializes those reads, the port replacement and any caller that
 * locks it through IRawCommunications. While no port is held, Read, ReadByte and Write throw.
 */
using System;
using System.IO.Ports;
using System.Threading;
using CalvaVo.FieldSoftware.Messages;
using CalvaVo.FieldSoftware.Properties;

namespace CalvaVo.FieldSoftware.Communications
{
    public class AutoRecoverableSerialCommunications : IRawCommunications, IDisposable
    {
        /// <summary>
        /// The port settings are kept so that a replacement port can be opened with the same
        /// parameters after a device change.
        /// </summary>
        int dataBits;
        int baudRate;
        IMediator mediator;
        Parity parity;
        string portName;
        /// <summary>
        /// Null after release or Dispose; the reconnect job replaces it while holding Locker.
        /// </summary>
        SerialPort serialPort;
        StopBits stopBits;

        public AutoRecoverableSerialCommunications(IMediator mediator, string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            this.mediator = mediator;
            this.portName = portName;
            this.baudRate = baudRate;
            this.parity = parity;
            this.dataBits = dataBits;
            this.stopBits = stopBits;
            
            this.serialPort = new DisposableSerialPort(this.portName, this.baudRate, this.parity, this.dataBits, this.stopBits);
            this.serialPort.DataReceived += OnSerialPortDataReceived;
            this.serialPort.Open();
            this.mediator.Subscribe<DeviceChanged>(this.OnDeviceChanged);
            this.Locker = new object();
        }

        /// <summary>
        /// Runs only when Dispose was not called. It passes false, so the mediator and the port are
        /// not touched from the finalizer thread.
        /// </summary>
        ~AutoRecoverableSerialCommunications()
        {
            this.Dispose(false);
        }

        protected bool Disposed { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.Disposed)
            {
                // Set before cleanup, so a DataReceived callback that arrives during or after
                // disposal returns early.
                this.Disposed = true;
                if (disposing)
                {
                    if (this.mediator != null)
                    {
                        this.mediator.Unsubscribe<DeviceChanged>(this.OnDeviceChanged);
                        this.mediator = null;
                    }
                    if (this.serialPort != null)
                    {
                        this.ReleaseSerialPort();
                        this.serialPort = null;
                    }
                }
            }
        }

        void OnDeviceChanged(DeviceChanged msg)
        {
            // The reconnect runs later on a pool thread and holds Locker while it releases or
            // replaces the port. msg is not inspected, so every DeviceChanged
            // cycles the port.
            lock (this.Locker)
            {
                ThreadPool.QueueUserWorkItem((state) =>
                {
                    try
                    {
                        // The two fixed one-second pauses mean a reconnect finishes no sooner than
                        // two seconds after the message.
                        Thread.Sleep(1000); // WaitForReattach
                        lock (this.Locker)
                        {
                            this.ReleaseSerialPort();
                        }
                        Thread.Sleep(1000); // GiveSerialPortSomeTimeToBe ready again
                        lock (this.Locker)
                        {
                            // If the name is not listed, the port stays null, and Read, ReadByte
                            // and Write throw until a later DeviceChanged finds the port again.
                            if (Array.IndexOf(SerialPort.GetPortNames(), this.portName) != -1)
                            {
                                // Another queued job may have opened a port between the two locked
                                // sections; releasing it first keeps a single open port.
                                this.ReleaseSerialPort();
                                this.serialPort = new DisposableSerialPort(this.portName, this.baudRate, this.parity, this.dataBits, this.stopBits);
                                this.serialPort.Open();
                                this.serialPort.DataReceived += OnSerialPortDataReceived;
                            }
                        }
                    }
                    catch
                    {
                        // Any failure, such as Open throwing, leaves no port held rather than a
                        // half-opened one.
                        lock (this.Locker)
                        {
                            this.ReleaseSerialPort();
                        }
                    }
                });
            }
        }

        void OnSerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            if (this.Disposed)
            {
                return;
            }

            // Copied to a local so the check and the call see the same delegate even if a
            // subscriber is removed on another thread. With no subscribers nothing is read, so the
            // bytes stay buffered for Read and ReadByte.
            EventHandler<EventArgs<byte[]>> dataReceived = this.DataReceived;
            if (dataReceived != null)
            {
                try
                {
                    byte[] data = null;
                    lock (this.Locker)
                    {
                        // Takes everything buffered at this moment. For example, if BytesToRead is
                        // 10 but Read returns 7, the array is resized to 7 bytes.
                        int bytesRead = this.serialPort.BytesToRead;
                        data = new byte[bytesRead];
                        int read = this.serialPort.Read(data, 0, bytesRead);
                        if (read < bytesRead)
                        {
                            Array.Resize(ref data, read);
                        }
                    }
                    if (data != null)
                    {
                        // Raised outside the lock, so handlers run without holding Locker. The
                        // empty catch below swallows exceptions thrown by handlers as well as read
                        // errors.
                        dataReceived(this, new EventArgs<byte[]>(data));
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Each step is guarded separately so a failing unsubscribe or Close still lets the rest
        /// run. serialPort always ends up null; without a port there is nothing to release.
        /// </summary>
        void ReleaseSerialPort()
        {
            if (this.serialPort == null)
            {
                return;
            }
            try { this.serialPort.DataReceived -= OnSerialPortDataReceived; }
            catch { }
            try { this.serialPort.Close(); }
            catch { }
            this.serialPort.SafeDispose();
            this.serialPort = null;
        }

        public string Address
        {
            get { return this.portName; }
        }

        /// <summary>
        /// IRRequest locks this around a whole write-and-read exchange, which also stops this class
        /// from reading or replacing the port during that exchange.
        /// </summary>
        public object Locker { get; private set; }

        public int ReadByte()
        {
            // Copied once so the null check and the call use the same port even if the reconnect
            // job releases it in between.
            SerialPort port = this.serialPort;
            if (port == null)
            {
                throw new ApplicationException(Resources.Communication_port_disconnected);
            }
            return port.ReadByte();
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            SerialPort port = this.serialPort;
            if (port == null)
            {
                throw new ApplicationException(Resources.Communication_port_disconnected);
            }
            return port.Read(buffer, offset, count);
        }

        public void Write(byte[] buffer)
        {
            SerialPort port = this.serialPort;
            if (port == null)
            {
                throw new ApplicationException(Resources.Communication_port_disconnected);
            }
            port.Write(buffer, 0, buffer.Length);
        }

        #region IRawCommunications Members

        public event EventHandler ConnectionClosed;

        public event EventHandler<EventArgs<byte[]>> DataReceived;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
