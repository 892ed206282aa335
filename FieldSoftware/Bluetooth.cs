/*
 * Sets the Bluetooth radio to off, connectable or discoverable through native BthUtil.dll calls.
 * Each helper makes one mode request and ignores the returned status.
 */
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware {
    public static class Bluetooth {
        public enum BluetoothMode {
            PowerOff = 0,
            Connectable = 1,
            Discoverable = 2
        };

        [DllImport("BthUtil.dll", SetLastError = true)]
        public static extern int BthSetMode(BluetoothMode dwMode);

        [DllImport("BthUtil.dll", SetLastError = true)]
        public static extern int BthGetMode(ref BluetoothMode dwMode);

        public static void Start() {
            BthSetMode(BluetoothMode.Connectable);
            // The same one-second blocking wait follows every mode change, so each helper takes at
            // least a second even if the request failed.
            System.Threading.Thread.Sleep(1000);
        }

        public static void Stop() {
            BthSetMode(BluetoothMode.PowerOff);
            System.Threading.Thread.Sleep(1000);
        }

        public static void MakeDiscoverable() {
            BthSetMode(BluetoothMode.Discoverable);
            System.Threading.Thread.Sleep(1000);
        }
    }
}
