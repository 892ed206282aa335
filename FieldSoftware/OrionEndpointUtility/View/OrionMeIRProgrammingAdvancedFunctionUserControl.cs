/*
 * Fills its controls by hand from OrionMeIRProgrammingAdvancedFunctionViewModel rather than
 * through bindings. SetModel moves the PropertyChanged subscription to the new model, ObserveData
 * keeps a second subscription on that model's current IRData, and both feed
 * OnModelPropertyChanged, which re-checks IRData and redraws everything through ShowModel. Each
 * button raises its event through the Events list under a constant key, and the event accessors
 * store subscribers under the same keys.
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
    /// The ME advanced functions below the IR programming details: flow-rate study (start, get,
    /// save), endpoint time (set to now, shown with its synchronization), GPS location and the
    /// Make ADE / Make ELCD switches. The controls are filled from the view model on each change
    /// of it or of its IRData; button clicks raise the events off the UI thread.
    /// </summary>
    public class OrionMeIRProgrammingAdvancedFunctionUserControl : BaseUserControl, IOrionMeIRProgrammingAdvancedFunctionUserControl
    {
        /// <summary>
        /// Each key is used both by a button's click in AddButton and by the matching event
        /// accessor, so the two must stay paired.
        /// </summary>
        private const string GetFlowRateStudyKey = "Advanced.GetFlowRateStudy";
        private const string MakeAdeKey = "Advanced.MakeAde";
        private const string MakeElcdKey = "Advanced.MakeElcd";
        private const string SaveFlowRateStudyKey = "Advanced.SaveFlowRateStudy";
        private const string SetCurrentTimeKey = "Advanced.SetCurrentTime";
        private const string SetGpsLocationKey = "Advanced.SetGpsLocation";
        private const string StartFlowRateStudyKey = "Advanced.StartFlowRateStudy";

        /// <summary>
        /// model and observedData are the two objects this control is subscribed to; each swap must
        /// unsubscribe the old one first or the control keeps receiving its changes.
        /// </summary>
        private OrionMeIRProgrammingAdvancedFunctionViewModel model;
        private OrionIRData observedData;

        private Label lblFirstStudy;
        private Label lblSecondStudy;
        private Label lblTime;
        private Label lblTimeSynchronized;
        private Label lblGps;
        private Button btnStartStudy;
        private Button btnGetStudy;
        private Button btnSaveStudy;
        private Button btnSetTime;
        private Button btnSetGps;
        private Button btnMakeAde;
        private Button btnMakeElcd;

        public OrionMeIRProgrammingAdvancedFunctionUserControl()
        {
            Name = "OrionMeIRProgrammingAdvancedFunctionUserControl";

            // Groups stack downward: tops 0, 154, 238 and 298 with heights 150, 80, 56 and 56
            // leave 4-pixel gaps and end at 354.
            var grpStudy = AddGroup("Flow Rate Study", 0, 150);
            btnStartStudy = AddButton(grpStudy, "btnStartFlowRateStudy", "Start Study", 8, StartFlowRateStudyKey);
            btnGetStudy = AddButton(grpStudy, "btnGetFlowRateStudy", "Get Study", 128, GetFlowRateStudyKey);
            btnSaveStudy = AddButton(grpStudy, "btnSaveFlowRateStudy", "Save Study", 248, SaveFlowRateStudyKey);
            // Two 40-pixel labels give each study result room for the two lines FormatStudy
            // produces.
            lblFirstStudy = AddLabel(grpStudy, 56, 40);
            lblSecondStudy = AddLabel(grpStudy, 100, 40);

            var grpTime = AddGroup("Endpoint Time", 154, 80);
            btnSetTime = AddButton(grpTime, "btnSetCurrentTime", "Set Time to Now", 8, SetCurrentTimeKey);
            lblTime = AddLabel(grpTime, 54, 20);
            lblTimeSynchronized = new Label();
            lblTimeSynchronized.Location = new Point(128, 24);
            lblTimeSynchronized.Size = new Size(320, 20);
            grpTime.Controls.Add(lblTimeSynchronized);

            var grpGps = AddGroup("GPS Location", 238, 56);
            btnSetGps = AddButton(grpGps, "btnSetGpsLocation", "Set Location", 8, SetGpsLocationKey);
            lblGps = new Label();
            lblGps.Location = new Point(128, 24);
            lblGps.Size = new Size(320, 20);
            lblGps.ForeColor = SystemColors.ControlText;
            grpGps.Controls.Add(lblGps);

            var grpType = AddGroup("Endpoint Type", 298, 56);
            btnMakeAde = AddButton(grpType, "btnMakeAde", "Make ADE", 8, MakeAdeKey);
            btnMakeElcd = AddButton(grpType, "btnMakeElcd", "Make ELCD", 128, MakeElcdKey);

            // No model is set yet, so this first pass disables every button, hides Make ADE and
            // Make ELCD and blanks all labels.
            ShowModel();
        }

        private GroupBox AddGroup(string text, int top, int height)
        {
            var group = new GroupBox();
            group.Text = text;
            group.Location = new Point(0, top);
            group.Size = new Size(470, height);
            group.ForeColor = Color.FromArgb(0, 109, 202);
            Controls.Add(group);
            return group;
        }

        private Button AddButton(GroupBox group, string name, string text, int left, string eventKey)
        {
            var button = new Button();
            button.Name = name;
            button.Text = text;
            button.Location = new Point(left, 20);
            button.Size = new Size(112, 28);
            // Resets the text colour to ControlText so the button does not inherit the group's
            // blue.
            button.ForeColor = SystemColors.ControlText;
            button.UseVisualStyleBackColor = true;
            // The key is captured per button, so each click raises only the event stored under its
            // own key.
            button.Click += (sender, e) => Events.CallThreadedEvent(eventKey, this, e);
            group.Controls.Add(button);
            return button;
        }

        private Label AddLabel(GroupBox group, int top, int height)
        {
            var label = new Label();
            label.Location = new Point(8, top);
            label.Size = new Size(455, height);
            label.ForeColor = SystemColors.ControlText;
            group.Controls.Add(label);
            return label;
        }

        public object DataContext
        {
            // A value of another type becomes null through as, which clears the model just as
            // passing null does.
            set { InvokeIfRequired(() => SetModel(value as OrionMeIRProgrammingAdvancedFunctionViewModel)); }
        }

        private void SetModel(OrionMeIRProgrammingAdvancedFunctionViewModel value)
        {
            if (model != null)
            {
                model.PropertyChanged -= OnModelPropertyChanged;
            }

            model = value;
            if (model != null)
            {
                model.PropertyChanged += OnModelPropertyChanged;
            }

            // ObserveData runs after the swap because it reads the new model's IRData.
            ObserveData();
            ShowModel();
        }

        /// <summary>
        /// Follows the model's IRData too: the time and ActionsEnabled live there.
        /// </summary>
        private void ObserveData()
        {
            // With no model the data is null, so a null model also drops the IRData subscription.
            var data = model == null ? null : model.IRData;
            // Returning on the same instance keeps the handler from being added twice to one
            // IRData.
            if (observedData == data)
            {
                return;
            }

            if (observedData != null)
            {
                observedData.PropertyChanged -= OnModelPropertyChanged;
            }

            observedData = data;
            if (observedData != null)
            {
                observedData.PropertyChanged += OnModelPropertyChanged;
            }
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both the model and its IRData feed this handler; ObserveData runs first so a newly
            // assigned IRData is subscribed before the controls are refreshed from it.
            InvokeIfRequired(() =>
            {
                // Skips the refresh once the control is disposed.
                if (!IsDisposed)
                {
                    ObserveData();
                    ShowModel();
                }
            });
        }

        private void ShowModel()
        {
            var data = model == null ? null : model.IRData;
            // Every action button except Save needs IRData present with ActionsEnabled true.
            var enabled = data != null && data.ActionsEnabled;

            btnStartStudy.Enabled = enabled;
            btnGetStudy.Enabled = enabled;
            // Save ignores ActionsEnabled and needs SaveFlowRateStudyEnabled plus a first study
            // result; a second result alone does not enable it.
            btnSaveStudy.Enabled = model != null && model.SaveFlowRateStudyEnabled && model.FirstFlowStudyResult != null;
            btnSetTime.Enabled = enabled;
            btnSetGps.Enabled = enabled;
            btnMakeAde.Enabled = enabled;
            btnMakeElcd.Enabled = enabled;
            btnMakeAde.Visible = model != null && model.MakeAdeVisible;
            btnMakeElcd.Visible = model != null && model.MakeElcdVisible;

            // Each label shows text only when its visibility flag is true and a result exists;
            // otherwise it is an empty string.
            lblFirstStudy.Text = model != null && model.FlowRateVisible ? FormatStudy("Unit 1", model.FirstFlowStudyResult) : string.Empty;
            lblSecondStudy.Text = model != null && model.SecondFlowRateVisible ? FormatStudy("Unit 2", model.SecondFlowStudyResult) : string.Empty;

            // The time is printed as stored with UTC appended as text; no conversion happens here.
            lblTime.Text = data == null ? string.Empty : string.Format("Endpoint time: {0:yyyy-MM-dd HH:mm:ss} UTC", data.Time);
            lblTimeSynchronized.Text = model == null || data == null ? string.Empty
                : (model.EndpointTimeSynchronized ? "Synchronized" : "Not synchronized");
            // With no model the colour falls to Firebrick, but the text is empty then, so nothing
            // red shows.
            lblTimeSynchronized.ForeColor = model != null && model.EndpointTimeSynchronized ? Color.DarkGreen : Color.Firebrick;

            // GPS text appears whenever a model exists, even without IRData.
            lblGps.Text = model == null ? string.Empty
                : string.Format("Latitude: {0}   Longitude: {1}", model.GpsLattitude, model.GpsLongitude);
        }

        private static string FormatStudy(string unit, FlowRateResults results)
        {
            if (results == null)
            {
                return string.Empty;
            }

            // Index 6 is Environment.NewLine, placed out of order to break the line: 12 intervals,
            // minimum 0, maximum 5 and total 30 give "Unit 1: started …, 12 intervals", then
            // "minimum 0, maximum 5, total 30" on the second line.
            return string.Format("{0}: started {1:yyyy-MM-dd HH:mm}, {2} intervals{6}minimum {3}, maximum {4}, total {5}",
                unit, results.StartTime, results.Intervals, results.MinimumRead, results.MaximumRead, results.TotalRead, Environment.NewLine);
        }

        /// <summary>
        /// Subscribers live in the Events list under the same key the Get Study button raises; the
        /// other six events follow the same pattern.
        /// </summary>
        public event EventHandler GetFlowRateStudy
        {
            add { Events.AddHandler(GetFlowRateStudyKey, value); }
            remove { Events.RemoveHandler(GetFlowRateStudyKey, value); }
        }

        public event EventHandler MakeAde
        {
            add { Events.AddHandler(MakeAdeKey, value); }
            remove { Events.RemoveHandler(MakeAdeKey, value); }
        }

        public event EventHandler MakeElcd
        {
            add { Events.AddHandler(MakeElcdKey, value); }
            remove { Events.RemoveHandler(MakeElcdKey, value); }
        }

        public event EventHandler SaveFlowRateStudy
        {
            add { Events.AddHandler(SaveFlowRateStudyKey, value); }
            remove { Events.RemoveHandler(SaveFlowRateStudyKey, value); }
        }

        public event EventHandler SetCurrentTime
        {
            add { Events.AddHandler(SetCurrentTimeKey, value); }
            remove { Events.RemoveHandler(SetCurrentTimeKey, value); }
        }

        public event EventHandler SetGpsLocation
        {
            add { Events.AddHandler(SetGpsLocationKey, value); }
            remove { Events.RemoveHandler(SetGpsLocationKey, value); }
        }

        public event EventHandler StartFlowRateStudy
        {
            add { Events.AddHandler(StartFlowRateStudyKey, value); }
            remove { Events.RemoveHandler(StartFlowRateStudyKey, value); }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (model != null)
                {
                    // Unsubscribing here keeps the view model and its IRData from holding this
                    // disposed control through their PropertyChanged lists.
                    model.PropertyChanged -= OnModelPropertyChanged;
                    model = null;
                }
                if (observedData != null)
                {
                    observedData.PropertyChanged -= OnModelPropertyChanged;
                    observedData = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
