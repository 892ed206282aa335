/*
 * Fills the wM-Bus SCR extended status panel. It owns a view model bound as the view's DataContext
 * and copies alarm flags and localized enum names into it from an SCRWMBusExtendedStatus. That
 * copy happens on Attach and again each time the mediator publishes IRDataUpdated. The
 * change-meter-information event opens a dialog, and the user's choices overwrite the displayed
 * meter type and units. DisposeManaged unsubscribes from the mediator, unhooks the event, and
 * removes and disposes the view.
 */
using System;
using System.Collections.Generic;
using System.Resources;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
	public class OrionwMBusSCRStatusPanelPresenter : CalvaVo.FieldSoftware.Presenter.BasePresenter, IStatusPanelPresenter
	{
		private IOrionwMBusSCRStatusPanel view;
		private IMediator mediator;
		private Func<ChangeMeterTypeAndUnitsDialogPresenter> changeMeterTypeAndUnitsDialog;
		private OrionwMBusSCRExtendedStatusViewModel model;

		public OrionwMBusSCRStatusPanelPresenter(IOrionwMBusSCRStatusPanel view, IMediator mediator, Func<ChangeMeterTypeAndUnitsDialogPresenter> changeMeterTypeAndUnitsDialog)
		{
			this.view = view;
			this.mediator = mediator;
			this.changeMeterTypeAndUnitsDialog = changeMeterTypeAndUnitsDialog;
			this.model = new OrionwMBusSCRExtendedStatusViewModel();
			// The view must implement ISynchronizer, or this cast throws InvalidCastException.
			this.model.Synchronizer = (ISynchronizer)view;

			this.view.DataContext = model;

			this.mediator.Subscribe<IRDataUpdated>(OnIRDataUpdated);
			this.view.ChangeMeterInformation += this.OnChangeMeterInformation;
		}

		private void OnIRDataUpdated(IRDataUpdated msg)
		{
			// The IR data is stored so a later meter-information dialog receives the latest data.
			this.model.IRData = msg.IRData;

			this.SetupViewModel(msg.IRData.Status);
		}

		private void OnChangeMeterInformation(object sender, EventArgs e)
		{
			// A new dialog comes from the factory on each click and is disposed afterwards. A null
			// result or a null selection leaves the shown value unchanged.
			using (var dialog = this.changeMeterTypeAndUnitsDialog())
			{
				var results = dialog.Display(this.model.IRData);
				if (results != null)
				{
					if (results.SelectedMeterSizeAndType != null)
						this.model.MeterSizeAndType = results.SelectedMeterSizeAndType.DisplayName;

					if (results.SelectedUnitOfMeasure != null)
						this.model.UnitOfMeasure = results.SelectedUnitOfMeasure.DisplayName;
				}
			}
		}

		public void SetupViewModel(Status data)
		{
			// The data must be an SCRWMBusExtendedStatus. Any other type makes the as-cast yield
			// null, and the next line then throws NullReferenceException.
			this.model.Status = data as CalvaVo.FieldSoftware.Orion.SCRWMBusExtendedStatus;

			this.model.Tamper = this.model.Status.Tamper;
			this.model.ReverseFlow = this.model.Status.ReverseFlow;
			this.model.BadEncoder = this.model.Status.BadEncoder;
			this.model.LowBattery = this.model.Status.LowBattery;
			this.model.Leak = this.model.Status.Leak;
			this.model.NoUsage = this.model.Status.NoUsage;
			// The BrokenPipe flag shown in the panel comes from the status's Overflow bit.
			this.model.BrokenPipe = this.model.Status.Overflow;
			this.model.EncoderError = this.model.Status.EncoderError;

			this.model.MeterSizeAndType = Resources.ResourceManager.GetEnumString(this.model.Status.MeterSizeAndType, Resources.Culture);
			this.model.EncoderProtocol = Resources.ResourceManager.GetEnumString(this.model.Status.EncoderProtocol, Resources.Culture);
			this.model.UnitOfMeasure = Resources.ResourceManager.GetEnumString(this.model.Status.UnitOfMeasure, Resources.Culture);
			this.model.Medium = Resources.ResourceManager.GetEnumString(this.model.Status.Medium, Resources.Culture);
			this.model.EncoderType = Resources.ResourceManager.GetEnumString(this.model.Status.EncoderType, Resources.Culture);
		}

		public void Attach(OrionIRData data, IParentView parent)
		{
			// IRData is set first so the overload below finds it non-null and shows the actions.
			model.IRData = data;
			this.Attach(data.Status, parent);
		}

		public void Attach(Status status, IParentView parent)
		{
			// Actions are shown only when IR data is on the model. A status-only attach keeps any
			// IRData left from an earlier attach or update.
			this.model.ActionsVisible = this.model.IRData != null;

			this.SetupViewModel(status);

			this.model.Synchronizer = (ISynchronizer)view;

			parent.Attach(view);
		}


		protected override void DisposeManaged()
		{
			// Each step is null-checked, and the fields are cleared at the end.
			if (this.mediator != null)
				this.mediator.Unsubscribe<IRDataUpdated>(OnIRDataUpdated);

			if (this.view != null)
			{
				this.view.ChangeMeterInformation -= this.OnChangeMeterInformation;
				this.view.DataContext = typeof(OrionwMBusSCRExtendedStatusViewModel);
				this.view.Remove();
				this.view.SafeDispose();
			}

			this.mediator = null;
			this.model = null;
			this.view = null;
		}
	}
}
