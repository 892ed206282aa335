using System;

namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Message dialog with write-only caption and text, chainable AddMenu calls, a settable result,
    /// and display and close.
    /// </summary>
    public interface ITextDialog : IView, ISynchronizer
    {
        string Caption { set; }

        TextDialogResult DialogResult { get; set; }

        string Text { set; }

        ITextDialog AddMenu(string text, Action onClick);

        void ClearMenus();

        void Close();

        void Display();
    }
}
