/*
 * Child view contract taking a write-only data context and drive circle source; unlike the
 * dialog's, its ChangeFilter event carries no filter payload.
 */
using System;
using CalvaVo.FieldSoftware.Model;

namespace CalvaVo.FieldSoftware.View
{
   public interface IGasExtendedStatusControl : IChildView
   {
      #region Properties

      object DataContext              { set; }
      object GasDriveCircleDataSource { set; }

      #endregion

      #region Events

      event EventHandler ChangeFilter;
      event EventHandler SelectMeterDirection;

      #endregion
   }
}
