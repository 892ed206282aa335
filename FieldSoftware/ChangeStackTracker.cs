using System;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// Base for trackers that record an undo command on a ChangeStack for every change made to
    /// RootObject: Begin opens a nested scope, Commit keeps its commands, Rollback runs them back.
    /// </summary>
    public abstract class ChangeStackTracker : ITracker
    {
        protected ChangeStackTracker(object rootObject)
        {
            if (rootObject == null)
            {
                throw new ArgumentNullException("rootObject");
            }
            RootObject = rootObject;
            Stack = new ChangeStack();
        }

        protected bool Disposed { get; private set; }

        /// <summary>
        /// The tracked object.
        /// </summary>
        protected object RootObject { get; private set; }

        /// <summary>
        /// The innermost open scope; undo commands are pushed here.
        /// </summary>
        protected ChangeStack Stack { get; private set; }

        public virtual void Begin()
        {
            Stack = Stack.Begin();
        }

        public virtual void Commit()
        {
            Stack = Stack.Commit();
        }

        public virtual void Rollback()
        {
            Stack = Stack.Rollback();
        }

        public virtual bool HasChanges()
        {
            return Stack.Count > 0;
        }

        protected virtual void Dispose(bool disposing)
        {
            RootObject = null;
            Stack = null;
            Disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
