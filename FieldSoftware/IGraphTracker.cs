/*
 * Extends ITracker with graph editing, plus transaction calls that each receive a shared list of
 * trackers already started.
 */
using System.Collections.Generic;

namespace CalvaVo.FieldSoftware
{
    public interface IGraphTracker : ITracker, IGraphManipulator
    {
        void Begin(IList<IGraphTracker> started);
        void Commit(IList<IGraphTracker> started);
        bool HasChanges(IList<IGraphTracker> started);
        void Rollback(IList<IGraphTracker> started);
    }
}
