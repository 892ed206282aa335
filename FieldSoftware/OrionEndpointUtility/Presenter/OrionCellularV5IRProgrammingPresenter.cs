/*
 * Drives the IR programming screen for a cellular V5 endpoint. The view's Start, Pause and Stop
 * events switch the radio's operating mode, and Program either writes the entered reading or
 * forces a read. Both paths disable the model's action and read controls first. They then run
 * their device work inside AttemptActionEnsureSerialNumberOrionCellularV5, on communications from
 * the injected factory, checked against the model's serial number. Moving into network search from
 * another mode either runs the network test over IR or shows an activation message, depending on
 * settings. Handlers are wired in the constructor and removed in DisposeManaged.
 */
using System;
using System.Resources;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.Shell.Messages;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
	public partial class OrionCellularV5IRProgrammingPresenter : BaseOrionIRProgrammingPresenter
	{
		private INetworkTestDialog networkView;
		private Func<IOrionCellularV5IRCommunications> communications;
		private Func<NetworkTestDialogPresenter> networkTestPresenter;
		private EndpointUtilitySettings settings;
		private ITextDialogDisplayer textDialogDisplayer;

		public OrionCellularV5IRProgrammingPresenter(IOrionIRProgrammingDetailsUserControl view, OrionIRData model, IMediator mediator, Func<IOrionCellularV5IRCommunications> communications, Func<NetworkTestDialogPresenter> networkTestPresenter, INetworkTestDialog networkView, EndpointUtilitySettings settings, ITextDialogDisplayer textDialogDisplayer)
			: base(view, model, mediator)
		{
			this.communications = communications;
			this.networkTestPresenter = networkTestPresenter;
			this.settings = settings;
			this.networkView = networkView;
			this.textDialogDisplayer = textDialogDisplayer;

			view.Start += this.OnStart;
			view.Stop += this.OnStop;
			view.Program += this.OnProgram;
			view.Pause += this.OnPause;
			view.Listen += this.OnListen;
		}

		/// <summary>
		/// Runs against networkView rather than the main view. The controls are restored after the
		/// attempt call returns.
		/// </summary>
		private void ChangeOperatingMode(OperatingMode mode, string logString)
		{
			model.ActionsEnabled = false;
			model.ReadActionEnabled = false;
			model.ReadingReadOnly = true;

			communications.AttemptActionEnsureSerialNumberOrionCellularV5(networkView, (coms, errors) =>
			{
				if (mode == OperatingMode.NetworkSearch)
				{
					// A null LTERegistrationTimeout setting falls back to 60. The device clock is
					// set to UTC so searching starts with current time.
					coms.SetNetworkRegistrationTimeout(settings.LTERegistrationTimeout ?? 60);
					coms.SetCurrentTime(DateTime.UtcNow);
				}

				// The mode is read before the change so the start-up branch below fires only on a
				// real transition. For example, pressing Start while the device is already in
				// NetworkSearch skips the test and the dialog.
				var originalMode = coms.GetOperatingMode();

				var resp = coms.SetOperatingMode(mode);
				if (resp == SetResponse.Success)
				{
					if (originalMode != OperatingMode.NetworkSearch && mode == OperatingMode.NetworkSearch)
					{
						// With ActivateViaIR true, the network test runs over this connection and
						// the connection is disposed afterwards. Otherwise the user is told to
						// verify activation online.
						if (settings.ActivateViaIR == true)
						{
							this.NetworkTest(coms);
							coms.SafeDispose();
						}
						else
						{
							textDialogDisplayer.ShowOn(view, @"Network communication has started. " + Environment.NewLine + Environment.NewLine + "Using an internet connected device, visit https://endpointstatus.example to verify activation.", @"Network Communication Started", TextDialogButtons.OK);
						}
					}

					// RadioStatus shows the localized name of the requested mode, and it is logged
					// only after the device reports Success.
					model.RadioStatus = Resources.ResourceManager.GetEnumString(mode, Resources.Culture);
					model.WriteLog(logString, settings.AddHeader);
				}
				else
				{
					// Any response other than Success throws, so the attempt wrapper treats the
					// mode change as failed and RadioStatus stays unchanged.
					throw new ApplicationException();
				}
			}, model.SerialNumber);

			model.ActionsEnabled = true;
			model.ReadActionEnabled = true;
			// ReadingReadOnly is restored from the endpoint type rather than to a fixed value, so
			// types that cannot edit readings stay read-only.
			model.ReadingReadOnly = !model.Status.EndpointType.CanEditReading();
		}

		private void OnPause(object sender, EventArgs e)
		{
			this.ChangeOperatingMode(OperatingMode.Standby, @"Radio PAUSE");
		}

		private void OnStart(object sender, EventArgs e)
		{
			this.ChangeOperatingMode(OperatingMode.NetworkSearch, "Radio START");
		}

		private void OnStop(object sender, EventArgs e)
		{
			this.ChangeOperatingMode(OperatingMode.Offline, "Radio Stop");
		}

		private void OnProgram(object sender, EventArgs e)
		{
			// Set to true only if the lambda reaches its end, so a throw inside the attempt leaves
			// it false.
			var success = false;

			model.ActionsEnabled = false;
			model.ReadActionEnabled = false;
			model.ReadingReadOnly = true;

			communications.AttemptActionEnsureSerialNumberOrionCellularV5(view, (coms, errors) =>
			{
				// Endpoint types that require a forced read ignore model.Reading and make the
				// device read itself instead.
				if (model.Status.EndpointType.RequiresForceRead() == true)
					coms.ForceRead(Unit.NotChanging);
				else    
					coms.SetCurrentReading(Unit.NotChanging, model.Reading);

				success = true;
			}, model.SerialNumber);

			if (success == true)
			{
				this.model.WriteLog(@"Reading Change", settings.AddHeader);

				// On success the method logs and re-reads, then returns without re-enabling the
				// controls here. Only the failure path restores them below.
				this.PerformRead();

				return;
			}

			model.ActionsEnabled = true;
			model.ReadActionEnabled = true;
			model.ReadingReadOnly = !model.Status.EndpointType.CanEditReading();
		}

		protected override void DisposeManaged()
		{
			if (view != null)
			{
				view.Program -= this.OnProgram;
				view.Start -= this.OnStart;
				view.Stop -= this.OnStop;
				view.Pause -= this.OnPause;
				view.Listen -= this.OnListen;
				// The DataContext is replaced with a Type object, which drops the binding to the
				// model before the references are cleared.
				view.DataContext = typeof(OrionIRData);
			}

			base.DisposeManaged();

			this.communications = null;
			this.mediator = null;
			this.model = null;
		}
	}
}
