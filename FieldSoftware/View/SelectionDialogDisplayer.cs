namespace CalvaVo.FieldSoftware.View
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;

    /// <summary>
    /// Lets the user pick one item of a list; cancelling gives default(T) (null for classes).
    /// </summary>
    public class SelectionDialogDisplayer : ISelectionDialogDisplayer
    {
        public T Select<T>(string title, IEnumerable<T> items, T initialSelection)
        {
            return Select(null, title, items, initialSelection);
        }

        public T Select<T>(ISynchronizer synchronizer, string title, IEnumerable<T> items, T initialSelection)
        {
            // This stays default(T) unless the dialog closes with OK and a row selected. Cancel,
            // Escape and closing all give default(T).
            var selected = default(T);
            DialogDisplay.RunOn(synchronizer, () =>
            {
                // Items are enumerated once, and the result is read from this list, so the row
                // index maps back to a typed T.
                var list = items.ToList();
                using (var form = new Form())
                using (var listBox = new ListBox())
                using (var ok = new Button())
                using (var cancel = new Button())
                {
                    form.Text = title;
                    form.FormBorderStyle = FormBorderStyle.FixedDialog;
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.MaximizeBox = false;
                    form.MinimizeBox = false;
                    form.ShowInTaskbar = false;
                    form.ClientSize = new Size(320, 300);

                    listBox.SetBounds(10, 10, 300, 240);
                    listBox.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular);
                    list.ForEach(item => listBox.Items.Add(item));
                    // IndexOf gives -1 when the initial selection is not in the list, which leaves
                    // no row selected.
                    listBox.SelectedIndex = list.IndexOf(initialSelection);
                    // Double-click and OK close the dialog only when a row is selected, so the
                    // index read at the end is never -1. An empty list can only be cancelled.
                    listBox.DoubleClick += (sender, e) => { if (listBox.SelectedIndex >= 0) form.DialogResult = DialogResult.OK; };

                    ok.Text = "OK";
                    ok.SetBounds(154, 262, 75, 28);
                    ok.Click += (sender, e) => { if (listBox.SelectedIndex >= 0) form.DialogResult = DialogResult.OK; };
                    cancel.Text = "Cancel";
                    // Cancel closes the form through its DialogResult alone. Being the
                    // CancelButton, it also answers Escape.
                    cancel.DialogResult = DialogResult.Cancel;
                    cancel.SetBounds(235, 262, 75, 28);

                    form.AcceptButton = ok;
                    form.CancelButton = cancel;
                    form.Controls.AddRange(new Control[] { listBox, ok, cancel });

                    if (form.ShowDialog(DialogDisplay.OwnerOf(synchronizer)) == DialogResult.OK)
                    {
                        selected = list[listBox.SelectedIndex];
                    }
                }
            });
            return selected;
        }
    }
}
