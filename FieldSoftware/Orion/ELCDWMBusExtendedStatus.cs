namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Extended status of a wM-Bus ELCD endpoint; the flags are those WMBusStatus reads.
    /// </summary>
    public class ELCDWMBusExtendedStatus : WMBusStatus
    {
        public ELCDWMBusExtendedStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
        }
    }
}
