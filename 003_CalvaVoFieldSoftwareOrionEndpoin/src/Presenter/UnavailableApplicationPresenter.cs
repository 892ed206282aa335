using CalvaVo.FieldSoftware.OrionEndpointUtility.View;
using System;
using CalvaVo.FieldSoftware.Presenter;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// Stands for a module application whose presenter is not registered in this build: its tab
    /// only says so.
    /// </summary>
    public class UnavailableApplicationPresenter : BasePresenter, IChildPresenter
    {
        private MessagePanel view;

        public UnavailableApplicationPresenter(string name)
        {
            view = new MessagePanel();
            view.Message = name + " is not available in this version.";
        }

        public void Attach(IParentView parentView)
        {
            parentView.Attach(view);
        }

        protected override void DisposeManaged()
        {
            if (view != null)
            {
                view.Remove();
                view.SafeDispose();
                view = null;
            }
        }
    }
}
