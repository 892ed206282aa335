/*
 * Runs radio requests against one endpoint from an advanced details dialog and shows the results
 * through a bound view model. The constructor binds the model to the view and subscribes a handler
 * to each dialog event. Each handler disables the dialog's actions, passes its request to
 * AttemptRFAction as a callback, then re-enables the actions once AttemptRFAction returns. Display
 * must run first, because it stores the serial number that every request reads. A flow rate study
 * read by OnGetFlowRateStudy stays in the model until OnSaveFlowRateStudy appends it to a file.
 */
using CalvaVo.FieldSoftware.Collections;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;
using System;
using CalvaVo.FieldSoftware.Orion;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    using System.Collections.Concurrent;
    using System.IO;
    using System.Runtime.CompilerServices;
    using FieldSoftware;

    /// <summary>
    /// Adapts dialog for reading radio settings from an endpoint.
    /// </summary>
    public class OrionMeRFAdvancedEndpointDetailsPresenter : BasePresenter
    {
        #region Constructors
        /// <summary>
        /// Initializes a new OrionMeRFAdvancedEndpointDetailsPresenter.
        /// </summary>
        /// <param name="view">
        /// The view to adapt.
        /// </param>
        /// <param name="communicationsCache">
        /// The communications cache.
        /// </param>
        /// <param name="statusPanelPresenterFactory">
        /// Creates the status panel presenter for an endpoint type.
        /// </param>
        /// <param name="mediator">
        /// The mediator instance to handle presenter communication.
        /// </param>
        public OrionMeRFAdvancedEndpointDetailsPresenter(
            IOrionMeRFAdvancedEndpointDetailsDialog view, 
            Cache<CacheKey, object> communicationsCache, 
            Func<string, IStatusPanelPresenter> statusPanelPresenterFactory,
            IMediator mediator)
        {
            this.view = view;
            // The radio calls use the ITransceiverProtocol cached under "OrionMe", wrapped in
            // OrionMeRFCommunications.
            communications = 
                new OrionMeRFCommunications(communicationsCache.Get<ITransceiverProtocol>("OrionMe"));
            this.mediator = mediator;
            this.statusPanelPresenterFactory = statusPanelPresenterFactory;

            // The view is the model's Synchronizer. The model then becomes the view's DataContext,
            // so the flags set by the handlers below drive the dialog.
            model = new OrionMeRFAdvancedEndpointDetailsViewModel
            {
                Synchronizer = view 
            }; 

            view.DataContext = model;
            view.GetExtendedStatus += OnGetExtendedStatus;
            view.GetVersion += OnGetFirmwareVersion;
            view.GetFlowRateStudy += OnGetFlowRateStudy;
            view.GetLocation += OnGetLocation;
            view.StartFlowRateStudy += OnStartFlowRateStudy;
            view.SaveFlowRateStudy += OnSaveFlowRateStudy;
        }
        private void OnGetExtendedStatus(object sender, EventArgs e)
        {
            // While the status is read, actions stay disabled, a message is shown and saving is
            // blocked.
            model.ActionEnabled = false;
            model.MessageVisible = true;
            model.SaveFlowRateStudyEnabled = false;

            communications.AttemptRFAction(view, (coms, errorMessages) =>
            {
                var response = coms.GetExtendedStatus(model.SerialNumber);
                // Any earlier status panel is disposed before a new one is created, so only one
                // panel is attached to the view.
                if (currentStatusPresenter != null)
                {
                    currentStatusPresenter.SafeDispose();
                }

                var endpointType = Orion.StatusExtensions.GetEndpointTypeString(response, model.SerialNumber);
                // Serial numbers above 99999999 get a "Cellular " prefix on the type name. For
                // example, 100000000 gives "Cellular " plus the type, while 99999999 keeps the
                // plain type.
                if (model.SerialNumber > 99999999u)
                {
                    endpointType = "Cellular " + endpointType;
                }

                // The factory picks the status panel presenter by this type string. The panel then
                // gets the raw response and the view to draw on.
                currentStatusPresenter = statusPanelPresenterFactory(endpointType);
                currentStatusPresenter.Attach(
                    response, 
                    view);
            });

            // Save is enabled again only if a flow study result is showing. Every radio handler
            // ends with this same rule.
            model.SaveFlowRateStudyEnabled = model.FlowRateVisible;
            model.MessageVisible = false;
            model.ActionEnabled = true;
        }
        private void OnGetFirmwareVersion(object sender, EventArgs e)
        {
            model.ActionEnabled = false;
            // The old version is cleared first, so a failed read leaves the field empty rather
            // than showing a stale value.
            model.Version = string.Empty;
            model.SaveFlowRateStudyEnabled = false;

            communications.AttemptRFAction(view, (coms, errorMessages) =>
            {
                var firmwareVersion = coms.GetVersion(model.SerialNumber);
                if (firmwareVersion != null)
                {
                    // The version is shown as Major.Minor. For example, major 3 and minor 12
                    // display as "3.12".
                    model.Version = firmwareVersion.Major + "." + firmwareVersion.Minor;
                }
                else
                {
                    // Messages added to errorMessages are left to AttemptRFAction to report.
                    errorMessages.Add(Resources.Unable_to_retrieve_firmware_version_from_endpoint);
                }
            });

            model.ActionEnabled = true;
            model.SaveFlowRateStudyEnabled = model.FlowRateVisible;
        }
        private void OnGetFlowRateStudy(object sender, EventArgs e)
        {
            // The previous result is hidden and discarded up front, so a failed read leaves
            // nothing that Save could append.
            model.FlowRateVisible = false;
            model.ActionEnabled = false;
            model.SaveFlowRateStudyEnabled = false;
            model.FirstFlowStudyResult = null;
            
            communications.AttemptRFAction(view, (coms, errorMessages) =>
            {
                model.FirstFlowStudyResult = coms.GetFlowRateStudyResults(model.SerialNumber);

                // Set this property so we can track who the data came from, and update the serial number 
                // in the file if the data is saved
                if (model.FirstFlowStudyResult != null)
                {
                    // The result is tagged with the endpoint it came from, and this serial number
                    // is written out with it on save.
                    model.FirstFlowStudyResult.SerialNumber = model.SerialNumber;
                }

                model.FlowRateVisible = model.FirstFlowStudyResult != null;
            });

            model.SaveFlowRateStudyEnabled = model.FlowRateVisible;
            model.ActionEnabled = true;
        }
        private void OnStartFlowRateStudy(object sender, EventArgs e)
        {
            model.SaveFlowRateStudyEnabled = false;
            model.ActionEnabled = false;
            model.SaveFlowRateStudyEnabled = false;

            communications.AttemptRFAction(view, (coms, errorMessages) =>
            {
                // The response is nullable. A null or any reply other than Acknowledged is
                // reported as a failure.
                AcknowledgementResponse? response = coms.StartFlowRateStudy(model.SerialNumber);
                if (response == AcknowledgementResponse.Acknowledged)
                {
                    TextDialog.ShowOn(
                        view,
                        Resources.Succefully_start_flow_rate_study,
                        Resources.Success);
                }
                else
                {
                    errorMessages.Add(Resources.Unable_to_start_flow_rate_study);
                }
            });

            model.SaveFlowRateStudyEnabled = model.FlowRateVisible;
            model.ActionEnabled = true;
        }
        private void OnSaveFlowRateStudy(object sender, EventArgs e)
        {
            model.ActionEnabled = false;
            try
            {
                // The target is RecFlowStudy.xml in an ORION folder under the user's Personal
                // folder. EnsureFileLocation is given the folder, the subfolder and the file name.
                var fileInfo = FileInfoExtensions.EnsureFileLocation(
                    Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                    "ORION",
                    "RecFlowStudy.xml");
                // Each save appends to the same file, so results from several endpoints build up
                // there.
                fileInfo.AppendFile(model.FirstFlowStudyResult);

                // Turning off Save and hiding the result keeps the other handlers from re-enabling
                // Save, since they copy it from FlowRateVisible. A new study must be read before
                // saving again.
                model.SaveFlowRateStudyEnabled = false;
                TextDialog.ShowOn(
                    view,
                    string.Format(Resources.Your_flow_rate_study_data_has_been_saved_to_the_file, fileInfo.ToString()),
                    Resources.Success);
                model.FlowRateVisible = false;
            }
            catch(Exception exception)
            {
                // The error text is formatted with a newline, the exception message and the stack
                // trace as its arguments.
                TextDialog.ShowOn(
                    view, 
                    string.Format(
                        Resources.An_unexpected_error_was_encountered_saving_your_Flow_Rate_Study, 
                        Environment.NewLine, 
                        exception.Message, 
                        exception.StackTrace), 
                    Resources.Unexpected_Error_Encountered);
            }
            // This runs after both the success path and the catch, so the dialog's actions come
            // back even when the save fails.
            model.ActionEnabled = true;
        }
        private void OnGetLocation(object sender, EventArgs e)
        {
            model.ActionEnabled = false;
            // The coordinates are hidden and blanked, so a failed request shows no old location.
            model.TextVisible = false;
            model.GpsLattitude = string.Empty;
            model.GpsLongitude = string.Empty;
            model.SaveFlowRateStudyEnabled = false;

            communications.AttemptRFAction(view, (coms, errorMessages) =>
            {
                var gpsCoordinates = coms.GetGPSCoordinates(model.SerialNumber);
                if (gpsCoordinates == null)
                {
                    errorMessages.Add(Resources.Unable_to_retrieve_GPS_location_from_endpoint);
                }
                else
                {
                    // When the endpoint answers but its fix is not valid, both fields show the
                    // GPS_Invalid text instead of numbers.
                    if (gpsCoordinates.IsValid)
                    {
                        model.TextVisible = true;
                        model.GpsLattitude = gpsCoordinates.Latitude.ToString();
                        model.GpsLongitude = gpsCoordinates.Longitude.ToString();
                    }
                    else
                    {
                        model.TextVisible = true;
                        model.GpsLattitude = Resources.GPS_Invalid;
                        model.GpsLongitude = Resources.GPS_Invalid;
                    }
                }
            });

            model.ActionEnabled = true;
            model.SaveFlowRateStudyEnabled = model.FlowRateVisible;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Displays the dialog for the given endpoint.
        /// </summary>
        /// <param name="serialNumber">The endpoint serial number.</param>
        public void Display(uint serialNumber)
        {
            // For V5 serial numbers, the firmware version, GPS location and flow rate study
            // options are hidden.
            model.FirmwareVersionVisible = !CommunicationExtensions.IsV5SerialNumber(serialNumber);
            model.GPSLocationVisible = !CommunicationExtensions.IsV5SerialNumber(serialNumber);
            model.FlowRateStudyVisible = !CommunicationExtensions.IsV5SerialNumber(serialNumber);
            model.SaveFlowRateStudyEnabled = false;
            model.FlowRateVisible = false;
            model.ActionEnabled = true;
            model.MessageVisible = false;
            model.TextVisible = false;
            // The serial number is stored before the dialog opens, because every handler reads
            // model.SerialNumber for its radio request.
            model.SerialNumber = serialNumber;
            view.Display();
        }
        /// <summary>
        /// Releases the view and the communications.
        /// </summary>
        protected override void DisposeManaged()
        {
            // The status panel created by OnGetExtendedStatus is owned by this presenter and is
            // released here.
            if (currentStatusPresenter != null)
            {
                currentStatusPresenter.SafeDispose();
                currentStatusPresenter = null;
            }

            // The handlers are detached and the view is disposed. Then the references are cleared.
            if (view != null)
            {
                view.GetFlowRateStudy -= OnGetFlowRateStudy;
                view.SaveFlowRateStudy -= OnSaveFlowRateStudy;
                view.GetVersion -= OnGetFirmwareVersion;
                view.GetLocation -= OnGetLocation;
                view.StartFlowRateStudy -= OnStartFlowRateStudy;
                view.DataContext = typeof(OrionMeRFAdvancedEndpointDetailsViewModel);
                view.SafeDispose();
            }

            communications = null;
            view = null;
            model = null;
        }
        #endregion

        private IOrionMeRFAdvancedEndpointDetailsDialog view;
        private IOrionMeRFCommunications communications;
        /// <summary>
        /// Maps an endpoint type string, possibly with the "Cellular " prefix, to a new status
        /// panel presenter.
        /// </summary>
        private Func<string, IStatusPanelPresenter> statusPanelPresenterFactory;
        private IMediator mediator;
        /// <summary>
        /// Shared state for all handlers: the serial number, the action and visibility flags, and
        /// the last flow study result.
        /// </summary>
        private OrionMeRFAdvancedEndpointDetailsViewModel model;
        /// <summary>
        /// The status panel for the last extended status read. It is replaced on each read and
        /// disposed with the presenter.
        /// </summary>
        private IStatusPanelPresenter currentStatusPresenter;
    }
}
