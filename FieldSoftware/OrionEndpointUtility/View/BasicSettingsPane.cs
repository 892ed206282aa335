/*
 * Shows three settings as check boxes and raises SettingsChanged when the user changes one of
 * them. A property setter goes through SetChecked, which marshals onto the UI thread and sets the
 * updating flag around the change, so a change made from code raises no SettingsChanged. A getter
 * returns the box's state directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The module's "Basic Settings" pane: one check box per switch; every change by the user
    /// raises SettingsChanged.
    /// </summary>
    public class BasicSettingsPane : BaseUserControl, IBasicSettingsPane
    {
        private CheckBox chkAddHeader;
        private CheckBox chkUseOldCsvFormat;
        private CheckBox chkActivateViaIR;
        /// <summary>
        /// True while SetChecked writes a box; OnCheckedChanged reads it to tell a change made from
        /// code from a click.
        /// </summary>
        private bool updating;

        public BasicSettingsPane()
        {
            // The top offsets 12, 40 and 68 place the 24-pixel-high boxes 28 pixels apart.
            chkAddHeader = CreateCheckBox("chkAddHeader", "Write a header line in new IR programming log files (QK_Log.csv)", 12);
            chkUseOldCsvFormat = CreateCheckBox("chkUseOldCsvFormat", "Save profile data in the old CSV format", 40);
            chkActivateViaIR = CreateCheckBox("chkActivateViaIR", "Run the network test over IR when a cellular endpoint starts", 68);
        }

        private CheckBox CreateCheckBox(string name, string text, int top)
        {
            var box = new CheckBox();
            box.Name = name;
            box.Text = text;
            box.Location = new Point(12, top);
            box.Size = new Size(480, 24);
            // All three boxes share one handler, so SettingsChanged does not say which setting
            // changed.
            box.CheckedChanged += OnCheckedChanged;
            Controls.Add(box);
            return box;
        }

        private void OnCheckedChanged(object sender, EventArgs e)
        {
            // Copied to a local so that a listener removed between the test and the call cannot
            // leave it null.
            var handler = SettingsChanged;
            if (!updating && handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void SetChecked(CheckBox box, bool value)
        {
            // The flag is set and cleared inside the marshalled call, on the thread that raises
            // CheckedChanged, which fires during the assignment only when the value actually
            // differs.
            InvokeIfRequired(() =>
            {
                updating = true;
                box.Checked = value;
                updating = false;
            });
        }

        public bool AddHeader
        {
            get { return chkAddHeader.Checked; }
            set { SetChecked(chkAddHeader, value); }
        }

        public bool UseOldCsvFormat
        {
            get { return chkUseOldCsvFormat.Checked; }
            set { SetChecked(chkUseOldCsvFormat, value); }
        }

        public bool ActivateViaIR
        {
            get { return chkActivateViaIR.Checked; }
            set { SetChecked(chkActivateViaIR, value); }
        }

        public event EventHandler SettingsChanged;
    }
}
