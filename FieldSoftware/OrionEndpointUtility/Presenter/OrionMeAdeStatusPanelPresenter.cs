/*
 * Shows an ME ADE endpoint's extended status on a status panel. The view model is filled from an
 * ADEExtendedStatus whenever an IRDataUpdated or OrionMeUnitChanged message arrives, or when the
 * panel is attached to a parent. Enum values such as meter size, encoder protocol and unit are
 * turned into localized strings through the resource manager. A meter type and units dialog can
 * update the displayed names. DisposeManaged removes both subscriptions and the view event, then
 * releases the view.
 */
using System;
using System.Resources;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
	public class OrionMeAdeStatusPanelPresenter : BasePresenter, IStatusPanelPresenter
	{
		#region Private Member Variables
		private IOrionMeAdeStatusPanel view;
		private IMediator mediator;
		/// <summary>
		/// Called for each change request; the using block disposes each dialog it returns.
		/// </summary>
		private Func<ChangeMeterTypeAndUnitsDialogPresenter> changeMeterTypeAndUnitsDialog;
		private Model.OrionMeAdeExtendedStatusViewModel model;
		/// <summary>
		/// Set only by the public SetupViewModel overload.
		/// </summary>
		private Action programmingAction;
		#endregion

		#region Constructors
		public OrionMeAdeStatusPanelPresenter(IOrionMeAdeStatusPanel view, IMediator mediator, Func<ChangeMeterTypeAndUnitsDialogPresenter> changeMeterTypeAndUnitsDialog)
		{
			this.view = view;
			this.mediator = mediator;
			this.changeMeterTypeAndUnitsDialog = changeMeterTypeAndUnitsDialog;
			model = new Model.OrionMeAdeExtendedStatusViewModel();
			model.Synchronizer = view;
			view.DataContext = model;

			// Both subscriptions lead to the same refresh: replace IRData, then rerun
			// SetupViewModel. DisposeManaged removes both.
			this.mediator.Subscribe<OrionMeUnitChanged>(OnUnitChanged);
			this.mediator.Subscribe<IRDataUpdated>(OnIRDataUpdated);
			view.ChangeMeterInformation += OnChangeMeterInformation;
		}
		#endregion

		#region Private Methods
		private void OnIRDataUpdated(IRDataUpdated msg)
		{
			model.IRData = msg.IRData;
			SetupViewModel(msg.IRData.Status);
		}

		private void OnChangeMeterInformation(object sender, EventArgs e)
		{
			using (var dialog = changeMeterTypeAndUnitsDialog())
			{
				// The dialog gets the whole IRData. Each display name is updated only when its
				// part of the selection is non-null, so type and unit can change independently.
				var selection = dialog.Display(model.IRData);
				if (selection != null)
				{
					if (selection.SelectedMeterSizeAndType != null)
						model.MeterSizeAndType = selection.SelectedMeterSizeAndType.DisplayName;
					if (selection.SelectedUnitOfMeasure != null)
						model.UnitOfMeasure = selection.SelectedUnitOfMeasure.DisplayName;
				}
			}
		}

		private void OnUnitChanged(OrionMeUnitChanged message)
		{
			model.IRData = message.Data;
			SetupViewModel(message.Data.Status);
		}

		private void SetupViewModel(Status data)
		{
			// The status is stored as ADEExtendedStatus, and every following field is read from
			// that stored object.
			model.Status = data as ADEExtendedStatus;
			model.Tamper = model.Status.Tamper;
			model.ReverseFlow = model.Status.ReverseFlow;
			model.EndpointProgrammed = model.Status.Programmed;
			model.LowBattery = model.Status.LowBattery;
			model.Leak = model.Status.Leak;
			model.NoUsage = model.Status.NoUsage;
			model.MobileMode = model.Status.MobileModeIndicator;
			model.EncoderError = model.Status.EncoderError;
			// GetEnumString with Resources.Culture turns each enum value into text in the current
			// resource culture.
			model.MeterSizeAndType = Resources.ResourceManager.GetEnumString(model.Status.MeterSizeAndType, Resources.Culture);
			model.EncoderProtocol = Resources.ResourceManager.GetEnumString(model.Status.EncoderProtocol, Resources.Culture);
			model.UnitOfMeasure = Resources.ResourceManager.GetEnumString(model.Status.UnitOfMeasure, Resources.Culture);
			model.Dials = model.Status.Dials;
		}
		#endregion

		#region IOrionStatusPanel Methods
		/// <summary>
		/// Runs the same refresh as the message handlers, then keeps the given action.
		/// </summary>
		public void SetupViewModel(Status data, Action programmingAction)
		{
			SetupViewModel(data);
			this.programmingAction = programmingAction;
		}
		#endregion

		#region IStatusPanelPresenter Methods
		public void Attach(OrionIRData data, IParentView parent)
		{
			model.IRData = data;
			Attach(data.Status, parent);
		}

		public void Attach(Status status, IParentView parent)
		{
			// Actions show only when IRData is present, e.g. calling Attach(status, parent) on a
			// new presenter before any message hides them.
			model.ActionsVisible = model.IRData != null;
			SetupViewModel(status);
			// Each Attach points the synchronizer back at this view.
			model.Synchronizer = view;
			parent.Attach(view);
		}
		#endregion

		#region Inner Class Programming
		protected override void DisposeManaged()
		{
			if (mediator != null)
			{
				mediator.Unsubscribe<IRDataUpdated>(OnIRDataUpdated);
				mediator.Unsubscribe<OrionMeUnitChanged>(OnUnitChanged);
			}

			if (view != null)
			{
				view.ChangeMeterInformation -= OnChangeMeterInformation;
				// The Type object replaces the model instance as DataContext, dropping the view's
				// reference to the model.
				view.DataContext = typeof(Model.OrionMeAdeExtendedStatusViewModel);
				view.Remove();
				view.SafeDispose();
			}

			mediator = null;
			model = null;
			view = null;
		}
		#endregion
	}
}
