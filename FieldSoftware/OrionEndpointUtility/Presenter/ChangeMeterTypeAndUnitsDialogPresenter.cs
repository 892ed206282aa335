/*
 * Runs the dialog that changes an endpoint's meter size and type and its unit of measure. Display
 * copies the current values from the extended status into the dialog's selections, shows the
 * dialog and returns the model only when the user confirms. When the view raises Program, the
 * selections are written back into the status and sent over IR by the channel that matches the
 * firmware type. Handlers are picked by the status's runtime type through two walkers, so ADE and
 * RTR statuses share one flow.
 */
using System;
using System.Linq;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
	public class ChangeMeterTypeAndUnitsDialogPresenter : BasePresenter
	{
		private readonly IChangeMeterTypeAndUnitsDialog view;
		private readonly ChangeMeterTypeAndUnitsViewModel model;
		/// <summary>
		/// Factories, not live connections, one for each firmware family the dialog can program.
		/// </summary>
		private readonly Func<IOrionMeIRCommunications> communicationsMe;
		private readonly Func<IOrionCellularV5IRCommunications> communicationsV5;

		/// <summary>
		/// Both walkers are keyed by status type: one fills the dialog from a status, the other
		/// writes the dialog back into a status.
		/// </summary>
		private readonly ActionTypeWalker modifyStatusWalker;
		private readonly ActionTypeWalker assignViewModelWalker;

		public ChangeMeterTypeAndUnitsDialogPresenter(IChangeMeterTypeAndUnitsDialog view,
			Func<IOrionMeIRCommunications> communicationsMe, Func<IOrionCellularV5IRCommunications> communicationsV5)
		{
			this.view = view;
			this.communicationsMe = communicationsMe;
			this.communicationsV5 = communicationsV5;

			// The dropdown sources are built once from the enum values with localized names, so
			// the selections must be items from these lists for the value lookups to match.
			model = new ChangeMeterTypeAndUnitsViewModel
			{
				MeterSizeAndTypeDataSource = EnumExtensions.ToFieldItem<MeterSizeAndType>(Resources.ResourceManager, Resources.Culture).ToList(),
				UnitOfMeasureDataSource = EnumExtensions.ToFieldItem<UnitOfMeasure>(Resources.ResourceManager, Resources.Culture).ToList(),
				Synchronizer = view
			};

			view.DataContext = model;

			assignViewModelWalker = new ActionTypeWalker();
			assignViewModelWalker.Add<ADEExtendedStatus>(AssignViewModel);
			assignViewModelWalker.Add<RTRExtendedStatus>(AssignViewModel);

			modifyStatusWalker = new ActionTypeWalker();
			modifyStatusWalker.Add<ADEExtendedStatus>(ModifyStatus);
			modifyStatusWalker.Add<RTRExtendedStatus>(ModifyStatus);

			view.Program += OnProgram;
		}

		private void AssignViewModel(ADEExtendedStatus status)
		{
			// FirstOrDefault returns null when no item carries the status value, leaving that
			// dropdown empty rather than failing.
			model.SelectedMeterSizeAndType = model.MeterSizeAndTypeDataSource.FirstOrDefault(item => item.Value == status.MeterSizeAndType);
			model.SelectedUnitOfMeasure = model.UnitOfMeasureDataSource.FirstOrDefault(item => item.Value == status.UnitOfMeasure);
		}

		private void AssignViewModel(RTRExtendedStatus status)
		{
			model.SelectedMeterSizeAndType = model.MeterSizeAndTypeDataSource.FirstOrDefault(item => item.Value == status.MeterSizeAndType);
			model.SelectedUnitOfMeasure = model.UnitOfMeasureDataSource.FirstOrDefault(item => item.Value == status.UnitOfMeasure);
		}

		private void ModifyStatus(ADEExtendedStatus status)
		{
			// A null selection leaves the status field as it was, so a value that could not be
			// shown is sent back unchanged.
			if (model.SelectedMeterSizeAndType != null)
			{
				status.MeterSizeAndType = model.SelectedMeterSizeAndType.Value;
			}
			if (model.SelectedUnitOfMeasure != null)
			{
				status.UnitOfMeasure = model.SelectedUnitOfMeasure.Value;
			}
		}

		private void ModifyStatus(RTRExtendedStatus status)
		{
			if (model.SelectedMeterSizeAndType != null)
			{
				status.MeterSizeAndType = model.SelectedMeterSizeAndType.Value;
			}
			if (model.SelectedUnitOfMeasure != null)
			{
				status.UnitOfMeasure = model.SelectedUnitOfMeasure.Value;
			}
		}

		/// <summary>
		/// Returns null when the dialog is not confirmed; callers read the edited status from the
		/// returned model's IRData.
		/// </summary>
		public ChangeMeterTypeAndUnitsViewModel Display(OrionIRData data)
		{
			model.IRData = data;
			assignViewModelWalker.Apply(data.Status);

			var dialogResult = view.Display();
			if (!dialogResult)
			{
				return null;
			}

			return model;
		}

		/// <summary>
		/// Actions are disabled for the whole send and enabled again afterwards, whether it
		/// succeeds, fails or matches no firmware type.
		/// </summary>
		private void OnProgram(object sender, EventArgs e)
		{
			model.ActionsEnabled = false;
			// The selections must be written into the status before it is sent, or the endpoint
			// would get its old values.
			modifyStatusWalker.Apply(model.IRData.Status);

			if (model.IRData.FirmwareVersion.Type == FirmwareType.ADE)
			{
				// ADE endpoints also receive EndpointUnit for the serial number check; a non-Ok
				// response adds an error message, and only an Ok response closes the dialog
				// through view.Ok.
				communicationsMe
					.AttemptActionEnsureSerialNumber(view, (coms, errorMessages) =>
					{
						if (coms.SetExtendedStatus(model.IRData.Status, model.IRData.EndpointUnit) != SetResponse.Ok)
						{
							errorMessages.Add(Resources.Setting_endpoint_status_failed);
						}
						else
						{
							view.Ok();
						}
					}, model.IRData.SerialNumber, model.IRData.EndpointUnit);
			}
			else if (model.IRData.FirmwareVersion.Type == FirmwareType.OrionCellularV5)
			{
				// Cellular V5 endpoints use their own check, which takes only the serial number;
				// any other firmware type sends nothing.
				communicationsV5
					.AttemptActionEnsureSerialNumberOrionCellularV5(view, (coms, errorMessages) =>
					{
						if (coms.SetExtendedStatus(model.IRData.Status, model.IRData.EndpointUnit) != SetResponse.Ok)
						{
							errorMessages.Add(Resources.Setting_endpoint_status_failed);
						}
						else
						{
							view.Ok();
						}
					}, model.IRData.SerialNumber);
			}

			model.ActionsEnabled = true;
		}

		protected override void DisposeManaged()
		{
			// Unhooks the Program handler and replaces the DataContext so the view no longer holds
			// the model before it is disposed.
			if (view != null)
			{
				view.Program -= OnProgram;
				view.DataContext = typeof (ChangeMeterTypeAndUnitsViewModel);
				view.SafeDispose();
			}
		}
	}
}
