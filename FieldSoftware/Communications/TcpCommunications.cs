namespace CalvaVo.FieldSoftware.Communications {
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;

    /// <summary>
    /// Provides support for the TCP communications protocol.
    /// </summary>
    public class TcpCommunications : IRawCommunications {
        #region Protected data

        /// <summary>
        /// The lock object is exposed through Locker for callers to coordinate access. The code
        /// shown here never locks on it.
        /// </summary>
        protected object locker;

        protected Socket socket;

        #endregion

        #region Private fields

        /// <summary>
        /// The buffer that contains incoming data.
        /// </summary>
        private byte[] buffer;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpCommunications"/> class.
        /// </summary>
        public TcpCommunications(Socket clientSocket) {
            this.locker = new object();
            this.socket = clientSocket;
            // 4096 bytes is the largest chunk one DataReceived event can carry.
            buffer = new byte[4096];
            // Receiving starts at once, so a DataReceived handler attached after construction may
            // miss the first chunk.
            socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, OnDataReceived, null);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpCommunications"/> class.
        /// </summary>
        /// <param name="host">
        /// The host name.
        /// </param>
        /// <param name="port">
        /// The remote port.
        /// </param>
        public TcpCommunications(string host, int port)
            : this(TcpCommunications.LookupHostName(host), port) {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TcpCommunications"/> class.
        /// </summary>
        /// <param name="ip">
        /// The IP address to connect to.
        /// </param>
        /// <param name="port">
        /// The port on the host for communications.
        /// </param>
        public TcpCommunications(IPAddress ip, int port) {
            this.locker = new object();
            // The address family of the endpoint chooses between an IPv4 and an IPv6 socket.
            var ip_end_point = new IPEndPoint(ip, port);
            this.socket = new Socket(ip_end_point.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            // Connect blocks, and a failed connection throws out of the constructor.
            this.socket.Connect(ip_end_point);
            buffer = new byte[4096];
            socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, OnDataReceived, null);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="TcpCommunications"/> class.
        /// </summary>
        ~TcpCommunications() {
            this.Dispose(false);
        }

        #endregion

        #region IDisposable and IDisposable related members

        /// <summary>
        /// Gets a value indicating whether this <see cref="TcpCommunications"/> instance has been disposed.
        /// </summary>
        /// <value>
        /// <c>True</c> if this <see cref="TcpCommunications"/> instance has been disposed; otherwise, false.
        /// </value>
        protected bool Disposed { get; private set; }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing">
        /// <c>True</c> to release both managed and unmanaged resources; <c>False</c> to release only unmanaged resources.
        /// </param>
        protected virtual void Dispose(bool disposing) {
            // Disposed is set before the socket shuts down. A receive callback that completes
            // during shutdown then returns early and raises no ConnectionClosed.
            if (!this.Disposed) {
                this.Disposed = true;

                // The finalizer passes false, so it never touches the socket.
                if (disposing) {
                    if (this.socket != null) {
                        this.socket.Shutdown(SocketShutdown.Both);
                        this.socket.Close();
                        this.socket = null;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the IP address of the host specified by name (typically a DNS name).
        /// </summary>
        /// <param name="name">The host name or IP address.</param>
        /// <returns>
        /// The first IP address associated with the <paramref name="name"/>.
        /// </returns>
        /// <exception cref="ArgumentException">
        /// <paramref name="name"/> cannot be resolved.
        /// </exception>
        private static IPAddress LookupHostName(string name) {
            var host = Dns.GetHostEntry(name);

            if (host == null || host.AddressList.Length == 0) {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.CurrentCulture,
                        Properties.Resources.Unable_to_resolve_host_name,
                        name),
                    "name");
            }

            // Only the first resolved address is used, whichever family the resolver lists first.
            return host.AddressList.FirstOrDefault();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Raises the <see cref="ConnectionClosed"/> event.
        /// </summary>
        /// <param name="args">
        /// The <see cref="EventArgs"/> instance containing the event data.
        /// </param>
        private void OnConnectionClosed(EventArgs args) {
            // No event is raised once the instance is disposed.
            if (!this.Disposed) {
                var handler = this.ConnectionClosed;

                if (handler != null) {
                    handler(this, args);
                }
            }
        }

        /// <summary>
        /// Raises the DataReceived event.
        /// </summary>
        /// <param name="result">
        /// The result.
        /// </param>
        private void OnDataReceived(IAsyncResult result) {
            if (this.Disposed) {
                return;
            }

            try {
                // EndReceive returns 0 when the remote side closes and throws on socket errors.
                // Both cases end in ConnectionClosed.
                var length = socket.EndReceive(result);

                if (length > 0) {
                    // The buffer is reused by the next receive, so each event gets its own copy
                    // sized to the data. For example, a 100-byte receive gives a 100-byte array,
                    // not a 4096-byte one.
                    var data = new byte[length];
                    Array.Copy(buffer, data, length);

                    var handler = this.DataReceived;

                    if (handler != null) {
                        // Handlers run on the receive callback before the next receive is posted.
                        // Chunks therefore arrive in order, and a slow handler delays further
                        // reads.
                        handler(this, new EventArgs<byte[]>(data));
                    }

                    // A new receive is posted only after data arrives. After a close or an error,
                    // the loop stops.
                    socket.BeginReceive(buffer, 0, buffer.Length, SocketFlags.None, OnDataReceived, null);
                } else {
                    this.OnConnectionClosed(EventArgs.Empty);
                }
            }
            catch
            {
                this.OnConnectionClosed(EventArgs.Empty);
            }
        }

        #endregion

        #region IRawCommunications implementation

        #region Public properties

        /// <summary>
        /// Gets the address of the connection.
        /// </summary>
        /// <value>
        /// The address of the connection.
        /// </value>
        public string Address {
            get {
                // This is valid only while the socket exists, because Dispose sets it to null.
                return this.socket.RemoteEndPoint.ToString();
            }
        }

        /// <summary>
        /// Gets the object used to synchronize communications.
        /// </summary>
        /// <value>
        /// The synchronization object.
        /// </value>
        public object Locker {
            get {
                return this.locker;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Reads a sequence of bytes from the communications link.
        /// </summary>
        /// <param name="buffer">When this method returns, contains the specified byte array with 
        /// the values between <paramref name="offset"/> and (<paramref name="offset"/> + <paramref name="count"/>
        /// - 1) replaced by the bytes read from the source.</param>
        /// <param name="offset">The zero-based byte offset in <paramref name="buffer"/> at which to begin 
        /// writing the data read from the source.</param>
        /// <param name="count">The maximum number of bytes to be read from the source.</param>
        /// <returns>
        /// The number of bytes actually read from the source.
        /// </returns>
        public int Read(byte[] buffer, int offset, int count) {
            // Receive blocks until data is available and returns 0 once the remote side has
            // closed.
            return this.socket.Receive(buffer, offset, count, SocketFlags.None);
        }

        /// <summary>
        /// Reads a byte from the communications link and advances the position within the link by one
        /// byte, or returns negative one (-1) if at the end of the communications link.
        /// </summary>
        /// <returns>
        /// A byte cast to an int, or negative one (-1) if at the end of the communications link.
        /// </returns>
        public int ReadByte() {
            var data = new byte[1];

            var count = this.socket.Receive(data, SocketFlags.None);

            // A zero-byte receive means the connection closed and maps to -1. Otherwise the result
            // is 0 to 255.
            return count > 0 ? data[0] : -1;
        }

        /// <summary>
        /// Causes any buffered data to be written to the communications link.
        /// </summary>
        /// <param name="buffer">The byte array to write.</param>
        public void Write(byte[] buffer) {
            this.socket.Send(buffer, 0, buffer.Length, SocketFlags.None);
        }

        #endregion

        #region Public events

        /// <summary>
        /// Occurs when the connection is closed.
        /// </summary>
        public event EventHandler ConnectionClosed;

        /// <summary>
        /// Occurs when data is received.
        /// </summary>
        public event EventHandler<EventArgs<byte[]>> DataReceived;

        #endregion

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        }
}
