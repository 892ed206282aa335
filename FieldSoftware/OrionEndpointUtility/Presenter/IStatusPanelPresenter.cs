using System;
using CalvaVo.FieldSoftware.Orion;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    /// <summary>
    /// A panel showing the status of one endpoint type. The configuration registers one per
    /// endpoint type name (StatusExtensions.GetEndpointTypeString, e.g. "ME ADE"), and an empty
    /// one for names it does not know.
    /// </summary>
    public interface IStatusPanelPresenter : IDisposable
    {
        /// <summary>
        /// Shows the status of IR data read through the IR head; the panel's actions act on it.
        /// </summary>
        void Attach(OrionIRData data, IParentView parent);

        /// <summary>
        /// Shows a bare status (e.g. one read over the radio), without actions.
        /// </summary>
        void Attach(Status status, IParentView parent);
    }
}
