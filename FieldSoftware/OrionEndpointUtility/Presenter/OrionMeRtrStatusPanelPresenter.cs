/*
 * Shows an ME endpoint's RTR extended status by copying its flags, meter size and type, and unit
 * of measure into a view model bound to the view. The model is refreshed on Attach and whenever
 * the mediator publishes IRDataUpdated or OrionMeUnitChanged. The change-meter button opens a
 * dialog and copies the chosen display names back into the model.
 */
namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter {
    using System;
    using System.Collections.Generic;
    using System.Resources;
    using CalvaVo.FieldSoftware.Model;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
    using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
    using CalvaVo.FieldSoftware.Orion;
    using CalvaVo.FieldSoftware.Presenter;
    using CalvaVo.FieldSoftware.View;

    public class OrionMeRtrStatusPanelPresenter : BasePresenter, IStatusPanelPresenter {

        private IOrionMeRtrStatusPanel view;
        private IMediator mediator;
        /// <summary>
        /// Called once per button click to get a new dialog presenter, which the using block
        /// disposes when the dialog returns.
        /// </summary>
        private Func<ChangeMeterTypeAndUnitsDialogPresenter> changeMeterTypeAndUnitsDialog;
        private OrionMeRtrExtendedStatusViewModel model;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrionMeRtrStatusPanelPresenter"/> class.
        /// </summary>
        public OrionMeRtrStatusPanelPresenter(IOrionMeRtrStatusPanel view, 
        IMediator mediator, Func<ChangeMeterTypeAndUnitsDialogPresenter> changeMeterTypeAndUnitsDialog) {
            this.view = view;
            this.mediator = mediator;
            this.changeMeterTypeAndUnitsDialog = changeMeterTypeAndUnitsDialog;
            this.model = new OrionMeRtrExtendedStatusViewModel();
            this.model.Synchronizer = view;
            this.view.DataContext = this.model;
            view.ChangeMeterInformation += OnChangeMeterInformation;
            // Both subscriptions are removed again in DisposeManaged.
            this.mediator.Subscribe<IRDataUpdated>(this.OnIRDataUpdated);
            this.mediator.Subscribe<OrionMeUnitChanged>(this.OnUnitChanged);

        }

        private void OnChangeMeterInformation(object sender, EventArgs e)
        {
            using (ChangeMeterTypeAndUnitsDialogPresenter presenter = this.changeMeterTypeAndUnitsDialog())
	        {
                // A null result leaves the model unchanged, and a null selection keeps the current
                // text. Only display names are copied into the model; the status object is not
                // modified here.
                var result = presenter.Display(this.model.IRData);
                if(result != null)
                {
                    if(result.SelectedMeterSizeAndType != null)
                    {
                        model.MeterSizeType = result.SelectedMeterSizeAndType.DisplayName;
                    }

                    if(result.SelectedUnitOfMeasure != null)
                    {
                        model.UnitOfMeasure = result.SelectedUnitOfMeasure.DisplayName;
                    }
                }  
	        }
        }

        private void OnIRDataUpdated(IRDataUpdated msg) {
            // IRData is stored before SetupViewModel so the dialog and the status fields work from
            // the same data.
            this.model.IRData = msg.IRData;
            this.SetupViewModel(msg.IRData.Status);
        }

        private void OnUnitChanged(OrionMeUnitChanged message) {
            this.model.IRData = message.Data;
            this.SetupViewModel(message.Data.Status);
        }

        /// <summary>
        /// The status passed in must be an RTRExtendedStatus, since every field below reads from
        /// the cast result. Enum values become localized text through the resources culture.
        /// </summary>
        public void SetupViewModel(Status data) {
            /* Hold the extended status to avoid repeated casting */
            model.Status = data as RTRExtendedStatus;
            /* Programmable Panel Sections */
            model.Tamper = model.Status.Tamper;
            model.EndpointProgrammed = model.Status.Programmed;
            model.LowBattery = model.Status.LowBattery;
            model.Leak = model.Status.Leak;
            model.NoUsage = model.Status.NoUsage;
            model.MobileMode = model.Status.MobileModeIndicator;
            model.IndexChanged = model.Status.IndexChanged;
            model.MeterSizeType = Properties.Resources.ResourceManager.GetEnumString(model.Status.MeterSizeAndType, Properties.Resources.Culture);
            model.UnitOfMeasure = Properties.Resources.ResourceManager.GetEnumString(model.Status.UnitOfMeasure, Properties.Resources.Culture);
        } 

        public void Attach(OrionIRData data, IParentView parent) {
            this.model.IRData = data;
            this.Attach(data.Status, parent);
        }

        public void Attach(Status status, IParentView parent) {
            // Action controls show only when full IR data is present. The overload taking
            // OrionIRData sets it first, while a direct call keeps whatever IRData was stored
            // earlier.
            model.ActionsVisible = model.IRData != null;
            this.SetupViewModel(status);
            parent.Attach(this.view);
        }


        protected override void DisposeManaged() {
            if (this.mediator != null) {
                this.mediator.Unsubscribe<IRDataUpdated>(this.OnIRDataUpdated);
                this.mediator.Unsubscribe<OrionMeUnitChanged>(this.OnUnitChanged);
            }
            if (this.view != null) {
                this.view.ChangeMeterInformation -= OnChangeMeterInformation;
                this.view.DataContext = typeof(OrionMeRtrExtendedStatusViewModel);
                this.view.Remove();
                this.view.SafeDispose();
            }
            
            // Clearing the fields releases the view and model once the view has been removed and
            // disposed.
            this.mediator = null;
            this.model = null;
            this.view = null;
        }
    }
}
