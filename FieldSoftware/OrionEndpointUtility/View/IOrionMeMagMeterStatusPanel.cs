using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Read-only status panel of an ME MagMeter endpoint.
    /// </summary>
    public interface IOrionMeMagMeterStatusPanel : IChildView
    {
        object DataContext { set; }
    }
}
