/*
 * Wraps the generated status layout and lets callers swap the object it shows: DataContext hands
 * that object to a BindingRefresher built around bsDataContext. The panel's own
 * EncoderProgrammedVisible property is bound to the same source.
 */
using System.Windows.Forms;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    public partial class OrionwMBusELCDStatusPanel : BaseUserControl, IOrionwMBusELCDStatusPanel, ISynchronizer
    {
        public OrionwMBusELCDStatusPanel()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because bsDataContext only exists once that
            // call has run.
            refresher = new BindingRefresher(this, bsDataContext);

            // With Never, values flow only from the model to the panel. Showing or hiding the
            // checkbox never writes back to the model.
            DataBindings.Add(new Binding("EncoderProgrammedVisible", bsDataContext, "EncoderProgrammedVisible", false, DataSourceUpdateMode.Never));

        }

        private BindingRefresher refresher;

        /// <summary>
        /// Set from worker threads too; the binding source changes on the panel's thread.
        /// </summary>
        public object DataContext
        {
            set { InvokeIfRequired(() => refresher.SetDataSource(value)); }
        }

        public bool EncoderProgrammedVisible
        {
            get { return chkBEncoderProgrammed.Visible; }
            set
            {
                chkBEncoderProgrammed.Visible = value;
            }
        }
        
    }

}
