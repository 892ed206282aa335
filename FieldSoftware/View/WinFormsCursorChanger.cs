/*
 * Maps a cursor name to a WinForms cursor: "WaitCursor", matched ignoring case, shows the wait
 * cursor, and any other name, null included, restores the default.
 */
using System;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Shell;

namespace CalvaVo.FieldSoftware.View
{
    public class WinFormsCursorChanger : ICursorChanger
    {
        public void Change(string name)
        {
            if (string.Equals(name, "WaitCursor", StringComparison.OrdinalIgnoreCase)) {
                Cursor.Current = Cursors.WaitCursor;
                return;
            }
	        Cursor.Current = Cursors.Default;
        }
    }
}
