/*
 * Drives the advanced IR programming panel for ME endpoints. The constructor creates the view
 * model, binds it to the view, wires the view's action events and subscribes to mediator messages.
 * Each action handler first clears ActionsEnabled and ReadActionEnabled and sets ReadingReadOnly.
 * It then runs its work through a communications helper that takes the view and an error list, and
 * afterwards sets both enabled flags again. The model's IRData is shared state: SetupViewModel
 * replaces it when new IR data arrives, and a unit change swaps it for the next unit's data.
 * Switching between ADE and ELCD rewrites the endpoint's status and publishes
 * ExtendedStatusChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.IocContainer;
using CalvaVo.FieldSoftware.Collections;
using System.IO;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    public class OrionMeIRProgrammingAdvancedFunctionPresenter : BasePresenter
    {
        /// <summary>
        /// View being presented by this Presenter.
        /// </summary>
        private IOrionMeIRProgrammingAdvancedFunctionUserControl view;

        /// <summary>
        /// A factory, not an instance. The Attempt helpers are called on it, so each action can
        /// obtain its own communications.
        /// </summary>
        private Func<IOrionMeIRCommunications> communications;

        /// <summary>
        /// Each GPS entry gets a fresh dialog presenter, which is disposed when that entry ends.
        /// </summary>
        private Func<GPSInputDialogPresenter> gpsInputPresenter;

        private IMediator mediator;

        /// <summary>
        /// Model containing its property values.
        /// </summary>
        private OrionMeIRProgrammingAdvancedFunctionViewModel model;

        /// <summary>
        /// Constructor. Uses Dependency Injection to force the 
        /// required view and model parameters. Remains virtual for Mock Testing.
        /// </summary>
        /// <param name="view"></param>
        public OrionMeIRProgrammingAdvancedFunctionPresenter(IOrionMeIRProgrammingAdvancedFunctionUserControl view,
            Func<IOrionMeIRCommunications> communications,
            Func<GPSInputDialogPresenter> gpsInputPresenter,
            IMediator mediator)
        {
            this.view = view;
            this.communications = communications;
            this.gpsInputPresenter = gpsInputPresenter;
            this.mediator = mediator;

            this.model = new OrionMeIRProgrammingAdvancedFunctionViewModel();
            // The view is the model's Synchronizer.
            this.model.Synchronizer = this.view;

            // The view binds to the model, so setting model properties drives what the panel shows
            // and enables.
            this.view.DataContext = this.model;

            this.view.GetFlowRateStudy += this.OnGetFlowRateStudy;
            this.view.MakeAde += this.OnMakeAde;
            this.view.MakeElcd += this.OnMakeElcd;
            this.view.SaveFlowRateStudy += this.OnSaveFlowRateStudy;
            this.view.SetCurrentTime += this.OnSetCurrentTime;
            this.view.SetGpsLocation += this.OnSetGPSLocation;
            this.view.StartFlowRateStudy += this.OnStartFlowRateStudy;
            // These subscriptions and the event handlers above are removed again in
            // DisposeManaged. Without that, the mediator would keep this presenter alive.
            this.mediator.Subscribe<IRDataUpdated>(this.OnIRDataUpdated);
            this.mediator.Subscribe<OrionMeUnitChanged>(this.OnUnitChanged);
        }

        /// <summary>
        /// Events To Handle
        /// </summary>
        #region View Events

        private void OnGetFlowRateStudy(object sender, EventArgs e)
        {
            // Disabling the actions first stops a second IR action from starting while this one
            // runs.
            this.model.IRData.ActionsEnabled = false;
            this.model.IRData.ReadActionEnabled = false;
            this.model.IRData.ReadingReadOnly = true;

            // The helper is given the expected serial number and unit, which it uses to check the
            // endpoint before running the action.
            this.communications.AttemptActionEnsureSerialNumber(this.view,
                (coms, errors) =>
                {
                    // Both results are cleared first, so a failure part-way leaves no result from
                    // an earlier study on screen.
                    this.model.FirstFlowStudyResult = null;
                    this.model.SecondFlowStudyResult = null;

                    this.model.FirstFlowStudyResult = coms.GetFlowRateStudy(Unit.FirstUnit);
                    this.model.FirstFlowStudyResult.SerialNumber = this.model.IRData.SerialNumber;

                    // A second study is read only for dual endpoints. For single endpoints,
                    // SecondFlowStudyResult stays null.
                    if (this.model.IRData.IsDual)
                    {
                        this.model.SecondFlowStudyResult = coms.GetFlowRateStudy(Unit.SecondUnit);
                        this.model.SecondFlowStudyResult.SerialNumber = this.model.IRData.SerialNumber;
                    }

                    // Each result panel is shown only when that unit's study was read.
                    this.model.FlowRateVisible = this.model.FirstFlowStudyResult != null;
                    this.model.SecondFlowRateVisible = this.model.SecondFlowStudyResult != null;
                }
                , this.model.IRData.SerialNumber, this.model.IRData.EndpointUnit);

            // The actions come back after the attempt, and saving is enabled, whatever the
            // outcome.
            this.model.IRData.ActionsEnabled = true;
            this.model.SaveFlowRateStudyEnabled = true;
            this.model.IRData.ReadActionEnabled = true;
        }

        /// <summary>
        /// Data arriving while the panel is hidden is ignored. The panel then keeps its earlier
        /// values until SetupViewModel or Attach runs again.
        /// </summary>
        private void OnIRDataUpdated(IRDataUpdated msg)
        {
            // do not update if we are not viewing this screen.
            if (this.view.Visible)
            {
                this.SetupViewModel(msg.IRData);
            }
        }

        private void OnMakeAde(object sender, EventArgs e)
        {
            this.ChangeStatus(() =>
            {
                // Dual endpoints become the dual ADE type, and single endpoints the single ADE
                // type.
                EndpointType type = this.model.IRData.Status.IsDual ? EndpointType.MagMeterDualAde : EndpointType.MagMeterAde;
                byte[] bytes = this.model.IRData.Status.ToArray();

                // Keeps the top three bits of byte 1 (mask 0xE0) and puts the type in the low five
                // bits. For example, 0xA3 & 0xE0 = 0xA0, and the type value is then ORed in, so
                // the type must fit in five bits.
                bytes[1] = (byte)((bytes[1] & 0xE0) | (byte)type);

                return new ADEExtendedStatus(type, bytes);
            });
        }

        private void OnMakeElcd(object sender, EventArgs e)
        {
            this.ChangeStatus(() =>
            {
                // Same rewrite as OnMakeAde, but with the ELCD types.
                EndpointType type = this.model.IRData.Status.IsDual ? EndpointType.MagMeterDualElcd : EndpointType.MagMeterElcd;
                byte[] bytes = this.model.IRData.Status.ToArray();

                bytes[1] = (byte)((bytes[1] & 0xE0) | (byte)type);

                return new ELCDExtendedStatus(type, bytes);
            });
        }

        private void OnSaveFlowRateStudy(object sender, EventArgs e)
        {
            try
            {
                // Targets RecFlowStudy.xml in an ORION folder under the user's personal documents
                // folder.
                FileInfo file = new string[]{ Environment.GetFolderPath(Environment.SpecialFolder.Personal), "ORION", "RecFlowStudy.xml"}.EnsureFileLocation();

                // Both results are appended. The second is null for single endpoints.
                file.AppendFile(this.model.FirstFlowStudyResult, this.model.SecondFlowStudyResult);
                // Saving is disabled after a successful save, so the same study is not appended
                // twice until a new study is read.
                this.model.SaveFlowRateStudyEnabled = false;
                TextDialog.ShowOn(this.view, string.Format(Properties.Resources.Your_flow_rate_study_data_has_been_saved_to_the_file, file.ToString()),
                    Resources.Success);
            }
            catch (Exception ex)
            {
                // Any failure is shown with its message and stack trace. The Save button then
                // stays enabled, so the user can try again.
                TextDialog.ShowOn(this.view, string.Format(Properties.Resources.An_unexpected_error_was_encountered_saving_your_Flow_Rate_Study, Environment.NewLine, ex.Message, ex.StackTrace),
                Resources.Unexpected_Error_Encountered, TextDialogButtons.OK);
            }
        }

        private void OnSetCurrentTime(object sender, EventArgs e)
        {
            this.model.IRData.ActionsEnabled = false;
            this.model.IRData.ReadActionEnabled = false;
            this.model.IRData.ReadingReadOnly = true;

            this.communications.AttemptIRAction(this.view, (coms, errors) =>
            {
                // The endpoint clock is set in UTC. On success, the time is read back from the
                // endpoint and the sync flag is re-evaluated. On failure, an error message goes
                // into the list instead.
                if (coms.SetCurrentTime(DateTime.UtcNow) != SetResponse.Success)
                {
                    errors.Add(Properties.Resources.Unable_to_set_endpoint_s_current_time);
                }
                else
                {
                    this.model.IRData.Time = coms.GetCurrentTime();
                    this.UpdateTimeSynchronization();
                }
            });

            this.model.IRData.ActionsEnabled = true;
            this.model.IRData.ReadActionEnabled = true;
        }

        private void OnSetGPSLocation(object sender, EventArgs e)
        {
            this.model.IRData.ActionsEnabled = false;
            this.model.IRData.ReadActionEnabled = false;
            this.model.IRData.ReadingReadOnly = true;

            // The using block disposes the dialog presenter even if Display throws.
            using (GPSInputDialogPresenter gpsPresenter = this.gpsInputPresenter())
            {
                // true if the user successfully inputs GPS Data
                if (gpsPresenter.Display(this.model.IRData.GpsPostion))
                {
                    // The dialog edits the same position object it was given, so the new
                    // coordinates are read back from IRData.
                    this.model.GpsLattitude = this.model.IRData.GpsPostion.Latitude.Value.ToString();
                    this.model.GpsLongitude = this.model.IRData.GpsPostion.Longitude.Value.ToString();
                }
            }

            this.model.IRData.ActionsEnabled = true;
            this.model.IRData.ReadActionEnabled = true;
        }

        private void OnStartFlowRateStudy(object sender, EventArgs e)
        {
            this.model.IRData.ActionsEnabled = false;
            this.model.IRData.ReadActionEnabled = false;
            this.model.IRData.ReadingReadOnly = true;

            // ActionsEnabled doubles as the success flag here. It is cleared above and set only
            // when the study starts, and the check below reads it.
            this.communications.AttemptIRAction(this.view, (coms, stringList) =>
            {
                if (coms.StartFlowRateStudy() != SetResponse.Success)
                {
                    stringList.Add(Properties.Resources.Unable_to_start_flow_rate_study);
                }
                else
                {
                    this.model.IRData.ActionsEnabled = true;
                }
            });

            // The success dialog appears only if StartFlowRateStudy returned Success.
            if (this.model.IRData.ActionsEnabled)
            {
                TextDialog.ShowOn(this.view, Properties.Resources.Succefully_start_flow_rate_study, Resources.Success, TextDialogButtons.OK);
            }

            this.model.IRData.ActionsEnabled = true;
            this.model.IRData.ReadActionEnabled = true;
        }

        #endregion

        /// <summary>
        /// Link this view to new model data
        /// </summary>
        private void OnUnitChanged(OrionMeUnitChanged msg)
        {
            // Switches the panel to the other unit's data. The visible fields are not refreshed
            // until SetupViewModel runs again.
            this.model.IRData = this.model.IRData.NextUnitData;
        }

        #region Methods

        /// <summary>
        /// Puts this presenter's view on the page.
        /// </summary>
        public void Attach(IParentView parentView)
        {
            parentView.Attach(this.view);
        }

        /// <summary>
        /// Link this view to an IRData Model
        /// </summary>
        /// <param name="data"></param>
        public void Attach(OrionIRData data)
        {
            // Same as SetupViewModel.
            this.SetupViewModel(data);
        }

        /// <summary>
        /// Sets up the View's Model with the initial STATUS.
        /// </summary>
        /// <param name="model"></param>
        public void SetupViewModel(OrionIRData data)
        {
            // IRData must be set first, because every step below, including the two update
            // helpers, reads it.
            this.model.IRData = data;
            this.model.SaveFlowRateStudyEnabled = false;
            this.model.FlowRateVisible = false;
            this.model.SecondFlowRateVisible = false;

            // Invalid positions show the Not Set text instead of coordinates.
            this.model.GpsLattitude = this.model.IRData.GpsPostion.IsValid
          ? this.model.IRData.GpsPostion.Latitude.Value.ToString()
          : Properties.Resources.Not_Set;

            this.model.GpsLongitude = this.model.IRData.GpsPostion.IsValid
                ? this.model.IRData.GpsPostion.Longitude.Value.ToString()
                : Properties.Resources.Not_Set;

            this.UpdateTimeSynchronization();
            this.UpdateToggleEndpointType();
        }

        #endregion

        /// <summary>
        /// Changes the Endpoints Status
        /// </summary>
        /// <param name="createStatus">Factory Method To Generate Status</param>
        public void ChangeStatus(Func<Status> createStatus)
        {
            // Only Yes proceeds; any other answer leaves the endpoint untouched.
            if (TextDialog.ShowOn(this.view,
                Resources.Are_you_sure_you_want_to_contine,
                Resources.Are_You_Sure,TextDialogButtons.YesNo) != DialogResult.Yes)
            {
                // Returns before disabling anything, so a cancel leaves the panel unchanged.
                return;
            }

            this.model.IRData.ActionsEnabled = false;
            this.model.IRData.ReadActionEnabled = false;
            this.model.IRData.ReadingReadOnly = true;

            // Stays null unless the endpoint accepts the new status. A null message means nothing
            // is published.
            ExtendedStatusChanged message = null;

            // The new status is built before any communication, from the status currently held in
            // IRData.
            Status newStatus = createStatus();

            this.communications.AttemptIRAction(this.view, (MeIrComs, stringList) =>
            {
                // The status is always written to the first unit.
                if (MeIrComs.SetExtendedStatus(newStatus, Unit.FirstUnit) != SetResponse.Success)
                {
                    stringList.Add(Properties.Resources.Setting_endpoint_status_failed + " " + Properties.Resources.Do_you_want_to_retry);
                }
                else
                {
                    message = new ExtendedStatusChanged(newStatus);
                }

            });

            if (message != null)
            {
                // Published only after the IR attempt returns, so subscribers see a status the
                // endpoint accepted.
                this.mediator.Publish(message);
                this.UpdateToggleEndpointType();
            }

            this.model.IRData.ActionsEnabled = true;
            this.model.IRData.ReadActionEnabled = true;
            // The reading is editable again only when the endpoint type permits editing.
            this.model.IRData.ReadingReadOnly = !this.model.IRData.Status.EndpointType.CanEditReading();
        }

        /// <summary>
        /// Checks status time sync.
        /// </summary>
        private void UpdateTimeSynchronization()
        {
            // Positive when the endpoint clock is ahead. Worked examples: 10 minutes ahead gives
            // 10 and is synchronized; 20 minutes behind gives -20 and is not.
            TimeSpan range = this.model.IRData.Time - DateTime.UtcNow;

            this.model.EndpointTimeSynchronized =
                range.TotalMinutes <= 15 && range.TotalMinutes >= -15;
        }

        private void UpdateToggleEndpointType()
        {
            // An ADE mag meter can be made an ELCD one and back; other types offer neither.
            EndpointType type = this.model.IRData.Status == null ? EndpointType.Unknown : this.model.IRData.Status.EndpointType;
            // The buttons offer the opposite type: Make ADE shows for ELCD mag meters, and Make
            // ELCD for ADE ones. A null status counts as Unknown and hides both.
            this.model.MakeAdeVisible = type == EndpointType.MagMeterElcd || type == EndpointType.MagMeterDualElcd;
            this.model.MakeElcdVisible = type == EndpointType.MagMeterAde || type == EndpointType.MagMeterDualAde;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes Child Presenters, and resources held externally.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (this.mediator != null)
            {
                // A null mediator means there is nothing to unsubscribe.
                this.mediator.Unsubscribe<IRDataUpdated>(this.OnIRDataUpdated);
                this.mediator.Unsubscribe<OrionMeUnitChanged>(this.OnUnitChanged);
            }

            if (this.view != null)
            {
                this.view.GetFlowRateStudy -= this.OnGetFlowRateStudy;
                this.view.MakeAde -= this.OnMakeAde;
                this.view.MakeElcd -= this.OnMakeElcd;
                this.view.SaveFlowRateStudy -= this.OnSaveFlowRateStudy;
                this.view.SetCurrentTime -= this.OnSetCurrentTime;
                this.view.SetGpsLocation -= this.OnSetGPSLocation;
                this.view.StartFlowRateStudy -= this.OnStartFlowRateStudy;
                // Replaces the model as the view's DataContext, so the view no longer holds the
                // model.
                this.view.DataContext = typeof(OrionMeIRProgrammingAdvancedFunctionViewModel);
                this.view.Remove();
                // The view is taken off its parent before it is disposed.
                this.view.SafeDispose();
            }

            // Release references to prevent memory leaks.
            // Presenter was still referenced after disposal was called. This code 
            // ensures that this class can get collected.
            this.communications = null;
            // Clearing the references lets this presenter and its view be collected even if
            // something still holds the presenter.
            this.view = null;
            this.model = null;
        }

        #endregion
    }
}
