/*
 * Provides the dispose pattern for presenters: subclasses override DisposeManaged, which runs only
 * on an explicit Dispose, and DisposeNative, which also runs from the finalizer.
 */
using System;

namespace CalvaVo.FieldSoftware.Presenter {
    public class BasePresenter : IDisposable {
        #region IDisposable
        public bool Disposed {
            get;
            private set;
        }

        ~BasePresenter() {
            Dispose(false);
        }

        private void Dispose(bool disposing) {
            // The Disposed flag makes repeated Dispose calls, or a later finalizer run, do
            // nothing.
            if (!Disposed) {
                // dispose managed objects.
                if (disposing) {
                    DisposeManaged();
                }
                // release unmanaged referenced objects
                DisposeNative();
                Disposed = true;
            }
        }

        protected virtual void DisposeManaged() { }
        protected virtual void DisposeNative() { }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion 
    }
}
