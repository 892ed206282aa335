/*
 * Tries to wake a link over the given communications and reports success as a bool.
 */
namespace CalvaVo.FieldSoftware.Communications
{
    public interface IWakeupSender
    {
        bool Wakeup(IRawCommunications communications);
    }
}
