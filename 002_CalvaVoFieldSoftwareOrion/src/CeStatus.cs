namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// One byte status of an Orion CE endpoint; its low three bits are the endpoint type.
    /// </summary>
    public class CeStatus : Status
    {
        public CeStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
        }
    }
}
