using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Presenter
{
    /// <summary>
    /// Defines a class that can participate in the MVP pattern as a child view presenter.
    /// </summary>
    public interface IChildPresenter : IDisposable
    {
        /// <summary>
        /// Called when the presenter is attached to a view.
        /// </summary>
        /// <param name="parentView">The view to attach to.</param>
        void Attach(IParentView parentView);
    }
}
