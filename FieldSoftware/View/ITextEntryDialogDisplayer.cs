using System;
using System.Security.Principal;

namespace CalvaVo.FieldSoftware.View {
    
    /// <summary>
    /// This interface makes it easier to create dummy implementations of some methos
    /// declared in IView, when these methods refer an ITextEntryDialog.
    /// </summary>
    public interface ITextEntryDialogDisplayer {

        /// <summary>
        /// Asks the user to enter a text. By default, only a TextBox is displayed in the dialog.
        /// </summary>
        /// <param name="view">Usually, the current view.</param>
        /// <param name="text">The message displayed to the user</param>
        /// <param name="caption">The title of the dialog.</param>
        /// <param name="defaultValue">the value initially displayed in the TextBox</param>
        /// <returns>The text the user has entered, or <c>null</c> if the Cancel button was clicked.</returns>
        string ShowOn(ISynchronizer view, string text, string caption, string defaultValue);

        /// <summary>
        /// Asks the user to enter a text, with a configuration.
        /// </summary>
        /// <param name="view">Usually, the current view.</param>
        /// <param name="setup">Configures the dialog displayed to the user.
        /// You can pass <c>null</c> to display a default TextEntryDialog</param>
        string ShowOn(ISynchronizer view, Action<ITextEntryDialog> setup);
    }
}
