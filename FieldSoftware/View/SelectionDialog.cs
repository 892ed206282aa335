namespace CalvaVo.FieldSoftware.View
{
    using System.Collections.Generic;

    /// <summary>
    /// The selection list dialog for callers that have no ISelectionDialogDisplayer at hand
    /// (DriveCircleSelectionDialogPresenter's meter direction).
    /// </summary>
    public static class SelectionDialog
    {
        public static T Select<T>(string title, IEnumerable<T> items, T initialSelection)
        {
            return new SelectionDialogDisplayer().Select(title, items, initialSelection);
        }
    }
}
