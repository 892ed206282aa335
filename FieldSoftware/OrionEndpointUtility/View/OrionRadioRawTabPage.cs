/*
 * Lays out the raw radio page in code and wires it to its view model and presenter. The Source box
 * and the Send button's enabled state bind to OrionRadioRawTabPageViewModel properties through one
 * binding source. The view model instance arrives later through DataContext, on the page's thread.
 * Clicking Send raises the Send event with the raw data and response-type text; the page does not
 * parse them. Other code appends colored lines to the read-only console through
 * WriteLineToConsole, and Clear empties only the console.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The Radio Raw page: a source filter, the console of raw packets, and the send line (hex
    /// data and expected response type).
    /// </summary>
    public class OrionRadioRawTabPage : BaseUserControl, IOrionRadioRawTabPage
    {
        /// <summary>
        /// Key of the Send handlers in the control's Events list; the Send accessors store handlers
        /// under it and the button click raises them through it.
        /// </summary>
        private const string sendEventKey = "OrionRadioRawTabPage.Send";

        private BindingSource bsDataContext;
        private BindingRefresher refresher;
        private TextBox txtSource;
        private RichTextBox rtbConsole;
        private TextBox txtData;
        private TextBox txtResponseType;
        private Button btnSend;
        private Button btnClear;

        public OrionRadioRawTabPage()
        {
            bsDataContext = new BindingSource();
            // Binding to the type lets the bindings below resolve the view model's properties
            // before any instance is supplied.
            bsDataContext.DataSource = typeof(OrionRadioRawTabPageViewModel);
            refresher = new BindingRefresher(this, bsDataContext);
            // The layout below is for this size; the anchors keep it when the page is resized.
            Size = new Size(960, 470);

            var lblSource = CreateLabel("Source S/N", new Point(8, 12), 90);
            txtSource = new TextBox();
            txtSource.Name = "txtSource";
            txtSource.Location = new Point(100, 8);
            txtSource.Size = new Size(120, 22);
            var sourceBinding = new Binding("Text", bsDataContext, "Source", true, DataSourceUpdateMode.OnPropertyChanged);
            // With formatting on, a null Source shows as an empty box.
            sourceBinding.NullValue = string.Empty;
            txtSource.DataBindings.Add(sourceBinding);

            btnClear = new Button();
            btnClear.Name = "btnClearConsole";
            btnClear.Text = "Clear";
            btnClear.Location = new Point(240, 6);
            btnClear.Size = new Size(80, 26);
            // The lambda reads rtbConsole when the button is clicked, so the field is set by then
            // even though it is created below; the view model is untouched.
            btnClear.Click += (sender, e) => rtbConsole.Clear();

            rtbConsole = new RichTextBox();
            rtbConsole.Name = "rtbConsole";
            rtbConsole.Location = new Point(8, 40);
            rtbConsole.Size = new Size(940, 380);
            // Anchored on all sides, the console takes up any growth of the page, while the bottom
            // row, anchored Left and Bottom, moves down with it.
            rtbConsole.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            rtbConsole.ReadOnly = true;
            rtbConsole.Font = new Font(FontFamily.GenericMonospace, 9);

            var lblData = CreateLabel("Data (hex)", new Point(8, 434), 90);
            lblData.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            txtData = new TextBox();
            txtData.Name = "txtData";
            txtData.Location = new Point(100, 430);
            txtData.Size = new Size(560, 22);
            txtData.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;

            var lblResponseType = CreateLabel("Response type", new Point(670, 434), 100);
            lblResponseType.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            txtResponseType = new TextBox();
            txtResponseType.Name = "txtResponseType";
            txtResponseType.Location = new Point(770, 430);
            txtResponseType.Size = new Size(40, 22);
            txtResponseType.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;

            btnSend = new Button();
            btnSend.Name = "btnSend";
            btnSend.Text = "Send";
            btnSend.Location = new Point(830, 426);
            btnSend.Size = new Size(100, 30);
            btnSend.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
            // One-way: SendEnabled drives the button and the button never writes back.
            btnSend.DataBindings.Add(new Binding("Enabled", bsDataContext, "SendEnabled", true, DataSourceUpdateMode.Never));
            // The event arguments carry the two box texts as typed, data first and response type
            // second.
            btnSend.Click += (sender, e) => Events.CallThreadedEvent(sendEventKey, this, new EventArgs<string, string>(txtData.Text, txtResponseType.Text));

            Controls.Add(lblSource);
            Controls.Add(txtSource);
            Controls.Add(btnClear);
            Controls.Add(rtbConsole);
            Controls.Add(lblData);
            Controls.Add(txtData);
            Controls.Add(lblResponseType);
            Controls.Add(txtResponseType);
            Controls.Add(btnSend);
        }

        public object DataContext
        {
            // Runs on the control's thread through InvokeIfRequired and hands the model to the
            // refresher built over bsDataContext.
            set { InvokeIfRequired(() => refresher.SetDataSource(value)); }
        }

        public event EventHandler<EventArgs<string, string>> Send
        {
            add { Events.AddHandler(sendEventKey, value); }
            remove { Events.RemoveHandler(sendEventKey, value); }
        }

        public void WriteLineToConsole(string text, Color color)
        {
            InvokeIfRequired(() =>
                {
                    // A line that arrives after the console is disposed is dropped.
                    if (rtbConsole.IsDisposed)
                    {
                        return;
                    }

                    // An empty selection at the end makes the color set below apply only to the
                    // appended text; for example WriteLineToConsole("01 02", Color.Blue) adds that
                    // line in blue, and earlier lines keep their colors.
                    rtbConsole.SelectionStart = rtbConsole.TextLength;
                    rtbConsole.SelectionLength = 0;
                    rtbConsole.SelectionColor = color;
                    rtbConsole.AppendText(text + Environment.NewLine);
                    // Keeps the newest line in view.
                    rtbConsole.ScrollToCaret();
                });
        }

        private static Label CreateLabel(string text, Point location, int width)
        {
            var label = new Label();
            label.Text = text;
            label.Location = location;
            label.Size = new Size(width, 18);
            return label;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Child controls are disposed by the base through Controls; the binding source is
                // not a control, so it is disposed here.
                bsDataContext.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
