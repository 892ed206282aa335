/*
 * The device settings list view. It is bound to a list through DataContext, reports the selected
 * index (-1 when none) and raises add, change, item-selected, remove and selection-change events.
 */
using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.View
{
    public interface IDeviceSettingPage : IChildView, IView, ISynchronizer
    {
        object DataContext { set; }
        int SelectedMenuIndex { get; }
        void Invalidate();
        bool ActionsEnabled { set; }
        event EventHandler AddDevice;
        event EventHandler ChangeDevice;
        event EventHandler<EventArgs<int>> ItemSelected;
        event EventHandler RemoveDevice;
        event EventHandler SelectedIndexChanged;
    }
}
