/*
 * A managed mirror of the extended system power status, filled by a native query in the
 * constructor. Each new instance is a snapshot taken at that moment.
 */
using System.Runtime.InteropServices;

namespace CalvaVo.FieldSoftware.Native
{
    public class SystemPowerStatus
    {
        /// <summary>
        /// Field order and types must match the native layout, because the object itself is passed
        /// to the native call. The Reserved fields keep that layout intact.
        /// </summary>
        public PowerLineStatus ACLineStatus;
        public BatteryChargeStatus BatteryFlag;
        public byte BatteryLifePercent;
        public byte Reserved1;
        public int BatteryLifeTime;
        public int BatteryFullLifeTime;
        public byte Reserved2;
        public BatteryChargeStatus BackupBatteryFlag;
        public byte BackupBatteryLifePercent;
        public byte Reserved3;
        public int BackupBatteryLifeTime;
        public int BackupBatteryFullLifeTime;
        public int BatteryVoltage;
        public int BatteryCurrent;
        public int BatteryAverageCurrent;
        public int BatteryAverageInterval;
        public int BatterymAHourConsumed;
        public int BatteryTemperature;
        public int BackupBatteryVoltage;
        public BatteryChemistry BatteryChemistry;

        public SystemPowerStatus()
        {
            // Passing this lets the native call fill the fields in place. Marshal.SizeOf gives the
            // byte length it expects.
            NativeMethods.GetSystemPowerStatusEx2(this, Marshal.SizeOf(this), true);
        }
    }
}
