/*
 * Change tracking with begin, commit and rollback, plus a check for pending changes.
 */
using System;

namespace CalvaVo.FieldSoftware
{
    public interface ITracker : IDisposable
    {
        bool HasChanges();

        void Begin();
        void Commit();
        void Rollback();
    }
}
