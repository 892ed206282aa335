/*
 * Shows a modal dialog whose controls are all bound one-way to a BindingSource typed to
 * OrionMeRFAdvancedEndpointDetailsViewModel; setting DataContext hands the real model to the
 * BindingRefresher. Each button click goes to Events.CallThreadedEvent under a constant key, the
 * same key the matching public event stores its subscribers by. Attach is overridden so child
 * views land in the status group's panel rather than on the form, and Display opens the form with
 * ShowDialog.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The RF endpoint details dialog: Get Status (the status panel of the endpoint's type shows
    /// at the right), Get Version, Get GPS, and the flow-rate study (Get, Start, Save).
    /// </summary>
    public class OrionMeRFAdvancedEndpointDetailsDialog : BaseForm, IOrionMeRFAdvancedEndpointDetailsDialog
    {
        /// <summary>
        /// Each key is used both by the button that raises it, through CreateButton, and by the
        /// event accessor of the same name.
        /// </summary>
        private const string getExtendedStatusEventKey = "OrionMeRFAdvancedEndpointDetailsDialog.GetExtendedStatus";
        private const string getVersionEventKey = "OrionMeRFAdvancedEndpointDetailsDialog.GetVersion";
        private const string getLocationEventKey = "OrionMeRFAdvancedEndpointDetailsDialog.GetLocation";
        private const string getFlowRateStudyEventKey = "OrionMeRFAdvancedEndpointDetailsDialog.GetFlowRateStudy";
        private const string startFlowRateStudyEventKey = "OrionMeRFAdvancedEndpointDetailsDialog.StartFlowRateStudy";
        private const string saveFlowRateStudyEventKey = "OrionMeRFAdvancedEndpointDetailsDialog.SaveFlowRateStudy";

        private BindingSource bsDataContext;
        private BindingRefresher refresher;
        /// <summary>
        /// Target of Attach; kept as a field because it is the only control referenced after
        /// construction.
        /// </summary>
        private Panel statusHost;

        public OrionMeRFAdvancedEndpointDetailsDialog()
        {
            bsDataContext = new BindingSource();
            // Typing the source lets bindings be created before a view model is assigned.
            bsDataContext.DataSource = typeof(OrionMeRFAdvancedEndpointDetailsViewModel);
            refresher = new BindingRefresher(this, bsDataContext);

            Text = "RF Endpoint Details";
            ClientSize = new Size(860, 460);
            StartPosition = FormStartPosition.CenterParent;

            var lblSerial = AddLabel(string.Empty, new Point(12, 12), 300);
            lblSerial.Name = "lblSerialNumber";
            var serialBinding = new Binding("Text", bsDataContext, "SerialNumber", true, DataSourceUpdateMode.Never);
            // Format runs each time the value is pushed to the label, so a serial of 12345 shows
            // as "S/N 12345".
            serialBinding.Format += (sender, e) => e.Value = "S/N " + e.Value;
            lblSerial.DataBindings.Add(serialBinding);

            var btnStatus = AddButton("btnGetStatus", "Get Status", new Point(12, 40), getExtendedStatusEventKey);
            var lblMessage = AddLabel("Reading status over the radio...", new Point(140, 48), 260);
            // The hint label shows only while MessageVisible is true, apart from the buttons'
            // ActionEnabled.
            lblMessage.DataBindings.Add(new Binding("Visible", bsDataContext, "MessageVisible", true, DataSourceUpdateMode.Never));

            var btnVersion = AddButton("btnGetVersion", "Get Version", new Point(12, 84), getVersionEventKey);
            // Button and label share FirmwareVersionVisible, so they appear and hide together.
            btnVersion.DataBindings.Add(new Binding("Visible", bsDataContext, "FirmwareVersionVisible", true, DataSourceUpdateMode.Never));
            var lblVersion = AddLabel(string.Empty, new Point(140, 92), 200);
            lblVersion.Name = "lblVersion";
            lblVersion.DataBindings.Add(new Binding("Text", bsDataContext, "Version", true, DataSourceUpdateMode.Never));
            lblVersion.DataBindings.Add(new Binding("Visible", bsDataContext, "FirmwareVersionVisible", true, DataSourceUpdateMode.Never));

            var btnLocation = AddButton("btnGetLocation", "Get GPS", new Point(12, 128), getLocationEventKey);
            btnLocation.DataBindings.Add(new Binding("Visible", bsDataContext, "GPSLocationVisible", true, DataSourceUpdateMode.Never));
            var lblLatitude = AddLabel(string.Empty, new Point(140, 128), 260);
            lblLatitude.Name = "lblLatitude";
            var latitudeBinding = new Binding("Text", bsDataContext, "GpsLattitude", true, DataSourceUpdateMode.Never);
            latitudeBinding.Format += (sender, e) => e.Value = "Latitude: " + e.Value;
            lblLatitude.DataBindings.Add(latitudeBinding);
            // The coordinate labels follow TextVisible, a different flag from the Get GPS button's
            // GPSLocationVisible, so the button can show without coordinates.
            lblLatitude.DataBindings.Add(new Binding("Visible", bsDataContext, "TextVisible", true, DataSourceUpdateMode.Never));
            var lblLongitude = AddLabel(string.Empty, new Point(140, 148), 260);
            lblLongitude.Name = "lblLongitude";
            var longitudeBinding = new Binding("Text", bsDataContext, "GpsLongitude", true, DataSourceUpdateMode.Never);
            longitudeBinding.Format += (sender, e) => e.Value = "Longitude: " + e.Value;
            lblLongitude.DataBindings.Add(longitudeBinding);
            lblLongitude.DataBindings.Add(new Binding("Visible", bsDataContext, "TextVisible", true, DataSourceUpdateMode.Never));

            var grpFlow = new GroupBox();
            grpFlow.Text = "Flow Rate Study";
            grpFlow.Location = new Point(12, 180);
            grpFlow.Size = new Size(400, 230);
            // The group and its controls are parented before their bindings are added: under Mono
            // a binding added inside a group not yet on the form never follows the data source.
            Controls.Add(grpFlow);
            grpFlow.DataBindings.Add(new Binding("Visible", bsDataContext, "FlowRateStudyVisible", true, DataSourceUpdateMode.Never));
            // CreateButton, not AddButton, because these buttons belong to the group rather than
            // the form.
            var btnGetFlow = CreateButton("btnGetFlowRateStudy", "Get Results", new Point(10, 24), getFlowRateStudyEventKey);
            var btnStartFlow = CreateButton("btnStartFlowRateStudy", "Start Study", new Point(140, 24), startFlowRateStudyEventKey);
            var btnSaveFlow = CreateButton("btnSaveFlowRateStudy", "Save", new Point(270, 24), saveFlowRateStudyEventKey);
            grpFlow.Controls.Add(btnGetFlow);
            grpFlow.Controls.Add(btnStartFlow);
            grpFlow.Controls.Add(btnSaveFlow);
            // Save is bound only to SaveFlowRateStudyEnabled and is left out of the ActionEnabled
            // loop below.
            btnSaveFlow.DataBindings.Add(new Binding("Enabled", bsDataContext, "SaveFlowRateStudyEnabled", true, DataSourceUpdateMode.Never));
            var lblFlow = new Label();
            lblFlow.Name = "lblFlowRateStudy";
            lblFlow.Location = new Point(10, 66);
            lblFlow.Size = new Size(380, 150);
            grpFlow.Controls.Add(lblFlow);
            var flowBinding = new Binding("Text", bsDataContext, "FirstFlowStudyResult", true, DataSourceUpdateMode.Never);
            // Any value that is not a FlowRateResults, null included, formats as an empty string
            // through FormatFlowRateResults.
            flowBinding.Format += (sender, e) => e.Value = FormatFlowRateResults(e.Value as FlowRateResults);
            lblFlow.DataBindings.Add(flowBinding);
            lblFlow.DataBindings.Add(new Binding("Visible", bsDataContext, "FlowRateVisible", true, DataSourceUpdateMode.Never));

            // Five buttons share ActionEnabled; Save and Close are not bound to it.
            foreach (var button in new[] { btnStatus, btnVersion, btnLocation, btnGetFlow, btnStartFlow })
            {
                button.DataBindings.Add(new Binding("Enabled", bsDataContext, "ActionEnabled", true, DataSourceUpdateMode.Never));
            }

            var grpStatus = new GroupBox();
            grpStatus.Text = "Status";
            grpStatus.Location = new Point(420, 8);
            grpStatus.Size = new Size(430, 400);
            // A Panel docked to fill the group's client area, which Attach uses as the parent for
            // status panels.
            statusHost = new Panel();
            statusHost.Name = "statusHost";
            statusHost.Dock = DockStyle.Fill;
            grpStatus.Controls.Add(statusHost);
            Controls.Add(grpStatus);

            var btnClose = new Button();
            btnClose.Name = "btnClose";
            btnClose.Text = "Close";
            btnClose.Location = new Point(750, 420);
            btnClose.Size = new Size(100, 30);
            // With DialogResult Cancel and CancelButton set, both the Close button and Esc end
            // ShowDialog with DialogResult.Cancel.
            btnClose.DialogResult = DialogResult.Cancel;
            Controls.Add(btnClose);
            CancelButton = btnClose;
        }

        public object DataContext
        {
            // The value is not type-checked here; it goes to the refresher as given.
            set { InvokeIfRequired(() => refresher.SetDataSource(value)); }
        }

        public event EventHandler GetExtendedStatus
        {
            // Stored in the Events list by key; the Get Status button raises the same key.
            add { Events.AddHandler(getExtendedStatusEventKey, value); }
            remove { Events.RemoveHandler(getExtendedStatusEventKey, value); }
        }

        public event EventHandler GetVersion
        {
            add { Events.AddHandler(getVersionEventKey, value); }
            remove { Events.RemoveHandler(getVersionEventKey, value); }
        }

        public event EventHandler GetLocation
        {
            add { Events.AddHandler(getLocationEventKey, value); }
            remove { Events.RemoveHandler(getLocationEventKey, value); }
        }

        public event EventHandler GetFlowRateStudy
        {
            add { Events.AddHandler(getFlowRateStudyEventKey, value); }
            remove { Events.RemoveHandler(getFlowRateStudyEventKey, value); }
        }

        public event EventHandler StartFlowRateStudy
        {
            add { Events.AddHandler(startFlowRateStudyEventKey, value); }
            remove { Events.RemoveHandler(startFlowRateStudyEventKey, value); }
        }

        public event EventHandler SaveFlowRateStudy
        {
            add { Events.AddHandler(saveFlowRateStudyEventKey, value); }
            remove { Events.RemoveHandler(saveFlowRateStudyEventKey, value); }
        }

        /// <summary>
        /// Status panels attach inside the status group.
        /// </summary>
        public override void Attach(IChildView child)
        {
            // Gives the child statusHost's control collection, so status panels sit in the Status
            // group; the base Attach is not called.
            InvokeIfRequired(() => child.Add(statusHost.Controls));
        }

        public void Display()
        {
            // Blocks the caller until the dialog closes; with no owner passed, ShowDialog uses the
            // active window as owner, and CenterParent centres on it.
            ShowDialog();
        }

        private static string FormatFlowRateResults(FlowRateResults results)
        {
            if (results == null)
            {
                return string.Empty;
            }

            // Five lines split by carriage return and line feed: 12 intervals, minimum 0, maximum
            // 5 and total 30 give "Intervals: 12" on line two and "Total: 30" on line five, within
            // the label's 150-pixel height.
            return string.Format(
                "Start: {0}\r\nIntervals: {1}\r\nMinimum: {2}\r\nMaximum: {3}\r\nTotal: {4}",
                results.StartTime,
                results.Intervals,
                results.MinimumRead,
                results.MaximumRead,
                results.TotalRead);
        }

        private Label AddLabel(string text, Point location, int width)
        {
            var label = new Label();
            label.Text = text;
            label.Location = location;
            // Every label gets a fixed height of 18 pixels, enough for one line; only the width
            // varies.
            label.Size = new Size(width, 18);
            Controls.Add(label);
            return label;
        }

        private Button AddButton(string name, string text, Point location, string eventKey)
        {
            // Same as CreateButton, plus placing the button directly on the form.
            var button = CreateButton(name, text, location, eventKey);
            Controls.Add(button);
            return button;
        }

        private Button CreateButton(string name, string text, Point location, string eventKey)
        {
            var button = new Button();
            button.Name = name;
            button.Text = text;
            button.Location = location;
            button.Size = new Size(120, 30);
            button.UseVisualStyleBackColor = true;
            // Each button captures its own key, so a click raises only the event stored under it.
            button.Click += (sender, e) => Events.CallThreadedEvent(eventKey, this, e);
            return button;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the binding source is disposed here; the child controls are disposed by
                // base.Dispose.
                bsDataContext.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
