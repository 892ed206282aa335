/*
 * Progress dialog that also acts as a list of errors, adds menu items from text and a click
 * action, and opens and closes itself.
 */
using System;
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.View
{
    public interface IProgressReporterForm : IView, ISynchronizer, IProgressReporter, IList<Error>
    {
        bool ProgressDisplayVisible { get; set; }
        string Title { get; set; }
        DialogMenuViewModel AddMenu(string text, Action onClick);

        void Close();
        void Display();
    }
}
