/*
 * Builds a throwaway modal dialog on each call and disposes it, its text box and its button when
 * ShowDialog returns.
 */
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Resources = CalvaVo.FieldSoftware.Shell.Properties.Resources;

namespace CalvaVo.FieldSoftware.Shell.View
{
    /// <summary>
    /// Shows a rich-text resource, read only, in a dialog titled after the application.
    /// </summary>
    public class RichTextMessageDisplayer : IRichTextMessageDisplayer
    {
        public void Display(string title, Stream data)
        {
            using (var form = new Form())
            using (var text = new RichTextBox())
            using (var close = new Button())
            {
                // The caption reads the application title, a hyphen, then the given title.
                form.Text = string.Format("{0} - {1}", AssemblyExtensions.GetTitle(), title);
                form.StartPosition = FormStartPosition.CenterScreen;
                form.ClientSize = new Size(560, 420);
                text.ReadOnly = true;
                text.SetBounds(8, 8, 544, 364);
                text.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                if (data != null)
                {
                    // With a null stream the box stays empty.
                    text.LoadFile(data, RichTextBoxStreamType.RichText);
                }
                close.Text = Resources.Ok;
                close.SetBounds(472, 384, 80, 28);
                close.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
                close.DialogResult = DialogResult.OK;
                // The one button is both accept and cancel, so Enter, Escape and the button all
                // close the dialog.
                form.AcceptButton = close;
                form.CancelButton = close;
                form.Controls.AddRange(new Control[] { text, close });
                // Blocks until the dialog is closed; its result is not returned.
                form.ShowDialog();
            }
        }
    }
}
