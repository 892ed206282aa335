/*
 * Child view contract for a menu page with the same shape as the kiosk page: a write-only data
 * source, with choices reported back as an int.
 */
using System;
using CalvaVo.FieldSoftware.View;

namespace CalvaVo.FieldSoftware.Shell.View
{
   public interface IMenuSelectionPage : IChildView
   {
      #region Properties

      object               MenuDataSource    { set; }

      int                  SelectedMenuIndex { get; }

      #endregion

      #region Events

      event EventHandler<EventArgs<int>>  ItemSelected;

      #endregion

      #region Methods

      void                 Invalidate();

      #endregion
   }
}
