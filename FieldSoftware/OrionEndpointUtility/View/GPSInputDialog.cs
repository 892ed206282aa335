/*
 * Collects a latitude, a longitude and a manual-entry switch, and asks for them to be written to
 * the endpoint. The user's edits go into the view model through the check-box and text handlers,
 * and ParseCoordinate turns the text into numbers. The model's PropertyChanged comes back through
 * ShowModel, which also sets which controls are enabled, the status line and the title. The
 * updating flag keeps the writes made by ShowModel from being sent back to the model. OK is raised
 * on a thread-pool thread, and the explicit IGPSInputDialog.Close ends the dialog with
 * DialogResult.OK so that Display returns true.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The GPS location dialog: latitude and longitude typed in (an empty or non-numeric field
    /// leaves its value unset), OK (writes them; the presenter closes the dialog once the endpoint
    /// accepted them) and Cancel.
    /// </summary>
    public class GPSInputDialog : BaseForm, IGPSInputDialog
    {
        private CheckBox chkManualEntry;
        private TextBox txtLatitude;
        private TextBox txtLongitude;
        private Label lblStatus;
        private Button btnOK;
        private Button btnCancel;
        private GPSInputViewModel model;
        /// <summary>
        /// True while ShowModel writes controls, so their change events do not write back to the
        /// model.
        /// </summary>
        private bool updating;

        public GPSInputDialog()
        {
            Text = "GPS Location";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 180);
            MinimizeBox = MaximizeBox = false;

            chkManualEntry = new CheckBox { Text = "Manual entry", Location = new Point(12, 10), Size = new Size(200, 22) };
            Controls.Add(chkManualEntry);
            Controls.Add(new Label { Text = "Latitude:", Location = new Point(12, 44), Size = new Size(100, 20) });
            txtLatitude = new TextBox { Name = "txtLatitude", Location = new Point(115, 40), Size = new Size(230, 24) };
            Controls.Add(txtLatitude);
            Controls.Add(new Label { Text = "Longitude:", Location = new Point(12, 78), Size = new Size(100, 20) });
            txtLongitude = new TextBox { Name = "txtLongitude", Location = new Point(115, 74), Size = new Size(230, 24) };
            Controls.Add(txtLongitude);
            lblStatus = new Label { Location = new Point(12, 106), Size = new Size(335, 20) };
            Controls.Add(lblStatus);

            btnOK = new Button { Name = "btnOK", Text = "OK", Location = new Point(154, 136), Size = new Size(92, 30) };
            btnCancel = new Button { Text = "Cancel", Location = new Point(253, 136), Size = new Size(92, 30), DialogResult = DialogResult.Cancel };
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            CancelButton = btnCancel;

            // Each input handler writes only its own model property, and only for changes made by
            // the user.
            chkManualEntry.CheckedChanged += (sender, e) =>
            {
                if (!updating && model != null)
                {
                    model.ManualEntry = chkManualEntry.Checked;
                }
            };
            txtLatitude.TextChanged += (sender, e) =>
            {
                if (!updating && model != null)
                {
                    // Every keystroke is parsed, so partial text such as "-" sets the latitude to
                    // null until a number follows.
                    model.Latitude = ParseCoordinate(txtLatitude.Text);
                }
            };
            txtLongitude.TextChanged += (sender, e) =>
            {
                if (!updating && model != null)
                {
                    model.Longitude = ParseCoordinate(txtLongitude.Text);
                }
            };
            // The write runs off the UI thread; its dialogs and Close come back through InvokeIfRequired.
            btnOK.Click += (sender, e) => ThreadPool.QueueUserWorkItem(state =>
            {
                var handler = OK;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            });
        }

        public event EventHandler OK;

        /// <summary>
        /// An empty or non-numeric text is no value.
        /// </summary>
        private static double? ParseCoordinate(string text)
        {
            double value;
            // The current culture is tried first and then the invariant one: under a culture with
            // a comma decimal separator, "12,5" parses on the first try and "12.5" on the second.
            // Float allows a sign, an exponent and surrounding spaces, but no group separators.
            if (double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out value)
                || double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                return value;
            }
            // Empty, null or unparseable text ends here as null, which clears the value in the
            // model.
            return null;
        }

        public object DataContext
        {
            set { InvokeIfRequired(() => SetModel(value as GPSInputViewModel)); }
        }

        private void SetModel(GPSInputViewModel value)
        {
            if (model != null)
            {
                model.PropertyChanged -= OnModelPropertyChanged;
            }

            model = value;
            if (model != null)
            {
                model.PropertyChanged += OnModelPropertyChanged;
                ShowModel(true);
            }
        }

        private void ShowModel(bool texts)
        {
            updating = true;
            // Setting Checked raises CheckedChanged; the flag set above keeps that from reaching
            // the model.
            chkManualEntry.Checked = model.ManualEntry;
            txtLatitude.Enabled = model.EditEnabled;
            txtLongitude.Enabled = model.EditEnabled;
            btnOK.Enabled = model.OkEnabled;
            lblStatus.Text = model.StatusText ?? string.Empty;
            // The title changes only for a non-empty TitleText; otherwise the previous title
            // stays.
            if (!string.IsNullOrEmpty(model.TitleText))
            {
                Text = model.TitleText;
            }
            // The texts are written from the model only when it was set from outside, so typing
            // is not interrupted by the value it produced.
            if (texts)
            {
                // Written in the current culture, which the first TryParse in ParseCoordinate
                // accepts back.
                txtLatitude.Text = model.Latitude.HasValue ? model.Latitude.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
                txtLongitude.Text = model.Longitude.HasValue ? model.Longitude.Value.ToString(CultureInfo.CurrentCulture) : string.Empty;
            }
            updating = false;
        }

        private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            InvokeIfRequired(() =>
            {
                if (model != null && !IsDisposed)
                {
                    // While either box has focus, the user is typing: typing "-" sets the model to
                    // null, and rewriting the text from it would wipe the field.
                    var typing = txtLatitude.Focused || txtLongitude.Focused;
                    // The texts are rewritten only when Latitude or Longitude changed and neither
                    // box has focus; other changes refresh only the check box, the enabled states,
                    // the status line and the title.
                    ShowModel(!typing && (e.PropertyName == "Latitude" || e.PropertyName == "Longitude"));
                }
            });
        }

        public bool Display()
        {
            return ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// An explicit interface member because Form already has Close; this one sets OK first so
        /// that Display returns true.
        /// </summary>
        void IGPSInputDialog.Close()
        {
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
