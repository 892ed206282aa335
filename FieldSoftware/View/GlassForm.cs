namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Base of forms that may paint into their window frame ("glass"). This build has no DWM
    /// (it runs under Mono), so it is a plain form: AllowWindowPainting stays false and the
    /// margins are kept only for the layout code that reads them.
    /// </summary>
    public class GlassForm : Form
    {
        private readonly Margins glassMargins = new Margins();
        private IntPtr defaultHitTest;

        /// <summary>
        /// Whether the frame is painted into the client area. Without glass this is never the
        /// case, whatever is asked.
        /// </summary>
        public bool AllowWindowPainting
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Width of the frame extended into the client area on each side.
        /// </summary>
        public Margins GlassMargins
        {
            get { return glassMargins; }
        }

        /// <summary>
        /// Tells which part of the window the screen point <paramref name="p"/> lies over; the
        /// default is the answer of the window itself.
        /// </summary>
        protected virtual IntPtr HitTestNonClientArea(Point p)
        {
            return defaultHitTest;
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);

            if (m.Msg == Constants.WM_NCHITTEST)
            {
                defaultHitTest = m.Result;
                var lParam = m.LParam.ToInt64();
                m.Result = HitTestNonClientArea(new Point((short)(lParam & 0xFFFF), (short)((lParam >> 16) & 0xFFFF)));
            }
        }

        public class Margins
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
    }
}
