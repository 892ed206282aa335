/*
 * Lets the user pick a meter size and type and a unit of measure from two drop-down lists and then
 * ask for the endpoint to be programmed. A view model given through DataContext supplies both
 * lists and the selections. Changes flow both ways: a pick made by the user goes to the model in
 * OnSelectionChanged, and the model's PropertyChanged refreshes the controls through ShowModel,
 * with the updating flag stopping the loop between them. Program is raised on a thread-pool
 * thread, and Ok closes the dialog with DialogResult.OK, which is what makes Display return true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The meter type and units dialog: two pick lists, Program (writes the choice to the
    /// endpoint; the presenter closes the dialog once the endpoint accepted it) and Cancel.
    /// </summary>
    public class ChangeMeterTypeAndUnitsDialog : BaseForm, IChangeMeterTypeAndUnitsDialog
    {
        private ComboBox cboMeterSizeAndType;
        private ComboBox cboUnitOfMeasure;
        private Button btnProgram;
        private Button btnCancel;
        /// <summary>
        /// Null until DataContext is set; the handlers check it before use.
        /// </summary>
        private ChangeMeterTypeAndUnitsViewModel model;
        /// <summary>
        /// True while code writes the lists, so the SelectedIndexChanged that this triggers is not
        /// copied back into the model.
        /// </summary>
        private bool updating;

        public ChangeMeterTypeAndUnitsDialog()
        {
            Text = "Change Meter Information";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(420, 150);
            MinimizeBox = MaximizeBox = false;

            Controls.Add(new Label { Text = "Meter Size and Type:", Location = new Point(12, 18), Size = new Size(150, 20) });
            cboMeterSizeAndType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(165, 14), Size = new Size(240, 24) };
            Controls.Add(cboMeterSizeAndType);
            Controls.Add(new Label { Text = "Unit of Measure:", Location = new Point(12, 54), Size = new Size(150, 20) });
            cboUnitOfMeasure = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(165, 50), Size = new Size(240, 24) };
            Controls.Add(cboUnitOfMeasure);

            btnProgram = new Button { Text = "Program", Location = new Point(214, 104), Size = new Size(92, 30) };
            // With DialogResult Cancel and CancelButton set, either a click or Escape closes the
            // dialog and Display returns false.
            btnCancel = new Button { Text = "Cancel", Location = new Point(313, 104), Size = new Size(92, 30), DialogResult = DialogResult.Cancel };
            Controls.Add(btnProgram);
            Controls.Add(btnCancel);
            CancelButton = btnCancel;

            // Both lists share one handler, which writes both selections to the model every time.
            cboMeterSizeAndType.SelectedIndexChanged += OnSelectionChanged;
            cboUnitOfMeasure.SelectedIndexChanged += OnSelectionChanged;
            // The write runs off the UI thread; its dialogs and Ok come back through InvokeIfRequired.
            btnProgram.Click += (sender, e) => ThreadPool.QueueUserWorkItem(state =>
            {
                // Each click queues its own work item, so a second click before the write ends
                // raises Program again.
                var handler = Program;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
        }

        public event EventHandler Program;

        public object DataContext
        {
            // Marshalled onto the UI thread; a value of any other type becomes a null model and
            // empties both lists.
            set { InvokeIfRequired(() => SetModel(value as ChangeMeterTypeAndUnitsViewModel)); }
        }

        private void SetModel(ChangeMeterTypeAndUnitsViewModel value)
        {
            if (model != null)
            {
                // Unhooked first so that the old model no longer updates this dialog.
                model.PropertyChanged -= OnModelPropertyChanged;
            }

            model = value;
            // Assigning a DataSource selects its first item and raises SelectedIndexChanged; the
            // flag keeps that default from overwriting the model's selection before ShowModel
            // applies it.
            updating = true;
            cboMeterSizeAndType.DataSource = model == null ? null : model.MeterSizeAndTypeDataSource;
            cboUnitOfMeasure.DataSource = model == null ? null : model.UnitOfMeasureDataSource;
            updating = false;

            if (model != null)
            {
                model.PropertyChanged += OnModelPropertyChanged;
                // Applies the model's current selection and button state right after binding.
                ShowModel();
            }
        }

        private void ShowModel()
        {
            updating = true;
            cboMeterSizeAndType.SelectedItem = model.SelectedMeterSizeAndType;
            cboUnitOfMeasure.SelectedItem = model.SelectedUnitOfMeasure;
            // Program can be clicked only while the model's ActionsEnabled is true.
            btnProgram.Enabled = model.ActionsEnabled;
            updating = false;
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvokeIfRequired(() =>
            {
                // A model event can arrive after the model was replaced with null or the dialog
                // was disposed; the test keeps ShowModel from running then.
                if (model != null && !IsDisposed)
                {
                    ShowModel();
                }
            });
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (updating || model == null)
            {
                return;
            }

            // The 'as' casts turn a missing selection into null, and the model receives it
            // unchanged.
            model.SelectedMeterSizeAndType = cboMeterSizeAndType.SelectedItem as CalvaVo.FieldSoftware.FieldItem<CalvaVo.FieldSoftware.Orion.MeterSizeAndType>;
            model.SelectedUnitOfMeasure = cboUnitOfMeasure.SelectedItem as CalvaVo.FieldSoftware.FieldItem<CalvaVo.FieldSoftware.Orion.UnitOfMeasure>;
        }

        public bool Display()
        {
            // Blocks until the dialog closes, whether through Ok, Cancel or the window's close
            // box.
            return ShowDialog() == DialogResult.OK;
        }

        public void Ok()
        {
            // Marshalled because Ok can be called from the Program handler's pool thread.
            InvokeIfRequired(() =>
            {
                DialogResult = DialogResult.OK;
                Close();
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && model != null)
            {
                // Detaches from the model so that its later changes no longer call into this
                // disposed form.
                model.PropertyChanged -= OnModelPropertyChanged;
                model = null;
            }
            base.Dispose(disposing);
        }
    }
}
