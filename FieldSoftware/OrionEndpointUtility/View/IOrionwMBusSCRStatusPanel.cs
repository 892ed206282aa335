using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status panel of a wM-Bus SCR endpoint; ChangeMeterInformation asks for the meter type and
    /// units dialog.
    /// </summary>
    public interface IOrionwMBusSCRStatusPanel : IChildView
    {
        object DataContext { set; }

        event EventHandler ChangeMeterInformation;
    }
}
