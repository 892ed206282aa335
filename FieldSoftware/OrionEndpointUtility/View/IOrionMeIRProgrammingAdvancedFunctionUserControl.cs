using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The advanced functions part of the ME IR programming page: flow-rate study, endpoint time,
    /// GPS location and the Make ADE / Make ELCD switches. Its data context is an
    /// OrionMeIRProgrammingAdvancedFunctionViewModel.
    /// </summary>
    public interface IOrionMeIRProgrammingAdvancedFunctionUserControl : IChildView
    {
        object DataContext { set; }

        bool Visible { get; }

        event EventHandler GetFlowRateStudy;

        event EventHandler MakeAde;

        event EventHandler MakeElcd;

        event EventHandler SaveFlowRateStudy;

        event EventHandler SetCurrentTime;

        event EventHandler SetGpsLocation;

        event EventHandler StartFlowRateStudy;
    }
}
