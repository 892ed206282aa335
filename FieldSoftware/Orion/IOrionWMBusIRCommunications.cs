namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Orion wireless M-Bus IR communications: the ME-IR base commands, with the wM-Bus status
    /// layout.
    /// </summary>
    public interface IOrionWMBusIRCommunications : IOrionMeIRBaseCommunications
    {
    }
}
