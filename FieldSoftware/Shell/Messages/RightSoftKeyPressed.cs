namespace CalvaVo.FieldSoftware.Shell.Messages
{
    /// <summary>
    /// Handlers set Cancel to true to stop the default Back behaviour.
    /// </summary>
    public class RightSoftKeyPressed
    {
        /// <summary>
        /// This allows canceling the default functionality of the Back behavior
        /// </summary>
        public bool Cancel { get; set; }
    }
}
