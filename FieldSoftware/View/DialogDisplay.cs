namespace CalvaVo.FieldSoftware.View
{
    using System;
    using System.Threading;
    using System.Windows.Forms;

    /// <summary>
    /// Runs a dialog on the thread of a synchronizer (a view) and waits until it is closed.
    /// </summary>
    internal static class DialogDisplay
    {
        public static void RunOn(ISynchronizer synchronizer, Action show)
        {
            if (synchronizer == null)
            {
                show();
                return;
            }

            using (var done = new ManualResetEvent(false))
            {
                Exception error = null;
                synchronizer.Invoke(() =>
                {
                    try
                    {
                        show();
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.WaitOne();
                if (error != null)
                {
                    throw error;
                }
            }
        }

        /// <summary>
        /// The window a dialog shown for <paramref name="synchronizer"/> belongs to.
        /// </summary>
        public static IWin32Window OwnerOf(ISynchronizer synchronizer)
        {
            var control = synchronizer as Control;
            return control != null && control.IsHandleCreated && control.Visible ? control.FindForm() ?? (IWin32Window)control : null;
        }
    }
}
