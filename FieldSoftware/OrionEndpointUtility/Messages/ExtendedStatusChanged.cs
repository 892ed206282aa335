namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Messages
{
    using CalvaVo.FieldSoftware.Orion;

    /// <summary>
    /// Defines a message class object for defining when the extended
    /// status has been changed.
    /// </summary>
    public class ExtendedStatusChanged
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedStatusChanged"/> class.
        /// </summary>
        /// <param name="changeStatus">The change status.</param>
        public ExtendedStatusChanged(Status changeStatus)
        {
            // The status object is kept as given, not copied.
            this.ChangeStatus = changeStatus;
        }

        /// <summary>
        /// Gets the updated Status.
        /// </summary>
        public Status ChangeStatus { get; private set; }
    }
}
