/*
 * Prompt for a value with feedback text, optional password masking and a Validate callback;
 * Display returns a bool.
 */
using System;

namespace CalvaVo.FieldSoftware.View
{
    public interface ITextEntryDialog : IView, ISynchronizer
    {
        string Text { get; set; }

        string Title { get; set; }

        string Feedback { get; set; }

        string Value { get; set; }

        bool PasswordMaskEnabled { get; set; }

        Func<bool> Validate { get; set; }

        bool Display();
    }
}
