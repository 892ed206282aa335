namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Model
{
    /// <summary>
    /// The steps of the network test, in the order the test walks them; Completed ends it.
    /// </summary>
    public enum StartupTask
    {
        CheckingEncoder,
        StartingModem,
        Registering,
        SendingData,
        RefreshingData,
        Completed
    }

    /// <summary>
    /// The state one network test step shows.
    /// </summary>
    public enum StartupTaskState
    {
        Pending,
        Active,
        Complete,
        Failure
    }
}
