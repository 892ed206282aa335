using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CalvaVo.FieldSoftware.Communications.Ftp
{
    /// <summary>
    /// This code represents a generic FTP Server service which may be embedded into/associated with an application.
    /// </summary>
    public class FtpServer : IDisposable
    {
        #region Fields

        private Socket _listener;
        private List<FtpClientConnection> _activeConnections;
        private IPEndPoint _localEndPoint;
        private bool _listening;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an instance of the FtpServer class which will listen to all IP addresses on TCP
        /// port 21 by default.
        /// </summary>
        public FtpServer()
            : this(IPAddress.Any, 21)
        {
        }

        /// <summary>
        /// Creates an instance of the FtpServer class which will listen to the specified IP on
        /// the specified TCP/IP port.
        /// </summary>
        /// <param name="ipAddress">IP address to bind to.</param>
        /// <param name="port">Port number to bind to.</param>
        public FtpServer(IPAddress ipAddress, int port)
        {
            // setup listener socket
            this._localEndPoint = new IPEndPoint(ipAddress, port);

            // object is not disposed
            this.Disposed = false;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a boolena values indicating if this instance has been disposed.
        /// </summary>
        protected virtual bool Disposed { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the accepting of client connections.
        /// </summary>
        /// <param name="result">Asynchronous listener result</param>
        private void AcceptCallback(IAsyncResult result)
        {
            // Closing the listener in Stop completes the pending accept. _listening is already
            // false by then, so the callback returns without accepting again.
            Socket listener = this._listener;
            if (this._listening && listener != null)
            {
                try
                {
                    // end the current accept operation
                    // MUST OCCUR FIRST TO SET UP NEW SOCKET
                    //   SO NEW CLIENTS CAN CONNECT TO US
                    //   OUR OBJ.
                    TcpClient client;

                    try
                    {
                        client = new TcpClient();
                        // Wraps the accepted socket so the connection can work through TcpClient.
                        client.Client = listener.EndAccept(result);

                        FtpClientConnection con = new FtpClientConnection(client, this);
                        List<FtpClientConnection> connections = this._activeConnections;
                        lock (connections)
                        {
                            connections.Add(con);
                        }

                        // remove the connection from the active list once it is disposed
                        EventHandler disposeAct = null;
                        // Removes the connection from the active list when it is disposed. The
                        // handler detaches itself after that single call.
                        disposeAct = (sender, e) =>
                        {
                            lock (connections)
                            {
                                connections.Remove(con);
                            }
                            con.Disposed -= disposeAct;
                        };
                        con.Disposed += disposeAct;

                        // call on a new asyncronous thread the for the client
                        ThreadPool.QueueUserWorkItem(new WaitCallback(con.HandleClient), client);
                    }
                    catch (Exception ExLog)
                    {
                        // Accept failures are appended to error.txt in the current working
                        // directory, and the server keeps listening.
                        using (System.IO.StreamWriter writer = new StreamWriter("error.txt", true))
                        {
                            writer.WriteLine("FTP Server error - " + ExLog.Message + Environment.NewLine + ExLog.StackTrace);
                        }
                    }
                }
                finally
                {
                    // Re-armed in finally so that one failed accept does not stop further
                    // connections.
                    if (this._listening)
                    {
                        try
                        {
                            listener.BeginAccept(new AsyncCallback(AcceptCallback), null);
                        }
                        catch (ObjectDisposedException)
                        {
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disposes of the resources used by this instance.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // dispose of all resources if not already disposed
            if (!this.Disposed)
            {
                //Dispose of object if indicated
                if (disposing)
                {
                    // Client connections are disposed before the listener is stopped.
                    if (this._activeConnections != null && this._activeConnections.Count > 0)
                    {
                        List<FtpClientConnection> connections;
                        lock (this._activeConnections)
                        {
                            connections = this._activeConnections.ToList();
                        }
                        connections.ForEach((conn) =>
                        {
                            conn.Dispose();
                        });

                        // clear the collection of active connections
                        lock (this._activeConnections)
                        {
                            this._activeConnections.Clear();
                        }
                    }

                    // stop the server if running
                    this.Stop();
                }
            }

            // object has been dispored
            this.Disposed = true;
        }

        /// <summary>
        /// Start listening for client connections asynchronously and return.
        /// </summary>
        public void Start()
        {
            // Each Start begins with a new, empty connection list.
            this._activeConnections = new List<FtpClientConnection>();
            this._listening = true;

            //Create a listener socket
            this._listener = new Socket(this._localEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            this._listener.Bind(this._localEndPoint);
            // Up to 10 pending connections may wait for acceptance. The system may refuse further
            // ones.
            this._listener.Listen(10);

            // connect to the accept callback
            this._listener.BeginAccept(AcceptCallback, null);
        }

        /// <summary>
        /// Stop listening for connections.
        /// </summary>
        public void Stop()
        {
            // Cleared before the listener is closed, because Close triggers AcceptCallback, which
            // must see false and not call BeginAccept again.
            _listening = false;

            // shutdown listener if still created
            if (this._listener != null)
            {
                this._listener.Close();
                this._listener = null;
            }
        }

        #endregion

        #region events

        private event EventHandler<EventArgs<FtpFileAction, FileInfo>> fileChangedEvent;
        /// <summary>
        /// Raised when a FTP file action occurs.
        /// </summary>
        public event EventHandler<EventArgs<FtpFileAction, FileInfo>> FileChanged
        {
            // Synchronized locks on this instance, so concurrent add and remove calls cannot lose
            // a subscription.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { this.fileChangedEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { this.fileChangedEvent -= value; }
        }

        /// <summary>
        /// Raises the FileChanged event.
        /// <para>Note: This should only be called by internal code.</para>
        /// </summary>
        /// <param name="action">Action that took place.</param>
        /// <param name="file">Details file definition of where our file(s) were changed/added.</param>
        internal void OnFileChanged(FtpFileAction action, FileInfo file)
        {
            // get the file event handler and call it
            EventHandler<EventArgs<FtpFileAction, FileInfo>> handler = this.fileChangedEvent;
            if (handler != null)
            {
                // Handlers run synchronously on whichever thread calls OnFileChanged.
                handler(this, new EventArgs<FtpFileAction, FileInfo>(action, file));
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disposes of the resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            // dispose of the object one time which will handle all resources
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
