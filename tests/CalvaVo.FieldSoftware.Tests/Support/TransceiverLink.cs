using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion;
using TransceiverStandIn;

namespace CalvaVo.FieldSoftware.Tests
{
    /// <summary>
    /// The program's TransceiverProtocol over a real TcpCommunications on loopback, the stand-in
    /// transceiver core serving the accepted socket.
    /// </summary>
    internal sealed class TransceiverLink : IDisposable
    {
        private readonly TcpListener listener;
        private readonly TcpClient served;

        public TransceiverLink()
        {
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // The accept is started before the client exists. EndAcceptTcpClient below blocks the
            // constructor until a client has connected to the port.
            var accept = listener.BeginAcceptTcpClient(null, null);
            Protocol = new TransceiverProtocol(new TcpCommunications(IPAddress.Loopback, port));
            served = listener.EndAcceptTcpClient(accept);
            Core = new TransceiverCore(served.GetStream(), RadioEndpoint.Defaults());
            // This is a background thread, so a core still running cannot keep the test process
            // alive.
            new Thread(Core.Run) { IsBackground = true }.Start();
        }

        public TransceiverCore Core { get; private set; }
        public TransceiverProtocol Protocol { get; private set; }

        public void Dispose()
        {
            Protocol.Dispose();
            Core.Dispose();
            served.Close();
            listener.Stop();
        }
    }
}
