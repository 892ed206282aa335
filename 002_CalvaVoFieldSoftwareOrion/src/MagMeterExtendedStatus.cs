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
    }
}
