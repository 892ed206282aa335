/*
 * Shows a modal prompt with a title bar, label, feedback line and text box, and reports whether
 * the user confirmed. OK from the menu or the Enter key runs the replaceable Validate check; a
 * pass closes the dialog with OK, while a failure keeps it open and turns the box red until the
 * text next changes. Callers set the properties, call Display, then read Value.
 */
using System;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.WinForms.Properties;

namespace CalvaVo.FieldSoftware.View
{
    // ReSharper disable once RedundantExtendsListEntry
    public partial class TextEntryDialog : BaseForm, ITextEntryDialog
    {
        public TextEntryDialog()
        {
            InitializeComponent();
            miCancel.Text = Resources.Cancel;
            miOk.Text = Resources.Ok;
            // The default check rejects null or empty text; callers may assign their own rule
            // before Display.
            Validate = () => !string.IsNullOrEmpty(txtValue.Text);
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // don't allow an empty entry
            if (Validate())
            {
                DialogResult = DialogResult.OK;
                return;
            }
            // The dialog stays open here; OnTextChanged restores the normal colour once the user
            // edits.
            txtValue.BackColor = System.Drawing.Color.Red;
        }

        private void OnValueKeyPress(object sender, KeyPressEventArgs e)
        {
            // simulate ok button click with enter key
            if (e.KeyChar == '\r')
            {
                // Marking the key handled keeps the carriage return out of the text box.
                e.Handled = true;
                OnOkClick(sender, EventArgs.Empty);
            }
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            txtValue.BackColor = System.Drawing.SystemColors.ControlLight;
        }

        string ITextEntryDialog.Text
        {
            get { return lblLabel.Text; }
            set { lblLabel.Text = value; }
        }

        public string Title
        {
            get { return batteryTitleBar.Text; }
            set { batteryTitleBar.Text = value; }
        }

        public string Feedback
        {
            get { return lblfeeback.Text; }
            set { lblfeeback.Text = value; }
        }

        public bool PasswordMaskEnabled
        {
            get { return (txtValue.PasswordChar == '*'); }
            // '\0' turns masking off, and the getter treats any character other than '*' as
            // unmasked.
            set { txtValue.PasswordChar = (value) ? '*' : '\0'; }
        }

        public string Value
        {
            get { return txtValue.Text; }
            set { txtValue.Text = value; }
        }

        public Func<bool> Validate { get; set; }

        public bool Display()
        {
            // ShowDialog blocks until a menu handler sets DialogResult.
            return ShowDialog() == DialogResult.OK;
        }

    }
}
