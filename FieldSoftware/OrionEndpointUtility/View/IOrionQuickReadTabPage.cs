using System;
using System.ComponentModel;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The Quick Read page: the ME and CE receiver buttons, the grid of heard mobile messages,
    /// counts and elapsed time, Clear, Save and Details.
    /// </summary>
    public interface IOrionQuickReadTabPage : IChildView
    {
        object DataContext { set; }

        /// <summary>
        /// The rows the grid shows (all readings or the unique ones).
        /// </summary>
        IBindingList ReadingsDataSource { set; }

        event EventHandler ClearGrid;

        event EventHandler Details;

        event EventHandler Save;

        event EventHandler ToggleOrionMe;

        event EventHandler ToggleOrionCe;

        /// <summary>
        /// The selected row's item (a MobileMessageViewModel), or null.
        /// </summary>
        event EventHandler<EventArgs<object>> SelectionChanged;

        void ShowOn(string text, string caption);
    }
}
