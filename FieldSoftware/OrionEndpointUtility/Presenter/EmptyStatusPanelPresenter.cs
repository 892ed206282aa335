/*
 * Builds one message panel in the constructor and attaches that same panel through both Attach
 * overloads. Neither overload uses the data or status it receives, and disposing removes and
 * disposes the panel.
 */
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using System;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// Status panel for endpoints that have no panel of their own: it shows only a message.
    /// </summary>
    public class EmptyStatusPanelPresenter : BasePresenter, IStatusPanelPresenter
    {
        private MessagePanel view;

        public EmptyStatusPanelPresenter(string message)
        {
            view = new MessagePanel();
            view.Message = message;
        }

        /// <summary>
        /// The data is ignored: the same message shows for any endpoint.
        /// </summary>
        public void Attach(OrionIRData data, IParentView parent)
        {
            parent.Attach(view);
        }

        public void Attach(Status status, IParentView parent)
        {
            parent.Attach(view);
        }

        protected override void DisposeManaged()
        {
            // The view is null after the first dispose, so disposing twice removes the panel only
            // once.
            if (view != null)
            {
                view.Remove();
                view.SafeDispose();
                view = null;
            }
        }
    }
}
