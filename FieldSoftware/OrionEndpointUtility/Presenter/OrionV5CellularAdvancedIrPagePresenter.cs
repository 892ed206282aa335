using System;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// Presenter for the Orion V5 cellular IR page.
    /// </summary>
    public class OrionV5CellularAdvancedIrPagePresenter : BasePresenter
    {
        /// <summary>
        /// View this presenter uses to display itself.
        /// </summary>
        private IOrionV5CellularAdvancedIrView view;

        /// <summary>
        /// Model that encapsulates the values to be read to and from for the view.
        /// </summary>
        private OrionV5CellularAdvancedIrViewModel model;

        /// <summary>
        /// IR viewmodel wrapper for this viewmodel.
        /// </summary>
        private OrionIRProgramingPageViewModel orionIRProgramingPageViewModel;

        /// <summary>
        /// A factory, so each action gets its communications object on demand.
        /// </summary>
        private readonly Func<IOrionCellularV5IRCommunications> communications;

        private readonly EndpointUtilitySettings settings;

        /// <summary>
        /// Initializes a new instance of the OrionV5CellularAdvancedIrPagePresenter.
        /// </summary>
        /// <param name="view">View being presented.</param>
        /// <param name="communications">IR interface to use for communications.</param>
        /// <param name="settings">data model for application settings</param>
        public OrionV5CellularAdvancedIrPagePresenter(IOrionV5CellularAdvancedIrView view, Func<IOrionCellularV5IRCommunications> communications, EndpointUtilitySettings settings)
        {
            this.view = view;
            this.communications = communications;
            this.settings = settings;
            view.SetTime += OnSetTime;
            view.SetType += OnSetType;

        }

        /// <summary>
        /// Attaches this presenter to its view.
        /// </summary>
        /// <param name="orionIRProgramingPageViewModel">Model for the IR programming page.</param>
        public void Attach(OrionIRProgramingPageViewModel orionIRProgramingPageViewModel)
        {
            this.orionIRProgramingPageViewModel = orionIRProgramingPageViewModel;
            model = new OrionV5CellularAdvancedIrViewModel(orionIRProgramingPageViewModel);
            model.EngineeringMode = settings.EngineeringMode;
            view.DataContext = model;
            // The view doubles as the synchronizer, so it must implement ISynchronizer or this
            // cast throws.
            model.Synchronizer = (ISynchronizer)view;
        }

        /// <summary>
        /// Handles the SetType event from the view.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSetType(object sender, EventArgs e)
        {
            // Actions stay disabled while the IR exchange runs so a second request cannot start on
            // the same link.
            model.OrionIrData.ActionsEnabled = false;
            // The action is run through a serial-number check against the endpoint chosen on the
            // programming page; the trailing callback does nothing.
            communications.AttemptActionEnsureSerialNumberOrionCellularV5(view, (coms, errors) =>
            {
                // IsPulse maps to Pt500; anything else is sent as Standard.
                var response = coms.SetMeterMode(model.IsPulse ? MeterMode.Pt500 : MeterMode.Standard);
                if (response != SetResponse.Success)
                {
                    // Any response other than Success aborts the action before the status is
                    // re-read, leaving IsPulse as the user set it.
                    throw new ApplicationException(Properties.Resources.An_unexpected_error_was_encountered_during_IR_communications);
                }

                // Reads the status back instead of trusting the requested mode, so the checkbox
                // reflects what the endpoint actually accepted.
                model.OrionIrData.Status = coms.GetExtendedStatus(Unit.NotProgrammedState);
                model.IsPulse = model.OrionIrData.Status.EndpointType == EndpointType.Pulse;
            }, orionIRProgramingPageViewModel.IRData.SerialNumber, () => { });
            // Re-enabled after the call returns, whether the action succeeded or not, unless the
            // call throws out of this handler.
            model.OrionIrData.ActionsEnabled = true;
        }

        /// <summary>
        /// Handles the SetTime event from the view.
        /// </summary>
        /// <param name="sender">Source of the event.</param>
        /// <param name="e">Event arguments.</param>
        private void OnSetTime(object sender, EventArgs e)
        {
            model.OrionIrData.ActionsEnabled = false;
            communications.AttemptActionEnsureSerialNumberOrionCellularV5(view, (coms, errors) =>
            {
                // The clock is written in UTC and then read back, so the displayed value is the
                // endpoint's own time rather than the local clock.
                coms.SetCurrentTime(DateTime.UtcNow);
                // Converted to local time only for display, using the current culture's default
                // format.
                model.EndpointDateTime = coms.GetCurrentTime().ToLocalTime().ToString();
            }, orionIRProgramingPageViewModel.IRData.SerialNumber, () => { });
            model.OrionIrData.ActionsEnabled = true;
        }

        /// <summary>
        /// Dispose of managed resources.
        /// </summary>
        /// <remarks>Note that this method is only called from the base class's IDisposable implementation
        /// if the object is being disposed rather than finalized.</remarks>
        protected override void DisposeManaged()
        {
            if (view != null)
            {
                view.SetTime -= OnSetTime;
                view.SetType -= OnSetType;
                // Clearing the view makes a second dispose skip the unsubscribe.
                view = null;
            }

            base.DisposeManaged();
        }
    }
}
