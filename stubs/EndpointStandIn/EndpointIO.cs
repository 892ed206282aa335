// Stand-in for part of the endpoint on the far end of the IR head: the stream reading, writing and
// logging that the ME, CE and V5 endpoints (MeEndpoint, CeEndpoint, V5Endpoint) share.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;

namespace EndpointStandIn
{
    internal static class EndpointIO
    {
        /// <summary>
        /// Reads input on a background thread into a queue of bytes that ends with -1 when the input
        /// ends or fails; a failure is logged unless the endpoint has been stopped.
        /// </summary>
        public static BlockingCollection<int> StartReader(Stream input, Func<bool> stopped, Action<string> log, string name)
        {
            var bytes = new BlockingCollection<int>();
            var reader = new Thread(() =>
            {
                var buffer = new byte[512];
                try
                {
                    while (!stopped())
                    {
                        int n = input.Read(buffer, 0, buffer.Length);
                        if (n <= 0) break;
                        for (int i = 0; i < n; i++) bytes.Add(buffer[i]);
                    }
                }
                catch (Exception ex)
                {
                    if (!stopped()) log("input closed: " + ex.Message);
                }
                bytes.Add(-1);
            });
            reader.IsBackground = true;
            reader.Name = name;
            reader.Start();
            return bytes;
        }

        /// <summary>Writes bytes to the output under a lock, so replies and the V5 test lines never interleave.</summary>
        public static void Send(Stream output, byte[] bytes)
        {
            lock (output)
            {
                output.Write(bytes, 0, bytes.Length);
                output.Flush();
            }
        }

        /// <summary>Logs one time-stamped line, if there is a log.</summary>
        public static void Log(TextWriter log, string line)
        {
            if (log != null)
            {
                lock (log)
                {
                    log.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff", CultureInfo.InvariantCulture) + " " + line);
                    log.Flush();
                }
            }
        }
    }
}
