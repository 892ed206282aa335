using System;
using CalvaVo.FieldSoftware.Model;
using CalvaVo.FieldSoftware.OrionEndpointUtility.Model;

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
            if (synchronizer == null)
            {
                return Select(gasDriveCircle, pressureFactor, meterDirection, programAction);
            }

            using (var done = new System.Threading.ManualResetEvent(false))
            {
                Exception error = null;
                synchronizer.Invoke(() =>
                {
                    try
                    {
                        result = Select(gasDriveCircle, pressureFactor, meterDirection, programAction);
                    }
                    catch (Exception ex)
                    {
                        error = ex;
                    }
                    finally
                    {
                        done.Set();
                    }
                });
                done.WaitOne();
                if (error != null)
                {
                    throw error;
                }
            }

            return result;
        }
    }
}
