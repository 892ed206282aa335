/*
 * Extends the RTR status with meter size and type and unit of measure, read from the raw data with
 * ReadData. Format runs the base formatting first, then writes both fields back with the same
 * arguments used to read them, so the values round-trip.
 */
using System;
using System.Resources;
using CalvaVo.FieldSoftware.Orion.Properties;

namespace CalvaVo.FieldSoftware.Orion
{
    public class RTRExtendedStatus : RTRStatus
    {
        public RTRExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            MeterSizeAndType = (MeterSizeAndType)rawData.ReadData(2, 0, 6);
            UnitOfMeasure = (UnitOfMeasure)rawData.ReadData(3, 0, 3);
        }

        public MeterSizeAndType MeterSizeAndType { get; set; }

        public UnitOfMeasure UnitOfMeasure { get; set; }

        protected override void Format()
        {
            base.Format();
            RawData.SetData(2, 0, 6, (byte)MeterSizeAndType);
            RawData.SetData(3, 0, 3, (byte)UnitOfMeasure);
        }
    }
}
