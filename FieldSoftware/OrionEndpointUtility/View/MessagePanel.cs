using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// A pane that shows one message (the status panel of an unknown endpoint, an application that
    /// is not available).
    /// </summary>
    public class MessagePanel : BaseUserControl
    {
        private Label message;

        public MessagePanel()
        {
            message = new Label();
            message.Dock = DockStyle.Fill;
            message.TextAlign = ContentAlignment.MiddleCenter;
            message.Font = new Font(FontFamily.GenericSansSerif, 10F);
            Controls.Add(message);
        }

        public string Message
        {
            get { return message.Text; }
            set { InvokeIfRequired(() => message.Text = value); }
        }
    }
}
