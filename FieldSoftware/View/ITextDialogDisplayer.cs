/*
 * Shows a text dialog and returns its result, either with fixed buttons or after a callback
 * configures the dialog.
 */
using System;

namespace CalvaVo.FieldSoftware.View
{
    public interface ITextDialogDisplayer
    {
        TextDialogResult Show(string text, string caption, TextDialogButtons buttons);

        TextDialogResult ShowOn(ISynchronizer synchroniser, string text, string caption, TextDialogButtons buttons);

        TextDialogResult ShowOn(ISynchronizer synchronizer, string text, string caption, Action<ITextDialog> modifyDialog);
    }
}
