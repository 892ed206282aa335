using System;
using System.Collections.Generic;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.View
{
    /// <summary>
    /// Dialog choosing a gas drive circle (filtered by type, units, dials and resolution), the
    /// pressure factor and the meter direction. Select asks to take (or program) the choice; Ok
    /// closes the dialog as accepted.
    /// </summary>
    public interface IDriveCircleSelectionDialog : ISynchronizer, IDisposable
    {
        object DataContext { set; }

        object DriveCircleDataSource { set; }

        /// <summary>
        /// Shows the dialog modally; true when it was closed by Ok.
        /// </summary>
        bool Display();

        void Ok();

        /// <summary>
        /// The listener receives a callback; invoking it with its filters by key lets the view
        /// replace one of them.
        /// </summary>
        event EventHandler<EventArgs<Action<IDictionary<string, Func<GasDriveCircle, bool>>>>> ChangeFilter;

        event EventHandler Select;

        event EventHandler SelectMeterDirection;
    }
}
