/*
 * A launchable entry with icon, title, description, sort order and state that raises
 * property-change notifications.
 */
using System.ComponentModel;

namespace CalvaVo.FieldSoftware.Shell
{
    public interface ILaunchItem : INotifyPropertyChanged
    {
        string Icon { get; }
        string Title { get; }
        string Description { get; }
        int Order { get; }
        LaunchItemState State { get; }
        
        void Launch();
        void Update();
    }
}
