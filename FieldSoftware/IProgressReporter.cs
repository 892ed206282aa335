using System;

namespace CalvaVo.FieldSoftware
{
    public enum ProgressStyle
    {
        Blocks,
        Continuous,
        Marquee,
        // Further names the progress displays are set to.
        None,
        StepProgress,
        Gradient,
        Indetermined
    }

    public interface IProgressReporter
    {
        /// <summary>
        /// Set to request cancellation; the running work has to check it.
        /// </summary>
        bool Canceled { get; set; }

        int Progress { get; set; }

        /// <summary>
        /// Indiciates the maximum number of steps that the reporter can display
        /// </summary>
        int MaxProgress { get; set; }

        /// <summary>
        /// Description of the current item being processed
        /// </summary>
        string ProgressText { get; set; }

        /// <summary>
        /// Marquee shows activity without a step count.
        /// </summary>
        ProgressStyle Style { get; set; }
    }
}
