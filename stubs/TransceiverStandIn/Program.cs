// Stands in for: an Orion radio transceiver on TCP port 1533 (the program's OrionConfiguration
// connects there when a "ORION ME"/"ORION CE" device's Port is an IP address). Thin wrapper:
// listens, and serves each connection with a TransceiverCore.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TransceiverStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var address = IPAddress.Loopback;
            var port = 1533;
            var mobileMs = 5000;
            var keepAliveMs = 10000;
            var quiet = false;
            var positional = 0;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--mobile-interval": mobileMs = int.Parse(args[++i]); break;
                    case "--keepalive-interval": keepAliveMs = int.Parse(args[++i]); break;
                    case "--quiet": quiet = true; break;
                    default:
                        if (positional++ == 0) address = IPAddress.Parse(args[i]); else port = int.Parse(args[i]);
                        break;
                }
            }

            var listener = new TcpListener(address, port);
            listener.Start();
            Console.Error.WriteLine("Transceiver stand-in listening on {0}:{1}", address, port);
            // The endpoints keep their state across connections.
            var endpoints = RadioEndpoint.Defaults();
            while (true)
            {
                var client = listener.AcceptTcpClient();
                Console.Error.WriteLine("Connection from {0}", client.Client.RemoteEndPoint);
                var thread = new Thread(() =>
                {
                    using (client)
                    using (var core = new TransceiverCore(client.GetStream(), endpoints))
                    {
                        if (!quiet) core.Log = Console.Error;
                        core.StartPeriodic(mobileMs, keepAliveMs);
                        core.Run();
                    }
                    Console.Error.WriteLine("Connection closed");
                });
                thread.IsBackground = true;
                thread.Start();
            }
        }
    }
}
