namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A message box: a caption, a text and a row of buttons (menus) added by the caller.
    /// </summary>
    public class TextDialog : BaseForm, ITextDialog
    {
        private readonly Label message = new Label();
        private readonly FlowLayoutPanel buttons = new FlowLayoutPanel();

        public TextDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(440, 170);
            KeyPreview = true;

            message.Dock = DockStyle.Fill;
            message.Padding = new Padding(12);
            message.Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Regular);

            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 42;
            buttons.Padding = new Padding(6);

            Controls.Add(message);
            Controls.Add(buttons);
        }

        /// <summary>
        /// Shows <paramref name="text"/> with an OK button on the synchronizer's thread.
        /// </summary>
        public static DialogResult ShowOn(ISynchronizer synchronizer, string text, string caption)
        {
            return ShowOn(synchronizer, text, caption, TextDialogButtons.OK);
        }

        /// <summary>
        /// Shows <paramref name="text"/> with the given buttons on the synchronizer's thread and
        /// returns the button chosen.
        /// </summary>
        public static DialogResult ShowOn(ISynchronizer synchronizer, string text, string caption, TextDialogButtons buttons)
        {
            var result = new TextDialogDisplayer(() => new TextDialog()).ShowOn(synchronizer, text, caption, buttons);
            switch (result)
            {
                case TextDialogResult.OK: return System.Windows.Forms.DialogResult.OK;
                case TextDialogResult.Yes: return System.Windows.Forms.DialogResult.Yes;
                case TextDialogResult.No: return System.Windows.Forms.DialogResult.No;
                case TextDialogResult.Retry: return System.Windows.Forms.DialogResult.Retry;
                default: return System.Windows.Forms.DialogResult.Cancel;
            }
        }

        /// <summary>
        /// The dialog's owner when it is shown; null lets the active window own it.
        /// </summary>
        public IWin32Window DialogOwner { get; set; }

        #region ITextDialog

        public string Caption
        {
            set { InvokeIfRequired(() => Text = value); }
        }

        TextDialogResult ITextDialog.DialogResult { get; set; }

        string ITextDialog.Text
        {
            set
            {
                InvokeIfRequired(() =>
                {
                    message.Text = value;
                    // Long texts (error details) get a taller dialog, up to most of the screen.
                    using (var g = CreateGraphics())
                    {
                        var size = g.MeasureString(value ?? string.Empty, message.Font, ClientSize.Width - 24);
                        var screen = Screen.FromControl(this).WorkingArea;
                        ClientSize = new Size(ClientSize.Width, Math.Min(Math.Max(170, (int)size.Height + 24 + buttons.Height + 8), screen.Height * 3 / 4));
                    }
                });
            }
        }

        public ITextDialog AddMenu(string text, Action onClick)
        {
            InvokeIfRequired(() =>
            {
                var button = new Button { Text = text, Width = 85, Height = 28 };
                button.Click += (sender, e) => onClick();
                buttons.Controls.Add(button);
                if (buttons.Controls.Count == 1)
                {
                    AcceptButton = button;
                    button.Select();
                }
            });
            return this;
        }

        public void ClearMenus()
        {
            InvokeIfRequired(() =>
            {
                AcceptButton = null;
                buttons.Controls.Clear();
            });
        }

        public void Display()
        {
            ShowDialog(DialogOwner);
        }

        #endregion
    }
}
