using System;
using System.ComponentModel;
using System.Linq;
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

        /// <summary>
        /// The columns come from the list's declared item type, so rows of different subclasses
        /// (ME and CE messages) share one set of properties; Mono would take the first row's type.
        /// </summary>
        public override PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            var itemType = List == null ? null : List.GetType().GetInterfaces()
                .Where(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.IList<>))
                .Select(type => type.GetGenericArguments()[0]).FirstOrDefault();
            return itemType == null || listAccessors != null && listAccessors.Length > 0
                ? base.GetItemProperties(listAccessors)
                : TypeDescriptor.GetProperties(itemType);
        }
    }
}
