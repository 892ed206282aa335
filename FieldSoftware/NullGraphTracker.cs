using System.Collections.Generic;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Tracker for types that take no part in change tracking. Every operation does nothing and
    /// HasChanges is always false, so callers need no special case.
    /// </summary>
    public class NullGraphTracker : IGraphTracker
    {
        #region IGraphTracker implementation

        public void Begin(IList<IGraphTracker> started)
        {
            // Do nothing
        }

        public void Commit(IList<IGraphTracker> started)
        {
            // Do nothing
        }

        /// <summary>
        /// Never reports changes, so it never makes a graph look modified.
        /// </summary>
        public bool HasChanges(IList<IGraphTracker> started)
        {
            return false;
        }

        public void Rollback(IList<IGraphTracker> started)
        {
            // Do nothing
        }

        #endregion

        #region IGraphManipulator implementation

        public void Append(object target)
        {
            // Do nothing, tracker does not apply to the type
        }

        public void Remove(object target)
        {
            // Do nothing, tracker does not apply to the type
        }



        #endregion

        #region ITracker implementation

        public bool HasChanges()
        {
            return false;
        }

        public void Begin()
        {
            // Do nothing, tracker does not apply to the type
        }

        public void Commit()
        {
            // Do nothing, tracker does not apply to the type
        }
        public void Rollback()
        {
            // Do nothing, tracker does not apply to the type
        }

        /// <summary>
        /// Holds no resources, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
    }
}
