/*
 * Form contract for a tabbed container that is also a parent view, with size, a title, a selected
 * tab chosen by name, tab setup, display and a tab-change event.
 */
#region Using Directives

using System;
using CalvaVo.FieldSoftware.View;

#endregion

namespace CalvaVo.FieldSoftware.Shell.View
{
    public interface ITabContainerForm : IView, IParentView
    {
        int Height { get; set; }

        string SelectedTabName { get; set; }

        string Title { set; }

        int Width { get; set; }

        void ConfigureTab(string tabName);

        void Display();

        /// <summary>
        /// Raised when the tab is changed.
        /// </summary>
        event EventHandler TabChanged;
    }
}
