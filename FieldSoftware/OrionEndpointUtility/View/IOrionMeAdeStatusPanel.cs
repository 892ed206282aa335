using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status panel of an ME ADE endpoint; ChangeMeterInformation asks for the meter type and
    /// units dialog.
    /// </summary>
    public interface IOrionMeAdeStatusPanel : IChildView
    {
        object DataContext { set; }

        event EventHandler ChangeMeterInformation;
    }
}
