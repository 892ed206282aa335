using System;
using System.Globalization;

namespace CalvaVo.FieldSoftware.View {
    /// <summary>
    /// Represents the GUI for B.U.D., a corresponding view implementation exists for each platform we're running on (WM etc...)
    /// </summary>
    public interface IView : IDisposable, ISynchronizer {
        /// <summary>
        /// Registers a keyhandler for the specified <paramref name="type"/>, <paramref name="action"/> will
        /// be performed when any of the specified <paramref name="keysPressed"/> is pressed.
        /// </summary>
        /// <param name="type">A flag specifiying what kind of key handler to add.</param>
        /// <param name="action">The action to execute when one of the specified keys gets pressed.</param>
        /// <param name="keyCount">The count of keys to handle, all remaining keys will be ignored.
        /// If this parameter equals to 0, all keys in <paramref name="keysPressed"/> will be handled.</param>
        /// <param name="keysPressed">The keys to listen for to perform <paramref name="action"/>.</param>
        /// <remarks>
        /// NOTE: this method modifies the underlying view if it's the current one.
        /// </remarks>
        void AddKeyHandler(KeyHandlerType type, Func<bool> action, int keyCount, params char[] keysPressed);

        /// <summary>
        /// Registers a keyhandler for the specified <paramref name="type"/>, <paramref name="action"/> will
        /// be performed when any of the specified <paramref name="keysPressed"/> is pressed.
        /// </summary>
        /// <param name="type">A flag specifiying what kind of key handler to add.</param>
        /// <param name="action">The action to execute when one of the specified keys gets pressed.</param>
        /// <param name="keysPressed">The keys to listen for to perform <paramref name="action"/>.</param>
        /// <remarks>
        /// NOTE: this method modifies the underlying view if it's the current one.
        /// </remarks>
        void AddKeyHandler(KeyHandlerType type, Func<bool> action, params char[] keysPressed);

        /// <summary>
        /// Registers a keyhandler for the specified <paramref name="type"/>, <paramref name="action"/> will
        /// be performed when any of the specified <paramref name="keysPressed"/> is pressed.
        /// </summary>
        /// <param name="type">A flag specifiying what kind of key handler to add.</param>
        /// <param name="action">The action to execute when one of the specified keys gets pressed.</param>
        /// <param name="keyCount">The count of keys to handle, all remaining keys will be ignored.
        /// If this parameter equals to 0, all keys in <paramref name="keysPressed"/> will be handled.</param>
        /// <param name="keysPressed">The keys to listen for to perform <paramref name="action"/>.</param>
        /// <remarks>
        /// NOTE: this method modifies the underlying view if it's the current one.
        /// </remarks>
        void AddKeyHandler(KeyHandlerType type, Action action, int keyCount, params char[] keysPressed);

        /// <summary>
        /// Registers a keyhandler for the specified <paramref name="type"/>, <paramref name="action"/> will
        /// be performed when any of the specified <paramref name="keysPressed"/> is pressed.
        /// </summary>
        /// <param name="type">A flag specifiying what kind of key handler to add.</param>
        /// <param name="action">The action to execute when one of the specified keys gets pressed.</param>
        /// <param name="keysPressed">The keys to listen for to perform <paramref name="action"/>.</param>
        /// <remarks>
        /// NOTE: this method modifies the underlying view if it's the current one.
        /// </remarks>
        void AddKeyHandler(KeyHandlerType type, Action action, params char[] keysPressed);

        /// <summary>
        /// Changes the culture in this view.
        /// </summary>
        void ChangeCulture(CultureInfo culture);
    }

    /// <summary>
    /// Describes an action to perform when a key gets pressed.
    /// </summary>
    public enum KeyHandlerType {
        /// <summary>
        /// Not used.
        /// </summary>
        KeyUp = 1,
        /// <summary>
        /// An action should be performed when a key, of which the state
        /// hasn't changed after the last check, gets pressed.
        /// </summary>
        KeyPress = 2,
        /// <summary>
        /// Not used.
        /// </summary>
        KeyDown = 3,
        /// <summary>
        /// An action should be performed when a key is held down (the key repeats).
        /// </summary>
        Hold = 4,
        /// <summary>
        /// Same as <see cref="KeyPress"/>.
        /// </summary>
        KeyPressed = KeyPress,
        /// <summary>
        /// Same as <see cref="KeyDown"/>.
        /// </summary>
        Down = KeyDown
    }

    /// <summary>
    /// Specifies the action performed when a dialog is closed.
    /// </summary>
    public enum TextDialogButtons {
        /// <summary>
        /// Only the button OK is displayed, no action is performed when this button is clicked.
        /// </summary>
        OK = 0,
        /// <summary>
        /// The buttons OK and Cancel are displayed. If the user clicks Cancel, the dialog is closed
        /// without any performed action, if OK is pressed the user input is validated.
        /// </summary>
        OKCancel = 1,
        /// <summary>
        /// The buttons YES and NO are displayed. If the user clicks Cancel, the dialog is closed
        /// without any performed action, if OK is pressed the user input is validated.
        /// </summary>
        YesNo = 4,
        /// <summary>
        /// the buttons RETRY and CANCEL are displayed. If the user clicks Cancel, the dialog is closed
        /// without any performed action, if OK is pressed the user input is validated.
        /// </summary>
        RetryCancel = 5
    }
}
