namespace CalvaVo.FieldSoftware.View
{
    using System;

    /// <summary>
    /// Shows text dialogs with the standard button sets.
    /// </summary>
    public class TextDialogDisplayer : ITextDialogDisplayer
    {
        private readonly Func<ITextDialog> dialogFactory;

        public TextDialogDisplayer(Func<ITextDialog> dialogFactory)
        {
            this.dialogFactory = dialogFactory;
        }

        public TextDialogResult Show(string text, string caption, TextDialogButtons buttons)
        {
            return ShowOn(null, text, caption, buttons);
        }

        public TextDialogResult ShowOn(ISynchronizer synchroniser, string text, string caption, TextDialogButtons buttons)
        {
            return ShowOn(synchroniser, text, caption, dialog =>
            {
                // Closing the dialog without a button counts as the negative answer.
                dialog.DialogResult = buttons == TextDialogButtons.YesNo ? TextDialogResult.No : TextDialogResult.Cancel;

                switch (buttons)
                {
                    case TextDialogButtons.OK:
                        AddButton(dialog, "OK", TextDialogResult.OK);
                        break;
                    case TextDialogButtons.OKCancel:
                        AddButton(dialog, "OK", TextDialogResult.OK);
                        AddButton(dialog, "Cancel", TextDialogResult.Cancel);
                        break;
                    case TextDialogButtons.YesNo:
                        AddButton(dialog, "Yes", TextDialogResult.Yes);
                        AddButton(dialog, "No", TextDialogResult.No);
                        break;
                    case TextDialogButtons.RetryCancel:
                        AddButton(dialog, "Retry", TextDialogResult.Retry);
                        AddButton(dialog, "Cancel", TextDialogResult.Cancel);
                        break;
                }
            });
        }

        public TextDialogResult ShowOn(ISynchronizer synchronizer, string text, string caption, Action<ITextDialog> modifyDialog)
        {
            var result = TextDialogResult.Cancel;
            DialogDisplay.RunOn(synchronizer, () =>
            {
                using (var dialog = dialogFactory())
                {
                    dialog.DialogResult = TextDialogResult.Cancel;
                    dialog.Caption = caption;
                    dialog.Text = text;

                    var textDialog = dialog as TextDialog;
                    if (textDialog != null)
                    {
                        textDialog.DialogOwner = DialogDisplay.OwnerOf(synchronizer);
                    }

                    if (modifyDialog != null)
                    {
                        modifyDialog(dialog);
                    }

                    dialog.Display();
                    result = dialog.DialogResult;
                }
            });
            return result;
        }

        private static void AddButton(ITextDialog dialog, string text, TextDialogResult result)
        {
            dialog.AddMenu(text, () =>
            {
                dialog.DialogResult = result;
                dialog.Close();
            });
        }
    }
}
