using System;
using System.Drawing;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// The Radio Raw page: a console of raw packets in hex (filtered by source), and a line to
    /// send typed hex bytes with the expected response message type.
    /// </summary>
    public interface IOrionRadioRawTabPage : IChildView
    {
        object DataContext { set; }

        /// <summary>
        /// Value1: the hex bytes to send; Value2: the expected response type (2 hex digits).
        /// </summary>
        event EventHandler<EventArgs<string, string>> Send;

        void WriteLineToConsole(string text, Color color);
    }
}
