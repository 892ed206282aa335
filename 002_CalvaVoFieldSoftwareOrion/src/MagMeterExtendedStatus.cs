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
        }

        // The mag meter values that the status screens show (002 MagMeterExtendedStatusViewModel,
        // 003 OrionMeMagMeterStatusPanelPresenter). No file gives their place in the ten bytes, so
        // they are not read from RawData or written back: they keep their defaults unless set.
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
    }
}
