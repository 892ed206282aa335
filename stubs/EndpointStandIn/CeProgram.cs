// Stand-in for an Orion CE endpoint seen through an IR head (Program.cs hands over on
// "--family ce"): opens one end of a socat pty pair and serves CeEndpoint on it.
using System;
using System.Globalization;
using System.IO;

namespace EndpointStandIn
{
    public static class CeProgram
    {
        private const string Usage =
@"Usage: mono EndpointStandIn.exe <port> --family ce [type] [options]
  <port>               serial device or pty, e.g. /tmp/endpoint (needs LD_PRELOAD=libmodemshim.so)
  [type] / --type T    CE endpoint type: EndpointType name or number 0..7, default GasIntegral
  --serial N           serial number, default 70123456
  --reading N          current reading, default 12345
  --profile-reads N    stored profile entries, default 96 (a day at 15 minutes)
  --state FILE         load the state from FILE if it exists; save it there after every write
  --require-wakeup     ignore requests unless a wake-up (100+ zeros) came in the last 10 s
  --quiet              no request/reply log on stderr
  --stdio              serve stdin/stdout instead of a port (log still on stderr)
Control commands on stdin (when serving a port), one per line:
  badcrc [N]           send the next N (default 1) replies with data with a wrong CRC";

        public static int Run(string[] args)
        {
            string port = null, stateFile = null;
            string type = "GasIntegral";
            uint serial = 70123456, reading = 12345;
            ushort profileReads = 96;
            bool requireWakeup = false, quiet = false, stdio = false;
            return Program.Guarded(Usage, () =>
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    switch (arg)
                    {
                        case "--family": ++i; break;
                        case "--type": type = args[++i]; break;
                        case "--serial": serial = uint.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--reading": reading = uint.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--profile-reads": profileReads = ushort.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--state": stateFile = args[++i]; break;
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

                var state = CeEndpointState.CreateDefault(CeEndpointState.ParseType(type), serial, reading);
                state.ProfileCount = profileReads;
                if (stateFile != null)
                {
                    if (File.Exists(stateFile)) state = CeEndpointState.Load(stateFile, state);
                    state.StateFile = stateFile;
                    state.Save();
                }

                var endpoint = new CeEndpoint(state) { RequireWakeup = requireWakeup };
                if (!quiet) endpoint.Log = Console.Error;
                Console.Error.WriteLine("Endpoint stand-in: " + state.Describe());

                return Program.Serve(port, stdio, endpoint.Run, endpoint.Stop, p => StartControl(endpoint));
            });
        }

        /// <summary>Reads control commands from stdin on a background thread.</summary>
        private static void StartControl(CeEndpoint endpoint)
        {
            var control = new System.Threading.Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length == 0) continue;
                    int count;
                    if (words[0] == "badcrc")
                        endpoint.BadCrcReplies = words.Length > 1 && int.TryParse(words[1], out count) ? count : 1;
                    else
                        Console.Error.WriteLine("commands: badcrc [N]");
                }
            });
            control.IsBackground = true;
            control.Start();
        }
    }
}
