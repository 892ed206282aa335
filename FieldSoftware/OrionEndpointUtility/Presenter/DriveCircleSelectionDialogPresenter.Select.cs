using System;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.OrionEndpointUtility.Presenter
{
    public partial class DriveCircleSelectionDialogPresenter
    {
        /// <summary>
        /// Shows the dialog on the synchronizer's thread (the caller's view) and returns the
        /// choice, or null when cancelled. With a program action, OK runs it and the dialog closes
        /// only when it returns true.
        /// </summary>
        public DriveCircleSelectionDialogViewModel Select(ISynchronizer synchronizer, GasDriveCircle gasDriveCircle, float? pressureFactor,
            CalvaVo.FieldSoftware.Orion.MeterDirection? meterDirection, Func<DriveCircleSelectionDialogViewModel, Boolean> programAction)
        {
            DriveCircleSelectionDialogViewModel result = null;
            DialogDisplay.RunOn(synchronizer, () => result = Select(gasDriveCircle, pressureFactor, meterDirection, programAction));
            return result;
        }
    }
}
