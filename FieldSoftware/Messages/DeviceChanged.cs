namespace CalvaVo.FieldSoftware.Messages
{
    /// <summary>
    /// Message type carrying no data; the type itself is the signal.
    /// </summary>
    public class DeviceChanged
    {
    }
}
