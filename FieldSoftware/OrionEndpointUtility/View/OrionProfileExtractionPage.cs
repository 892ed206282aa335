/*
 * Builds the Profile Extraction page in code and binds its controls by property name to a
 * BindingSource typed to OrionProfileExtractionPageViewModel. The presenter hands in the real
 * model through DataContext, where BindingRefresher receives it. Every user action is stored in
 * the control's Events list under a string key and raised from there; Cancel and mode changes go
 * through CallEvent, the rest through CallThreadedEvent. Data comes back through ShowGraph and
 * ShowSavedFiles, and each of these wraps its work in InvokeIfRequired. The progress bar is not
 * bound: it is updated by hand from the model's PropertyChanged, and GraphUnit and
 * SerialNumberText are read back through a blocking Invoke.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View.Controls;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The Profile Extraction page: mode, serial number and days on the left with Extract,
    /// Cancel, Save and Clear, the endpoint's profile details and flags below them, and the
    /// consumption chart with its date navigator and the saved files on the right.
    /// </summary>
    public class OrionProfileExtractionPage : BaseUserControl, IOrionProfileExtractionPage
    {
        /// <summary>
        /// Each event has its own key, and the same constant must be used to add, remove and raise
        /// it; two events sharing a key would share their handlers.
        /// </summary>
        private const string modeChangedEventKey = "OrionProfileExtractionPage.ModeChanged";
        private const string extractEventKey = "OrionProfileExtractionPage.Extract";
        private const string cancelEventKey = "OrionProfileExtractionPage.Cancel";
        private const string saveEventKey = "OrionProfileExtractionPage.Save";
        private const string clearDataEventKey = "OrionProfileExtractionPage.ClearData";
        private const string selectedDateChangedEventKey = "OrionProfileExtractionPage.SelectedDateChanged";
        private const string selectedPeriodChangedEventKey = "OrionProfileExtractionPage.SelectedPeriodChanged";
        private const string graphUnitChangedEventKey = "OrionProfileExtractionPage.GraphUnitChanged";

        /// <summary>
        /// Holds the bindings for the whole page; the model behind it is swapped through
        /// DataContext rather than by rebinding each control.
        /// </summary>
        private BindingSource bsDataContext;
        private BindingRefresher refresher;
        /// <summary>
        /// The current model, kept only so its PropertyChanged subscription can be removed when the
        /// model is replaced or the page is disposed.
        /// </summary>
        private INotifyPropertyChanged dataContext;

        private RadioButton rbCeIR;
        private RadioButton rbMeIR;
        private RadioButton rbMeRF;
        private TextBox txtSerialNumber;
        private NumericUpDown nudDays;
        private Button btnExtract;
        private Button btnCancel;
        private Button btnSave;
        private Button btnClear;
        private ProgressBar progressBar;
        private Label lblProgress;
        private GroupBox grpDetails;
        private DateNavigator navigator;
        private ComboBox cmbUnit;
        private Chart chart;
        private ListBox lstFiles;

        public OrionProfileExtractionPage()
        {
            bsDataContext = new BindingSource();
            // A Type as DataSource gives the binding source the view model's property list before
            // any model exists, so the bindings below can be created by name now.
            bsDataContext.DataSource = typeof(OrionProfileExtractionPageViewModel);
            refresher = new BindingRefresher(this, bsDataContext);

            var grpMode = new GroupBox();
            grpMode.Text = "Mode";
            grpMode.Location = new Point(8, 4);
            grpMode.Size = new Size(330, 48);
            // The three mode buttons sit 105 px apart in one row of the Mode group, at x = 10, 115
            // and 220, each 100 px wide.
            rbCeIR = CreateModeButton(grpMode, "btnModeCeIR", "CE IR", 10, ProfileExtractionMode.OrionCEIR);
            rbMeIR = CreateModeButton(grpMode, "btnModeMeIR", "ME IR", 115, ProfileExtractionMode.OrionMEIR);
            rbMeRF = CreateModeButton(grpMode, "btnModeMeRF", "ME RF", 220, ProfileExtractionMode.OrionMERF);
            // Checking CE IR fires CheckedChanged and so ModeChanged during construction, before
            // any subscriber can have been attached.
            rbCeIR.Checked = true;

            AddLabel(this, "Serial Number", 8, 62, 100);
            txtSerialNumber = new TextBox();
            txtSerialNumber.Name = "txtSerialNumber";
            txtSerialNumber.Location = new Point(110, 59);
            txtSerialNumber.Size = new Size(120, 23);
            // What is typed goes to the model, so page updates keep it in the box; text that is no
            // serial number gives none (Mono's binding would throw on it).
            var serialNumberBinding = new Binding("Text", bsDataContext, "SerialNumber", true, DataSourceUpdateMode.OnPropertyChanged);
            // Worked cases: "123" becomes 123u, while "abc", "" and "4294967296" (too big for
            // uint) all become null rather than raising an error.
            serialNumberBinding.Parse += (sender, e) =>
            {
                uint value;
                e.Value = uint.TryParse((string)e.Value, out value) ? (object)value : null;
            };
            txtSerialNumber.DataBindings.Add(serialNumberBinding);
            // ReadOnly only flows from model to box (Never), so the model alone decides when the
            // serial number can be edited.
            txtSerialNumber.DataBindings.Add(new Binding("ReadOnly", bsDataContext, "SerialNumberReadOnly", true, DataSourceUpdateMode.Never));

            AddLabel(this, "Days (0 = all)", 8, 92, 100);
            nudDays = new NumericUpDown();
            nudDays.Name = "nudDays";
            nudDays.Location = new Point(110, 89);
            nudDays.Size = new Size(70, 23);
            nudDays.Minimum = 0;
            // The range 0..999 keeps the value within what the box allows; the label states that 0
            // asks for all days.
            nudDays.Maximum = 999;
            nudDays.DataBindings.Add(new Binding("Value", bsDataContext, "Days", true, DataSourceUpdateMode.OnPropertyChanged));

            // Extract, Save and Clear are enabled together by ActionsEnabled; Cancel is shown
            // instead by ProgressVisible and is never disabled.
            btnExtract = CreateButton("btnExtract", Resources.Extract_Profile_Data, 8, 122, 160, extractEventKey, true);
            btnExtract.DataBindings.Add(new Binding("Enabled", bsDataContext, "ActionsEnabled", true, DataSourceUpdateMode.Never));
            // Cancel is the only button built with threaded set to false.
            btnCancel = CreateButton("btnCancel", Resources.Cancel, 176, 122, 80, cancelEventKey, false);
            btnCancel.DataBindings.Add(new Binding("Visible", bsDataContext, "ProgressVisible", true, DataSourceUpdateMode.Never));
            btnSave = CreateButton("btnSave", "Save", 8, 158, 80, saveEventKey, true);
            btnSave.DataBindings.Add(new Binding("Enabled", bsDataContext, "ActionsEnabled", true, DataSourceUpdateMode.Never));
            // Save is shown only with the graph, so it appears once there is profile data to save.
            btnSave.DataBindings.Add(new Binding("Visible", bsDataContext, "GraphVisible", true, DataSourceUpdateMode.Never));
            btnClear = CreateButton("btnClear", "Clear Data", 96, 158, 100, clearDataEventKey, true);
            btnClear.DataBindings.Add(new Binding("Enabled", bsDataContext, "ActionsEnabled", true, DataSourceUpdateMode.Never));
            btnClear.DataBindings.Add(new Binding("Visible", bsDataContext, "ClearDataVisible", true, DataSourceUpdateMode.Never));

            progressBar = new ProgressBar();
            progressBar.Location = new Point(8, 196);
            progressBar.Size = new Size(330, 18);
            // Only Visible is bound here; Maximum, Value and the label text are set in
            // OnDataContextPropertyChanged.
            progressBar.DataBindings.Add(new Binding("Visible", bsDataContext, "ProgressVisible", true, DataSourceUpdateMode.Never));
            lblProgress = AddLabel(this, string.Empty, 8, 216, 330);
            lblProgress.Name = "lblProgress";

            grpDetails = new GroupBox();
            grpDetails.Text = "Profile";
            grpDetails.Location = new Point(8, 240);
            grpDetails.Size = new Size(330, 300);
            grpDetails.DataBindings.Add(new Binding("Visible", bsDataContext, "DetailsVisible", true, DataSourceUpdateMode.Never));
            // Detail rows start 20 px into the group and are 22 px apart, so the seven rows sit at
            // 20 through 152 and leave top at 174 for the flags.
            var top = 20;
            foreach (var field in new[] {
                new[] { "Endpoint Type", "EndpointType" }, new[] { "Interval (minutes)", "Interval" },
                new[] { "Unit", "SelectedUnit" }, new[] { "Read Resolution", "ReadResolution" },
                new[] { "Readings", "Quantity" }, new[] { "Oldest Reading", "OldestReading" },
                new[] { "Newest Reading", "NewestReading" } })
            {
                AddLabel(grpDetails, field[0], 10, top, 130);
                var value = AddLabel(grpDetails, string.Empty, 140, top, 180);
                // Each value label is named "lbl" plus its property, for example "lblInterval",
                // and shows that property as text through a one-way binding.
                value.Name = "lbl" + field[1];
                value.DataBindings.Add(new Binding("Text", bsDataContext, field[1], true, DataSourceUpdateMode.Never));
                top += 22;
            }
            var left = 10;
            // Flags go three to a row: boxes at left 10, 115 and 220, then left reaches 325 > 300
            // and wraps to 10 with top + 24. The five flags land at top 174 (three) and 198 (two).
            foreach (var flag in new[] {
                new[] { Resources.Leak, "Leak" }, new[] { Resources.Tamper, "Tamper" }, new[] { Resources.Reverse_Flow, "ReverseFlow" },
                new[] { Resources.Programmed, "Programmed" }, new[] { Resources.Device_Error, "DeviceError" } })
            {
                var box = new CheckBox();
                box.Name = "chk" + flag[1];
                box.Text = flag[0];
                // AutoCheck off means a click does not toggle the box; only the bound model
                // property sets Checked.
                box.AutoCheck = false;
                box.Location = new Point(left, top + (left > 200 ? 0 : 0));
                box.Size = new Size(105, 22);
                box.DataBindings.Add(new Binding("Checked", bsDataContext, flag[1], true, DataSourceUpdateMode.Never));
                grpDetails.Controls.Add(box);
                left += 105;
                if (left > 300)
                {
                    left = 10;
                    top += 24;
                }
            }

            navigator = new DateNavigator();
            navigator.Name = "dateNavigator";
            navigator.Location = new Point(350, 8);
            navigator.SelectedTimePeriod = "hour";
            // Date and period changes are raised as threaded events with the navigator's own event
            // args passed on.
            navigator.SelectedDateTimeChanged += (sender, e) => Events.CallThreadedEvent(selectedDateChangedEventKey, this, e);
            navigator.SelectedTimePeriodChanged += (sender, e) => Events.CallThreadedEvent(selectedPeriodChangedEventKey, this, e);
            navigator.DataBindings.Add(new Binding("Visible", bsDataContext, "GraphVisible", true, DataSourceUpdateMode.Never));

            cmbUnit = new ComboBox();
            cmbUnit.Name = "cmbUnit";
            cmbUnit.DropDownStyle = ComboBoxStyle.DropDownList;
            // These strings are what GraphUnit returns to the presenter, so they must stay in step
            // with the unit names the presenter expects.
            cmbUnit.Items.AddRange(new object[] { "Gallons", "CubicFeet", "CCubicFeet", "CubicMeter" });
            // The first unit is selected before SelectedIndexChanged is hooked up, so this initial
            // choice raises no GraphUnitChanged.
            cmbUnit.SelectedIndex = 0;
            cmbUnit.Location = new Point(790, 16);
            cmbUnit.Size = new Size(110, 23);
            cmbUnit.SelectedIndexChanged += (sender, e) => Events.CallThreadedEvent(graphUnitChangedEventKey, this, e);
            cmbUnit.DataBindings.Add(new Binding("Visible", bsDataContext, "GraphVisible", true, DataSourceUpdateMode.Never));

            chart = new Chart();
            chart.Name = "chartConsumption";
            chart.Location = new Point(350, 56);
            chart.Size = new Size(600, 330);
            chart.ChartAreas.Add(new ChartArea("Consumption"));
            var series = new Series("Consumption");
            series.ChartType = SeriesChartType.Column;
            // Each item in the data set by ShowGraph must expose CDateTime for the X axis and
            // Consumption for the column height.
            series.XValueMember = "CDateTime";
            series.YValueMembers = "Consumption";
            chart.Series.Add(series);
            // An empty title is added now so ShowGraph can always write to Titles[0].
            chart.Titles.Add(new Title(string.Empty));
            chart.DataBindings.Add(new Binding("Visible", bsDataContext, "GraphVisible", true, DataSourceUpdateMode.Never));

            // AddLabel has already placed this caption on the page, so it is absent from the
            // Controls.Add list below.
            var lblFiles = AddLabel(this, "Saved files", 350, 392, 200);
            lstFiles = new ListBox();
            lstFiles.Name = "lstFiles";
            lstFiles.Location = new Point(350, 412);
            lstFiles.Size = new Size(600, 120);

            // Labels made with AddLabel were added to their parent when created; every other
            // control is added here.
            Controls.Add(grpMode);
            Controls.Add(txtSerialNumber);
            Controls.Add(nudDays);
            Controls.Add(btnExtract);
            Controls.Add(btnCancel);
            Controls.Add(btnSave);
            Controls.Add(btnClear);
            Controls.Add(progressBar);
            Controls.Add(grpDetails);
            Controls.Add(navigator);
            Controls.Add(cmbUnit);
            Controls.Add(chart);
            Controls.Add(lstFiles);
        }

        /// <summary>
        /// Builds one radio button in the Mode group and makes it raise ModeChanged carrying the
        /// mode it stands for.
        /// </summary>
        private RadioButton CreateModeButton(GroupBox group, string name, string text, int left, ProfileExtractionMode mode)
        {
            var button = new RadioButton();
            button.Name = name;
            button.Text = text;
            button.Location = new Point(left, 18);
            button.Size = new Size(100, 22);
            button.CheckedChanged += (sender, e) =>
            {
                // Switching modes fires CheckedChanged on both the old and the new button; only
                // the newly checked one raises ModeChanged, so one switch gives one event.
                if (button.Checked)
                {
                    // CallEvent is used here rather than the threaded form, in the same way as
                    // Cancel.
                    Events.CallEvent(modeChangedEventKey, this, new EventArgs<ProfileExtractionMode>(mode));
                }
            };
            group.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Makes a 30 px high button at the given place. A click raises the event stored under
        /// eventKey, through CallThreadedEvent when threaded is true and through CallEvent
        /// otherwise.
        /// </summary>
        private Button CreateButton(string name, string text, int left, int top, int width, string eventKey, bool threaded)
        {
            var button = new Button();
            button.Name = name;
            button.Text = text;
            button.Location = new Point(left, top);
            button.Size = new Size(width, 30);
            button.UseVisualStyleBackColor = true;
            if (threaded)
            {
                button.Click += (sender, e) => Events.CallThreadedEvent(eventKey, this, e);
            }
            else
            {
                // Cancel runs at once on the UI thread: it only raises the flag the extraction reads.
                button.Click += (sender, e) => Events.CallEvent(eventKey, this, e);
            }
            return button;
        }

        /// <summary>
        /// Creates a 20 px high label, adds it to parent at once and returns it, so callers can
        /// name or bind it afterwards.
        /// </summary>
        private static Label AddLabel(Control parent, string text, int left, int top, int width)
        {
            var label = new Label();
            label.Text = text;
            label.Location = new Point(left, top);
            label.Size = new Size(width, 20);
            parent.Controls.Add(label);
            return label;
        }

        public object DataContext
        {
            // The whole swap runs through InvokeIfRequired, so subscribing and SetDataSource
            // happen on the UI thread whatever thread the presenter sets it from.
            set
            {
                InvokeIfRequired(() =>
                {
                    // The old model is unhooked first, so a replaced model no longer moves this
                    // page's progress bar.
                    if (dataContext != null)
                    {
                        dataContext.PropertyChanged -= OnDataContextPropertyChanged;
                    }
                    // A value that does not implement INotifyPropertyChanged, or null, leaves no
                    // subscription; the refresher still gets the value as given.
                    dataContext = value as INotifyPropertyChanged;
                    if (dataContext != null)
                    {
                        dataContext.PropertyChanged += OnDataContextPropertyChanged;
                    }
                    refresher.SetDataSource(value);
                });
            }
        }

        /// <summary>
        /// The progress bar follows the model by hand: a bound Value above a not yet bound Maximum
        /// would throw.
        /// </summary>
        private void OnDataContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Runs on every property change of the model, not only progress ones; senders of any
            // other type are ignored.
            var model = sender as OrionProfileExtractionPageViewModel;
            if (model == null)
            {
                return;
            }
            InvokeIfRequired(() =>
            {
                // Maximum is set before Value and never below 1. With MaxProgress 0 the maximum is
                // 1. With Maximum 3 and Progress 5 the value is held at 3, and a negative Progress
                // gives 0.
                progressBar.Maximum = Math.Max(1, model.MaxProgress);
                progressBar.Value = Math.Max(0, Math.Min(progressBar.Maximum, model.Progress));
                // While progress is shown, the label reads the model's text followed by progress
                // over maximum, for example "<text> 3/10". Otherwise it is cleared.
                lblProgress.Text = model.ProgressVisible
                    ? string.Format("{0} {1}/{2}", model.ProgressText, model.Progress, model.MaxProgress)
                    : string.Empty;
            });
        }

        public string SerialNumberText
        {
            // Returns the raw text in the box, not the parsed value the model holds, so the caller
            // sees even text that did not parse.
            get { return ReadOnUIThread(() => txtSerialNumber.Text); }
        }

        public string GraphUnit
        {
            // Returns null when nothing is selected.
            get { return ReadOnUIThread(() => cmbUnit.SelectedItem as string); }
        }

        /// <summary>
        /// The presenter reads these from its worker thread; InvokeIfRequired only queues the
        /// action there (BeginInvoke), so the value is read with a waiting Invoke.
        /// </summary>
        private string ReadOnUIThread(Func<string> read)
        {
            // Invoke returns object, hence the cast back to string; when already on the UI thread
            // the delegate is called directly.
            return InvokeRequired ? (string)Invoke(read) : read();
        }

        /// <summary>
        /// Sets the titles, binds the graph data, and then moves the navigator to the graph's
        /// selected date. The previous and next arrows are both enabled or both disabled by
        /// NavigateEnable.
        /// </summary>
        public void ShowGraph(ProfileDataGraph graph, string period)
        {
            InvokeIfRequired(() =>
            {
                chart.Titles[0].Text = graph.Title;
                chart.ChartAreas[0].AxisX.Title = graph.XAxisLabel;
                chart.ChartAreas[0].AxisY.Title = graph.YAxisLabel;
                // DataBind must follow setting DataSource for the chart to read the new points
                // into the series.
                chart.DataSource = graph.GraphData;
                chart.DataBind();
                navigator.ChangedDateTime = graph.CurrentlySelected;
                navigator.PrevNavEnable = graph.NavigateEnable;
                navigator.NextNavEnable = graph.NavigateEnable;
            });
        }

        /// <summary>
        /// Clears the list first, so each call replaces the shown files rather than appending to
        /// them.
        /// </summary>
        public void ShowSavedFiles(FileTreeViewModel files)
        {
            InvokeIfRequired(() =>
            {
                lstFiles.Items.Clear();
                foreach (var file in files.Files)
                {
                    // Each line shows the entry's value, three spaces, then the name of its key.
                    lstFiles.Items.Add(string.Format("{0}   {1}", file.Value, file.Key.Name));
                }
            });
        }

        /// <summary>
        /// Subscribers to this event are called through CallEvent from the mode button's
        /// CheckedChanged.
        /// </summary>
        public event EventHandler<EventArgs<ProfileExtractionMode>> ModeChanged
        {
            add { Events.AddHandler(modeChangedEventKey, value); }
            remove { Events.RemoveHandler(modeChangedEventKey, value); }
        }

        public event EventHandler Extract
        {
            add { Events.AddHandler(extractEventKey, value); }
            remove { Events.RemoveHandler(extractEventKey, value); }
        }

        public event EventHandler Cancel
        {
            add { Events.AddHandler(cancelEventKey, value); }
            remove { Events.RemoveHandler(cancelEventKey, value); }
        }

        public event EventHandler Save
        {
            add { Events.AddHandler(saveEventKey, value); }
            remove { Events.RemoveHandler(saveEventKey, value); }
        }

        public event EventHandler ClearData
        {
            add { Events.AddHandler(clearDataEventKey, value); }
            remove { Events.RemoveHandler(clearDataEventKey, value); }
        }

        public event EventHandler<EventArgs<DateTime>> SelectedDateChanged
        {
            add { Events.AddHandler(selectedDateChangedEventKey, value); }
            remove { Events.RemoveHandler(selectedDateChangedEventKey, value); }
        }

        public event EventHandler<EventArgs<string>> SelectedPeriodChanged
        {
            add { Events.AddHandler(selectedPeriodChangedEventKey, value); }
            remove { Events.RemoveHandler(selectedPeriodChangedEventKey, value); }
        }

        public event EventHandler GraphUnitChanged
        {
            add { Events.AddHandler(graphUnitChangedEventKey, value); }
            remove { Events.RemoveHandler(graphUnitChangedEventKey, value); }
        }

        /// <summary>
        /// The model is unhooked so that later changes to it do not call into this disposed
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (dataContext != null)
                {
                    dataContext.PropertyChanged -= OnDataContextPropertyChanged;
                    dataContext = null;
                }
                bsDataContext.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
