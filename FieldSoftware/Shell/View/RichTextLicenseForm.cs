/*
 * Modal licence dialog whose mode is set through RequiresAcceptance before Display. Display loads
 * the RTF stream and shows the form. Accept closes it with OK and raises Accept. Decline, Escape
 * or closing the window gives Cancel, which ends the process when acceptance is required.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Resources = CalvaVo.FieldSoftware.Shell.Properties.Resources;

namespace CalvaVo.FieldSoftware.Shell.View
{
    /// <summary>
    /// Shows the licence agreement. While acceptance is required it offers Accept and Decline, and
    /// declining ends the application; otherwise it only closes.
    /// </summary>
    public class RichTextLicenseForm : Form, IRichTextLicenseForm
    {
        private readonly RichTextBox text = new RichTextBox();
        private readonly Button accept = new Button();
        private readonly Button decline = new Button();
        /// <summary>
        /// Read by Display after the dialog closes.
        /// </summary>
        private bool requiresAcceptance;

        public RichTextLicenseForm()
        {
            Text = Resources.License_Agreement;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(560, 420);
            MinimizeBox = false;
            text.ReadOnly = true;
            text.Name = "text";
            text.SetBounds(8, 8, 544, 364);
            text.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            accept.Name = "accept";
            accept.SetBounds(386, 384, 80, 28);
            accept.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            accept.Click += OnAcceptClick;
            decline.Name = "decline";
            decline.SetBounds(472, 384, 80, 28);
            decline.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            decline.DialogResult = DialogResult.Cancel;
            CancelButton = decline;
            Controls.AddRange(new Control[] { text, accept, decline });
        }

        public event EventHandler Accept;

        public bool RequiresAcceptance
        {
            set
            {
                requiresAcceptance = value;
                accept.Visible = value;
                // Enter accepts only while Accept is shown.
                AcceptButton = value ? accept : null;
                accept.Text = Resources.Accept;
                // Button captions are set only here, so this is set before Display; without
                // acceptance the decline button reads as OK and just closes.
                decline.Text = value ? Resources.Decline : Resources.Ok;
            }
        }

        public void Display(Stream data)
        {
            if (data != null)
            {
                // With no stream the dialog shows empty.
                text.LoadFile(data, RichTextBoxStreamType.RichText);
            }
            // Closing without accepting while acceptance is required leaves the program.
            if (ShowDialog() != DialogResult.OK && requiresAcceptance)
            {
                // Exit code 0; the exit happens before Display returns, so callers see a return
                // only on acceptance or when acceptance isn't required.
                Environment.Exit(0);
            }
        }

        private void OnAcceptClick(object sender, EventArgs e)
        {
            // Closes the modal loop, then raises Accept.
            DialogResult = DialogResult.OK;
            var handler = Accept;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
