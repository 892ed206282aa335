#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using CalvaVo.FieldSoftware.View;

#endregion

namespace CalvaVo.FieldSoftware.Shell.View
{
    /// <summary>
    /// Device list pane. Indices refer to the order of AddConfiguredDevice calls, minus any
    /// removals.
    /// </summary>
    public interface IDeviceSettingsPane : IChildView, IView
    {
        /// <summary>
        /// The indices of the selected elements in the list
        /// </summary>
        IList<int> SelectedIndices { get; }

        /// <summary>
        /// Add a device to the list of configured devices
        /// </summary>
        /// <param name="name">The name of the device to add</param>
        /// <param name="icon">The device's or device type's icon</param>
        void AddConfiguredDevice(string name, Image icon);

        /// <summary>
        /// Remove a device from the configured devices at an index
        /// </summary>
        /// <param name="index">The index of the device to delete</param>
        void RemoveConfiguredDevice(int index);

        /// <summary>
        /// An
        /// event causing the presenter to act on adding a new device and
        /// launch a form to do such.
        /// </summary>
        event EventHandler AddDevice;

        /// <summary>
        /// An
        /// event causing the presenter to act on deleting devices
        /// </summary>
        event EventHandler RemoveDevice;
    }
}
