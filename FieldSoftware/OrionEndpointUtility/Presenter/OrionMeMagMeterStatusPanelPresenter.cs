using System.Collections.Generic;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.Orion.Properties;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;
using Resources = CalvaVo.FieldSoftware.Orion.Properties.Resources;
using System.Windows.Forms;
using System;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// Status panel for mag meter endpoints. It mirrors the fields of a MagMeterExtendedStatus into
    /// a bindable view model and refreshes whenever new IR data arrives or the unit changes.
    /// </summary>
    class OrionMeMagMeterStatusPanelPresenter : BasePresenter, IStatusPanelPresenter
    {
         /// <summary>
        /// View being presented by this Presenter.
        /// </summary>
        private IOrionMeMagMeterStatusPanel view;

        /// <summary>
        /// Message mediator
        /// </summary>
        private IMediator mediator;

        /// <summary>
        /// Internal data model.
        /// </summary>
        private OrionMeMagMeterExtendedStatusViewModel model;

        /// <summary>
        /// Constructor. Uses Dependency Injection to force the 
        /// required view and model parameters. Remains virtual for Mock Testing.
        /// </summary>
        /// <param name="view"></param>
        public OrionMeMagMeterStatusPanelPresenter(IOrionMeMagMeterStatusPanel view, IMediator mediator)
        {
            this.view = view;
            this.mediator = mediator;

            // The model is created once per presenter. Later updates overwrite its fields rather
            // than replacing the object, so the view's binding stays valid.
            this.model = new OrionMeMagMeterExtendedStatusViewModel();
            this.model.Synchronizer = this.view;

            this.view.DataContext = this.model;
            // These subscriptions keep the presenter alive through the mediator until
            // DisposeManaged removes them.
            this.mediator.Subscribe<IRDataUpdated>(this.OnIRDataUpdated);
            this.mediator.Subscribe<OrionMeUnitChanged>(this.OnUnitChanged);
        }

        /// <summary>
        /// Link this view to new model data
        /// </summary>
        private void OnIRDataUpdated(IRDataUpdated message)
        {
            this.SetupViewModel(message.IRData.Status);
        }

        private void OnUnitChanged(OrionMeUnitChanged message)
        {
            this.SetupViewModel(message.Data.Status);
        }

        /// <summary>
        /// Sets up the View's Model with the initial STATUS.
        /// </summary>
        /// <param name="model"></param>
        public void SetupViewModel(Status data)
        {
            // The status must be a MagMeterExtendedStatus, because every line below reads through
            // the cast result.
            this.model.Status = data as MagMeterExtendedStatus;
            this.model.ADERangeAlarm = this.model.Status.ADERangeAlarm;
            this.model.DetectorAlarm = this.model.Status.DetectorAlarm;
            this.model.Dials = this.model.Status.Dials;
            this.model.FlowSimulationStatus = this.model.Status.FlowSimulationStatus;
            this.model.FullScaleFlow = this.model.Status.FullScaleFlow;
            this.model.MeasuringMode = this.model.Status.MeasuringMode;
            this.model.ProductCode = this.model.Status.ProductCode;
            this.model.Resolution = this.model.Status.Resolution;
            this.model.RolloverError = this.model.Status.RolloverErrorAlarm;
            this.model.RolloverStatus = this.model.Status.RolloverStatusAlarm;
            this.model.UnitOfMeasure = this.model.Status.UnitOfMeasure;
            this.model.EmptyPipe = this.model.Status.EmptyPipe;
            this.model.EstimatedDials = this.model.Status.EstimatedDials;
            this.model.EstimatedRollover = this.model.Status.EstimatedRollover;
            this.model.MeterSize = this.model.Status.MeterSize;
            // The panel also shows these; Removal is the panel's name for the empty pipe flag.
            this.model.Removal = this.model.Status.EmptyPipe;
            this.model.SecondaryFlowTotal = this.model.Status.SecondaryFlowTotal;
            this.model.EncoderError = this.model.Status.EncoderError;
            this.model.ReverseFlow = this.model.Status.ReverseFlow;
            this.model.Leak = this.model.Status.Leak;
            this.model.BadEncoder = this.model.Status.BadEncoder;
        }

        #region IStatusPanelPresenter Members

        /// <summary>
        /// Sets data from an IRdata Model.
        /// </summary>
        /// <param name="data"></param>
        public void Attach(OrionIRData data, CalvaVo.FieldSoftware.View.IParentView parent)
        {
            // Keeps the full IR data as well as the status, so the model can reach data beyond the
            // status block.
            this.model.IRData = data;
            this.Attach(data.Status, parent);
        }

        /// <summary>
        /// Sets data from a status structure model.
        /// </summary>
        /// <param name="data"></param>
        public void Attach(Status status, CalvaVo.FieldSoftware.View.IParentView parent)
        {
            this.SetupViewModel(status);
            // The synchronizer is reassigned on each attach, before the view is handed to the
            // parent.
            this.model.Synchronizer = this.view;
            parent.Attach(this.view);
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposal of the Presenter.
        /// </summary>
        protected override void DisposeManaged()
        {
            // Unsubscribes first, so no message can reach a presenter whose model and view are
            // being torn down.
            if (this.mediator != null)
            {
                this.mediator.Unsubscribe<IRDataUpdated>(this.OnIRDataUpdated);
                this.mediator.Unsubscribe<OrionMeUnitChanged>(this.OnUnitChanged);
            }

            if (this.view != null)
            {
                // Replaces the data context with a type object, so the view no longer holds the
                // model instance before it is disposed.
                this.view.DataContext = typeof(OrionMeElcdExtendedStatusViewModel);
                this.view.Remove();
                this.view.SafeDispose();
            }

            this.model = null;
            this.view = null;
        }

        #endregion
    }
}
