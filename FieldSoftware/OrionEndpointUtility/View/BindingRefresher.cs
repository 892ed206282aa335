using System.ComponentModel;
using System.Windows.Forms;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Makes a binding source follow its data context's PropertyChanged. Mono's BindingSource does
    /// not listen to INotifyPropertyChanged of a single object, so a changed property would not
    /// reach the bound controls; on every change the bindings are read again.
    /// </summary>
    internal class BindingRefresher
    {
        private readonly Control owner;
        private readonly BindingSource source;
        private INotifyPropertyChanged observed;

        public BindingRefresher(Control owner, BindingSource source)
        {
            this.owner = owner;
            this.source = source;
        }

        /// <summary>
        /// Sets the binding source's data source (on the owner's thread) and follows it.
        /// </summary>
        public void SetDataSource(object value)
        {
            if (observed != null)
            {
                observed.PropertyChanged -= OnPropertyChanged;
            }

            observed = value as INotifyPropertyChanged;
            if (observed != null)
            {
                observed.PropertyChanged += OnPropertyChanged;
            }

            source.DataSource = value;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (owner.IsDisposed)
            {
                return;
            }

            if (owner.InvokeRequired)
            {
                owner.BeginInvoke((MethodInvoker)(() => source.ResetBindings(false)));
            }
            else
            {
                source.ResetBindings(false);
            }
        }
    }
}
