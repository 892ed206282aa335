namespace CalvaVo.FieldSoftware.View
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// List view of large icons with a flat, white look, used for the home screen and the device
    /// list.
    /// </summary>
    public class StyledListView : ListView
    {
        public StyledListView()
        {
            View = System.Windows.Forms.View.LargeIcon;
            BackColor = Color.White;
            HideSelection = false;
            DoubleBuffered = true;
        }
    }
}
