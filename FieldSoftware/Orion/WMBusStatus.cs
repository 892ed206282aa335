using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Represents the Scor Orion Wireless M-Bus Extended Status
    /// </summary>
    public class WMBusStatus : Status
    {
        /// <summary>
        /// Initializes a new instance of the WMBusStatus class.
        /// </summary>
        /// <param name="endpointType">Endpoint type.</param>
        /// <param name="rawData">Raw byte array containing the extended status values.</param>
        public WMBusStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // The status block is exactly 10 bytes; the bit positions below assume that layout.
            if(rawData.Length != 10)
            {
                throw new ArgumentException("Length must be 10", "rawData");
            }

            // Byte 0 holds one flag per bit (bits 0 and 2 to 7); bit 1 is left for subclasses,
            // which use it for encoder error.
            this.BadEncoder = this.RawData.ReadFlag(0, 0);
            this.Tamper = this.RawData.ReadFlag(0, 2);
            this.ReverseFlow = this.RawData.ReadFlag(0, 3);
            this.NoUsage = this.RawData.ReadFlag(0, 4);
            this.Leak = this.RawData.ReadFlag(0, 5);
            this.Overflow = this.RawData.ReadFlag(0, 6);
            this.LowBattery = this.RawData.ReadFlag(0, 7);

            // Byte 2, bits 0 to 5 hold meter size and type; byte 3 as a whole holds the unit of
            // measure.
            this.MeterSizeAndType = (MeterSizeAndType)rawData.ReadData(2, 0, 6);
            this.UnitOfMeasure = (WMBusUnitOfMeasure)rawData.ReadData(3, 0, 8);
        }

        /// <summary>
        /// Gets or sets value indicating whether this is a bad Encoder.
        /// </summary>
        public Boolean BadEncoder { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether this unit currently is in a leak condition.
        /// </summary>
        public Boolean Leak { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether this unit currently has a low battery.
        /// </summary>
        public Boolean LowBattery { get; set; }

        /// <summary>
        /// Gets or sets the meter size and type.
        /// </summary>
        public MeterSizeAndType MeterSizeAndType { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether this unit currently is in an overflow condition.
        /// </summary>
        public Boolean Overflow { get; set; }

        /// <summary>
        /// Gets or sets value indicating whether this unit is reading reverse flow.
        /// </summary>
        public Boolean ReverseFlow { get; set; }

        /// <summary>
        /// Gets or sets the WMBus unit of measure for the cumulative volume displayed.
        /// </summary>
        public WMBusUnitOfMeasure UnitOfMeasure { get; set; }

        /// <summary>
        /// Collects the status indicators for this device.
        /// </summary>
        protected override void CollectStatusIndicators(IList<StatusIndicator> indicators)
        {
            // Only leak, low battery, overflow and reverse flow become indicators here; tamper, no
            // usage and bad encoder are left to the base or to subclasses.
            if (Leak)
                indicators.Add(StatusIndicator.Leak);

            if (LowBattery)
                indicators.Add(StatusIndicator.LowBattery);

            if (Overflow)
                indicators.Add(StatusIndicator.ExceedingMaxFlow);

            if (ReverseFlow)
                indicators.Add(StatusIndicator.ReverseFlow);

            base.CollectStatusIndicators(indicators);
        }

        /// <summary>
        /// Verify and format the extended status
        /// </summary>
        protected override void Format()
        {
            // Base formatting runs first so these bit writes are applied on top of it.
            base.Format();
            this.RawData.SetFlag(0, 0, this.BadEncoder);
            this.RawData.SetFlag(0, 2, this.Tamper);
            this.RawData.SetFlag(0, 3, this.ReverseFlow);
            this.RawData.SetFlag(0, 4, this.NoUsage);
            this.RawData.SetFlag(0, 5, this.Leak);
            this.RawData.SetFlag(0, 6, this.Overflow);
            this.RawData.SetFlag(0, 7, this.LowBattery);
            // Casting to byte drops any bits above the field width only if SetData masks them;
            // enum values must fit in 6 bits.
            this.RawData.SetData(2, 0, 6, (byte)this.MeterSizeAndType);
            this.RawData.SetData(3, 0, 8, (byte)this.UnitOfMeasure);
        }
    }
}
