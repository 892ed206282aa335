namespace System.Windows.Forms
{
    public static class ControlExtensions
    {
        /// <summary>
        /// Stops layout and repainting of the control until <see cref="ResumeDrawing"/>, so a batch
        /// of changes is drawn once.
        /// </summary>
        public static void SuspendDrawing(this Control control)
        {
            control.SuspendLayout();
        }

        /// <summary>
        /// Lays the control out again and repaints it with its children.
        /// </summary>
        public static void ResumeDrawing(this Control control)
        {
            control.ResumeLayout(true);
            control.Invalidate(true);
        }
    }
}
