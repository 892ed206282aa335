using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The V5 (LTE) cellular part of the IR programming page: the endpoint's clock with Set Time,
    /// and in engineering mode the encoder or pulse choice with Set Type. Its data context is an
    /// OrionV5CellularAdvancedIrViewModel.
    /// </summary>
    public interface IOrionV5CellularAdvancedIrView : IChildView
    {
        object DataContext { set; }

        event EventHandler SetTime;

        event EventHandler SetType;
    }
}
