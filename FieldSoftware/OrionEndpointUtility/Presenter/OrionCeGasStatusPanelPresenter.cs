/*
 * Shows a CE gas endpoint's status flags and drive circle on a status panel, and lets the user
 * pick and program a new drive circle. The constructor binds a new view model to the view and
 * subscribes to IRDataUpdated messages, which replace the model's IRData and refresh the flags.
 * Attach does the same refresh from caller-supplied data before placing the view in a parent. The
 * change-meter handler opens a selection dialog and hands it ProgramDriveCircle, which writes the
 * choice to the endpoint over IR. DisposeManaged undoes the subscription, the event hook and the
 * view binding.
 */
using System;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
	public class OrionCeGasStatusPanelPresenter : BasePresenter, IStatusPanelPresenter
	{
		#region Private Member Variables
		private IOrionCeGasStatusPanel view;
		private IMediator mediator;
		/// <summary>
		/// Factory called once per change request, so each request gets a new dialog presenter that
		/// the using block disposes.
		/// </summary>
		private Func<DriveCircleSelectionDialogPresenter> gasDriveSelectionDialog;
		private Func<IOrionCeIRCommunications> communications;
		private EndpointUtilitySettings settings;
		private OrionCeGasExtendedStatusViewModel model;
		#endregion
		
		#region Constructors
		public OrionCeGasStatusPanelPresenter(IOrionCeGasStatusPanel view, IMediator mediator, Func<DriveCircleSelectionDialogPresenter> gasDriveSelectionDialog, Func<IOrionCeIRCommunications> communications, EndpointUtilitySettings settings)
		{
			this.view = view;
			this.mediator = mediator;
			this.gasDriveSelectionDialog = gasDriveSelectionDialog;
			this.communications = communications;
			this.settings = settings;
			model = new OrionCeGasExtendedStatusViewModel();
			// The view serves as the model's synchronizer until DisposeManaged replaces it with
			// NullSynchronizer.Instance.
			model.Synchronizer = view;
			view.DataContext = model;
			// Until DisposeManaged unsubscribes, each IRDataUpdated message replaces model.IRData
			// wholesale.
			mediator.Subscribe<IRDataUpdated>(OnIRDataUpdated);
			view.ChangeMeterInformation += OnChangeMeterInformation;
		}
		#endregion
		
		#region Event Handlers
		private void OnChangeMeterInformation(object sender, EventArgs e)
		{
			using (var dialog = gasDriveSelectionDialog())
			{
				// The current drive circle and pressure factor go in as starting values, and
				// ProgramDriveCircle is handed over as the action that writes a selection to the
				// endpoint.
				var selection = dialog.Select(view, model.IRData.GasDriveCircle, model.IRData.PressureFactor, null, ProgramDriveCircle);
				// Only a non-null selection changes the model; otherwise the data is left as it
				// was.
				if (selection != null)
				{
					model.IRData.GasDriveCircle = selection.GasDriveCircle;
					// Subcount digits follow the chosen drive circle, so reading precision changes
					// with it.
					model.IRData.ReadingSubCountDigits = selection.GasDriveCircle.SubcountDigitsQuantity;
					model.IRData.PressureFactor = selection.PressureFactor;
					model.DriveCircleDescription = selection.GasDriveCircle.Description;
				}
			}
		}

		private void OnIRDataUpdated(IRDataUpdated message)
		{
			model.IRData = message.IRData;
			// IRData is set first because UpdateViewModel reads the drive circle from the new
			// data.
			UpdateViewModel(message.IRData.Status);
		}
		#endregion

		#region Private Methods
		private bool ProgramDriveCircle(DriveCircleSelectionDialogViewModel selection)
		{
			var result = false;
			// The lambda captures result, which stays false unless the action body runs to its
			// end; the serial number from model.IRData is passed in with the action.
			communications.AttemptActionEnsureSerialNumber(view, (coms, errorMessages) =>
				{
					// The ratio is meter pulses per index increment over index increment counts.
					coms.SetReadingRatioDenominator(selection.GasDriveCircle.MeterPulsesPerIndexIncrement);
					coms.SetReadingRatioNumerator(selection.GasDriveCircle.IndexIncrementCounts);
					// Rollover is divided by the pressure factor as a float and truncated to
					// UInt32, e.g. 1000000 / 2.5 gives 400000 and 999 / 2 gives 499.
					coms.SetReadingRollover((UInt32)((float)selection.GasDriveCircle.Rollover / selection.PressureFactor));
					// The model is updated only after all three settings have been sent.
					model.IRData.GasDriveCircle = selection.GasDriveCircle;
					model.IRData.PressureFactor = selection.PressureFactor;
					model.IRData.WriteLog("DriveCircle Programmed", settings.AddHeader);
					result = true;
				}, model.IRData.SerialNumber);
			return result;
		}

		private void UpdateViewModel(Status data)
		{
			var gasStatus = data as CeGasStatus;
			model.Tamper = gasStatus.Tamper;
			model.ReverseFlow = gasStatus.ReverseFlow;
			model.Leak = gasStatus.Leak;
			model.NoUsage = gasStatus.NoUsage;
			// A missing drive circle is shown as Resources.Not_Set.
			model.DriveCircleDescription = model.IRData.GasDriveCircle == null ? Resources.Not_Set : model.IRData.GasDriveCircle.Description;
		}
		#endregion

		#region IStatusPanelPresenter Methods
		public void Attach(OrionIRData data, IParentView parent)
		{
			model.IRData = data;
			Attach(data.Status, parent);
		}

		/// <summary>
		/// UpdateViewModel reads model.IRData.GasDriveCircle, so this overload expects IRData to
		/// have been set already.
		/// </summary>
		public void Attach(Status status, IParentView parent)
		{
			UpdateViewModel(status);
			parent.Attach(view);
		}
		#endregion

		#region Inner Class Programming
		protected override void DisposeManaged()
		{
			if (mediator != null)
				mediator.Unsubscribe<IRDataUpdated>(OnIRDataUpdated);

			if (model != null)
				model.Synchronizer = NullSynchronizer.Instance;

			if (view != null)
			{
				view.ChangeMeterInformation -= OnChangeMeterInformation;
				// DataContext is given the Type object instead of the model, so the view no longer
				// holds the model instance.
				view.DataContext = typeof(OrionCeGasExtendedStatusViewModel);
				view.Remove();
				view.SafeDispose();
			}

			gasDriveSelectionDialog = null;
			mediator = null;
			model = null;
			view = null;
		}
		#endregion
	}
}
