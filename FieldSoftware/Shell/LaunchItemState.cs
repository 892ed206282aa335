/*
 * Three states a launch item reports: stopped, running or starting.
 */
namespace CalvaVo.FieldSoftware.Shell
{
    public enum LaunchItemState
    {
        Stopped,
        Running,
        Starting
    }
}
