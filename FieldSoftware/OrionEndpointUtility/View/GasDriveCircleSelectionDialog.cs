/*
 * Shows a modal dialog for picking a gas drive circle from a list bound to a view model, with
 * groups of toggle buttons that narrow the list by type, units, dial count and resolution. Each
 * toggle click colours itself as selected, resets the other buttons in its group, and raises
 * ChangeFilter with a callback that stores a predicate under that group's key in a dictionary the
 * listener supplies. The caller must set DataContext and DriveCircleDataSource. List selection is
 * pushed to the view model by hand, and the dialog closes as accepted only when some handler calls
 * Ok.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Model;
using System.Drawing;

using CalvaVo.FieldSoftware;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    public partial class GasDriveCircleSelectionDialog : BaseForm, IDriveCircleSelectionDialog
	{
		/// <summary>
		/// OR'd into the window class style by the CreateParams override at the end of the class.
		/// </summary>
		private const int CP_NOCLOSE_BUTTON = 0x200;

		/// <summary>
		/// These are keys into the form's Events list. The add/remove accessors and the raising
		/// calls must use the same key, or the handlers are never reached.
		/// </summary>
		const string changeFilterKey = "GasDriveCircleDialogChangeFilter";
		const string selectKey = "GasDriveCircleSelectionDialog.Select";

        /// <summary>
        /// Kept as a field so that OnDriveCirclesSelectedIndexChanged can call WriteValue on it.
        /// Because its mode is Never, no other path writes the selection back.
        /// </summary>
        Binding selectedBinding;


        /// <summary>
        /// Used by Select and Unselect to mark which button in each filter group is active.
        /// </summary>
        Color BackColorSelected = Color.Black;
        Color ForeColorSelected = Color.White;

        Color BackColorNormal = SystemColors.Control;
        Color ForeColorNormal = Color.Black;

        public GasDriveCircleSelectionDialog()
        {
            InitializeComponent();

            // The view model's GasDriveCircle drives the list's SelectedItem. Changes made in the
            // list go back only through the explicit WriteValue.
            selectedBinding = new Binding( "SelectedItem", bsDataContext, "GasDriveCircle", true, DataSourceUpdateMode.Never );
            lbDriveCircles.DataBindings.Add( selectedBinding );
            // These bind to this form's own properties, so a change in the view model runs their
            // setters, which show or hide controls.
            this.DataBindings.Add( "IsProgram", bsDataContext, "IsProgram", true, DataSourceUpdateMode.Never );
            this.DataBindings.Add( "MeterDirectionVisible", bsDataContext, "MeterDirectionVisible", true, DataSourceUpdateMode.Never );
            // Mono's binding throws (and ends the program) on text that is no number, e.g. a
            // cleared field; such text counts as 0, which OK turns into 1.0.
            textBox1.DataBindings["Text"].Parse += ( sender, e ) => { float value; e.Value = float.TryParse( e.Value as string, out value ) ? value : 0F; };

            btnRemote.Click += OnRemoteClick;
            btnIntegral.Click += OnIntegralClick;
            btnTypeAll.Click += OnTypeAllClick;

            btnUnitsAll.Click += OnUnitsAllClick;
            btnUnitsFeet.Click += OnUnitsFeetClick;
            btnUnitsMeters.Click += OnUnitsMetersClick;

            btnDials4.Click += OnDials4Click;
            btnDials5.Click += OnDials5Click;
            btnDials6.Click += OnDials6Click;
            btnDials7.Click += OnDials7Click;
            btnDials8.Click += OnDials8Click;
            btnDialsAll.Click += OnDialsAllClick;

            btnRes100.Click += OnRes100Click;
            btnRes1000.Click += OnRes1000Click;
            btnResAll.Click += OnResAllClick;


            // Starts every group in its unfiltered state with the "All" button highlighted. These
            // run inside the constructor, so no handler from outside can have subscribed to
            // ChangeFilter yet.
            OnUnitsAllClick( null, null );
            OnTypeAllClick( null, null );
            OnDialsAllClick( null, null );
            OnResAllClick( null, null );
        }

        /// <summary>
        /// Tied directly to the Cancel button's visibility; hiding the button makes this read
        /// false.
        /// </summary>
        public bool IsProgram
        {
            get
            {
                return btnCancel.Visible;
            }
            set
            {
                btnCancel.Visible = value;
            }
        }

        /// <summary>
        /// The setter shows or hides the label and its button together. The getter reads only the
        /// label.
        /// </summary>
        public bool MeterDirectionVisible
        {
            get
            {
                return lblDirection.Visible;
            }
            set
            {
                lblDirection.Visible = btnMeterDirection.Visible = value;
            }
        }

        /// <summary>
        /// An overload of Control.Select by parameter list, so calls like Select(btnDials4) only
        /// recolour the button and do not move focus.
        /// </summary>
        public void Select( Control controlName )
        {
            controlName.BackColor = BackColorSelected;
            controlName.ForeColor = ForeColorSelected;
        }

        public void Unselect( Control controlName )
        {
            controlName.BackColor = BackColorNormal;
            controlName.ForeColor = ForeColorNormal;
        }

        void OnCancelClick( object sender, EventArgs e )
        {
            this.DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Does not close the dialog itself. A handler of the Select event decides whether to, and
        /// calls Ok if so.
        /// </summary>
        void OnSelectClick( object sender, EventArgs e )
        {
            this.Events.CallThreadedEvent( selectKey, sender, e );
        }

        /// <summary>
        /// Sends a callback rather than the predicate itself. The listener calls it with its filter
        /// dictionary, and the assignment replaces any earlier predicate of the same group. For
        /// example, clicking 5 dials and then 7 dials leaves only DialsQuantity == 7 under "dials".
        /// Whether "Resolution" and the lowercase keys can clash depends on the listener's
        /// dictionary comparer.
        /// </summary>
        void OnChangeFilter( string key, Func<GasDriveCircle, bool> action )
        {
            this.Events.CallEvent<EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>>
                ( changeFilterKey, this, new EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>( dictionary =>
                    {
                        dictionary[key] = action;
                    }
                )
            );
        }

        /// <summary>
        /// Needed because selectedBinding uses DataSourceUpdateMode.Never; without this call the
        /// view model's GasDriveCircle would not follow the user's pick.
        /// </summary>
        void OnDriveCirclesSelectedIndexChanged( object sender, EventArgs e )
        {
            selectedBinding.WriteValue();
        }

        /// <summary>
        /// Each dial handler highlights one of the six dial buttons, clears the other five, and
        /// replaces the "dials" predicate.
        /// </summary>
        void OnDials4Click( object sender, EventArgs e )
        {
            Select( btnDials4 );
            Unselect( btnDials5 );
            Unselect( btnDials6 );
            Unselect( btnDials7 );
            Unselect( btnDials8 );
            Unselect( btnDialsAll );
            OnChangeFilter( "dials", gdc => gdc.DialsQuantity == 4 );
        }

        void OnDials5Click( object sender, EventArgs e )
        {
            Select( btnDials5 );
            Unselect( btnDials4 );
            Unselect( btnDials6 );
            Unselect( btnDials7 );
            Unselect( btnDials8 );
            Unselect( btnDialsAll );
            OnChangeFilter( "dials", gdc => gdc.DialsQuantity == 5 );
        }

        void OnDials6Click( object sender, EventArgs e )
        {
            Unselect( btnDials4 );
            Unselect( btnDials5 );
            Select( btnDials6 );
            Unselect( btnDials7 );
            Unselect( btnDials8 );
            Unselect( btnDialsAll );
            OnChangeFilter( "dials", gdc => gdc.DialsQuantity == 6 );
        }

        void OnDials7Click( object sender, EventArgs e )
        {
            Unselect( btnDials4 );
            Unselect( btnDials5 );
            Unselect( btnDials6 );
            Select( btnDials7 );
            Unselect( btnDials8 );
            Unselect( btnDialsAll );
            OnChangeFilter( "dials", gdc => gdc.DialsQuantity == 7 );
        }

        void OnDials8Click( object sender, EventArgs e )
        {
            Unselect( btnDials4 );
            Unselect( btnDials5 );
            Unselect( btnDials6 );
            Unselect( btnDials7 );
            Select( btnDials8 );
            Unselect( btnDialsAll );
            OnChangeFilter( "dials", gdc => gdc.DialsQuantity == 8 );
        }

        void OnDialsAllClick( object sender, EventArgs e )
        {
            Unselect( btnDials4 );
            Unselect( btnDials5 );
            Unselect( btnDials6 );
            Unselect( btnDials7 );
            Unselect( btnDials8 );
            Select( btnDialsAll );
            OnChangeFilter( "dials", gdc => true );
        }

        /// <summary>
        /// Resolution group: the 1000, 100 and All buttons share the "Resolution" key.
        /// </summary>
        void OnRes1000Click( object sender, EventArgs e )
        {
            Unselect( btnRes100 );
            Unselect( btnResAll );
            Select( btnRes1000 );
            OnChangeFilter( "Resolution", gdc => gdc.Resolution == 1000 );
        }

        void OnRes100Click( object sender, EventArgs e )
        {
            Unselect( btnRes1000 );
            Unselect( btnResAll );
            Select( btnRes100 );
            OnChangeFilter( "Resolution", gdc => gdc.Resolution == 100 );
        }

        void OnResAllClick( object sender, EventArgs e )
        {
            Unselect( btnRes1000 );
            Unselect( btnRes100 );
            Select( btnResAll );
            OnChangeFilter( "Resolution", gdc => true );
        }

        /// <summary>
        /// Units group: a meters, feet or all choice under the "units" key.
        /// </summary>
        void OnUnitsMetersClick( object sender, EventArgs e )
        {
            Unselect( btnUnitsAll );
            Unselect( btnUnitsFeet );
            Select( btnUnitsMeters );
            OnChangeFilter( "units", gdc => gdc.IsCubicMeter );
        }

        void OnUnitsFeetClick( object sender, EventArgs e )
        {
            Unselect( btnUnitsAll );
            Unselect( btnUnitsMeters );
            Select( btnUnitsFeet );
            OnChangeFilter( "units", gdc => gdc.IsCubicFoot );
        }

        void OnUnitsAllClick( object sender, EventArgs e )
        {
            Unselect( btnUnitsFeet );
            Unselect( btnUnitsMeters );
            Select( btnUnitsAll );
            OnChangeFilter( "units", gdc => true );
        }

        /// <summary>
        /// Type group: remote, integral or all under the "type" key.
        /// </summary>
        void OnTypeAllClick( object sender, EventArgs e )
        {
            Unselect( btnRemote );
            Unselect( btnIntegral );
            Select( btnTypeAll );
            OnChangeFilter( "type", gdc => true );
        }

        void OnIntegralClick( object sender, EventArgs e )
        {
            Unselect( btnRemote );
            Unselect( btnTypeAll );
            Select( btnIntegral );
            OnChangeFilter( "type", gdc => gdc.IsIntegral );
        }

        void OnRemoteClick( object sender, EventArgs e )
        {
            Unselect( btnIntegral );
            Unselect( btnTypeAll );
            Select( btnRemote );
            OnChangeFilter( "type", gdc => gdc.IsRemote );
        }

        #region IDriveCircleSelectionDialog Members

        /// <summary>
        /// Write-only. Replacing the source rebinds every control and form property bound through
        /// bsDataContext.
        /// </summary>
        public object DataContext
        {
            set
            {
                bsDataContext.DataSource = value;
            }
        }

        /// <summary>
        /// Write-only; sets the items that lbDriveCircles shows.
        /// </summary>
        public object DriveCircleDataSource
        {
            set
            {
                lbDriveCircles.DataSource = value;
            }
        }

        /// <summary>
        /// Blocks until DialogResult is set. It returns true only for OK; Cancel or any other
        /// result gives false.
        /// </summary>
        public bool Display()
        {
            return this.ShowDialog() == DialogResult.OK;
        }

        public void Ok()
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Handlers live in the form's Events list under changeFilterKey, which OnChangeFilter
        /// raises through the same key.
        /// </summary>
        public event EventHandler<EventArgs<Action<IDictionary<String, Func<GasDriveCircle, Boolean>>>>> ChangeFilter
        {
            add { Events.AddHandler( changeFilterKey, value ); }
            remove { Events.RemoveHandler( changeFilterKey, value ); }
        }

        /// <summary>
        /// Forwards straight to the button's Click event, so handlers receive the button as sender.
        /// </summary>
        public event EventHandler SelectMeterDirection
        {
            add { btnMeterDirection.Click += value; }
            remove { btnMeterDirection.Click -= value; }
        }

        /// <summary>
        /// Implemented explicitly because the class already has a public Select(Control) method.
        /// This event is reachable only through the interface.
        /// </summary>
        event EventHandler IDriveCircleSelectionDialog.Select
        {
            add { Events.AddHandler( selectKey, value ); }
            remove { Events.RemoveHandler( selectKey, value ); }
        }

		#endregion

        #region Disable Close [X] Button

        /// <summary>
        /// Read when the window handle is created. The OR keeps the base class style bits and adds
        /// the extra bit.
        /// </summary>
        protected override CreateParams CreateParams
		{
			get
			{
				CreateParams myCp = base.CreateParams;
				myCp.ClassStyle = myCp.ClassStyle | CP_NOCLOSE_BUTTON;
				return myCp;
			}
		}

		#endregion
	}
}
