/*
 * Shows an endpoint's extended status in a form, read-only through Display or editable through
 * Editor. Both paths get a display adapter from the factory by endpoint type string, set the
 * form's title and edit state, attach the status and show the form; Editor also stores a callback
 * that OnProgram runs with that adapter when the form raises Program. Disposal unhooks the event
 * and releases the form.
 */
using System;
using CalvaVo.FieldSoftware.Communications;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Orion.Presenter
{
    public class ExtendedStatusFormPresenter : BasePresenter
    {
        private IExtendedStatusForm view;
        private readonly Func<string, ISpecificExtendedStatusDisplay> statusCreators;
        private Action<ISpecificExtendedStatusDisplay> program;
        private ISpecificExtendedStatusDisplay extendedDisplay;

        /// <summary>
        /// Initializes a new instance of the ExtendedStatusFormPresenter class.
        /// </summary>
        /// <param name="view">The target.</param>
        public ExtendedStatusFormPresenter(IExtendedStatusForm view, Func<string, ISpecificExtendedStatusDisplay> statusCreators)
        {
            this.view = view;
            this.statusCreators = statusCreators;
            view.ChangeCulture(Resources.Culture);

            view.Program += OnProgram;
        }

        public void Close()
        {
            view.Close();
        }

        public void Display(uint serialNumber, Status status)
        {
            Display(serialNumber, status, false);
        }

        private void Display(uint serialNumber, Status status, bool editable)
        {
            using (var adapter = statusCreators.Invoke(status.GetEndpointTypeString(serialNumber)))
            {
                extendedDisplay = adapter;

                // The form is editable only when the caller asked for editing and the adapter
                // allows it, so the public Display always gives a read-only form.
                view.Editable = adapter.CanEdit && editable;
                // Serial numbers above 99999999, such as 123456789, get the cellular caption even
                // when the status is not cellular.
                string caption = status.IsCellular() || serialNumber > 99999999 ? Resources.Extended_Status_Caption_Cellular : Resources.Extended_Status_Caption;

                view.Title = string.Format(caption, serialNumber, status.GetEndpointTypeString(serialNumber));
                adapter.Attach(status, view, editable);

                view.Display();
            }
        }

        public void Editor(uint serialNumber, Status status, Action<ISpecificExtendedStatusDisplay> program)
        {
            this.program = program;
            Display(serialNumber, status, true);
        }

        void OnProgram(object sender, EventArgs e)
        {
            // Nothing runs until Editor has stored a callback and a display adapter has been
            // created.
            if (program != null && extendedDisplay != null)
            {
                // Disable controls while the program is being run
                view.ActionsEnabled = false;

                // Perform the commands
                program(extendedDisplay);

                // Re-enable the controls if the program hasn't closed the form
                if (view != null)
                    view.ActionsEnabled = true;
            }
        }

        protected override void DisposeManaged()
        {
            if (view != null)
            {
                view.Program -= OnProgram;
                view.SafeDispose();
                view = null;
            }
        }
    }
}
