using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The IR Programming application's page: a Read button for the first read, the details
    /// part, and a host for the status panel of the endpoint's type.
    /// </summary>
    public interface IOrionIRProgrammingPage : IChildView, IParentView
    {
        object DataContext { set; }

        IOrionIRProgrammingDetailsUserControl Details { get; }

        /// <summary>
        /// Where the status panel presenters attach their views.
        /// </summary>
        IParentView StatusPanelHost { get; }

        /// <summary>
        /// Where the ME advanced functions attach their view.
        /// </summary>
        IParentView AdvancedFunctionsHost { get; }

        /// <summary>
        /// Where the V5 (LTE) options attach their view.
        /// </summary>
        IParentView V5FunctionsHost { get; }

        event EventHandler Read;
    }
}
