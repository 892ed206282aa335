namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// A progress reporter that shows nothing, for work started without a progress display.
    /// </summary>
    public class EmptyProgressReporter : IProgressReporter
    {
        public bool Canceled { get; set; }
        public int Progress { get; set; }
        public int MaxProgress { get; set; }
        public string ProgressText { get; set; }
        public ProgressStyle Style { get; set; }
    }
}
