/*
 * Shows a wireless M-Bus endpoint's extended status in a panel by copying its flags and meter
 * details into a view model that the view is bound to. The constructor creates the model, binds it
 * to the view and subscribes to IRDataUpdated, so each later read refreshes the panel through
 * SetupViewModel. Attach fills the model once from data that was already read, then hands the view
 * to a parent view. DisposeManaged unsubscribes from the mediator, removes and disposes the view,
 * and drops all three references.
 */
using System;
using System.Resources;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Messages;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Properties;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// Panel presenter for a wireless M-Bus ELCD endpoint's extended status. It copies the status
    /// flags and meter details into a view model bound to the view.
    /// </summary>
    public class OrionwMBusELCDStatusPanelPresenter : CalvaVo.FieldSoftware.Presenter.BasePresenter, IStatusPanelPresenter
    {
        private IOrionwMBusELCDStatusPanel view;
        private IMediator mediator;
        /// <summary>
        /// Created and owned by this presenter; the view reads it through its DataContext.
        /// </summary>
        private OrionwMBusELCDExtendedStatusViewModel model;

        public OrionwMBusELCDStatusPanelPresenter(IOrionwMBusELCDStatusPanel view, IMediator mediator)
        {
            this.view = view;
            this.mediator = mediator;
            this.model = new OrionwMBusELCDExtendedStatusViewModel();
            // The view also serves as the model's synchronizer, so the cast throws
            // InvalidCastException if the view does not implement ISynchronizer.
            this.model.Synchronizer = (ISynchronizer)view;
            this.view.DataContext = model;

            // From here on, every IRDataUpdated message refreshes this panel until DisposeManaged
            // removes the same method group.
            this.mediator.Subscribe<IRDataUpdated>(OnIRDataUpdated);
        }

        private void OnIRDataUpdated(IRDataUpdated msg)
        {
            // IRData is stored before the status is copied, so the model holds the read that its
            // flags come from.
            this.model.IRData = msg.IRData;
            this.SetupViewModel(msg.IRData.Status);
        }

        public void SetupViewModel(Status data)
        {
            // The status must be an ELCDWMBusExtendedStatus; any other type leaves Status null and
            // the next line throws.
            this.model.Status = data as ELCDWMBusExtendedStatus;

            // Each flag is copied onto its own model property, and this is repeated on every
            // update.
            this.model.Tamper = this.model.Status.Tamper;
            this.model.ReverseFlow = this.model.Status.ReverseFlow;
            this.model.BadEncoder = this.model.Status.BadEncoder;
            this.model.LowBattery = this.model.Status.LowBattery;
            this.model.Leak = this.model.Status.Leak;
            this.model.NoUsage = this.model.Status.NoUsage;
            // As on the SCR panel, BrokenPipe shows the endpoint's Overflow flag.
            this.model.BrokenPipe = this.model.Status.Overflow;

            // Both enum values are turned into display text in Resources.Culture through the
            // resource manager.
            this.model.MeterSizeType = Resources.ResourceManager.GetEnumString(this.model.Status.MeterSizeAndType, Resources.Culture);
            this.model.UnitOfMeasure = Resources.ResourceManager.GetEnumString(this.model.Status.UnitOfMeasure, Resources.Culture);

            // These labels and the visibility switch are the same for every read of this endpoint
            // type.
            this.model.EncoderRemovalText = Resources.Encoder_Removal;
            this.model.EncoderTamperText = Resources.Encoder_Tamper;
            this.model.EncoderProgrammedVisible = true;
        }

        public void Attach(OrionIRData data, IParentView parent)
        {
            // For a full read, IRData is stored first and the rest is left to the Status overload.
            model.IRData = data;
            this.Attach(data.Status, parent);
        }

        public void Attach(Status status, IParentView parent)
        {
            // The model is filled before the view is attached to the parent, so the panel appears
            // already showing its values.
            this.SetupViewModel(status);
            this.model.Synchronizer = (ISynchronizer)view;
            parent.Attach(view);
        }

        protected override void DisposeManaged()
        {
            // Unsubscribing first stops later messages from reaching OnIRDataUpdated, which would
            // dereference the model that is set to null below.
            if (this.mediator != null)
                this.mediator.Unsubscribe<IRDataUpdated>(OnIRDataUpdated);

            if (this.view != null)
            {
                this.view.DataContext = typeof(OrionwMBusELCDExtendedStatusViewModel);
                // The view is taken off its parent before it is disposed.
                this.view.Remove();
                this.view.SafeDispose();
            }

            this.mediator = null;
            this.model = null;
            this.view = null;
        }
    }
}
