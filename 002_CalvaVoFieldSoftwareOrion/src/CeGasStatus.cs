namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Seven byte status of an Orion CE gas endpoint.
    /// </summary>
    public class CeGasStatus : CeStatus
    {
        public CeGasStatus(EndpointType endpointType, byte[] rawData)
            : base(endpointType, rawData)
        {
        }
    }
}
