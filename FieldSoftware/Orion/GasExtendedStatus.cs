using System;
namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// A class represening the extended status of a gas meter.
    /// </summary>
    public class GasExtendedStatus : GasStatus
    {
        public GasExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // Byte 2 packs the direction in bit 0 and the drive circle index in the next 7 bits,
            // byte 3 holds a 5-bit pressure factor index, and byte 4 splits into two 4-bit
            // counters.
            this.MeterDirection = (MeterDirection)rawData.ReadData(2, 0, 1);
            this.DriveCircleIndex = rawData.ReadData(2, 1, 7);
            this.PressureFactorIndex = rawData.ReadData(3, 0, 5);
            this.CounterDenominator = rawData.ReadData(4, 0, 4);
            this.CounterNumerator = rawData.ReadData(4, 4, 4);
            // The rollover is 3 bytes with the high byte first, starting at offset 5, so its
            // maximum is 16777215.
            this.Rollover = rawData.ReadBigEndianUInt24(5);
        }

        /// <summary>
        /// Gets or sets the factory configured resolution.
        /// </summary>
        public byte CounterDenominator { get; set; }

        /// <summary>
        /// Gets or sets the user configurable resolution index.
        /// </summary>
        public byte CounterNumerator { get; set; }

        /// <summary>
        /// Gets or sets the selected drive-circle index
        /// </summary>
        public byte DriveCircleIndex { get; set; }

        /// <summary>
        /// The rollover read from the meter is used directly in place of an estimate.
        /// </summary>
        public override uint EstimatedRollover { get { return this.Rollover; } }

        /// <summary>
        /// Gets or sets the direction of the meter.
        /// </summary>
        public MeterDirection MeterDirection { get; set; }

        /// <summary>
        /// Gets or sets the meter pressure-factor index.
        /// </summary>
        public byte PressureFactorIndex { get; set; }

        /// <summary>
        /// Gets or sets the rollover value or the number of total revolutions the index can display.
        /// </summary>
        public uint Rollover { get; set; }

        /// <summary>
        /// Formats the data to be written from the current state of the object properties.
        /// </summary>
        protected override void Format()
        {
            base.Format();
            // Each field goes back to the same bits it was read from; values wider than the field
            // are not checked here.
            this.RawData.SetData(2, 0, 1, (byte)this.MeterDirection);
            this.RawData.SetData(2, 1, 7, this.DriveCircleIndex);
            this.RawData.SetData(3, 0, 5, this.PressureFactorIndex);
            this.RawData.SetData(4, 0, 4, this.CounterDenominator);
            this.RawData.SetData(4, 4, 4, this.CounterNumerator);
            this.RawData.WriteBigEndianUInt24(5, this.Rollover);
        }
    }
}
