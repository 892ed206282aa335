using System;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// Represents an object that can read/write data to a serial port.
    /// </summary>
    public class SerialPortRawCommunications : IRawCommunications, IDisposable
    {
        #region Fields

        /// <summary>
        /// Owned by this instance. It is opened in the constructor, then closed, disposed and set
        /// to null in Dispose(true).
        /// </summary>
        private SerialPort serialPort;
        private bool clearOnWrite;

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates an instance of the SerialPortRawCommunications class.
        /// </summary>
        /// <param name="serialPort">SerialPort instance used to provide reading/writing capabilities.</param>
        public SerialPortRawCommunications(SerialPort serialPort) : this(serialPort, false)
        {
        }

        /// <summary>
        /// Instantiates an instance of the SerialPortRawCommunications class.
        /// </summary>
        /// <param name="serialPort">SerialPort instance used to provide reading/writing capabilities.</param>
        /// <param name="clearOnWrite">Determines if the serial port buffers should be cleared before data is written.</param>
        public SerialPortRawCommunications(SerialPort serialPort, bool clearOnWrite)
        {
            // validate the serial port value
            if (serialPort == null)
            {
                throw new ArgumentNullException("serialPort");
            }

            this.serialPort = serialPort;

            // connect to the data received event and open the serial port
            serialPort.DataReceived += OnSerialPortDataReceived;
            // The constructor opens the port, so the caller must pass a configured port that is
            // not yet open. Open throws if the port is already open or cannot be opened.
            serialPort.Open();
            this.clearOnWrite = clearOnWrite;

            //Setup locker object
            this.Locker = new object();
        }

        /// <summary>
        /// Disposes of the resources used by this instance.
        /// </summary>
        ~SerialPortRawCommunications()
        {
            // dispose of all resources
            this.Dispose(false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a boolean value indicating if this instance is disposed.
        /// </summary>
        protected bool Disposed { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Disposes of the resources used by this instance.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // only dispose if not already disposed
            if (!this.Disposed)
            {
                // set disposed
                this.Disposed = true;

                // Only the explicit Dispose path touches the port. When called from the finalizer,
                // the SerialPort may already have been finalized.
                if (disposing && this.serialPort != null)
                {
                    // detach from the port events
                    try
                    {
                        // Detached first, so no further DataReceived events reach this instance
                        // while the port closes.
                        serialPort.DataReceived -= OnSerialPortDataReceived;
                    }
                    catch
                    {
                    }

                    // close the port
                    try
                    {
                        this.serialPort.Close();
                    }
                    catch
                    {
                    }

                    // dispose the serial port
                    this.serialPort.SafeDispose();
                    this.serialPort = null;
                }
            }
        }

        /// <summary>
        /// Called when the underlying SerialPort instance raises the data received event.
        /// </summary>
        /// <param name="sender">Event source.</param>
        /// <param name="e">Data received event arguments.</param>
        private void OnSerialPortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // do not process data when this instance is disposed
            if (this.Disposed)
            {
                // DataReceived runs on a separate thread and can still fire after Dispose has
                // begun. Disposed is set first so the handler returns here.
                return;
            }

            // get the data received event handler and call ourself if bound
            EventHandler<EventArgs<byte[]>> handler = this.dataReceivedEvent;
            // With no subscribers, the bytes stay in the port buffer for direct ReadByte or Read
            // callers.
            if (handler != null)
            {
                try
                {
                    // read the data from the serial port
                    byte[] data = null;

                    //Lock on locker object while processing data. This is because if we are doing a self flash process we want to gobble up every character and
                    //leave nothing in the buffer that could somehow get processed if we traversed out of the Decentralized mode before the buffer is flushed.
                    lock (this.Locker)
                    {
                        // Reads exactly what is buffered at this moment, which can be zero. An
                        // empty array is still passed to subscribers.
                        // Dispose may close and release the port on another thread at any time.
                        SerialPort port = this.serialPort;
                        if (port != null)
                        {
                            try
                            {
                                int size = port.BytesToRead;
                                data = new byte[size];
                                int read = port.Read(data, 0, size);
                                if (read < size)
                                {
                                    Array.Resize(ref data, read);
                                }
                            }
                            catch (InvalidOperationException)
                            {
                                data = null;
                            }
                        }
                    }

                    // call parent event handler
                    if (data != null)
                    {
                        // Subscribers run outside the lock, on the serial port's event thread.
                        handler(this, new EventArgs<byte[]>(data));
                    }
                }
                catch (TimeoutException)
                {
                }
            }
        }

        #endregion

        #region IRawCommunications Members

        /// <summary>
        /// Valid only before Dispose, which sets the port to null.
        /// </summary>
        public string Address { get { return this.serialPort.PortName; } }

        #endregion

        #region IRawCommunications Members

        /// <summary>
        /// Reads a single byte from the communications scoket.
        /// </summary>
        /// <returns>Byte value read from the communications socket.</returns>
        public int ReadByte()
        {
            // Blocks until a byte arrives or ReadTimeout elapses. Bytes taken here never reach
            // DataReceived subscribers, because both read from the same buffer.
            return this.serialPort.ReadByte();
        }

        /// <summary>
        /// Reads a range of bytes from the communications socket.
        /// </summary>
        /// <param name="buffer">Array of bytes to read into.</param>
        /// <param name="offset">Number of bytes to skip reading into the buffer.</param>
        /// <param name="count">Number of bytes to read from the socket.</param>
        /// <returns>Number of bytes read from the socket.</returns>
        public int Read(byte[] buffer, int offset, int count)
        {
            return this.serialPort.Read(buffer, offset, count);
        }

        /// <summary>
        /// Writes a range of bytes to the communications socket.
        /// </summary>
        /// <param name="buffer">Array of data to write to the socket.</param>
        public void Write(byte[] buffer)
        {
            // Unread input and unsent output are dropped without notice, so any reply read after
            // this write contains no earlier bytes.
            if (clearOnWrite)
            {
                this.serialPort.DiscardInBuffer();
                this.serialPort.DiscardOutBuffer();
            }

            this.serialPort.Write(buffer, 0, buffer.Length);
        }

        #endregion

        #region IRawCommunications Events

        private event EventHandler connectionClosedEvent;
        /// <summary>
        /// Raised when the connection was unexpectedly closed or terminated.
        /// </summary>
        public event EventHandler ConnectionClosed
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // a subscription.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { connectionClosedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { connectionClosedEvent -= value; }
        }

        private event EventHandler<EventArgs<byte[]>> dataReceivedEvent;
        /// <summary>
        /// Raised when data is received from the communications port.
        /// </summary>
        public event EventHandler<EventArgs<byte[]>> DataReceived
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { dataReceivedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { dataReceivedEvent -= value; }
        }

        #endregion

        #region IRawCommunications Members

        /// <summary>
        /// Provides a lock-able object that can be used to guard direct access to the underlying resource.
        /// </summary>
        public object Locker { get; private set; }
        #endregion

        #region IDisposable


        /// <summary>
        /// Disposes of the resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit Dispose, the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
