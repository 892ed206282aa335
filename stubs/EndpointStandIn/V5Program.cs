// Stand-in for an Orion cellular V5 (LTE) endpoint seen through an IR head: `--family v5` of
// EndpointStandIn.exe; opens one end of a socat pty pair and serves V5Endpoint on it.
using System;
using System.Globalization;
using System.IO;
using System.IO.Ports;
using System.Threading;

namespace EndpointStandIn
{
    public static class V5Program
    {
        public const string Usage =
@"Usage: mono EndpointStandIn.exe --family v5 <port> [options]
  <port>                 serial device or pty, e.g. /tmp/endpoint (needs LD_PRELOAD=libmodemshim.so)
  --serial N             serial number (DeviceID), default 70123456
  --reading N            current reading, default 45678
  --type T               meter type in status byte 1 (EndpointType name or number), default ADE
  --integrity K          reply integrity: same (as the request, default), checksum, crc16, crc32
  --network-test O       how network tests end: ok (default), encoder, modem, register, send, silent
  --line-interval MS     gap between network test lines, default 1000
  --test-delay MS        wait before the first network test line, default 2000
  --mute-after N         stop answering after N answered packets
  --quiet                no packet log on stderr
  --stdio                serve stdin/stdout instead of a port (no control commands then)
Control commands on stdin (when serving a port), one per line:
  mute | unmute | test [outcome] | status | quit";

        public static int Serve(string[] args)
        {
            string port = null, family = null;
            uint serial = 70123456, reading = 45678;
            string type = "ADE", outcome = "ok";
            V5Integrity? integrity = null;
            int lineInterval = 1000, testDelay = 2000, muteAfter = 0;
            bool quiet = false, stdio = false;
            return Program.Guarded(Usage, () =>
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    switch (arg)
                    {
                        case "--family": family = args[++i]; break;
                        case "--serial": serial = uint.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--reading": reading = uint.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--type": type = args[++i]; break;
                        case "--integrity": integrity = ParseIntegrity(args[++i]); break;
                        case "--network-test": outcome = args[++i]; break;
                        case "--line-interval": lineInterval = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--test-delay": testDelay = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--mute-after": muteAfter = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--quiet": quiet = true; break;
                        case "--stdio": stdio = true; break;
                        case "-h":
                        case "--help": Console.WriteLine(Usage); return 0;
                        default:
                            if (arg.StartsWith("--") || port != null) throw new ArgumentException("Unknown option " + arg);
                            port = arg;
                            break;
                    }
                }
                if (family != "v5") throw new ArgumentException("V5Program serves --family v5 only.");
                if (port == null && !stdio) throw new ArgumentException("No port given.");

                var state = V5EndpointState.CreateDefault(serial, reading, MeEndpointState.ParseType(type));
                state.NetworkTestOutcome = outcome;
                var endpoint = new V5Endpoint(state)
                {
                    ReplyIntegrity = integrity,
                    LineInterval = TimeSpan.FromMilliseconds(lineInterval),
                    TestStartDelay = TimeSpan.FromMilliseconds(testDelay),
                    MuteAfter = muteAfter,
                };
                if (!quiet) endpoint.Log = Console.Error;
                Console.Error.WriteLine("Endpoint stand-in: " + state.Describe());

                return Program.Serve(port, stdio, endpoint.Run, endpoint.Stop, p => StartControl(endpoint, p));
            });
        }

        private static V5Integrity? ParseIntegrity(string text)
        {
            switch (text.ToLowerInvariant())
            {
                case "same": return null;
                case "checksum": return V5Integrity.Checksum;
                case "crc16": return V5Integrity.Crc16;
                case "crc32": return V5Integrity.Crc32;
                default: throw new ArgumentException("Unknown integrity " + text);
            }
        }

        /// <summary>Reads control commands from stdin on a background thread.</summary>
        private static void StartControl(V5Endpoint endpoint, SerialPort serialPort)
        {
            var control = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0) continue;
                    switch (words[0].ToLowerInvariant())
                    {
                        case "mute": endpoint.Muted = true; break;
                        case "unmute": endpoint.Muted = false; break;
                        case "test": endpoint.StartNetworkTest(words.Length > 1 ? words[1] : null); break;
                        case "status": Console.Error.WriteLine(endpoint.State.Describe()); break;
                        case "quit":
                            endpoint.Stop();
                            serialPort.Close();
                            return;
                        default: Console.Error.WriteLine("commands: mute | unmute | test [outcome] | status | quit"); break;
                    }
                }
            });
            control.IsBackground = true;
            control.Name = "V5 stand-in control";
            control.Start();
        }
    }
}
