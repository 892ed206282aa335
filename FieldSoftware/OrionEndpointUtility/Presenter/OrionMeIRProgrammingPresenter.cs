/*
 * Drives the IR programming page for ME endpoints, turning the view's program, pause, start, stop,
 * toggle-unit and listen events into endpoint commands or mediator messages. Every endpoint
 * command runs through AttemptIRActionWithRead. It locks the page's actions and reading field,
 * runs the command with the supplied communications, and then either re-reads the endpoint through
 * PerformRead or unlocks the page so the user can retry. The static Read and ReadUnit fill an
 * OrionIRData from the endpoint; for dual endpoints they link a second OrionIRData through
 * NextUnitData, which the unit toggle swaps between.
 */
namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Resources;
    using System.Threading;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
    using CalvaVo.FieldSoftware.Orion;
    using CalvaVo.FieldSoftware.View;
    using CalvaVo.FieldSoftware.Shell.Messages;

    public class OrionMeIRProgrammingPresenter : BaseOrionIRProgrammingPresenter {
        /// <summary>
        /// Factory for the communications object, handed to AttemptActionEnsureSerialNumber with
        /// the model's serial number and unit rather than invoked here directly.
        /// </summary>
        private Func<IOrionMeIRCommunications> communications;
        /// <summary>
        /// Actions keyed by status type that clear alarm flags (tamper, coveral removal, reverse
        /// flow); built once in the constructor and applied in OnProgram to the status just read
        /// back from the endpoint.
        /// </summary>
        private ActionTypeWalker clearStatusWalker;
        /// <summary>
        /// Only AddHeader is read, and it is passed to every WriteLog call.
        /// </summary>
        private EndpointUtilitySettings settings;

        public OrionMeIRProgrammingPresenter(IOrionIRProgrammingDetailsUserControl view, OrionIRData model,
        IMediator mediator, Func<IOrionMeIRCommunications> communications, EndpointUtilitySettings settings)
        : base(view, model, mediator) {
            this.communications = communications;
            this.settings = settings;

            clearStatusWalker = new ActionTypeWalker();
            clearStatusWalker.Add<ADEStatus>(status => status.ReverseFlow = false);
            clearStatusWalker.Add<RTRStatus>(status => status.Tamper = false);
            clearStatusWalker.Add<ELCDStatus>(status => status.ReverseFlow = false);
            clearStatusWalker.Add<GasStatus>(status => {
                status.Tamper = false;
                status.CoveralRemoval = false;
                status.ReverseFlow = false;
            });
            
            // Each handler subscribed here, and the mediator subscription below, is removed in
            // DisposeManaged, so a new handler needs a matching removal there.
            this.view.Program += OnProgram;
            this.view.Pause += OnPause;
            this.view.Start += OnStart;
            this.view.Stop += OnStop;
            this.view.ToggleUnit += OnToggleUnit;
            this.view.Listen += OnListen;

            this.view.RawReadingChanged += this.OnRawReadingChanged;

            this.mediator.Subscribe<OrionMeUnitChanged>(this.OnUnitChange);
        }

        /// <summary>
        /// The action signals failure only by adding messages to errors; it is not expected to
        /// return a result.
        /// </summary>
        private void AttemptIRActionWithRead(Action<IOrionMeIRCommunications, IList<string>> action) {
            this.model.ActionsEnabled = false;
            this.model.ReadActionEnabled = false;
            /* This property is set to dereference the read only state on the
            reading field, preventing the user from toggling units while an
            action is performed. Without this, the user could potentially 
            alter the values just before a write, and cause confusion  */
            this.model.ReadingReadOnly = true;
            // Stays false unless the callback actually runs and leaves errors empty, so a callback
            // that is never invoked counts as failure and the controls are re-enabled.
            var successful = false;
            this.communications.AttemptActionEnsureSerialNumber(view,
                (coms, errors) => {
                    action(coms, errors);
                    // Evaluated after the action, so an error the action adds itself, such as the
                    // refused-command message, makes the attempt fail.
                    successful = errors.Count == 0;
                }, model.SerialNumber, model.EndpointUnit);
            if (successful) {
                /* this is the easiest way to ensure we update our IR Data from 
                the latest state.  This was chosen because coms.SelectEndpoint 
                is likely to be less readable and more errorprone */
                this.PerformRead();
            } else {
                /* If any of the publically available actions and subsequent 
                reads for the current coms class fail (registration, timeouts,
                etc) we want to re-enable them so the user may retry with the 
                currently selected communications method.  */
                this.model.ActionsEnabled = true;
                this.model.ReadActionEnabled = true;
                // Read-only is restored from the endpoint type rather than simply cleared, so
                // types that cannot take a typed reading stay locked.
                this.model.ReadingReadOnly = !this.model.Status.EndpointType.CanEditReading();
            }
        }

        /// <summary>
        /// Reads an ME endpoint into data: serial number, current reading, extended status,
        /// endpoint type and firmware version, and the second unit's values for a dual endpoint.
        /// Throws when the firmware is not of the ME family, so the page tries the next family.
        /// </summary>
        public static void Read(IOrionMeIRCommunications coms, OrionIRData data) {
            var firmwareVersion = coms.GetFirmwareVersion();
            if (!firmwareVersion.IsOrionME) {
                throw new ApplicationException("Not an ORION ME endpoint (firmware " + firmwareVersion + ").");
            }

            // The operating mode is queried once and the same text is given to both units of a
            // dual endpoint.
            var radioStatus = Properties.Resources.ResourceManager.GetEnumString(coms.GetOperatingMode(), Properties.Resources.Culture);
            ReadUnit(coms, data, data.EndpointUnit, firmwareVersion, radioStatus);
            // The endpoint's clock and GPS location, which the advanced functions show.
            data.Time = coms.GetCurrentTime();
            data.GpsPostion = coms.GetLocation();

            // Status here is the extended status ReadUnit just stored for the first unit.
            if (data.Status.IsDual) {
                // An existing second-unit object is reused so a re-read updates it in place. Both
                // objects then point at each other through NextUnitData, which OnToggleUnit and
                // OnUnitChange follow.
                var other = data.NextUnitData ?? new OrionIRData(Unit.Second);
                other.NextUnitData = data;
                data.NextUnitData = other;
                ReadUnit(coms, other, other.EndpointUnit, firmwareVersion, radioStatus);
            }
        }

        /// <summary>
        /// Fills one unit's data; firmware version and radio status are passed in so Read queries
        /// them only once per endpoint.
        /// </summary>
        private static void ReadUnit(IOrionMeIRCommunications coms, OrionIRData data, Unit unit, FirmwareVersion firmwareVersion, string radioStatus) {
            data.SerialNumber = coms.GetSerialNumber(unit);
            data.Reading = coms.GetCurrentReading(unit);
            data.Status = coms.GetExtendedStatus(unit);
            data.FirmwareVersion = firmwareVersion;
            data.FirmwareVersionVisible = true;
            data.EndpointType = data.Status.GetEndpointTypeString(firmwareVersion, data.SerialNumber);
            data.IsDual = data.Status.IsDual;
            data.RadioStatus = radioStatus;
            data.Time = DateTime.Now;
            // ME endpoints have no high power command; the reading can be typed in only where the
            // type allows it, and types that need a forced read program by forcing one.
            data.HighPowerVisible = false;
            data.DailyReadingVisible = false;
            data.ReadingReadOnly = !data.Status.EndpointType.CanEditReading();
            data.ActionText = data.Status.EndpointType.RequiresForceRead() ? Properties.Resources.Force_Read : Properties.Resources.Program;
            data.InputBackColor = SystemColors.Window;
            data.ActionsEnabled = true;
            data.ReadActionEnabled = true;
        }

        private void OnProgram(object sender, EventArgs e) {
            AttemptIRActionWithRead((coms, errors) => {
                // Order matters: the reading is written first, then the status is fetched fresh,
                // cleared and written back, so the flags are reset on the endpoint's current
                // status rather than on the cached model copy.
                coms.SetCurrentReading(model.EndpointUnit, this.model.Reading);
                var status = coms.GetExtendedStatus(model.EndpointUnit);
                this.clearStatusWalker.Apply(status);
                coms.SetExtendedStatus(status, model.EndpointUnit);
                // The force-read check uses the cached model status, but the wait uses the status
                // just read. It blocks this thread for 10000 ms on a dual endpoint and 5000 ms
                // otherwise, before the re-read that follows success.
                if(model.Status.EndpointType.RequiresForceRead()) {
                    coms.GetForceMeterRead(model.EndpointUnit);
                    if(status.IsDual) {
                        Thread.Sleep(10000);
                    } else {
                        Thread.Sleep(5000);
                    }
                }
                // Nothing in this action adds to errors, so reaching this line without an
                // exception makes the attempt count as successful.
                this.model.WriteLog("Reading Change", this.settings.AddHeader);
            });
        }

        private void OnPause(object sender, EventArgs e) {
            AttemptIRActionWithRead((coms, errors) => {
                // Any response other than Success becomes an error, which skips the re-read and
                // re-enables the controls.
                switch (coms.SetOperatingMode(OperatingMode.PAUSE)) {
                    case SetResponse.Success:
                    this.model.RadioStatus = Properties.Resources.ResourceManager.GetEnumString(OperatingMode.PAUSE, Properties.Resources.Culture);
                    this.model.WriteLog("Radio PAUSE", this.settings.AddHeader);
                    break;
                    default:
                    errors.Add("Endpoint refused command");
                    break;
                }
            });
        }

        private void OnStart(object sender, EventArgs e) {
            AttemptIRActionWithRead((coms, errors) => {
                // Same pattern as OnPause, with NORMAL as the mode.
                switch (coms.SetOperatingMode(OperatingMode.NORMAL)) {
                    case SetResponse.Success:
                    this.model.RadioStatus = Properties.Resources.ResourceManager.GetEnumString(OperatingMode.NORMAL, Properties.Resources.Culture);
                    this.model.WriteLog("Radio START", this.settings.AddHeader);
                    break;
                    default:
                    errors.Add("Endpoint refused command");
                    break;
                }
            });
        }

        private void OnStop(object sender, EventArgs e) {
            // Note: Stopping the endpoint suspends the data profiling
            if(this.model.FirmwareVersion.Type != FirmwareType.C10000 &&
               TextDialog.ShowOn(this.view,
                                 Properties.Resources.Stopping_the_endpoint_suspends_data_profiling,
                                 Properties.Resources.Profile_Data_Warning, TextDialogButtons.YesNo) != System.Windows.Forms.DialogResult.Yes) {
                return;
            }
            
            AttemptIRActionWithRead((coms, errors) => {
                // Same pattern as OnPause, with STOP as the mode.
                switch (coms.SetOperatingMode(OperatingMode.STOP)) {
                    case SetResponse.Success:
                    this.model.RadioStatus = Properties.Resources.ResourceManager.GetEnumString(OperatingMode.STOP, Properties.Resources.Culture);
                    this.model.WriteLog("Radio STOP", this.settings.AddHeader);
                    break;
                    default:
                    errors.Add("Endpoint refused command");
                    break;
                }
            });
        }

        private void OnToggleUnit(object sender, EventArgs e) {
            // Needs NextUnitData, which Read sets only for dual endpoints. The message names the
            // other unit, and this presenter's own OnUnitChange receives it too.
            mediator.Publish(new OrionMeUnitChanged(model.NextUnitData.EndpointUnit, model));
        }

        private void OnListen(object sender, EventArgs e) {
            this.mediator.Publish(new OpenModuleApplication("Quick Read"));
            this.mediator.Publish(new ListenTo(this.model.SerialNumber, "OrionMe"));
        }

        private void OnUnitChange(OrionMeUnitChanged changeInfo) {
            // Example: the model shows the first unit and the message names the second, so the
            // model switches to NextUnitData; a message naming the unit already shown changes
            // nothing.
            if (this.model.EndpointUnit != changeInfo.CurrentUnit) {
                this.ChangeModel(this.model.NextUnitData);
            }
        }

        private void OnRawReadingChanged(object sender, EventArgs e) {
            // Marks the reading field once its raw text changes; ReadUnit resets InputBackColor to
            // SystemColors.Window on the next read.
            this.view.SetReadingInputBackColor(Color.Pink);
        }



        /// <summary>
        /// Detaches everything the constructor attached before the base class disposes its own
        /// resources.
        /// </summary>
        protected override void DisposeManaged() {
            if(this.view != null) {
                this.view.Program -= OnProgram;
                this.view.Pause -= OnPause;
                this.view.Start -= OnStart;
                this.view.Stop -= OnStop;
                this.view.ToggleUnit -= OnToggleUnit;
                this.view.Listen -= OnListen;
                this.view.RawReadingChanged -= this.OnRawReadingChanged;
            }

            if(this.mediator != null) {
                this.mediator.Unsubscribe<OrionMeUnitChanged>(this.OnUnitChange); 
            }
            base.DisposeManaged();
        }
    }
}
