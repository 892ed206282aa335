using System;

namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Ten byte extended status of a mag meter endpoint. The flags shared with the mobile status
    /// are read by MagMeterStatus.
    /// </summary>
    public class MagMeterExtendedStatus : MagMeterStatus
    {
        public MagMeterExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
            // No file gives the mag meter bytes; this layout was chosen after the ADE and ELCD
            // extended statuses (stubs/README.md, guessed layouts): byte 2 bits 0-5 the meter
            // size, byte 3 bits 0-3 the unit and bits 4-7 the ADE resolution code, byte 4 bits
            // 0-2 the dials less three (0 = not reported), bits 3-5 the product code, bit 6 the
            // measuring mode, bytes 5 to 7 the secondary flow total (high byte first, as the
            // ELCD reverse flow total), byte 9 the alarm flags.
            MeterSize = (MagMeterSize)rawData.ReadData(2, 0, 6);
            UnitOfMeasure = (MagMeterUnitOfMeasure)rawData.ReadData(3, 0, 4);
            // Code 1 to 7 gives 10 to the power of the code, 8 to 15 gives 10 to the power of 8
            // minus the code (9 gives 0.1), and 0 means no resolution.
            var code = rawData.ReadData(3, 4, 4);
            Resolution = code == 0 ? null as double? : Math.Pow(10, code < 8 ? code : 8 - code);
            var dials = rawData.ReadData(4, 0, 3);
            Dials = dials == 0 ? (byte)0 : (byte)(dials + 3);
            ProductCode = (MagMeterProductCode)rawData.ReadData(4, 3, 3);
            MeasuringMode = (MagMeterMeasuringMode)rawData.ReadData(4, 6, 1);
            SecondaryFlowTotal = rawData.ReadBigEndianUInt24(5);
            EmptyPipe = rawData.ReadFlag(9, 0);
            ADERangeAlarm = rawData.ReadFlag(9, 1);
            DetectorAlarm = rawData.ReadFlag(9, 2);
            RolloverErrorAlarm = rawData.ReadFlag(9, 3);
            RolloverStatusAlarm = rawData.ReadFlag(9, 4);
            FlowSimulationStatus = rawData.ReadFlag(9, 5);
            FullScaleFlow = rawData.ReadFlag(9, 6);
        }

        // The mag meter values that the status screens show (MagMeterExtendedStatusViewModel,
        // OrionMeMagMeterStatusPanelPresenter).
        public bool ADERangeAlarm { get; set; }
        public bool DetectorAlarm { get; set; }
        public bool RolloverErrorAlarm { get; set; }
        public bool RolloverStatusAlarm { get; set; }
        public bool FlowSimulationStatus { get; set; }
        public bool FullScaleFlow { get; set; }
        public bool EmptyPipe { get; set; }
        public byte Dials { get; set; }
        public MagMeterProductCode ProductCode { get; set; }
        public MagMeterSize MeterSize { get; set; }
        public MagMeterUnitOfMeasure UnitOfMeasure { get; set; }
        public double? Resolution { get; set; }
        public uint SecondaryFlowTotal { get; set; }
        public MagMeterMeasuringMode MeasuringMode { get; set; }

        public override int EstimatedDials
        {
            get { return Dials != 0 ? Dials : base.EstimatedDials; }
        }

        public override uint EstimatedRollover
        {
            get { return Dials != 0 ? (uint)Math.Pow(10, Dials) : base.EstimatedRollover; }
        }

        protected override void Format()
        {
            // Written back into the bits the constructor reads them from.
            base.Format();
            RawData.SetData(2, 0, 6, (byte)MeterSize);
            RawData.SetData(3, 0, 4, (byte)UnitOfMeasure);
            if (Resolution != null)
            {
                var exp = (int)Math.Round(Math.Log10(Resolution.GetValueOrDefault()));
                RawData.SetData(3, 4, 4, (byte)(exp > 0 ? exp : 8 - exp));
            }
            else RawData.SetData(3, 4, 4, (byte)0);
            RawData.SetData(4, 0, 3, (byte)(Dials == 0 ? 0 : Dials - 3));
            RawData.SetData(4, 3, 3, (byte)ProductCode);
            RawData.SetData(4, 6, 1, (byte)MeasuringMode);
            RawData.WriteBigEndianUInt24(5, SecondaryFlowTotal);
            RawData.SetFlag(9, 0, EmptyPipe);
            RawData.SetFlag(9, 1, ADERangeAlarm);
            RawData.SetFlag(9, 2, DetectorAlarm);
            RawData.SetFlag(9, 3, RolloverErrorAlarm);
            RawData.SetFlag(9, 4, RolloverStatusAlarm);
            RawData.SetFlag(9, 5, FlowSimulationStatus);
            RawData.SetFlag(9, 6, FullScaleFlow);
        }
    }
}
