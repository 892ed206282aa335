using System;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Dialog choosing an endpoint's meter size/type and unit of measure. Program asks to write
    /// the choice to the endpoint; Ok closes the dialog as accepted.
    /// </summary>
    public interface IChangeMeterTypeAndUnitsDialog : ISynchronizer, IDisposable
    {
        object DataContext { set; }

        /// <summary>
        /// Shows the dialog modally; true when it was closed by Ok.
        /// </summary>
        bool Display();

        void Ok();

        event EventHandler Program;
    }
}
