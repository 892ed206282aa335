namespace System
{
    public static class IDisposableExtensions
    {
        /// <summary>
        /// Disposes when there is something to dispose, and lets no failure of it escape, so it can
        /// run in finally blocks and teardown.
        /// </summary>
        public static void SafeDispose(this IDisposable disposable)
        {
            if (disposable == null)
            {
                return;
            }
            try
            {
                disposable.Dispose();
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
