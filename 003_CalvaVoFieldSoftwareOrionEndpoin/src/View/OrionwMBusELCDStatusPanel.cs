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

            // Binding this control's own property lets the view model hide the flag;
            // DataSourceUpdateMode.Never keeps the panel from writing visibility back to the
            // model.
            DataBindings.Add(new Binding("EncoderProgrammedVisible", bsDataContext, "EncoderProgrammedVisible", false, DataSourceUpdateMode.Never));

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
