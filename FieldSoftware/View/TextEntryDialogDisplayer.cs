namespace CalvaVo.FieldSoftware.View
{
    using System;

    /// <summary>
    /// Asks the user for a text with a TextEntryDialog.
    /// </summary>
    public class TextEntryDialogDisplayer : ITextEntryDialogDisplayer
    {
        private readonly Func<ITextEntryDialog> dialogFactory;

        public TextEntryDialogDisplayer(Func<ITextEntryDialog> dialogFactory)
        {
            this.dialogFactory = dialogFactory;
        }

        public string ShowOn(ISynchronizer view, string text, string caption, string defaultValue)
        {
            return ShowOn(view, dialog =>
            {
                dialog.Text = text;
                dialog.Title = caption;
                dialog.Value = defaultValue;
            });
        }

        /// <summary>
        /// Returns the text entered, or null when the dialog is cancelled.
        /// </summary>
        public string ShowOn(ISynchronizer view, Action<ITextEntryDialog> setup)
        {
            string value = null;
            DialogDisplay.RunOn(view, () =>
            {
                using (var dialog = dialogFactory())
                {
                    if (setup != null)
                    {
                        setup(dialog);
                    }

                    if (dialog.Display())
                    {
                        value = dialog.Value;
                    }
                }
            });
            return value;
        }
    }
}
