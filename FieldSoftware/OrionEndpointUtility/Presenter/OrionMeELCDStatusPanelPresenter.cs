/*
 * Keeps a bindable status view model in step with a status panel view. The constructor creates the
 * model, makes it the view's data context and subscribes to two mediator messages. Both message
 * handlers and both Attach overloads funnel into SetupViewModel, which copies status values onto
 * the model, turns enum values into resource strings and sets labels and visibility by meter type.
 * DisposeManaged drops the subscriptions, tears down the view and clears the fields.
 */
using System;
using System.Resources;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    public class OrionMeELCDStatusPanelPresenter : FieldSoftware.Presenter.BasePresenter, IStatusPanelPresenter
    {
        #region Member Fields

        private View.IOrionMeElcdStatusPanel view;

        private IMediator mediator;

        private Model.OrionMeElcdExtendedStatusViewModel model;

        #endregion

        #region Constructors

        public OrionMeELCDStatusPanelPresenter(View.IOrionMeElcdStatusPanel view,
                                            IMediator mediator)

        {
            this.view = view;
            this.mediator = mediator;
            this.model = new Model.OrionMeElcdExtendedStatusViewModel();
            // The cast throws InvalidCastException if the view does not implement ISynchronizer.
            model.Synchronizer = (ISynchronizer)view;
            view.DataContext = model;
            // The mediator keeps these handlers, and through them this presenter, until
            // DisposeManaged unsubscribes them.
            this.mediator.Subscribe<Messages.IRDataUpdated>(OnIRDataUpdated);
            this.mediator.Subscribe<Messages.OrionMeUnitChanged>(OnUnitChanged);
        }

        #endregion

        #region Methods

        private void OnIRDataUpdated(Messages.IRDataUpdated message)
        {
            SetupViewModel(message.IRData.Status);
        }

        private void OnUnitChanged(Messages.OrionMeUnitChanged message)
        {
            SetupViewModel(message.Data.Status);
        }


        /// <summary>
        /// Every status update reaches the model through this method, whether it comes from a
        /// mediator message or from Attach.
        /// </summary>
        public void SetupViewModel(Orion.Status data)
        {
            // The status must be an ELCDExtendedStatus. Any other type makes the as-cast yield
            // null, and the next line then throws NullReferenceException.
            model.Status = data as Orion.ELCDExtendedStatus;
            model.Tamper = model.Status.Tamper;
            model.ReverseFlow = model.Status.ReverseFlow;
            model.EndpointProgrammed = model.Status.Programmed;
            model.LowBattery = model.Status.LowBattery;
            model.EncoderEndOfLife = model.Status.EncoderEndOfLife;
            model.EncoderTamper = model.Status.EncoderTamper;
            model.Leak = model.Status.Leak;
            model.NoUsage = model.Status.NoUsage;
            model.MobileMode = model.Status.MobileModeIndicator;
            model.EncoderError = model.Status.BadEncoder;
            model.EncoderTemperature = model.Status.EncoderTemperature;
            model.EncoderProgrammed = model.Status.EncoderProgrammed; 
            model.EncoderRemoval = model.Status.EncoderRemoval;
            
            // These three enum values are stored as text looked up through the project's resource
            // manager with the resource culture, not as raw enum values.
            model.MeterSizeType = CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.ResourceManager.GetEnumString(model.Status.MeterSizeAndType, 
                                                                                                                CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Culture);
            
            model.EncoderProtocol = CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.ResourceManager.GetEnumString(model.Status.EncoderProtocol, 
                                                                                                                CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Culture);
            
            model.ReverseFlowTotal = model.Status.ReverseFlowTotal;

            model.UnitOfMeasure = CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.ResourceManager.GetEnumString(model.Status.UnitOfMeasure, 
                                                                                                                CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Culture);
            
            model.Dials = model.Status.Dials;

            model.ExceedingMaxFlow = model.Status.ExceedingMaxFlow;

            model.Pressure = model.Status.Pressure;

            // The test is on the enum member's name, not its value. Any MeterSizeAndType whose
            // name contains "ESeries" relabels the removal and tamper fields, hides
            // EncoderProgrammed and shows ExceedingMaxFlow. All other types get the encoder labels
            // and hide both ExceedingMaxFlow and Pressure.
            if (model.Status.MeterSizeAndType.ToString().Contains("ESeries"))
            {
                this.model.EncoderRemovalText = CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Encoder_Empty_Pipe;
                this.model.EncoderTamperText = CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Sensor_Error;
                this.model.EncoderProgrammedVisible = false;
                this.model.ExceedingMaxFlowVisible = true;
                // The check relies on the numeric order of the enum. Every member whose value lies
                // from ESeries_5_8_All up to ESeries_2_All inclusive shows pressure; other
                // E-series members hide it.
                if( (int)model.Status.MeterSizeAndType >= (int)Orion.MeterSizeAndType.ESeries_5_8_All &&
                    (int)model.Status.MeterSizeAndType <= (int)Orion.MeterSizeAndType.ESeries_2_All)
                {
                    this.model.PressureVisible = true;
                }
                else
                {
                    this.model.PressureVisible = false;
                }
                
            }
            else
            {
                this.model.EncoderRemovalText = CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Encoder_Removal;
                this.model.EncoderTamperText = CalvaVo.FieldSoftware.OrionEndpointUtility.Properties.Resources.Encoder_Tamper;
                this.model.EncoderProgrammedVisible = true;
                this.model.ExceedingMaxFlowVisible = false;
                this.model.PressureVisible = false;
            }

        }


        #region IStatusPanelPresenter Members

        public void Attach(Model.OrionIRData data, FieldSoftware.View.IParentView parent)
        {

            // IRData is stored only on this path. The status overload leaves whatever IRData the
            // model already holds.
            model.IRData = data;
            Attach(data.Status, parent);
        }

        public void Attach(Orion.Status status, FieldSoftware.View.IParentView parent)
        {

            SetupViewModel(status);
            // This repeats the assignment made in the constructor, so the model's synchronizer is
            // the view again before the view goes to the parent.
            model.Synchronizer = (ISynchronizer)view;
            parent.Attach(view); 
        }


        #endregion IStatusPanelPresenter Members

        #endregion

        protected override void DisposeManaged()
        {
            // Unsubscribing comes before model is set to null, because a message handled
            // afterwards would run SetupViewModel against a null model.
            if (mediator != null)
            {
                mediator.Unsubscribe<Messages.IRDataUpdated>(OnIRDataUpdated);
                mediator.Unsubscribe<Messages.OrionMeUnitChanged>(OnUnitChanged);
            }
            
            if (view != null)
            {
                // The data context becomes the model's Type object, not the model instance, so the
                // view no longer holds this model.
                view.DataContext = typeof(Model.OrionMeElcdExtendedStatusViewModel);
                view.Remove();
                view.SafeDispose();
            }
            model = null;
            view = null;
        }
    }

}
