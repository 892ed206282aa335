#region Using Directives

using System;
using CalvaVo.FieldSoftware.View;

#endregion

namespace CalvaVo.FieldSoftware.Shell.View
{
    /// <summary>
    /// Dialog for adding a device. Display returns the dialog's result, and DataContext supplies
    /// the values being edited.
    /// </summary>
    public interface IAddDeviceForm : IView
    {
        object DataContext { set; }

        bool Display();

        void Close();

        /// <summary>
        /// An
        /// event raised when the
        /// dialog closes
        /// </summary>
        event EventHandler OK;
    }
}
