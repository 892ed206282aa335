namespace CalvaVo.FieldSoftware.Communications
{
    using System.IO.Ports;

    /// <summary>
    /// A wakeup sender that does nothing
    /// </summary>
    public class NullWakeupSender : IWakeupSender
    {
        /// <summary>
        /// Sends no wakeup at all
        /// </summary>
        /// <param name="communications">the communications stream</param>
        /// <returns>true if this is succesful every time</returns>
        public bool Wakeup(IRawCommunications communications)
        {
            // Always reports success so callers can treat a link without wakeup like any other
            // sender.
            return true;
        }
    }
}
