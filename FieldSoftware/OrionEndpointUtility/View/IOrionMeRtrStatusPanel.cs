using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status panel of an ME RTR endpoint; ChangeMeterInformation asks for the meter type and
    /// units dialog.
    /// </summary>
    public interface IOrionMeRtrStatusPanel : IChildView
    {
        object DataContext { set; }

        event EventHandler ChangeMeterInformation;
    }
}
