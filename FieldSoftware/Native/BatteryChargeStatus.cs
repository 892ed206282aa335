/*
 * Battery charge flags that can combine; for example, Low | Charging is 10, and Unknown sets all
 * eight bits.
 */
using System;

namespace CalvaVo.FieldSoftware.Native
{
    [Flags]
    public enum BatteryChargeStatus : byte
    {
        High = 1,
        Low = 2,
        Critical = 4,
        Charging = 8,
        NoSystemBattery = 128,
        Unknown = 255
    }
}
