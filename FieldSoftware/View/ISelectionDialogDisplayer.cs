/*
 * Shows a list and returns the chosen item of type T, optionally through a given synchronizer.
 */
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware.View
{
    public interface ISelectionDialogDisplayer
    {
        T Select<T>(string title, IEnumerable<T> items, T initialSelection);
        T Select<T>(ISynchronizer synchronizer, string title, IEnumerable<T> items, T initialSelection);
    }
}
