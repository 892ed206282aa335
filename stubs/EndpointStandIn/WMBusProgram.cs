// Stand-in for an Orion wireless M-Bus endpoint seen through an IR head (`--family wmbus`): the ME
// stand-in (MeEndpoint, same IR framing and commands) with a wM-Bus firmware type and the wM-Bus
// extended status layout (WMBusStatus / SCRWMBusExtendedStatus), from its own state.
using System;
using System.Globalization;
using System.IO;

namespace EndpointStandIn
{
    public static class WMBusProgram
    {
        private const string Usage =
@"Usage: mono EndpointStandIn.exe --family wmbus <port> [type] [options]
  [type] / --type T    ADE (the SCR panel) or ELCD, default ADE
  --serial N           serial number, default 50123456
  --reading N          current reading, default 12345
  --acs                firmware type ACS (7) instead of MBus868Radio (2): Stop asks no confirmation
  --low-battery        the status's low-battery flag set
  --state FILE         load the state from FILE if it exists; save it there after every Set
  --require-wakeup     ignore requests unless a wake-up (95) came in the last 10 s
  --quiet              no request/reply log on stderr
  --stdio              serve stdin/stdout instead of a port (log still on stderr)";

        /// <summary>FirmwareType.MBus868Radio and FirmwareType.ACS in FirmwareType.cs.</summary>
        public const byte MBus868Radio = 2, Acs = 7;

        /// <summary>
        /// A fresh wM-Bus endpoint: firmware 1.4.0 of the wM-Bus type, in mobile mode, one unit with
        /// the 10-byte wM-Bus status: byte 0 flags (bit 7 low battery), byte 1 the endpoint type
        /// (bits 0..4) and encoder type SCR (bits 5..7), byte 2 meter LP, byte 3 unit Volume1l,
        /// byte 4 medium Water and encoder protocol OMS (bits 3..5).
        /// </summary>
        public static MeEndpointState CreateDefault(int endpointType, uint serialNumber, uint reading, bool acs, bool lowBattery)
        {
            var state = MeEndpointState.CreateDefault(endpointType, serialNumber, reading);
            state.FirmwareVersion = new byte[] { 1, 4, 0, acs ? Acs : MBus868Radio };
            foreach (var unit in state.Units)
            {
                var status = new byte[10];
                status[0] = (byte)(lowBattery ? 0x80 : 0);
                status[1] = (byte)((endpointType & 0x1F) | (1 << 5));
                status[2] = 0x01;
                status[3] = 0x13;
                status[4] = (byte)(0 | (1 << 3));
                unit.ExtendedStatus = status;
            }
            return state;
        }

        public static int Run(string[] args)
        {
            string port = null, stateFile = null;
            string type = "ADE";
            uint serial = 50123456, reading = 12345;
            bool requireWakeup = false, quiet = false, stdio = false, acs = false, lowBattery = false;
            return Program.Guarded(Usage, () =>
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string arg = args[i];
                    switch (arg)
                    {
                        case "--family": i++; break;
                        case "--type": type = args[++i]; break;
                        case "--serial": serial = uint.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--reading": reading = uint.Parse(args[++i], CultureInfo.InvariantCulture); break;
                        case "--state": stateFile = args[++i]; break;
                        case "--acs": acs = true; break;
                        case "--low-battery": lowBattery = true; break;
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

                var state = CreateDefault(MeEndpointState.ParseType(type), serial, reading, acs, lowBattery);
                if (stateFile != null)
                {
                    if (File.Exists(stateFile)) state = MeEndpointState.Load(stateFile, state);
                    state.StateFile = stateFile;
                    state.Save();
                }

                var endpoint = new MeEndpoint(state) { RequireWakeup = requireWakeup };
                if (!quiet) endpoint.Log = Console.Error;
                Console.Error.WriteLine("wM-Bus endpoint stand-in: " + state.Describe());

                return Program.Serve(port, stdio, endpoint.Run, endpoint.Stop);
            });
        }
    }
}
