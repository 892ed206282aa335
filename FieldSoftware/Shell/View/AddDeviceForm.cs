namespace CalvaVo.FieldSoftware.Shell.View
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using CalvaVo.FieldSoftware.View;

    /// <summary>
    /// Dialog for adding a device: its type and the port it is on (a listed serial port, or any
    /// text typed in, such as a device path or an IP address). OK asks the presenter, which closes
    /// the dialog when the entry is complete.
    /// </summary>
    public class AddDeviceForm : BaseForm, IAddDeviceForm
    {
        private const string okKey = "AddDeviceForm.OK";
        private readonly BindingSource dataContext = new BindingSource();
        private readonly Label typeLabel = new Label();
        private readonly ComboBox type = new ComboBox();
        private readonly Label portLabel = new Label();
        private readonly ComboBox port = new ComboBox();
        private readonly Button ok = new Button();
        private readonly Button cancel = new Button();

        public AddDeviceForm()
        {
            Text = "Add Device";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 140);

            typeLabel.Text = "Type";
            typeLabel.SetBounds(12, 17, 80, 20);
            type.Name = "type";
            type.DropDownStyle = ComboBoxStyle.DropDownList;
            type.DisplayMember = "DisplayName";
            type.SetBounds(100, 14, 248, 24);

            portLabel.Text = "Port";
            portLabel.SetBounds(12, 51, 80, 20);
            port.Name = "port";
            port.DropDownStyle = ComboBoxStyle.DropDown;
            port.SetBounds(100, 48, 248, 24);

            ok.Text = "OK";
            ok.SetBounds(192, 100, 75, 28);
            ok.Click += OnOkClick;
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.SetBounds(273, 100, 75, 28);

            AcceptButton = ok;
            CancelButton = cancel;
            Controls.AddRange(new Control[] { typeLabel, type, portLabel, port, ok, cancel });
        }

        private void OnOkClick(object sender, EventArgs e)
        {
            // The chosen type and typed port are written to the model before the presenter looks
            // at them.
            foreach (var control in new Control[] { type, port })
            {
                foreach (Binding binding in control.DataBindings)
                {
                    binding.WriteValue();
                }
            }
            Events.CallEvent(okKey, this, EventArgs.Empty);
        }

        #region IAddDeviceForm

        /// <summary>
        /// Takes an AddDeviceFormViewModel: DeviceTypes/DeviceType fill the type list, Ports/Port
        /// the port box.
        /// </summary>
        public object DataContext
        {
            set
            {
                InvokeIfRequired(() =>
                {
                    type.DataBindings.Clear();
                    port.DataBindings.Clear();
                    dataContext.DataSource = value;

                    var model = value as CalvaVo.FieldSoftware.Shell.Model.AddDeviceFormViewModel;
                    if (model != null)
                    {
                        type.DataSource = model.DeviceTypes;
                        port.Items.Clear();
                        port.Items.AddRange(model.Ports.ToArray());
                    }

                    type.DataBindings.Add("SelectedItem", dataContext, "DeviceType", true, DataSourceUpdateMode.OnPropertyChanged);
                    port.DataBindings.Add("Text", dataContext, "Port", true, DataSourceUpdateMode.OnPropertyChanged);
                });
            }
        }

        public bool Display()
        {
            return ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// Closes the dialog as accepted.
        /// </summary>
        void IAddDeviceForm.Close()
        {
            InvokeIfRequired(() => DialogResult = DialogResult.OK);
        }

        public event EventHandler OK
        {
            add { Events.AddHandler(okKey, value); }
            remove { Events.RemoveHandler(okKey, value); }
        }

        #endregion
    }
}
