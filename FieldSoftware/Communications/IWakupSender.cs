namespace CalvaVo.FieldSoftware.Communications
{
    public interface IWakupSender
    {
        /// <summary>
        /// Returns true when the wakeup succeeded.
        /// </summary>
        bool Wakeup(IRawCommunications communications);
    }
}
