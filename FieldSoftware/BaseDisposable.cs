using System;

namespace CalvaVo.FieldSoftware
{
    /// <summary>
    /// The dispose pattern of BasePresenter for any class: DisposeManaged runs only from Dispose(),
    /// DisposeNative also from the finalizer, each at most once.
    /// </summary>
    public abstract class BaseDisposable : IDisposable
    {
        ~BaseDisposable()
        {
            Dispose(false);
        }

        public bool Disposed { get; private set; }

        private void Dispose(bool disposing)
        {
            if (!Disposed)
            {
                if (disposing)
                {
                    DisposeManaged();
                }
                DisposeNative();
                Disposed = true;
            }
        }

        protected virtual void DisposeManaged() { }

        protected virtual void DisposeNative() { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
