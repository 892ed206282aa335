/*
 * Keeps the device awake on demand. DisableSleep starts a timer that periodically resets the
 * system idle timer and forces the power state on, and it also requests unattended mode.
 * EnableSleep disposes the timer and clears that request. The timer lives in one static field, so
 * repeated DisableSleep calls share a single timer.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace CalvaVo.FieldSoftware
{
    public static class PowerManipulation
    {
        /// <summary>
        /// Period in milliseconds, so the idle timer is reset every 10 seconds.
        /// </summary>
        const int INTERVAL = 10000;
        //Windows CE 4 prevent suspend
        const int PPN_UNATTENDEDMODE = 3;
        const int POWER_STATE_ON = 0x00010000;
        const int POWER_STATE_OFF = 0x00020000;
        const int POWER_STATE_SUSPEND = 0x00200000;
        const int POWER_FORCE = 0x00001000;
        const int POWER_STATE_RESET = 0x00800000;

        #region DLL import
        [DllImport("CoreDll.dll")]
        private static extern void SystemIdleTimerReset();

        [DllImport("CoreDll.dll")]
        private static extern void SHIdleTimerReset();

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern int SetSystemPowerState(string psState, int StateFlags, int Options);

        [DllImport("CoreDll.dll")]
        private static extern Boolean PowerPolicyNotify(int dwMessage, int onOrOff);

        #endregion DLL import

        private static Timer _timer;

        public static void DisableSleep()
        {
            // Only the first call creates the timer; a due time of 0 makes the first tick fire at
            // once.
            if (_timer == null)
            {
                _timer = new Timer(Timer_Tick, null, 0, INTERVAL);
            }

            try
            {
                // Any exception from the native call is swallowed, so a failure here leaves the
                // timer running.
                PowerPolicyNotify(PPN_UNATTENDEDMODE, 1);
            }
            catch
            {
            }
        }

        public static void EnableSleep()
        {
            // Disposing the timer and setting the field to null lets a later DisableSleep start a
            // new timer.
            if (_timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }

            try
            {
                PowerPolicyNotify(PPN_UNATTENDEDMODE, 0);
            }
            catch
            {
            }
        }

        private static void Timer_Tick(Object state)
        {
            // Runs on a thread-pool thread each period, and every exception it raises is
            // swallowed.
            try
            {
                SystemIdleTimerReset();
                // Also poke the display on so it doesn't turn off...
                SetSystemPowerState(null, POWER_STATE_ON, POWER_FORCE);

            }
            catch
            {
            }
        }
    }
}
