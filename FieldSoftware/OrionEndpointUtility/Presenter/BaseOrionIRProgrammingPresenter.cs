using System;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using CalvaVo.FieldSoftware.Presenter;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// Base of the presenters of one endpoint family (ME, CE, V5, wM-Bus) on the IR programming
    /// details view. The page presenter reads the endpoint, picks the family and creates the
    /// family presenter over the data read; the family presenter handles the view's actions.
    /// </summary>
    public abstract class BaseOrionIRProgrammingPresenter : BasePresenter
    {
        protected IOrionIRProgrammingDetailsUserControl view;
        protected OrionIRData model;
        protected IMediator mediator;

        protected BaseOrionIRProgrammingPresenter(IOrionIRProgrammingDetailsUserControl view, OrionIRData model, IMediator mediator)
        {
            this.view = view;
            this.mediator = mediator;
            ChangeModel(model);
        }

        /// <summary>
        /// Raised by PerformRead; the page presenter answers it with a full read of the endpoint
        /// (which may replace this presenter).
        /// </summary>
        public event EventHandler ReadRequested;

        /// <summary>
        /// Reads the endpoint again after an action, so the view shows its new state.
        /// </summary>
        protected void PerformRead()
        {
            var handler = ReadRequested;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows other data (e.g. the other unit of a dual endpoint) on the view.
        /// </summary>
        protected void ChangeModel(OrionIRData data)
        {
            model = data;
            if (model != null)
            {
                model.Synchronizer = view;
            }
            view.DataContext = model;
        }

        protected override void DisposeManaged()
        {
            ReadRequested = null;
            view = null;
            model = null;
            mediator = null;
        }
    }
}
