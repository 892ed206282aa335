namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// Message types with a meaning shared by every IR request; the others belong to each command.
    /// </summary>
    public enum IRMessageType : byte
    {
        /// <summary>
        /// The endpoint was busy and broke off the exchange; the request is sent again (IRRequest).
        /// </summary>
        Break = 0xFF,
    }
}
