namespace CalvaVo.FieldSoftware.Shell.Messages
{
    /// <summary>
    /// Message used to change pages asynchronously
    /// </summary>
    public class ChangePage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePage" /> class.
        /// </summary>
        /// <param name="pageName">Name of the page.</param>
        public ChangePage(string pageName)
        {
            // The page name is stored unchecked; a null or unknown name passes through as given.
            PageName = pageName;
            // The single-argument form keeps history, which matches passing true to the other
            // constructor.
            PreserveHistory = true;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePage" /> class.
        /// </summary>
        /// <param name="pageName">Name of the page.</param>
        /// <param name="preserveHistory">If true, the history will be perserved, if false when a page is displayed, all previous pages are removed from the history</param>
        public ChangePage(string pageName, bool preserveHistory)
        {
            PageName = pageName;
            // With false, every earlier page is removed from history once this page is displayed.
            PreserveHistory = preserveHistory;
        }

        /// <summary>
        /// Gets or sets the name of the page.
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the history is perserved. If false, when this page is displayed, all
        /// other pages will be removed from the history.
        /// </summary>
        public bool PreserveHistory { get; set; }
    }
}
