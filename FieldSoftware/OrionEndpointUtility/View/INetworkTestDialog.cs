using System;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The network test (activation) dialog: one state per step, Retry, and Finish/Cancel.
    /// </summary>
    public interface INetworkTestDialog : ISynchronizer, IDisposable
    {
        object DataContext { set; }

        bool RetryVisible { get; set; }

        bool EncoderVisible { get; set; }

        StartupTaskState CheckingEncoder { get; set; }

        StartupTaskState StartingModem { get; set; }

        StartupTaskState Registering { get; set; }

        StartupTaskState SendingData { get; set; }

        StartupTaskState RefreshingData { get; set; }

        /// <summary>
        /// Shows the dialog modally over parent.
        /// </summary>
        void Display(IView parent);

        void Close();

        event EventHandler Retry;
    }
}
