/*
 * Shows a form for adding a device and turns what the user entered into a configuration
 * dictionary. The constructor binds a new view model to the view and hooks the form's OK event.
 * OnOK keeps the form open, with a message, until a port is entered. Display returns the
 * dictionary only when the view's Display reports true, and null otherwise.
 */
namespace CalvaVo.FieldSoftware.Shell.Presenter
{
    using System;
    using System.Collections.Generic;
    using CalvaVo.FieldSoftware.Collections;
    using CalvaVo.FieldSoftware.Presenter;
    using CalvaVo.FieldSoftware.Shell.Model;
    using CalvaVo.FieldSoftware.Shell.View;
    using CalvaVo.FieldSoftware.View;

    public class AddDeviceFormPresenter : BasePresenter
    {
        private IAddDeviceForm view;
        private ITextDialogDisplayer textDialogDisplayer;
        private AddDeviceFormViewModel model;

        public AddDeviceFormPresenter(IAddDeviceForm view, ITextDialogDisplayer textDialogDisplayer) {
            this.view = view;
            this.textDialogDisplayer = textDialogDisplayer;
            this.model = new AddDeviceFormViewModel();
            this.model.Synchronizer = this.view;
            this.view.DataContext = this.model;
            this.view.OK += OnOK;
        }

        /// <summary>
        /// With no port entered, the dialog is shown and the view is not closed, so the user stays
        /// on the form.
        /// </summary>
        public void OnOK(object sender, EventArgs e) {
            if(string.IsNullOrEmpty(model.Port)) {
                textDialogDisplayer.ShowOn(this.view, "A port is required to add a new device", "Port Required", TextDialogButtons.OK);
            }
            else {
                view.Close();
            }
        }

       public IDictionary<string, string> Display() {
            IDictionary<string, string> configuration = null;

            if(this.view.Display()) {
               // The dictionary is built only after the form was accepted, and always holds the
               // keys Type, Description and Port.
               configuration = new LazyDictionary<string, string>(key => string.Empty);
               configuration.Add("Type", model.DeviceType.Value);
               // Description joins the display name and the port; a type shown as "Scanner" on
               // port "COM3" gives "Scanner (COM3)".
               configuration.Add("Description", string.Format("{0} ({1})", model.DeviceType.DisplayName, model.Port));
               configuration.Add("Port", model.Port);
            }

            return configuration;
        }

        /// <summary>
        /// OK is unhooked before the view is disposed, and the field is nulled so a second dispose
        /// skips this block.
        /// </summary>
        protected override void DisposeManaged() {
            if(this.view != null) {
                this.view.OK -= OnOK;
                this.view.SafeDispose();
                this.view = null;
            }
        }
    }
}
