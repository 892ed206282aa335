/*
 * Child view contract for vertical tabs addressed by name, with buttons that run callbacks and an
 * event that supplies a tab's name and parent view.
 */
#region Using Directives

using System;
using System.Drawing;
using CalvaVo.FieldSoftware.View;

#endregion

namespace CalvaVo.FieldSoftware.Shell.View
{
    public interface IVerticalTabControl : IChildView, IView
    {
        void AddButton(string name, Image icon, Action callback);

        void AddTab(string name);

        void SelectTab(string name);

        event EventHandler<EventArgs<string, IParentView>> AttachTab;
    }
}
