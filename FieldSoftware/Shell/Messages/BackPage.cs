namespace CalvaVo.FieldSoftware.Shell.Messages
{
    /// <summary>
    /// Message to indicate popping of pages from navigation stack.
    /// </summary>
    public class BackPage
    {
        /// <summary>
        /// Constructor for deleting a single page off the stack.
        /// </summary>
        public BackPage() : this(1)
        {
        }

        /// <summary>
        /// Constructor for deleting a more than one page off the stack.
        /// </summary>
        /// <param name="count">The number of pages to remove from the stack.</param>
        public BackPage(int count)
        {
            // Count is stored as given; zero or negative values are not rejected here.
            Count = count;
        }

        /// <summary>
        /// Gets or sets the number of entries to navigate backward in the history stack.
        /// </summary>
        public int Count { get; set; }
    }
}
