namespace CalvaVo.FieldSoftware.Orion
{
    /// <summary>
    /// Interface for pulling status lines off the link. Callers poll Receive and treat an empty
    /// string as no data yet.
    /// </summary>
    public interface IStatusStringReceiver
    {
        /// <summary>
        /// Cycles through each item in the receiving buffer, if there is one.
        /// Returns <see cref="string.Empty"/> if no receive data is available.
        /// </summary>
        /// <returns>A new line of received data from the transceiver.</returns>
        string Receive();
    }
}
