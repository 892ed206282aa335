using System;

namespace CalvaVo.FieldSoftware.Communications
{
    /// <summary>
    /// An object that can suspend the connection for a period of time.
    /// </summary>
    public interface ISuspendedCommunications : IRawCommunications, IDisposable
    {
        int WakeupDelay { get; set; }
        /// <summary>
        /// Write-only: the code that creates the connection injects the wakeup sender.
        /// </summary>
        IWakeupSender WakeupSender { set; }
    }
}
