/*
 * Child view contract for a kiosk page: the caller assigns launch items, then reads
 * SelectedMenuIndex or handles ItemSelected, whose argument carries an int.
 */
using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.View
{
   public interface IKioskPage : IChildView
   {
      #region Properties

      object                  LaunchItemDataSource  { set; }

      int                     SelectedMenuIndex     { get; }

      #endregion

      #region Events

      event EventHandler<EventArgs<int>>  ItemSelected;

      #endregion

      #region Methods

      void  Invalidate();

      #endregion
   }
}
