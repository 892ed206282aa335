using System.ComponentModel;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// A binding source for lists that other threads change (radio callbacks): a change made off
    /// the owner's thread reaches the bound controls as a reset, on the owner's thread.
    /// </summary>
    internal class SynchronizedBindingSource : BindingSource
    {
        private readonly Control owner;

        public SynchronizedBindingSource(Control owner)
        {
            this.owner = owner;
        }

        protected override void OnListChanged(ListChangedEventArgs e)
        {
            // The base constructor reports its first list before owner is set.
            if (owner != null && owner.InvokeRequired)
            {
                if (owner.IsHandleCreated && !owner.IsDisposed)
                {
                    owner.BeginInvoke((MethodInvoker)(() => base.OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1))));
                }

                return;
            }

            base.OnListChanged(e);
        }
    }
}
