/*
 * Decodes a battery status record from a stream in a fixed order: type byte, fuel gauge byte, two
 * little-endian 16-bit voltages (primary then secondary), then a charging byte.
 */
using System;
using System.IO;
using CalvaVo.FieldSoftware.Communications;

namespace CalvaVo.FieldSoftware.Orion
{
    public class BatteryInfo
    {
        public BatteryInfo()
        {
        }

        public BatteryInfo(Stream stream)
        {
            this.Type = (BatteryType)stream.ReadByte();
            this.FuelGauge = (byte)stream.ReadByte();
            this.PrimaryBatteryVoltage = stream.ReadLittleEndianUInt16();
            this.SecondaryBatteryVoltage = stream.ReadLittleEndianUInt16();
            // Only a byte of exactly 0x01 counts as charging; zero, any other value, or -1 at end
            // of stream all give false.
            this.IsCharging = (stream.ReadByte() == 0x01);
        }

        public byte FuelGauge { get; set; }
        public bool IsCharging { get; set; }
        public ushort PrimaryBatteryVoltage { get; set; }
        public ushort SecondaryBatteryVoltage { get; set; }
        public BatteryType Type { get; set; }
    }
}
