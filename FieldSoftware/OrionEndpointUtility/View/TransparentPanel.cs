using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// A panel that allows controls to show-through the background
    /// </summary>
    public class TransparentPanel : Panel
    {
        public TransparentPanel()
        {
        }

        #region Windows Forms Controls

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_EX_TRANSPARENT makes Windows paint sibling windows beneath this one first, so
                // they show through.
                cp.ExStyle |= 0x20; // turn on WS_EX_TRANSPARENT
                return cp;
            }
        }

        /// <summary>
        /// Leaving the background unpainted keeps the panel from covering what lies behind it.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // do nothing here
        }

        #endregion
    }
}
