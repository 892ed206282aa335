/*
 * Builds the Quick Read page in code with two binding sources. One is typed to
 * OrionQuickReadTabPageViewModel for the buttons, check box and counters; a
 * SynchronizedBindingSource feeds the readings grid. The presenter sets the model through
 * DataContext and the row list through ReadingsDataSource, and both setters go through
 * InvokeIfRequired. Each button click is raised as a threaded event stored under its string key in
 * Events. Grid selection changes are raised with CallEvent and carry the selected row's bound
 * item.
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
    /// The Quick Read page: receiver buttons (green while packets arrive, red after 30 s without),
    /// unique/all choice, counts and elapsed seconds, Clear, Save, Details, and the readings grid.
    /// </summary>
    public class OrionQuickReadTabPage : BaseUserControl, IOrionQuickReadTabPage
    {
        /// <summary>
        /// Each event has its own key, and the same constant must be used to add, remove and raise
        /// it.
        /// </summary>
        private const string clearGridEventKey = "OrionQuickReadTabPage.ClearGrid";
        private const string detailsEventKey = "OrionQuickReadTabPage.Details";
        private const string saveEventKey = "OrionQuickReadTabPage.Save";
        private const string toggleOrionMeEventKey = "OrionQuickReadTabPage.ToggleOrionMe";
        private const string toggleOrionCeEventKey = "OrionQuickReadTabPage.ToggleOrionCe";
        private const string selectionChangedEventKey = "OrionQuickReadTabPage.SelectionChanged";

        private BindingSource bsDataContext;
        private BindingRefresher refresher;
        /// <summary>
        /// Kept apart from bsDataContext, so the readings list can be replaced without touching the
        /// bindings of the page fields.
        /// </summary>
        private SynchronizedBindingSource bsReadings;
        private Button btnOrionMe;
        private Button btnOrionCe;
        private CheckBox chkUnique;
        private Label lblTotalCount;
        private Label lblSerialNumberCountText;
        private Label lblSerialNumberCount;
        private Label lblDuration;
        private Button btnClear;
        private Button btnSave;
        private Button btnDetails;
        private DoubleBufferedDataGridView grdReadings;

        public OrionQuickReadTabPage()
        {
            bsDataContext = new BindingSource();
            bsDataContext.DataSource = typeof(OrionQuickReadTabPageViewModel);
            refresher = new BindingRefresher(this, bsDataContext);
            bsReadings = new SynchronizedBindingSource(this);
            // The layout below is for this size; the anchors keep it when the page is resized.
            Size = new Size(960, 470);

            // The receiver buttons are 120 px wide, so CE at x = 136 leaves an 8 px gap after ME
            // at x = 8. Enabled, colour and font of each button follow the model one way.
            btnOrionMe = CreateButton("btnOrionMe", "ORION ME", new Point(8, 8), toggleOrionMeEventKey);
            btnOrionMe.DataBindings.Add(new Binding("Enabled", bsDataContext, "EnableOrionMe", true, DataSourceUpdateMode.Never));
            btnOrionMe.DataBindings.Add(new Binding("BackColor", bsDataContext, "OrionMeButtonColor", true, DataSourceUpdateMode.Never));
            btnOrionMe.DataBindings.Add(new Binding("Font", bsDataContext, "OrionMeButtonFont", true, DataSourceUpdateMode.Never));

            btnOrionCe = CreateButton("btnOrionCe", "ORION CE", new Point(136, 8), toggleOrionCeEventKey);
            btnOrionCe.DataBindings.Add(new Binding("Enabled", bsDataContext, "EnableOrionCe", true, DataSourceUpdateMode.Never));
            btnOrionCe.DataBindings.Add(new Binding("BackColor", bsDataContext, "OrionCeButtonColor", true, DataSourceUpdateMode.Never));
            btnOrionCe.DataBindings.Add(new Binding("Font", bsDataContext, "OrionCeButtonFont", true, DataSourceUpdateMode.Never));

            chkUnique = new CheckBox();
            chkUnique.Name = "chkUnique";
            chkUnique.Text = "Unique";
            chkUnique.Location = new Point(270, 14);
            chkUnique.Size = new Size(80, 22);
            // Unique is the only two-way binding on the page, pushed to the model as soon as the
            // box changes.
            chkUnique.DataBindings.Add(new Binding("Checked", bsDataContext, "Unique", true, DataSourceUpdateMode.OnPropertyChanged));
            chkUnique.DataBindings.Add(new Binding("Enabled", bsDataContext, "UniqueEnabled", true, DataSourceUpdateMode.Never));

            // Captions sit at x = 360 with their values at 485. The second row's caption text
            // comes from the model itself, through SerialNumberCountText.
            var lblTotalCaption = CreateLabel("Total Count", new Point(360, 6), 125);
            lblTotalCount = CreateLabel(string.Empty, new Point(485, 6), 55);
            lblTotalCount.Name = "lblTotalCount";
            lblTotalCount.DataBindings.Add(new Binding("Text", bsDataContext, "TotalCount", true, DataSourceUpdateMode.Never));

            lblSerialNumberCountText = CreateLabel(string.Empty, new Point(360, 26), 125);
            lblSerialNumberCountText.DataBindings.Add(new Binding("Text", bsDataContext, "SerialNumberCountText", true, DataSourceUpdateMode.Never));
            lblSerialNumberCount = CreateLabel(string.Empty, new Point(485, 26), 55);
            lblSerialNumberCount.Name = "lblSerialNumberCount";
            lblSerialNumberCount.DataBindings.Add(new Binding("Text", bsDataContext, "SerialNumberCount", true, DataSourceUpdateMode.Never));

            var lblDurationCaption = CreateLabel("Elapsed (s)", new Point(540, 6), 90);
            lblDuration = CreateLabel(string.Empty, new Point(630, 6), 70);
            lblDuration.Name = "lblDuration";
            lblDuration.DataBindings.Add(new Binding("Text", bsDataContext, "Duration", true, DataSourceUpdateMode.Never));

            btnClear = CreateButton("btnClear", "Clear", new Point(710, 8), clearGridEventKey);
            btnSave = CreateButton("btnSave", "Save", new Point(790, 8), saveEventKey);
            btnSave.DataBindings.Add(new Binding("Enabled", bsDataContext, "EnableSave", true, DataSourceUpdateMode.Never));
            btnDetails = CreateButton("btnDetails", "Details", new Point(870, 8), detailsEventKey);
            btnDetails.DataBindings.Add(new Binding("Enabled", bsDataContext, "EnableDetails", true, DataSourceUpdateMode.Never));
            // Overrides the 120 px width set by CreateButton. At 74 px wide and 80 px apart (710,
            // 790, 870), the three buttons keep 6 px gaps.
            btnClear.Width = btnSave.Width = btnDetails.Width = 74;

            grdReadings = new DoubleBufferedDataGridView();
            grdReadings.Name = "grdReadings";
            grdReadings.Location = new Point(8, 52);
            grdReadings.Size = new Size(940, 400);
            // Anchored on all four sides, the grid is the part that grows and shrinks with the
            // page.
            grdReadings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom;
            // With generation off, only the six columns below appear; each DataPropertyName must
            // match a property of the list items.
            grdReadings.AutoGenerateColumns = false;
            grdReadings.ReadOnly = true;
            grdReadings.AllowUserToAddRows = false;
            grdReadings.AllowUserToDeleteRows = false;
            grdReadings.MultiSelect = false;
            grdReadings.RowHeadersVisible = false;
            grdReadings.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grdReadings.Columns.Add(CreateColumn("SerialNumber", "S/N", 100));
            grdReadings.Columns.Add(CreateColumn("Reading", "Reading", 110));
            grdReadings.Columns.Add(CreateColumn("ReadMethod", "Type", 150));
            grdReadings.Columns.Add(CreateColumn("SignalStrength", "Signal %", 80));
            grdReadings.Columns.Add(CreateColumn("Received", "Time", 160));
            grdReadings.Columns.Add(CreateColumn("StatusText", "Alarms", 320));
            // The grid stays bound to bsReadings for its whole life; only the list behind it is
            // changed, through ReadingsDataSource.
            grdReadings.DataSource = bsReadings;
            grdReadings.SelectionChanged += OnGridSelectionChanged;

            Controls.Add(btnOrionMe);
            Controls.Add(btnOrionCe);
            Controls.Add(chkUnique);
            Controls.Add(lblTotalCaption);
            Controls.Add(lblTotalCount);
            Controls.Add(lblSerialNumberCountText);
            Controls.Add(lblSerialNumberCount);
            Controls.Add(lblDurationCaption);
            Controls.Add(lblDuration);
            Controls.Add(btnClear);
            Controls.Add(btnSave);
            Controls.Add(btnDetails);
            Controls.Add(grdReadings);
        }

        public object DataContext
        {
            // Passed to BindingRefresher on the UI thread; the page keeps no reference to the
            // model itself.
            set { InvokeIfRequired(() => refresher.SetDataSource(value)); }
        }

        /// <summary>
        /// The new list is applied through InvokeIfRequired, so the presenter may set it from any
        /// thread.
        /// </summary>
        public IBindingList ReadingsDataSource
        {
            // Back to the first row first: the grid keeps the position on the new list, which the
            // shorter unique list may not have (Mono throws then).
            set { InvokeIfRequired(() => { bsReadings.Position = 0; bsReadings.DataSource = value; }); }
        }

        public event EventHandler ClearGrid
        {
            add { Events.AddHandler(clearGridEventKey, value); }
            remove { Events.RemoveHandler(clearGridEventKey, value); }
        }

        public event EventHandler Details
        {
            add { Events.AddHandler(detailsEventKey, value); }
            remove { Events.RemoveHandler(detailsEventKey, value); }
        }

        public event EventHandler Save
        {
            add { Events.AddHandler(saveEventKey, value); }
            remove { Events.RemoveHandler(saveEventKey, value); }
        }

        public event EventHandler ToggleOrionMe
        {
            add { Events.AddHandler(toggleOrionMeEventKey, value); }
            remove { Events.RemoveHandler(toggleOrionMeEventKey, value); }
        }

        public event EventHandler ToggleOrionCe
        {
            add { Events.AddHandler(toggleOrionCeEventKey, value); }
            remove { Events.RemoveHandler(toggleOrionCeEventKey, value); }
        }

        public event EventHandler<EventArgs<object>> SelectionChanged
        {
            add { Events.AddHandler(selectionChangedEventKey, value); }
            remove { Events.RemoveHandler(selectionChangedEventKey, value); }
        }

        /// <summary>
        /// The page is passed as the dialog's owner.
        /// </summary>
        public void ShowOn(string text, string caption)
        {
            TextDialog.ShowOn(this, text, caption);
        }

        private void OnGridSelectionChanged(object sender, EventArgs e)
        {
            // CurrentRow is null when the grid has no rows, and the event then carries a null
            // item, so handlers must accept null.
            var row = grdReadings.CurrentRow;
            object item = row != null ? row.DataBoundItem : null;
            // On this thread, in order: the grid changes its row several times while its list is
            // swapped, and the presenter's handler is not safe to run for two rows at once.
            Events.CallEvent(selectionChangedEventKey, this, new EventArgs<object>(item));
        }

        /// <summary>
        /// Every button on this page is 120 by 34 px and raises its event through
        /// CallThreadedEvent; there is no synchronous option here.
        /// </summary>
        private Button CreateButton(string name, string text, Point location, string eventKey)
        {
            var button = new Button();
            button.Name = name;
            button.Text = text;
            button.Location = location;
            button.Size = new Size(120, 34);
            button.UseVisualStyleBackColor = true;
            button.Click += (sender, e) => Events.CallThreadedEvent(eventKey, this, e);
            return button;
        }

        /// <summary>
        /// Unlike the profile page's AddLabel, this does not add the label to any parent; the
        /// constructor adds each one to Controls.
        /// </summary>
        private static Label CreateLabel(string text, Point location, int width)
        {
            var label = new Label();
            label.Text = text;
            label.Location = location;
            label.Size = new Size(width, 18);
            return label;
        }

        /// <summary>
        /// Columns are named "col" plus the bound property, for example "colSignalStrength".
        /// </summary>
        private static DataGridViewTextBoxColumn CreateColumn(string property, string header, int width)
        {
            var column = new DataGridViewTextBoxColumn();
            column.DataPropertyName = property;
            column.Name = "col" + property;
            column.HeaderText = header;
            column.Width = width;
            return column;
        }

        /// <summary>
        /// Both binding sources are owned by this page and disposed with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                bsDataContext.Dispose();
                bsReadings.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
