/*
 * Connects the buttons of an IR programming view for CE endpoints to radio, reading and high power
 * commands, and fills the shared OrionIRData model from an endpoint. Each button handler first
 * turns off the view's actions and locks the reading. It then runs its commands through
 * AttemptActionEnsureSerialNumber, passing the model's serial number, and stores the radio mode it
 * reads back and a log entry in the model. Finally it turns the actions back on and sets the
 * reading lock from whether the endpoint type allows editing. The handlers read
 * model.Status.EndpointType, so Status must already be filled, for example by Read. DisposeManaged
 * removes the same six event handlers the constructor adds.
 */
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.View;
using System;
using System.Resources;
using System.Threading;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    public class OrionCeIRProgrammingPresenter : BaseOrionIRProgrammingPresenter
    {
        /// <summary>
        /// Passed both to StartHighPower and into the confirmation message, so the command and the
        /// text shown to the user always carry the same number.
        /// </summary>
        private const int highPowerDuration = 6;
        /// <summary>
        /// A factory rather than one connection: every handler reaches the endpoint only through
        /// AttemptActionEnsureSerialNumber, which passes a connection and an errors value to the
        /// action. It is set to null on dispose.
        /// </summary>
        private Func<IOrionCeIRCommunications> communications;
        private EndpointUtilitySettings settings;

        public OrionCeIRProgrammingPresenter(IOrionIRProgrammingDetailsUserControl view, OrionIRData model, IMediator mediator,
            Func<IOrionCeIRCommunications> communications, EndpointUtilitySettings settings)
            : base(view, model, mediator)
        {
            this.communications = communications;
            this.settings = settings;

            // These six subscriptions must match the unsubscriptions in DisposeManaged, or the
            // view keeps this presenter alive and still calls it.
            view.HighPower += OnHighPower;
            view.Program += OnProgram;
            view.Start += OnStart;
            view.Stop += OnStop;
            view.Pause += OnPause;
            view.Listen += OnListen;
        }

        /// <summary>
        /// Reads a CE endpoint into data: status (with the gas ratio and rollover for gas
        /// integral endpoints), serial number, reading and radio mode. A CE endpoint answers no
        /// other family's requests, so the page tries this family after ME.
        /// </summary>
        public static void Read(IOrionCeIRCommunications coms, OrionIRData data)
        {
            var status = coms.GetStatus();
            // A null status means the endpoint did not answer as a CE endpoint, so the method
            // throws before touching data, and the caller can treat this as the wrong family.
            if (status == null)
            {
                throw new ApplicationException("Not an ORION CE endpoint.");
            }

            // The type from status is needed to request the serial number. The serial number is
            // then fed back into status, so GetEndpointTypeString sees both.
            var endpointType = status.EndpointType;
            data.SerialNumber = coms.GetSerialNumber(endpointType);
            status.UpdateFromSerialNumber(data.SerialNumber);
            data.Reading = coms.GetReading(endpointType);
            data.Status = status;
            data.EndpointType = status.GetEndpointTypeString(data.SerialNumber);
            data.IsDual = false;
            data.RadioStatus = Resources.ResourceManager.GetEnumString(coms.GetOperatingMode(endpointType, data.SerialNumber), Resources.Culture);
            data.Time = DateTime.Now;
            // CE endpoints report no firmware version; they have the high power command.
            data.FirmwareVersionVisible = false;
            data.HighPowerVisible = true;
            data.DailyReadingVisible = false;
            // For example, a type whose CanEditReading is false leaves the reading box read-only.
            data.ReadingReadOnly = !endpointType.CanEditReading();
            // Force-read types label the action button Force_Read, which matches OnProgram's extra
            // radio cycle for those types.
            data.ActionText = endpointType.RequiresForceRead() ? Resources.Force_Read : Resources.Program;
            data.InputBackColor = System.Drawing.SystemColors.Window;
            data.ActionsEnabled = true;
            data.ReadActionEnabled = true;
        }

        private void OnHighPower(object sender, EventArgs e)
        {
            model.ActionsEnabled = false;
            model.ReadActionEnabled = false;
            model.ReadingReadOnly = true;

            // Set only on the last line of the action, so the log entry and dialog appear only
            // after StartHighPower has returned.
            var success = false;
            communications.AttemptActionEnsureSerialNumber(view, (coms, errors) =>
            {
                coms.StartHighPower(highPowerDuration);
                success = true;
            }, model.SerialNumber);

            if (success)
            {
                model.WriteLog("On HighPower", settings.AddHeader);
                TextDialog.ShowOn(view, string.Format(Resources.Endpoint_is_now_broadcasting_at_high_power_for_the_next_minutes, highPowerDuration),
                    Resources.High_Power_Mode_Started, TextDialogButtons.OK);
            }

            // Restored whether or not the command succeeded, so the view is never left locked.
            model.ActionsEnabled = true;
            model.ReadActionEnabled = true;
            model.ReadingReadOnly = !model.Status.EndpointType.CanEditReading();
        }

        private void OnListen(object sender, System.EventArgs e)
        {
            // Opens the Quick Read module first, then asks it to listen for this serial number as
            // an OrionCe endpoint.
            mediator.Publish(new OpenModuleApplication("Quick Read"));
            mediator.Publish(new ListenTo(model.SerialNumber, "OrionCe"));
        }

        private void OnProgram(object sender, EventArgs e)
        {
            var success = false;
            model.ActionsEnabled = false;
            model.ReadActionEnabled = false;
            model.ReadingReadOnly = true;

            communications.AttemptActionEnsureSerialNumber(view, (coms, errors) =>
            {
                // Every type except OrionME has its tamper flag cleared, and only the first byte
                // of the status array is written back.
                if (model.Status.EndpointType != EndpointType.OrionME)
                {
                    model.Status.Tamper = false; //Clear Tamper
                    byte[] statusArray = model.Status.ToArray();
                    coms.SetStatus(statusArray[0]); //Status Byte
                }

                coms.SetReading(model.Reading, model.Status.EndpointType);

                //Force Read
                if (model.Status.EndpointType.RequiresForceRead())
                {
                    // For force-read types the radio is stopped and paused, the mode is recorded,
                    // and then the radio is started again. RadioStatus therefore ends up showing
                    // the mode read after the restart.
                    coms.StopRadio();//Stop
                    coms.PauseRadio();//Pause
                    model.RadioStatus = Resources.ResourceManager.GetEnumString(coms.GetOperatingMode(model.Status.EndpointType, model.SerialNumber),
                        Resources.Culture);
                    coms.StartRadio();//Start
                    model.RadioStatus = Resources.ResourceManager.GetEnumString(coms.GetOperatingMode(model.Status.EndpointType, model.SerialNumber),
                        Resources.Culture);
                }

                success = true;
            }, model.SerialNumber);

            // This wait runs for force-read types whether or not the action succeeded. It blocks
            // the calling thread for 2.5 seconds before the reading is read back.
            if (model.Status.EndpointType.RequiresForceRead())
            {
                Thread.Sleep(2500);
            }

            // On success the handler logs the change and re-reads the endpoint through
            // PerformRead, then returns. The flag restore below runs only when the action did not
            // complete.
            if (success)
            {
                model.WriteLog("Reading Change", settings.AddHeader);
                PerformRead();
                return;
            }

            model.ActionsEnabled = true;
            model.ReadActionEnabled = true;
            model.ReadingReadOnly = !model.Status.EndpointType.CanEditReading();
        }

        private void OnStart(object sender, EventArgs e)
        {
            model.ActionsEnabled = false;
            model.ReadActionEnabled = false;
            model.ReadingReadOnly = true;

            communications.AttemptActionEnsureSerialNumber(view, (coms, errors) =>
            {
                // A cell center tower first goes through a start, stop and pause cycle, and then
                // the usual start below.
                if (model.Status.EndpointType == EndpointType.OrionCellCenterTower)
                {
                    coms.StartRadio();//Start
                    coms.StopRadio();//Stop
                    coms.PauseRadio();//Pause
                }

                // The mode is read back after starting, so RadioStatus shows what the endpoint
                // reports rather than the requested state.
                coms.StartRadio(); //Start
                OperatingMode operatingMode = coms.GetOperatingMode(model.Status.EndpointType, model.SerialNumber);
                model.RadioStatus = Resources.ResourceManager.GetEnumString(operatingMode, Resources.Culture);
                model.WriteLog("Radio START", settings.AddHeader);
            }, model.SerialNumber);

            model.ActionsEnabled = true;
            model.ReadActionEnabled = true;
            model.ReadingReadOnly = !model.Status.EndpointType.CanEditReading();
        }

        private void OnStop(object sender, EventArgs e)
        {
            model.ActionsEnabled = false;
            model.ReadActionEnabled = false;
            model.ReadingReadOnly = true;

            communications.AttemptActionEnsureSerialNumber(view, (coms, errors) =>
            {
                // After the stop, the mode is read back from the endpoint and logged, as in
                // OnStart.
                coms.StopRadio(); //Stop
                OperatingMode operatingMode = coms.GetOperatingMode(model.Status.EndpointType, model.SerialNumber);
                model.RadioStatus = Resources.ResourceManager.GetEnumString(operatingMode, Resources.Culture);
                model.WriteLog("Radio STOP", settings.AddHeader);
            }, model.SerialNumber);

            model.ActionsEnabled = true;
            model.ReadActionEnabled = true;
            model.ReadingReadOnly = !model.Status.EndpointType.CanEditReading();
        }

        private void OnPause(object sender, EventArgs e)
        {
            model.ActionsEnabled = false;
            model.ReadActionEnabled = false;
            model.ReadingReadOnly = true;

            communications.AttemptActionEnsureSerialNumber(view, (coms, errors) =>
            {
                // Pause is always preceded by a stop, so the endpoint reaches the paused mode from
                // the stopped mode.
                coms.StopRadio(); //Stop
                coms.PauseRadio(); //Pause
                OperatingMode operatingMode = coms.GetOperatingMode(model.Status.EndpointType, model.SerialNumber);
                model.RadioStatus = Resources.ResourceManager.GetEnumString(operatingMode, Resources.Culture);
                model.WriteLog("Radio PAUSE", settings.AddHeader);
            }, model.SerialNumber);

            model.ActionsEnabled = true;
            model.ReadActionEnabled = true;
            model.ReadingReadOnly = !model.Status.EndpointType.CanEditReading();
        }


        /// <summary>
        /// The view is checked for null before unsubscribing. The base class is disposed next, and
        /// the communications factory and mediator references are dropped last.
        /// </summary>
        protected override void DisposeManaged()
        {
            if (view != null)
            {
                view.HighPower -= OnHighPower;
                view.Program -= OnProgram;
                view.Start -= OnStart;
                view.Stop -= OnStop;
                view.Pause -= OnPause;
                view.Listen -= OnListen;
            }
            base.DisposeManaged();
            communications = null;
            mediator = null;
        }
    }
}
