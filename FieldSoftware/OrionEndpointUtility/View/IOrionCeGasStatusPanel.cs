using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Status panel of a CE gas endpoint; ChangeMeterInformation asks for the drive circle
    /// dialog.
    /// </summary>
    public interface IOrionCeGasStatusPanel : IChildView
    {
        object DataContext { set; }

        event EventHandler ChangeMeterInformation;
    }
}
