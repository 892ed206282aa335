using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Read-only status panel of an ME Elcd endpoint.
    /// </summary>
    public interface IOrionMeElcdStatusPanel : IChildView
    {
        object DataContext { set; }
    }
}
