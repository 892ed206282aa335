// Stand-in for an Orion ME endpoint seen through an IR head: opens one end of a socat pty pair
// (the program opens the other end as its "IR Head" port) and serves MeEndpoint on it.
using System;
using System.Globalization;
using System.IO;
using System.IO.Ports;

namespace EndpointStandIn
{
    public static class Program
    {
        private const string Usage =
@"Usage: mono EndpointStandIn.exe <port> [type] [options]
  <port>               serial device or pty, e.g. /tmp/endpoint (needs LD_PRELOAD=libmodemshim.so)
  [type] / --type T    endpoint type (EndpointType name or number), default ADE
  --serial N           serial number, default 40123456
  --reading N          current reading of unit 0, default 45678
  --state FILE         load the state from FILE if it exists; save it there after every Set
  --history-days N     days of interval history a unit holds at start, default 14 (0: none)
  --history-delay MS   time each history block takes to answer, default 0
  --require-wakeup     ignore requests unless a wake-up (95) came in the last 10 s
  --quiet              no request/reply log on stderr
  --stdio              serve stdin/stdout instead of a port (log still on stderr)
  --family ce          an Orion CE endpoint instead (see --family ce --help)
  --family wmbus       an Orion wM-Bus endpoint instead (see --family wmbus --help)";

        public static int Main(string[] args)
        {
            int family = Array.IndexOf(args, "--family");
            if (family >= 0 && family + 1 < args.Length && args[family + 1] == "ce") return CeProgram.Run(args);
            if (family >= 0 && family + 1 < args.Length && args[family + 1] == "v5") return V5Program.Serve(args);
            if (family >= 0 && family + 1 < args.Length && args[family + 1] == "wmbus") return WMBusProgram.Run(args);
            string port = null, stateFile = null;
            string type = "ADE";
            uint serial = 40123456, reading = 45678;
            bool requireWakeup = false, quiet = false, stdio = false;
            int historyDays = 14, historyDelay = 0;
            return Program.Guarded(Usage, () =>
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    switch (arg)
                    {
                        case "--type": type = args[++i]; break;
                        case "--serial": serial = uint.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--reading": reading = uint.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--state": stateFile = args[++i]; break;
                        case "--history-days": historyDays = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--history-delay": historyDelay = int.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--require-wakeup": requireWakeup = true; break;
                        case "--quiet": quiet = true; break;
                        case "--stdio": stdio = true; break;
                        case "-h":
                        case "--help": Console.WriteLine(Usage); return 0;
                        default:
                            if (arg.StartsWith("--")) throw new ArgumentException("Unknown option " + arg);
                            if (port == null && !stdio) port = arg; else type = arg;
                            break;
                    }
                }
                if (port == null && !stdio) throw new ArgumentException("No port given.");

                var state = MeEndpointState.CreateDefault(MeEndpointState.ParseType(type), serial, reading);
                if (stateFile != null)
                {
                    if (File.Exists(stateFile)) state = MeEndpointState.Load(stateFile, state);
                    state.StateFile = stateFile;
                    state.Save();
                }

                state.HistoryDays = historyDays;
                var endpoint = new MeEndpoint(state) { RequireWakeup = requireWakeup, HistoryReplyDelay = TimeSpan.FromMilliseconds(historyDelay) };
                if (!quiet) endpoint.Log = Console.Error;
                Console.Error.WriteLine("Endpoint stand-in: " + state.Describe());

                return Program.Serve(port, stdio, endpoint.Run, endpoint.Stop);
            });
        }

        /// <summary>
        /// Runs a family's main: an argument error prints the usage (exit 2), a port error says
        /// so (exit 1).
        /// </summary>
        internal static int Guarded(string usage, Func<int> main)
        {
            try
            {
                return main();
            }
            catch (ArgumentException ex)
            {
                Console.Error.WriteLine(ex.Message);
                Console.Error.WriteLine(usage);
                return 2;
            }
            catch (IOException ex)
            {
                Console.Error.WriteLine("Port error: " + ex.Message + " (on a pty, start with LD_PRELOAD=.../libmodemshim.so)");
                return 1;
            }
        }

        /// <summary>
        /// Serves an endpoint on stdin/stdout, or on the port at 9600 8N1 as the program opens its
        /// IR head (ConfiguredRawIRSerialCommunications); on a pty Mono's SerialPort needs the
        /// modem-line shim (stubs/modemshim). control, if any, starts the stdin control commands.
        /// </summary>
        internal static int Serve(string port, bool stdio, Action<Stream, Stream> run, Action stop, Action<SerialPort> control = null)
        {
            if (stdio)
            {
                Console.Error.WriteLine("Serving stdin/stdout");
                run(Console.OpenStandardInput(), Console.OpenStandardOutput());
                return 0;
            }

            using (var serialPort = new SerialPort(port, 9600, Parity.None, 8, StopBits.One))
            {
                serialPort.Handshake = Handshake.None;
                serialPort.Open();
                Console.Error.WriteLine("Listening on " + port);
                Console.CancelKeyPress += (s, e) => stop();
                if (control != null) control(serialPort);
                var stream = serialPort.BaseStream;
                run(stream, stream);
            }
            return 0;
        }
    }
}
