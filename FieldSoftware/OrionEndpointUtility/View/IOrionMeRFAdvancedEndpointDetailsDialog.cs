using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The RF endpoint details dialog: status (with the status panel of the endpoint's type, which
    /// attaches to the dialog as its parent view), firmware version, GPS location and the
    /// flow-rate study, each read over the radio on request.
    /// </summary>
    public interface IOrionMeRFAdvancedEndpointDetailsDialog : IView, ISynchronizer, IParentView, IDisposable
    {
        object DataContext { set; }

        event EventHandler GetExtendedStatus;

        event EventHandler GetVersion;

        event EventHandler GetLocation;

        event EventHandler GetFlowRateStudy;

        event EventHandler StartFlowRateStudy;

        event EventHandler SaveFlowRateStudy;

        /// <summary>
        /// Shows the dialog modally; returns when it closes.
        /// </summary>
        void Display();
    }
}
