using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// A DataGridView control with doulbe buffered updates.
    /// </summary>
    public class DoubleBufferedDataGridView : DataGridView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DoubleBufferedDataGridView"/> class.
        /// </summary>
        public DoubleBufferedDataGridView()
        {
            // Painting into an off-screen buffer first stops the grid flickering when it redraws
            // often.
            DoubleBuffered = true;
        }
    }
}
