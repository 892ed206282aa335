namespace CalvaVo.FieldSoftware.View
{
    /// <summary>
    /// Permalog extended status: display only.
    /// </summary>
    public class PermalogExtendedStatusControl : PropertyGridStatusControl, IPermalogExtendedStatusControl
    {
    }
}
