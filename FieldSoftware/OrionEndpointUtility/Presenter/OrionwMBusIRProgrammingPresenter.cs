/*
 * Drives the IR programming panel for ORION wM-Bus endpoints. The static Read checks the firmware
 * family and then fills an OrionIRData from the endpoint's serial number, reading, extended status
 * and operating mode. The Program, Pause, Start and Stop view events each send commands through
 * AttemptIRActionWithRead. That method locks the panel's controls, runs the commands over the
 * communications factory, and starts a fresh read when no errors are reported. The view, model and
 * PerformRead come from BaseOrionIRProgrammingPresenter, whose DisposeManaged runs after the four
 * event handlers are unhooked.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
	public class OrionwMBusIRProgrammingPresenter : BaseOrionIRProgrammingPresenter
	{
		#region Private Member Variables
		/// <summary>
		/// Factory passed to AttemptActionEnsureSerialNumber together with the model's serial
		/// number and unit.
		/// </summary>
		private Func<IOrionWMBusIRCommunications> communications;
		private ActionTypeWalker clearStatusWalker;
		private EndpointUtilitySettings settings;
		#endregion

		#region Constructors
		public OrionwMBusIRProgrammingPresenter(
			IOrionIRProgrammingDetailsUserControl view,
			OrionIRData model,
			IMediator mediator,
			Func<IOrionWMBusIRCommunications> communications,
			EndpointUtilitySettings settings)
			: base(view, model, mediator)
		{
			this.communications = communications;
			this.settings = settings;
			// Created once and reused by every Program request.
			clearStatusWalker = new ActionTypeWalker();

			view.Program += OnProgram;
			view.Pause += OnPause;
			view.Start += OnStart;
			view.Stop += OnStop;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Reads a wM-Bus endpoint into data: serial number, current reading, extended status,
		/// endpoint type and firmware version. Throws when the firmware is not of the wM-Bus
		/// family, so the page tries the next family.
		/// </summary>
		public static void Read(IOrionWMBusIRCommunications coms, OrionIRData data)
		{
			var firmwareVersion = coms.GetFirmwareVersion();
			// The family check comes before any other read, so on the throw data is left
			// unchanged.
			if (!firmwareVersion.IsOrionWMBus)
				throw new ApplicationException("Not an ORION wM-Bus endpoint (firmware " + firmwareVersion + ").");

			// Every endpoint query below targets this unit.
			var unit = data.EndpointUnit;
			data.SerialNumber = coms.GetSerialNumber(unit);
			data.Reading = coms.GetCurrentReading(unit);
			data.Status = coms.GetExtendedStatus(unit);
			data.FirmwareVersion = firmwareVersion;
			data.FirmwareVersionVisible = true;
			// SerialNumber must already be set here because it feeds the endpoint type string.
			data.EndpointType = data.Status.GetEndpointTypeString(firmwareVersion, data.SerialNumber);
			data.IsDual = false;
			data.RadioStatus = Resources.ResourceManager.GetEnumString(coms.GetOperatingMode(), Resources.Culture);
			data.Time = DateTime.Now;
			data.HighPowerVisible = false;
			data.DailyReadingVisible = false;
			data.ListenVisible = false;
			// The endpoint type sets both whether the reading can be edited and whether the action
			// button says Force Read or Program.
			data.ReadingReadOnly = !data.Status.EndpointType.CanEditReading();
			data.ActionText = data.Status.EndpointType.RequiresForceRead() ? Resources.Force_Read : Resources.Program;
			data.InputBackColor = System.Drawing.SystemColors.Window;
			data.ActionsEnabled = true;
			data.ReadActionEnabled = true;
		}
		#endregion

		#region Private Methods
		private void AttemptIRActionWithRead(Action<IOrionWMBusIRCommunications, IList<string>> action)
		{
			// All three controls are locked before any IR traffic, so the user cannot start a
			// second action while one is running.
			model.ActionsEnabled = false;
			model.ReadActionEnabled = false;
			model.ReadingReadOnly = true;
			
			var success = false;
			communications.AttemptActionEnsureSerialNumber(view, (coms, errors) =>
				{
					action(coms, errors);
					// Success means the action returned with an empty error list; if the action
					// never runs, success stays false.
					success = errors.Count == 0;
				}, model.SerialNumber, model.EndpointUnit);

			// On success the read is left to unlock the controls; on failure they are unlocked
			// here, and the reading is editable again where the endpoint type allows it.
			if (success)
				PerformRead();
			else
			{
				model.ActionsEnabled = true;
				model.ReadActionEnabled = true;
				// This restores the read-only rule that Read applies.
				model.ReadingReadOnly = !model.Status.EndpointType.CanEditReading();
			}
		}
		#endregion

		#region Event Handlers
		private void OnProgram(object sender, EventArgs e)
		{
			AttemptIRActionWithRead((coms, errors) =>
				{
					coms.SetCurrentReading(model.EndpointUnit, model.Reading);
					var status = coms.GetExtendedStatus(model.EndpointUnit);
					// The status is read fresh from the endpoint, passed through
					// clearStatusWalker, then written back, so the write starts from the
					// endpoint's current flags rather than model.Status.
					clearStatusWalker.Apply(status);
					coms.SetExtendedStatus(status, model.EndpointUnit);
					// model.Status decides whether a force read is needed, but the freshly read
					// status decides the wait: 10 s for dual endpoints, 5 s otherwise, blocking
					// the calling thread.
					if (model.Status.EndpointType.RequiresForceRead())
					{
						coms.GetForceMeterRead(model.EndpointUnit);
						if (status.IsDual)
							Thread.Sleep(10000);
						else
							Thread.Sleep(5000);
					}
					
					// The log entry is written only if every earlier command in this block
					// returned.
					model.WriteLog("Reading Change", settings.AddHeader);
				});
		}

		private void OnPause(object sender, EventArgs e)
		{
			AttemptIRActionWithRead((coms, errors) =>
				{
					// Any response other than SetResponse.Sucess adds an error. The model's radio
					// status then stays unchanged and the controls are unlocked without a read.
					if (coms.SetOperatingMode(OperatingMode.Pause) == SetResponse.Sucess)
					{
						model.RadioStatus = Resources.ResourceManager.GetEnumString(OperatingMode.Pause, Resources.Culture);
						model.WriteLog("Radio PAUSE", settings.AddHeader);
					}
					else
						errors.Add("Endpoint refused command");
				});
		}

		private void OnStart(object sender, EventArgs e)
		{
			AttemptIRActionWithRead((coms, errors) =>
				{
					if (coms.SetOperatingMode(OperatingMode.Run) == SetResponse.Sucess)
					{
						model.RadioStatus = Resources.ResourceManager.GetEnumString(OperatingMode.Run, Resources.Culture);
						model.WriteLog("Radio START", settings.AddHeader);
					}
					else
						errors.Add("Endpoint refused command");
				});
		}

		private void OnStop(object sender, EventArgs e)
		{
			// ACS firmware skips the profiling warning. For other firmware, any answer but Yes
			// ends the handler before AttemptIRActionWithRead runs, so the controls are never
			// locked.
			if (model.FirmwareVersion.Type == FirmwareType.ACS
				|| TextDialog.ShowOn(view, Resources.Stopping_the_endpoint_suspends_data_profiling, Resources.Profile_Data_Warning, TextDialogButtons.YesNo) == DialogResult.Yes)
				AttemptIRActionWithRead((coms, errors) =>
				{
					if (coms.SetOperatingMode(OperatingMode.Stop) == SetResponse.Sucess)
					{
						model.RadioStatus = Resources.ResourceManager.GetEnumString(OperatingMode.Stop, Resources.Culture);
						model.WriteLog("Radio STOP", settings.AddHeader);
					}
					else
						errors.Add("Endpoint refused command");
				});
		}
		#endregion

		#region Inner Class Programming
		/// <summary>
		/// The four view handlers are removed before the base class releases its state.
		/// </summary>
		protected override void DisposeManaged()
		{
			if (view != null)
			{
				view.Program -= OnProgram;
				view.Pause -= OnPause;
				view.Start -= OnStart;
				view.Stop -= OnStop;
			}
			base.DisposeManaged();
		}
		#endregion
	}
}
