/*
 * Creates a tracker for an object and takes trackers back when they are done.
 */
namespace CalvaVo.FieldSoftware
{
    public interface ITrackerFactory
    {
        ITracker Create(object obj);
        void Release(ITracker tracker);
    }
}
