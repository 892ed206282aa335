namespace CalvaVo.FieldSoftware.Shell.Messages
{
    /// <summary>
    /// Indicates the user has pressed the left key
    /// </summary>
    public class LeftSoftKeyPressed
    {
        /// <summary>
        /// Gets or sets a value indicating whether this message is canceled
        /// </summary>
        public bool Cancel { get; set; }
    }
}
