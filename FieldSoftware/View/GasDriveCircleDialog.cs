/*
 * Runs a full-screen modal picker for gas drive circles: the list box shows whatever
 * GasDriveCircleDataSource supplies, and the user narrows it with four groups of toggle buttons
 * (type, units, dials, resolution). Each button paints itself selected, resets the other buttons
 * of its group to normal, and raises ChangeFilter with an action that, given a dictionary, stores
 * one predicate under the group's key. DataContext wires the selected circle, meter direction and
 * pressure factor bindings through one BindingSource, and must be set before the list selection
 * first changes, because the selection handler writes through a binding created there. Display
 * shows the form and reports whether the user chose Select.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.View
{
    public partial class GasDriveCircleDialog : BaseForm, IGasDriveCircleSelectionDialog
    {
        /// <summary>
        /// Key for this form's ChangeFilter handlers in the component's Events list; that list
        /// compares keys by reference, which works because a string constant is interned, so add,
        /// remove and raise all use the same object.
        /// </summary>
        private const string changeFilterKey = "GasDriveCircleDialogChangeFilter";

        /// <summary>
        /// Colours for the button that marks the active choice in a group (black with white text)
        /// and for the rest (system control colour with black text); every click handler applies
        /// these pairs to its whole group.
        /// </summary>
        private Color BackColorSelected = Color.Black;
        private Color ForeColorSelected = Color.White;
        private Color BackColorNormal = SystemColors.Control;
        private Color ForeColorNormal = Color.Black;

        /// <summary>
        /// Binds the list box's SelectedItem to the source's Selected member; it stays null until
        /// DataContext is first set, and is pushed by hand from OnDriveCirclesSelectedIndexChanged.
        /// </summary>
        private Binding selectedBinding;
        /// <summary>
        /// Set once the bindings exist, so later DataContext values only swap the BindingSource's
        /// source instead of adding the same bindings a second time.
        /// </summary>
        private bool dataBindingSetup;

        #region Constructor

        public GasDriveCircleDialog()
        {
            // Must come first: the Click subscriptions and the All calls below need the
            // designer-created buttons.
            InitializeComponent();

            //remote cover or not radio btns filtering
            btnRemote.Click += new EventHandler(btnRemote_Click);
            btnIntegral.Click += new EventHandler(btnIntegral_Click);
            btnTypeAll.Click += new EventHandler(btnTypeAll_Click);

            //units quantity btns
            btnUnitsAll.Click += new EventHandler(btnUnitsAll_Click);
            btnUnitsFeet.Click += new EventHandler(btnUnitsFeet_Click);
            btnUnitsMeters.Click += new EventHandler(btnUnitsMeters_Click);

            //dials quantity btns
            btnDials4.Click += new EventHandler(btnDials4_Click);
            btnDials5.Click += new EventHandler(btnDials5_Click);
            btnDials6.Click += new EventHandler(btnDials6_Click);
            btnDials7.Click += new EventHandler(btnDials7_Click);
            btnDials8.Click += new EventHandler(btnDials8_Click);
            btnDialsAll.Click += new EventHandler(btnDialsAll_Click);

            //resolution btns
            btnRes100.Click += new EventHandler(btnRes100_Click);
            btnRes1000.Click += new EventHandler(btnRes1000_Click);
            btnResAll.Click += new EventHandler(btnResAll_Click);

            // Start with every group on All: each call highlights that group's All button and
            // raises ChangeFilter with an accept-all predicate for its key, before any caller
            // outside the constructor can have subscribed.
            this.btnUnitsAll_Click(null, null);
            this.btnTypeAll_Click(null, null);
            this.btnDialsAll_Click(null, null);
            this.btnResAll_Click(null, null);
        }

        #endregion Constructor

        public bool MeterDirectionVisible
        {
            // Reads only the button; the setter keeps the label's visibility equal to it.
            get { return this.btnMeterDirection.Visible; }
            set
            {
                // Wrapped in InvokeIfRequired, the pattern for touching controls from a non-UI
                // thread; the button and the label are shown or hidden together.
                this.InvokeIfRequired(() =>
                {
                    this.btnMeterDirection.Visible =
                        this.lblDirection.Visible = value;
                });
            }
        }

        public object DataContext
        {
            set
            {
                // Assigned on every call; because the bindings below point at bsDataContext rather
                // than at the object itself, they follow a new source without being rebuilt.
                this.bsDataContext.DataSource = value;
                if (!dataBindingSetup)
                {
                    // ListBox raises no SelectedItemChanged event, so this binding cannot notice a
                    // new selection by itself; OnDriveCirclesSelectedIndexChanged calls WriteValue
                    // on it instead.
                    selectedBinding = new Binding("SelectedItem", this.bsDataContext, "Selected",
                            true, DataSourceUpdateMode.OnPropertyChanged);
                    this.lbDriveCircles.DataBindings.Add(selectedBinding);

                    // Binds this form's own MeterDirectionVisible property, so the source shows or
                    // hides the button and label through the setter above.
                    this.DataBindings.Add(new Binding("MeterDirectionVisible", this.bsDataContext,
                        "MeterDirectionVisible", true, DataSourceUpdateMode.OnPropertyChanged));

                    // Default update mode is enough here: a label is never edited, so only the
                    // source-to-label direction matters.
                    this.lblDirection.DataBindings.Add(new Binding( "Text", this.bsDataContext,
                        "MeterDirectionText", true));

                    // Writes PressureFactor back only when the text box validates, not on each
                    // keystroke; uses 1 in place of a DBNull source value and formats with N6, so
                    // 0.5 appears as 0.500000 (separators follow the current culture).
                    this.textBox1.DataBindings.Add(new Binding( "Text", this.bsDataContext,
                        "PressureFactor", true, DataSourceUpdateMode.OnValidation, 1f, "N6"));

                    this.dataBindingSetup = true;

                }
                
            }
        }

        public bool CanCancel
        {
            // Whether miCancel sits in the main menu is the only record of this flag.
            get { return this.mainMenu1.MenuItems.Contains(this.miCancel); }
            set
            {
                // Skipped when unchanged, so the item is never added twice or removed while
                // absent; re-adding places Cancel after Select.
                if (value != CanCancel)
                {
                    if (value)
                        this.mainMenu1.MenuItems.Add(this.miCancel);
                    else
                        this.mainMenu1.MenuItems.Remove(this.miCancel);
                }
            }
        }

        /// <summary>
        /// Write-only; assigning a list can move the selection and raise SelectedIndexChanged,
        /// which writes through selectedBinding.
        /// </summary>
        public object GasDriveCircleDataSource { set { this.lbDriveCircles.DataSource = value; } }

        /// <summary>
        /// Handlers are kept in the component's Events list under changeFilterKey rather than in a
        /// field; each raise carries an action that stores one predicate into whatever dictionary
        /// it is given.
        /// </summary>
        public event EventHandler<EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>> ChangeFilter
        {
            add { Events.AddHandler(changeFilterKey, value); }
            remove { Events.RemoveHandler(changeFilterKey, value); }
        }

        /// <summary>
        /// Forwards subscriptions straight to the button's Click, so handlers receive the button as
        /// sender.
        /// </summary>
        public event EventHandler SelectMeterDirection
        {
            add { this.btnMeterDirection.Click += value; }
            remove { this.btnMeterDirection.Click -= value; }
        }

        public bool Display()
        {
            // Remember the caller's cursor and show the default one while the dialog is open, for
            // example when the caller had set a wait cursor.
            var old = Cursor.Current;
            Cursor.Current = Cursors.Default;
            // Texts are set from the resource strings on every call, replacing any text applied
            // earlier.
            this.lblTitle.Text = WinForms.Properties.Resources.Select_Gas_Drive_Circle;
            this.miSelect.Text = WinForms.Properties.Resources.Select;
            this.miCancel.Text = WinForms.Properties.Resources.Cancel;
            // Blocks until OnOkClick or OnCancelClick sets DialogResult; any result other than OK,
            // including Cancel, makes Display return false.
            bool result = this.ShowDialog() == DialogResult.OK;
            // Restore the caller's cursor once the dialog has closed.
            Cursor.Current = old;
            return result;
        }

        #region Protected
        protected override void ChangeComponentsCulture(System.ComponentModel.ComponentResourceManager resources, System.Globalization.CultureInfo culture)
        {
            // Reapplies only the two menu items' resources for the requested culture.
            resources.ApplyResources(this.miSelect, "menuItem1", culture);
            resources.ApplyResources(this.miCancel, "menuItem2", culture);
        }

        #endregion Protected

        #region Private
        private void OnOkClick(object sender, EventArgs e)
        {
            // Setting DialogResult on a modal form closes it, and the value becomes ShowDialog's
            // return value in Display.
            this.DialogResult = DialogResult.OK;
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// The dictionary indexer adds or replaces, so each group key holds one predicate at a
        /// time: clicking Dials 5 and then Dials 7 leaves only DialsQuantity == 7 under "dials",
        /// while other keys keep their own predicates.
        /// </summary>
        private void OnChangeFilter(string key, Func<GasDriveCircle, bool> action)
        {
            Events.CallEvent(changeFilterKey, this, new EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>(dictionary => dictionary[key] = action));
        }

        private void OnDriveCirclesSelectedIndexChanged(object sender, EventArgs e)
        {
            // Pushes the new SelectedItem to the source's Selected member; selectedBinding is
            // created by DataContext, so that must have been set before the selection changes.
            selectedBinding.WriteValue();
        }

        /// <summary>
        /// Type group under "type": Remote, Integral and All exclude each other, and this one keeps
        /// circles whose IsRemote is true.
        /// </summary>
        private void btnRemote_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnRemote.BackColor = BackColorSelected;
            this.btnRemote.ForeColor = ForeColorSelected;
            //set others btns background and foreground to normal
            this.btnIntegral.BackColor = BackColorNormal;
            this.btnIntegral.ForeColor = ForeColorNormal;
            this.btnTypeAll.BackColor = BackColorNormal;
            this.btnTypeAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("type", gdc => gdc.IsRemote);
        }

        /// <summary>
        /// Same pattern as Remote, keeping circles whose IsIntegral is true.
        /// </summary>
        private void btnIntegral_Click(object sender, EventArgs e)
        {
            this.btnRemote.BackColor = BackColorNormal;
            this.btnRemote.ForeColor = ForeColorNormal;
            this.btnIntegral.BackColor = BackColorSelected;
            this.btnIntegral.ForeColor = ForeColorSelected;
            this.btnTypeAll.BackColor = BackColorNormal;
            this.btnTypeAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("type", gdc => gdc.IsIntegral);
        }

        /// <summary>
        /// The accept-all predicate replaces whichever type filter was set; the constructor calls
        /// this for the initial state.
        /// </summary>
        private void btnTypeAll_Click(object sender, EventArgs e)
        {
            this.btnRemote.BackColor = BackColorNormal;
            this.btnRemote.ForeColor = ForeColorNormal;
            this.btnIntegral.BackColor = BackColorNormal;
            this.btnIntegral.ForeColor = ForeColorNormal;
            this.btnTypeAll.BackColor = BackColorSelected;
            this.btnTypeAll.ForeColor = ForeColorSelected;

            //add new filter to all displayed drive circles
            OnChangeFilter("type", gdc => true);
        }

        /// <summary>
        /// Units group under "units": Meters keeps circles with IsCubicMeter, Feet those with
        /// IsCubicFoot, and All accepts every circle.
        /// </summary>
        private void btnUnitsMeters_Click(object sender, EventArgs e)
        {
            //set others btns background and foreground to normal
            this.btnUnitsAll.BackColor = BackColorNormal;
            this.btnUnitsAll.ForeColor = ForeColorNormal;
            this.btnUnitsFeet.BackColor = BackColorNormal;
            this.btnUnitsFeet.ForeColor = ForeColorNormal;

            //set background of this buttons to 'sankable' color
            this.btnUnitsMeters.BackColor = BackColorSelected;
            this.btnUnitsMeters.ForeColor = ForeColorSelected;

            //add new filter to all displayed drive circles
            OnChangeFilter("units", gdc => gdc.IsCubicMeter);
        }

        /// <summary>
        /// Highlights Feet and resets Meters and All before replacing the "units" predicate.
        /// </summary>
        private void btnUnitsFeet_Click(object sender, EventArgs e)
        {
            this.btnUnitsAll.BackColor = BackColorNormal;
            this.btnUnitsAll.ForeColor = ForeColorNormal;
            this.btnUnitsFeet.BackColor = BackColorSelected;
            this.btnUnitsFeet.ForeColor = ForeColorSelected;
            
            this.btnUnitsMeters.BackColor = BackColorNormal;
            this.btnUnitsMeters.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("units", gdc => gdc.IsCubicFoot);
        }

        /// <summary>
        /// Accept-all for units; also called by the constructor to set the starting highlight.
        /// </summary>
        private void btnUnitsAll_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnUnitsAll.BackColor = BackColorSelected;
            this.btnUnitsAll.ForeColor = ForeColorSelected;
            //set others btns background and foreground to normal
            this.btnUnitsFeet.BackColor = BackColorNormal;
            this.btnUnitsFeet.ForeColor = ForeColorNormal;
            this.btnUnitsMeters.BackColor = BackColorNormal;
            this.btnUnitsMeters.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("units", gdc => true);
        }

        /// <summary>
        /// Dials group under "dials": each button from 4 to 8 keeps circles whose DialsQuantity
        /// equals its number and resets the other five buttons, so a circle with 9 dials passes
        /// only while All is selected.
        /// </summary>
        private void btnDials4_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnDials4.BackColor = BackColorSelected;
            this.btnDials4.ForeColor = ForeColorSelected;
            //set others buttons to normal color
            this.btnDials5.BackColor = BackColorNormal;
            this.btnDials5.ForeColor = ForeColorNormal;
            this.btnDials6.BackColor = BackColorNormal;
            this.btnDials6.ForeColor = ForeColorNormal;
            this.btnDials7.BackColor = BackColorNormal;
            this.btnDials7.ForeColor = ForeColorNormal;
            this.btnDials8.BackColor = BackColorNormal;
            this.btnDials8.ForeColor = ForeColorNormal;
            this.btnDialsAll.BackColor = BackColorNormal;
            this.btnDialsAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("dials", gdc => gdc.DialsQuantity == 4);
        }

        /// <summary>
        /// Same as Dials 4 with 5 as the required DialsQuantity.
        /// </summary>
        private void btnDials5_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnDials5.BackColor = BackColorSelected;
            this.btnDials5.ForeColor = ForeColorSelected;
            //set others buttons to normal color
            this.btnDials4.BackColor = BackColorNormal;
            this.btnDials4.ForeColor = ForeColorNormal;
            this.btnDials6.BackColor = BackColorNormal;
            this.btnDials6.ForeColor = ForeColorNormal;
            this.btnDials7.BackColor = BackColorNormal;
            this.btnDials7.ForeColor = ForeColorNormal;
            this.btnDials8.BackColor = BackColorNormal;
            this.btnDials8.ForeColor = ForeColorNormal;
            this.btnDialsAll.BackColor = BackColorNormal;
            this.btnDialsAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("dials", gdc => gdc.DialsQuantity == 5);
        }

        /// <summary>
        /// Same as Dials 4 with 6 as the required DialsQuantity.
        /// </summary>
        private void btnDials6_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnDials6.BackColor = BackColorSelected;
            this.btnDials6.ForeColor = ForeColorSelected;
            //set others buttons to normal color
            this.btnDials4.BackColor = BackColorNormal;
            this.btnDials4.ForeColor = ForeColorNormal;
            this.btnDials5.BackColor = BackColorNormal;
            this.btnDials5.ForeColor = ForeColorNormal;
            this.btnDials7.BackColor = BackColorNormal;
            this.btnDials7.ForeColor = ForeColorNormal;
            this.btnDials8.BackColor = BackColorNormal;
            this.btnDials8.ForeColor = ForeColorNormal;
            this.btnDialsAll.BackColor = BackColorNormal;
            this.btnDialsAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("dials", gdc => gdc.DialsQuantity == 6);
        }

        /// <summary>
        /// Same as Dials 4 with 7 as the required DialsQuantity.
        /// </summary>
        private void btnDials7_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnDials7.BackColor = BackColorSelected;
            this.btnDials7.ForeColor = ForeColorSelected;
            //set others buttons to normal color
            this.btnDials4.BackColor = BackColorNormal;
            this.btnDials4.ForeColor = ForeColorNormal;
            this.btnDials5.BackColor = BackColorNormal;
            this.btnDials5.ForeColor = ForeColorNormal;
            this.btnDials6.BackColor = BackColorNormal;
            this.btnDials6.ForeColor = ForeColorNormal;
            this.btnDials8.BackColor = BackColorNormal;
            this.btnDials8.ForeColor = ForeColorNormal;
            this.btnDialsAll.BackColor = BackColorNormal;
            this.btnDialsAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("dials", gdc => gdc.DialsQuantity == 7);
        }

        /// <summary>
        /// Same as Dials 4 with 8 as the required DialsQuantity.
        /// </summary>
        private void btnDials8_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnDials8.BackColor = BackColorSelected;
            this.btnDials8.ForeColor = ForeColorSelected;
            //set others buttons to normal color
            this.btnDials4.BackColor = BackColorNormal;
            this.btnDials4.ForeColor = ForeColorNormal;
            this.btnDials5.BackColor = BackColorNormal;
            this.btnDials5.ForeColor = ForeColorNormal;
            this.btnDials6.BackColor = BackColorNormal;
            this.btnDials6.ForeColor = ForeColorNormal;
            this.btnDials7.BackColor = BackColorNormal;
            this.btnDials7.ForeColor = ForeColorNormal;
            this.btnDialsAll.BackColor = BackColorNormal;
            this.btnDialsAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("dials", gdc => gdc.DialsQuantity == 8);
        }

        /// <summary>
        /// Resets all five number buttons and accepts any DialsQuantity.
        /// </summary>
        private void btnDialsAll_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnDialsAll.BackColor = BackColorSelected;
            this.btnDialsAll.ForeColor = ForeColorSelected;
            //set others buttons to normal color
            this.btnDials4.BackColor = BackColorNormal;
            this.btnDials4.ForeColor = ForeColorNormal;
            this.btnDials5.BackColor = BackColorNormal;
            this.btnDials5.ForeColor = ForeColorNormal;
            this.btnDials6.BackColor = BackColorNormal;
            this.btnDials6.ForeColor = ForeColorNormal;
            this.btnDials7.BackColor = BackColorNormal;
            this.btnDials7.ForeColor = ForeColorNormal;
            this.btnDials8.BackColor = BackColorNormal;
            this.btnDials8.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("dials", gdc => true);
        }

        /// <summary>
        /// Resolution group under "resolution": 100 and 1000 compare Resolution exactly, so a
        /// circle with any other resolution passes only while All is selected.
        /// </summary>
        private void btnRes100_Click(object sender, EventArgs e)
        {
            //set background of this buttons to 'sankable' color
            this.btnRes100.BackColor = BackColorSelected;
            this.btnRes100.ForeColor = ForeColorSelected;
            //set others buttons to normal color
            this.btnRes1000.BackColor = BackColorNormal;
            this.btnRes1000.ForeColor = ForeColorNormal;
            this.btnResAll.BackColor = BackColorNormal;
            this.btnResAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("resolution", gdc => gdc.Resolution == 100);
        }

        /// <summary>
        /// Highlights 1000 and resets 100 and All before replacing the "resolution" predicate.
        /// </summary>
        private void btnRes1000_Click(object sender, EventArgs e)
        {
            this.btnRes100.BackColor = BackColorNormal;
            this.btnRes100.ForeColor = ForeColorNormal;
            this.btnRes1000.BackColor = BackColorSelected;
            this.btnRes1000.ForeColor = ForeColorSelected;
            this.btnResAll.BackColor = BackColorNormal;
            this.btnResAll.ForeColor = ForeColorNormal;

            //add new filter to all displayed drive circles
            OnChangeFilter("resolution", gdc => gdc.Resolution == 1000);
        }

        /// <summary>
        /// Accept-all for resolution; also called by the constructor for the initial state.
        /// </summary>
        private void btnResAll_Click(object sender, EventArgs e)
        {
            this.btnRes100.BackColor = BackColorNormal;
            this.btnRes100.ForeColor = ForeColorNormal;
            this.btnRes1000.BackColor = BackColorNormal;
            this.btnRes1000.ForeColor = ForeColorNormal;
            this.btnResAll.BackColor = BackColorSelected;
            this.btnResAll.ForeColor = ForeColorSelected;

            //add new filter to all displayed drive circles
            OnChangeFilter("resolution", gdc => true);
        }

        #endregion Private

        /// <summary>
        /// On each activation, including a return from another window, focus moves to the list so
        /// key presses reach the drive circle list at once.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            this.lbDriveCircles.Focus();
        }
    }
}
