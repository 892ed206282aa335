using System;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Dialog where the user types the endpoint's GPS latitude and longitude. OK asks to write
    /// them; Close ends the dialog as accepted.
    /// </summary>
    public interface IGPSInputDialog : ISynchronizer, IDisposable
    {
        object DataContext { set; }

        /// <summary>
        /// Shows the dialog modally; true when it was ended by Close after a successful write.
        /// </summary>
        bool Display();

        void Close();

        event EventHandler OK;
    }
}
