using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Read-only status panel of a wM-Bus ELCD endpoint.
    /// </summary>
    public interface IOrionwMBusELCDStatusPanel : IChildView
    {
        object DataContext { set; }
    }
}
